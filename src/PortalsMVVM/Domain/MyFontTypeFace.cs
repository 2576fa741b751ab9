/*
 * Holds a font face as plain values: an OpenType weight number, a style name and an OpenType
 * stretch number. fromFamilyTypeface flattens a WPF FamilyTypeface into these values, and
 * toFamilyTypeface rebuilds one. Because Style.ToString() yields the same names the reverse lookup
 * searches, a face keeps its style through a round trip.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace PortalsMVVM.Domain
{
    public class MyFontTypeFace
    {
        public int Weight { get; set; }
        public string Style { get; set; }
        public int Stretch { get; set; }

        /// <summary>
        /// Leaves Weight and Stretch at 0 and Style at null, unlike the 400, Normal, 5 face built
        /// elsewhere.
        /// </summary>
        public MyFontTypeFace()
        {
        }

        public MyFontTypeFace(int weight, string style, int stretch)
        {
            this.Weight = weight;
            this.Style = style;
            this.Stretch = stretch;
        }



        public static MyFontTypeFace fromFamilyTypeface(FamilyTypeface familyTypeface)
        {
            if (familyTypeface == null)
            {
                // A missing face becomes OpenType weight 400 and stretch 5, the normal weight and
                // width, in Normal style.
                return new MyFontTypeFace(400, "Normal", 5);
            }

            return new MyFontTypeFace(familyTypeface.Weight.ToOpenTypeWeight(), familyTypeface.Style.ToString(), familyTypeface.Stretch.ToOpenTypeStretch());
        }

        public static FamilyTypeface toFamilyTypeface(MyFontTypeFace myFontTypeFace)
        {
            if (myFontTypeFace == null)
            {
                // Null maps to null here, not to a default face.
                return null;
            }
            var familyTypeface = new FamilyTypeface();
            familyTypeface.Weight = FontWeight.FromOpenTypeWeight(myFontTypeFace.Weight);
            familyTypeface.Stretch = FontStretch.FromOpenTypeStretch(myFontTypeFace.Stretch);
            try
            {
                // Style is matched case-insensitively against the public static FontStyles
                // properties, so "italic" yields FontStyles.Italic. An unknown or null name makes
                // the lookup or GetValue throw, and the catch then falls back to Normal.
                System.Reflection.PropertyInfo styleProperty = typeof(FontStyles).GetProperty(myFontTypeFace.Style, System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
                familyTypeface.Style = (FontStyle)styleProperty.GetValue(null, null);
            } catch (System.Exception)
            {
                familyTypeface.Style = FontStyles.Normal;
            }
            
            return familyTypeface;
        }

    }
}
