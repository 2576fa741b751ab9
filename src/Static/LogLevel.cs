namespace Portals.Static
{
    /// <summary>
    /// Log levels in increasing severity; Log drops entries below its Level.
    /// </summary>
    public enum LogLevel
    {
        VERBOSE,
        DEBUG,
        INFO,
        WARNING,
        ERROR,
        NONE
    }
}
