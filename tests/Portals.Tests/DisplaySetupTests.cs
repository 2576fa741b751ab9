/*
 * Checks that DisplaySetup.Equals compares the displays of two setups and ignores their names.
 */
using Portals.Model;
using System.Collections.Generic;
using Xunit;

namespace Portals.Tests
{
    public class DisplaySetupTests
    {
        /// <summary>
        /// Builds a side-by-side pair: 1920x1080 at x 0 and 2560x1440 at x 1920. The two arguments
        /// change only the second width or swap which display is primary, so each false case below
        /// differs from the saved setup in one way.
        /// </summary>
        private static List<Display> TwoDisplays(int secondWidth = 2560, bool firstPrimary = true) => new List<Display>
        {
            new Display { DeviceName = @"\\.\DISPLAY1", X = 0, Y = 0, Width = 1920, Height = 1080, Primary = firstPrimary },
            new Display { DeviceName = @"\\.\DISPLAY2", X = 1920, Y = 0, Width = secondWidth, Height = 1440, Primary = !firstPrimary },
        };

        [Fact]
        public void EqualsIgnoresTheNameAndTellsAChangedDisplayApart()
        {
            var saved = new DisplaySetup("Office", TwoDisplays());

            Assert.True(saved.Equals(new DisplaySetup("Current Display Setup", TwoDisplays())));
            Assert.False(saved.Equals(new DisplaySetup("Office", TwoDisplays(secondWidth: 1920))));
            Assert.False(saved.Equals(new DisplaySetup("Office", TwoDisplays(firstPrimary: false))));
            Assert.False(saved.Equals(new DisplaySetup("Office", TwoDisplays().GetRange(0, 1))));
        }
    }
}
