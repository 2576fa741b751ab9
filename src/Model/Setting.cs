using System.Xml.Serialization;

namespace Portals.Model
{
    /// <summary>
    /// Base of every setting. Identifier is the key the remote config uses for this setting
    /// (AppManagerService.ProcessRemoteConfig); it is written as an XML attribute so it survives a
    /// save and a read.
    /// </summary>
    public class Setting
    {
        [XmlAttribute]
        public string Identifier { get; set; }
    }

    /// <summary>
    /// One setting value. IsOverridden only means something on a portal's own settings: the
    /// portal's value then wins over the shared one.
    /// </summary>
    public class Setting<T> : Setting
    {
        public T Value { get; set; }

        public bool IsOverridden { get; set; } = false;

        public Setting() { }

        public Setting(string identifier, T value)
        {
            Identifier = identifier;
            Value = value;
        }
    }
}
