/*
 * Holds a licence key, empty by default, and a licensed flag.
 */
namespace Portals.Model
{
    public class License
    {
        public string LicenseKey { get; set; } = "";

        public bool IsLicensed { get; set; } = false;
    }
}
