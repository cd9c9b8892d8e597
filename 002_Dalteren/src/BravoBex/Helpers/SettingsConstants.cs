namespace BravoBex.Helpers
{
    /// <summary>
    /// Declares no members.
    /// </summary>
    public class SettingsConstants
    {
    }
}
