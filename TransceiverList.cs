/*
 * Holds integer transceiver indices mapped to names in a SortedList kept in ascending key order,
 * and serializes that map to XML and back. WriteXml writes one Transceiver element per entry in
 * key order. ReadXml sends each Transceiver element through Set, so duplicates and null handling
 * match direct calls. GetNameByPosition and GetKeyAt take a rank in the sorted order, from 0 to
 * Count() - 1, rather than an index.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Xml;

public class TransceiverList : IDisposable
{
    /// <summary>
    /// Maps boxed int indices to name strings; no value stored through Set is ever null.
    /// </summary>
    private SortedList transceivers;

    public void WriteXml(XmlElement parent, XmlDocument document)
    {
        for (int i = 0; i < transceivers.Count; i++)
        {
            XmlElement xmlElement = document.CreateElement("Transceiver");
            string name = (string)transceivers.GetByIndex(i);
            int index = (int)transceivers.GetKey(i);
            GeneralUtilities.AppendTextElement(document, xmlElement, "Index", index.ToString());
            GeneralUtilities.AppendTextElement(document, xmlElement, "Name", name);
            parent.AppendChild(xmlElement);
        }
    }

    public void ReadXml(XmlElement parent, XmlDocument document)
    {
        // Entries already present stay in place, and a repeated Index replaces the earlier name.
        // Each child is cast to XmlElement, so comment or text nodes throw InvalidCastException.
        foreach (XmlElement childNode in parent.ChildNodes)
        {
            int result = 0;
            string text = "";
            if (childNode.Name.Equals("Transceiver"))
            {
                foreach (XmlElement xmlElement in childNode.ChildNodes)
                {
                    if (xmlElement.Name.Equals("Index"))
                    {
                        // When Index is absent or not an integer, result stays 0, so the name is
                        // stored under key 0.
                        int.TryParse(xmlElement.InnerText, out result);
                    }
                    else if (xmlElement.Name.Equals("Name"))
                    {
                        text = xmlElement.InnerText;
                    }
                }
                Set(result, text);
            }
        }
    }

    public TransceiverList()
    {
        transceivers = new SortedList();
    }

    public void Clear()
    {
        transceivers.Clear();
    }

    public int Count()
    {
        return transceivers.Count;
    }

    public string GetNameByPosition(int position)
    {
        return (string)transceivers.GetByIndex(position);
    }

    public bool TryGetIndex(string name, ref int index)
    {
        index = -1;
        bool result = false;
        // A linear search in key order returns the smallest index whose name matches, or false
        // with index set to -1.
        for (int i = 0; i < transceivers.Count; i++)
        {
            if (string.Compare(name, (string)transceivers.GetByIndex(i)) == 0)
            {
                index = (int)transceivers.GetKey(i);
                result = true;
                break;
            }
        }
        return result;
    }

    public int GetKeyAt(int position)
    {
        return (int)transceivers.GetKey(position);
    }

    public void Set(int index, string name)
    {
        // An existing entry survives a null name or an equal name; any other name removes it and
        // adds it again under the same key.
        if (transceivers.ContainsKey(index))
        {
            if (name == null)
            {
                return;
            }
            int position = transceivers.IndexOfKey(index);
            if (string.Compare((string)transceivers.GetByIndex(position), name) == 0)
            {
                return;
            }
            transceivers.RemoveAt(position);
        }
        if (name == null)
        {
            // Example: Set(7, null) on a new key stores "7" as its name.
            transceivers.Add(index, index.ToString());
        }
        else
        {
            transceivers.Add(index, name);
        }
    }

    /// <summary>
    /// Subclasses can override this hook; here it releases nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
    }

    [DebuggerStepThrough]
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
