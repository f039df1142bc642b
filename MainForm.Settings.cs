using System.Windows.Forms;

/// <summary>
/// The part of MainForm that checks the settings and releases what the form holds.
/// </summary>
public partial class MainForm
{
    /// <summary>
    /// Copies the controls into the settings and validates them, setting settingsValid. With
    /// showMessage false it does so quietly; with true the first missing value is reported.
    /// </summary>
    private void ValidateSettings(bool showMessage)
    {
        UpdateSettingsFromControls();
        try
        {
            settings.Validate();
            settingsValid = true;
        }
        catch (ModuleException ex)
        {
            settingsValid = false;
            if (showMessage)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }

    /// <summary>
    /// Releases the form's components and its native block.
    /// </summary>
    private unsafe void ReleaseResources()
    {
        if (components != null)
        {
            components.Dispose();
        }

        if (nativeBuffer != null)
        {
            NativeMemory.Release(nativeBuffer);
            nativeBuffer = null;
        }
    }
}
