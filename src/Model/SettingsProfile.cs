using System;

namespace Portals.Model
{
    /// <summary>
    /// A named copy of the shared portal settings that can be applied again later.
    /// </summary>
    public class SettingsProfile
    {
        public string Id { get; set; } = Guid.NewGuid().ToString();

        public string Name { get; set; }

        public Settings Settings { get; set; }

        public SettingsProfile() { }

        public SettingsProfile(string name, Settings settings)
        {
            Name = name;
            Settings = settings;
        }
    }
}
