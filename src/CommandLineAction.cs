namespace Portals
{
    /// <summary>
    /// The action given with -a on the command line.
    /// </summary>
    public enum CommandLineAction
    {
        NONE = 0,
        NEW_PORTAL = 1,
        APPLY_LAYOUT = 2,
        APPLY_SETTINGS_PROFILE = 3
    }
}
