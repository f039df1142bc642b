/*
 * Keeps integer beacon indices mapped to names in a SortedList, so entries stay ordered by index,
 * and copies that map to and from XML. WriteXml writes one Beacon element per entry in ascending
 * index order. ReadXml passes each Beacon element back through Set, so loaded data follows the
 * same replacement rules as direct calls. Positions taken by GetNameByPosition and GetKeyAt are
 * ranks in that sorted order, not indices.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Xml;

public class BeaconList : IDisposable
{
    /// <summary>
    /// Keys are boxed int indices and values are names; Set never stores a null name.
    /// </summary>
    private SortedList beacons;

    public void WriteXml(XmlElement parent, XmlDocument document)
    {
        for (int i = 0; i < beacons.Count; i++)
        {
            XmlElement xmlElement = document.CreateElement("Beacon");
            string name = (string)beacons.GetByIndex(i);
            int index = (int)beacons.GetKey(i);
            GeneralUtilities.AppendTextElement(document, xmlElement, "Index", index.ToString());
            GeneralUtilities.AppendTextElement(document, xmlElement, "Name", name);
            parent.AppendChild(xmlElement);
        }
    }

    public void ReadXml(XmlElement parent, XmlDocument document)
    {
        // Existing entries are not cleared first, and a later Beacon with the same Index replaces
        // the earlier name. Each child is cast to XmlElement, so a non-element node throws
        // InvalidCastException.
        foreach (XmlElement childNode in parent.ChildNodes)
        {
            int result = 0;
            string text = "";
            if (childNode.Name.Equals("Beacon"))
            {
                foreach (XmlElement xmlElement in childNode.ChildNodes)
                {
                    if (xmlElement.Name.Equals("Index"))
                    {
                        // A missing or unparsable Index leaves result at 0.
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

    public BeaconList()
    {
        beacons = new SortedList();
    }

    public void Clear()
    {
        beacons.Clear();
    }

    public int Count()
    {
        return beacons.Count;
    }

    public string GetName(int index)
    {
        // The SortedList indexer gives null for an absent key, so an unknown index returns null.
        return (string)beacons[index];
    }

    public string GetNameByPosition(int position)
    {
        return (string)beacons.GetByIndex(position);
    }

    public bool TryGetIndex(string name, ref int index)
    {
        index = -1;
        bool result = false;
        // The scan runs in ascending index order, so if two entries share a name the lowest index
        // wins; index stays -1 when nothing matches.
        for (int i = 0; i < beacons.Count; i++)
        {
            if (string.Compare(name, (string)beacons.GetByIndex(i)) == 0)
            {
                index = (int)beacons.GetKey(i);
                result = true;
                break;
            }
        }
        return result;
    }

    public int GetKeyAt(int position)
    {
        return (int)beacons.GetKey(position);
    }

    public void Set(int index, string name)
    {
        if (beacons.ContainsKey(index))
        {
            if (name == null)
            {
                return;
            }
            int position = beacons.IndexOfKey(index);
            if (string.Compare((string)beacons.GetByIndex(position), name) == 0)
            {
                return;
            }
            beacons.RemoveAt(position);
        }
        // Example: Set(5, null) on an empty list stores "5", Set(5, "Gate") then replaces it, and
        // a later Set(5, null) keeps "Gate".
        if (name == null)
        {
            beacons.Add(index, index.ToString());
        }
        else
        {
            beacons.Add(index, name);
        }
    }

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
