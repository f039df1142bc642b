/*
 * Builds a borderless, centred window without a taskbar entry that shows a logo from the
 * assembly's embedded resources, the title, and the running assembly's version. The controls sit
 * at fixed pixel bounds stacked down a 360 by 190 client area.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// The splash shown at an interactive start and the Help > About window.
/// </summary>
public class AboutForm : Form
{
    public AboutForm()
    {
        var resourceManager = new System.Resources.ResourceManager("CASIUS.CASIUS", Assembly.GetExecutingAssembly());
        PictureBox logo = new PictureBox();
        // A resource name that is absent gives null, which leaves the picture box empty rather
        // than failing.
        logo.Image = (Bitmap)resourceManager.GetObject("ixmebex");
        logo.SizeMode = PictureBoxSizeMode.Zoom;
        logo.SetBounds(20, 20, 320, 80);
        Label title = new Label();
        title.Text = "CASIUS";
        title.Font = new Font("Arial", 18f, FontStyle.Bold);
        title.SetBounds(20, 110, 320, 34);
        Label version = new Label();
        version.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
        version.SetBounds(20, 150, 320, 20);
        Controls.Add(logo);
        Controls.Add(title);
        Controls.Add(version);
        ClientSize = new Size(360, 190);
        // With no border there is no title bar or close box, so the caller must close the form.
        FormBorderStyle = FormBorderStyle.None;
        StartPosition = FormStartPosition.CenterScreen;
        ShowInTaskbar = false;
        Text = "About CASIUS";
    }
}
