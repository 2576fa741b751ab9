/*
 * Converts a WPF FamilyTypeface to and from plain values: OpenType integers for weight and
 * stretch, and the style as its name string. fromFamilyTypeface turns a null typeface into normal
 * weight, style and stretch. toFamilyTypeface returns null for null input, rebuilds weight and
 * stretch from the integers, and looks up the style by name, falling back to Normal.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Portals.Model
{
    public class FontSettings
    {
        public int Weight { get; set; }

        public string Style { get; set; }

        public int Stretch { get; set; }

        private FontSettings() { }

        public FontSettings(int weight, string style, int stretch)
        {
            Weight = weight;
            Style = style;
            Stretch = stretch;
        }

        public static FontSettings fromFamilyTypeface(FamilyTypeface familyTypeface)
        {
            if (familyTypeface == null)
            {
                // A null typeface becomes OpenType weight 400, style "Normal" and stretch 5.
                return new FontSettings(FontWeights.Normal.ToOpenTypeWeight(), FontStyles.Normal.ToString(), FontStretches.Normal.ToOpenTypeStretch());
            }

            return new FontSettings(familyTypeface.Weight.ToOpenTypeWeight(), familyTypeface.Style.ToString(), familyTypeface.Stretch.ToOpenTypeStretch());
        }

        public static FamilyTypeface toFamilyTypeface(FontSettings fontSettings)
        {
            if (fontSettings == null)
                return null;


            // Weight and stretch are set outside the try, so any exception from the OpenType
            // conversions here reaches the caller.
            FamilyTypeface newFamilyTypeface = new FamilyTypeface
            {
                Weight = FontWeight.FromOpenTypeWeight(fontSettings.Weight),
                Stretch = FontStretch.FromOpenTypeStretch(fontSettings.Stretch),
            };

            try
            {
                // The lookup ignores case, so "italic" resolves to FontStyles.Italic. An unknown
                // name returns a null property and then throws at GetValue, and a null Style
                // throws here; both fall to Normal.
                var styleProperty = typeof(FontStyles).GetProperty(fontSettings.Style, System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
                newFamilyTypeface.Style = (FontStyle)styleProperty.GetValue(null, null);
            }
            catch (Exception)
            {
                newFamilyTypeface.Style = FontStyles.Normal;
            }

            return newFamilyTypeface;
        }
    }
}
