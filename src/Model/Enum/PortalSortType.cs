namespace Portals.Model.Enum
{
    /// <summary>
    /// How a tab sorts its items when no custom order is used. Stored by name in the XML.
    /// </summary>
    public enum PortalSortType
    {
        Name,
        Type,
        LastModifiedDate,
        CreationDate,
        FileSize,
    }
}
