/*
 * Round-trips a license, the display setups and the log level through SerializerService, and
 * checks what the reads give when a file is missing or unreadable. The paths below are built from
 * TestDataFolder.SaveDir so the tests can delete or overwrite the saved files directly. xUnit runs
 * the facts of one class one after another, so these edits don't race the other facts here.
 */
using Portals.Model;
using Portals.Services.ProvidedServices;
using Portals.Static;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Portals.Tests
{
    /// <summary>
    /// Saved files through SerializerService, in the temporary data folder (TestDataFolder).
    /// </summary>
    public class SerializerTests
    {
        private static readonly string LicenseFile = TestDataFolder.SaveDir + "license.ptl";
        private static readonly string DisplaySetupsFile = TestDataFolder.SaveDir + "displaysetups.ptl";
        private static readonly string LogLevelFile = TestDataFolder.SaveDir + "loglevel.ptl";

        [Fact]
        public void LicenseSavesAndReadsBack()
        {
            SerializerService.Instance.SaveLicense(new License { LicenseKey = "ABC-123", IsLicensed = true });

            var read = SerializerService.Instance.RetrieveLicense();

            Assert.Equal("ABC-123", read.LicenseKey);
            Assert.True(read.IsLicensed);
        }

        [Fact]
        public void MissingOrUnreadableFilesGiveTheirEmptyValues()
        {
            // A missing file gives null for the license but an empty list for the display setups.
            File.Delete(LicenseFile);
            File.Delete(DisplaySetupsFile);
            Assert.Null(SerializerService.Instance.RetrieveLicense());
            Assert.Empty(SerializerService.Instance.RetrieveDisplaySetups());

            // A file that exists but can't be parsed gives null for both, so an unreadable display
            // setups file reads differently from a missing one.
            File.WriteAllText(LicenseFile, "not xml");
            File.WriteAllText(DisplaySetupsFile, "<ArrayOfDisplaySetup><broken");
            Assert.Null(SerializerService.Instance.RetrieveLicense());
            Assert.Null(SerializerService.Instance.RetrieveDisplaySetups());
        }

        [Fact]
        public void DisplaySetupsSaveAndReadBackEqual()
        {
            var setups = new List<DisplaySetup>
            {
                new DisplaySetup("Desk", new List<Display>
                {
                    new Display { DeviceName = @"\\.\DISPLAY1", X = 0, Y = 0, Width = 1920, Height = 1080, Primary = true },
                    new Display { DeviceName = @"\\.\DISPLAY2", X = 1920, Y = 0, Width = 2560, Height = 1440, Primary = false },
                })
                { AssociatedLayoutGuid = "layout-1", AutoApplyLayout = true },
            };

            SerializerService.Instance.SaveDisplaySetups(setups);
            var read = SerializerService.Instance.RetrieveDisplaySetups();

            Assert.Single(read);
            Assert.Equal("Desk", read[0].Name);
            Assert.Equal("layout-1", read[0].AssociatedLayoutGuid);
            Assert.True(read[0].AutoApplyLayout);
            // Equals compares the restored displays with the saved ones, which the name and the
            // two fields asserted above don't cover.
            Assert.True(read[0].Equals(setups[0]));
        }

        [Fact]
        public void LogLevelRoundTripsAndMissingFileKeepsCurrentLevel()
        {
            SerializerService.Instance.SaveLogLevel(LogLevel.WARNING);
            Assert.Equal(LogLevel.WARNING, SerializerService.Instance.RetrieveLogLevel());

            File.Delete(LogLevelFile);
            // With the file deleted, the read falls back to whatever level Log.Level currently
            // holds rather than a fixed default.
            Assert.Equal(Log.Level, SerializerService.Instance.RetrieveLogLevel());
        }
    }
}
