using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// Reaches MainForm's private steps as its menu handlers do, and writes the logs the tests load.
/// </summary>
static class ProgramAccess
{
    const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

    public static object Call(object target, string name, params object[] args)
    {
        return target.GetType().GetMethod(name, Private).Invoke(target, args);
    }

    public static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, Private).GetValue(target);
    }

    public static string TempFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "casius-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    public static string Write(string folder, string name, StringBuilder text)
    {
        string path = Path.Combine(folder, name);
        File.WriteAllText(path, text.ToString());
        return path;
    }

    /// <summary>
    /// A V6 log: a header, transceiver 11 naming beacon 3 "Alpha", acoustic fixes every 2 s
    /// from 10:00:00 for the given count, positions every 10 s around them.
    /// </summary>
    public static StringBuilder V6Log(int fixes, DateTime start)
    {
        var log = new StringBuilder();
        log.AppendLine("HEAD,6," + start.ToString("yyyy/MM/dd HH:mm:ss.fff") + ",Vessel B,x,ES,Echo,5,0,0,0");
        log.AppendLine("TPDR,x,name,index");
        log.AppendLine("TPDR,x,Alpha,3");
        log.AppendLine("ACOUSTIC,x,x,x,ids,x,time,hh,hl,bsum,ns,l,m,Qbsum");
        for (int i = 0; i < fixes; i++)
        {
            DateTime t = start.AddSeconds(2 * i);
            log.AppendLine("ACOUSTIC,x,x,x,\"(11,3,12)\",x," + t.ToString("yyyy/MM/dd HH:mm:ss.fff") + ",1,2,3,4," +
                (1000 + i) + "," + (2000 + i) + ",100");
        }
        log.AppendLine("POSITION,x,x,x,x,time,x,x,x,East,North");
        for (int i = -1; i <= fixes / 5 + 1; i++)
        {
            DateTime t = start.AddSeconds(10 * i);
            log.AppendLine("POSITION,x,x,x,x," + t.ToString("yyyy/MM/dd HH:mm:ss.fff") + ",x,x,x," + (2000 + i) + "," + (1000 + i));
        }
        return log;
    }
}
