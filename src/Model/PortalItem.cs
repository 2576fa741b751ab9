namespace Portals.Model
{
    /// <summary>
    /// One entry of a tab's custom sort order.
    /// </summary>
    public class PortalItem
    {
        public string FullPath { get; set; }

        public bool IsDirectory { get; set; }

        public bool IsExecutable { get; set; }

        public PortalItem() { }

        public PortalItem(string fullPath, bool isDirectory, bool isExecutable)
        {
            FullPath = fullPath;
            IsDirectory = isDirectory;
            IsExecutable = isExecutable;
        }
    }
}
