using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

// Windows Forms under Mono wants one thread at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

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

    /// <summary>
    /// Runs the action and answers the text of the first message box it shows, closing it with the
    /// given button.
    /// </summary>
    public static string Message(Action action, DialogResult answer = DialogResult.Cancel)
    {
        string text = null;
        var timer = new Timer { Interval = 50 };
        timer.Tick += (sender, e) =>
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                FieldInfo field = form.GetType().GetField("msgbox_text", Private);
                if (field != null && text == null)
                {
                    text = (string)field.GetValue(form);
                    form.DialogResult = answer;
                }
            }
        };
        timer.Start();
        action();
        timer.Stop();
        return text;
    }

    /// <summary>
    /// Runs the action and answers the first file dialog it shows by typing the path as the file
    /// name and pressing Save.
    /// </summary>
    public static void SaveAs(Action action, string path)
    {
        bool answered = false;
        var timer = new Timer { Interval = 50 };
        timer.Tick += (sender, e) =>
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                var fileName = form.Controls.OfType<ComboBox>().FirstOrDefault(box => box.DropDownStyle == ComboBoxStyle.DropDown && box.GetType() == typeof(ComboBox));
                var save = form.Controls.OfType<Button>().FirstOrDefault(button => button.Text == "Save");
                if (!answered && fileName != null && save != null)
                {
                    answered = true;
                    fileName.Text = path;
                    save.PerformClick();
                }
            }
        };
        timer.Start();
        action();
        timer.Stop();
    }

    /// <summary>
    /// Runs the action under a culture that writes a comma as the decimal separator.
    /// </summary>
    public static void InCommaCulture(Action action)
    {
        CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            action();
        }
        finally
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
        }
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

    /// <summary>
    /// A V5 log circling a beacon at (1000, 2000), 100 deep, with the transceiver 2 starboard and
    /// 3 forward of the antenna, 5 deep, seen from many headings; the USBL fixes and ranges carry
    /// a little scatter.
    /// </summary>
    public static StringBuilder V5CircleLog(DateTime start)
    {
        var log = new StringBuilder();
        log.AppendLine("0,1," + start.ToString("yyyy/MM/dd HH:mm:ss") + ",Vessel A,x,x,Meters");
        log.AppendLine("1,a,b,c,d,time,raw_x,raw_y,raw_d,pitch,roll,heading,quality,x,x,x,range");
        var positions = new StringBuilder();
        for (int i = 0; i < 60; i++)
        {
            double angle = 6.0 * i * Math.PI / 180, heading = 37.0 * i % 360, h = heading * Math.PI / 180;
            double antennaEast = 1000 - 50 * Math.Cos(angle), antennaNorth = 2000 + 50 * Math.Sin(angle);
            double east = antennaEast + 2 * Math.Cos(h) + 3 * Math.Sin(h);
            double north = antennaNorth - 2 * Math.Sin(h) + 3 * Math.Cos(h);
            double range = Math.Sqrt(Math.Pow(1000 - east, 2) + Math.Pow(2000 - north, 2) + 95 * 95) + 0.05 * Math.Sin(7 * i);
            string time = start.AddSeconds(2 * i).ToString("yyyy/MM/dd HH:mm:ss");
            log.AppendLine(string.Format("1,a,b,c,d,{0},{1:F3},{2:F3},100,0,0,{3},1,x,x,x,{4:F3}", time,
                1000 + Math.Sin(3 * i), 2000 + Math.Cos(5 * i), heading, range));
            positions.AppendLine(string.Format("11,a,{0},x,x,x,{1:F3},{2:F3}", time, antennaEast, antennaNorth));
        }
        log.Append(positions);
        log.AppendLine("11,a," + start.AddSeconds(120).ToString("yyyy/MM/dd HH:mm:ss") + ",x,x,x,1000,2050");
        return log;
    }

    /// <summary>
    /// A start sheet for V5CircleLog: estimates some metres off, errors, limits and gates.
    /// </summary>
    public static StringBuilder CircleStartSheet()
    {
        string[] values = { "", "", "11", "Alpha", "0", "", "1010", "1990", "90", "1500", "1500", "0", "0", "0", "5", "0",
            "0", "0", "", "", "", "50", "50", "10", "0", "1", "5", "0.1", "0", "", "", "", "", "90", "10", "", "10",
            "No", "0", "", "0", "0", "0" };
        var sheet = new StringBuilder();
        for (int row = 0; row < values.Length; row++)
        {
            sheet.AppendLine("Row " + (row + 1) + "," + values[row]);
        }
        return sheet;
    }
}
