using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Portals.Views
{
    /// <summary>
    /// Four doubles (left, top, right, bottom) to a Thickness: the item and content-area margins.
    /// </summary>
    public class MarginConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Any(value => value == DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }
            return new Thickness((double)values[0], (double)values[1], (double)values[2], (double)values[3]);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Image path, Stretch, TileMode, tile width and tile height to the background brush of the
    /// header or the content area; null (no image) when the file is missing or can't be read.
    /// </summary>
    public class ImageBrushConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string path = values[0] as string;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }
            try
            {
                var image = new BitmapImage();
                image.BeginInit();
                // OnLoad reads the file now, so the image file is not kept open.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = new Uri(path);
                image.EndInit();
                image.Freeze();

                var brush = new ImageBrush(image) { Stretch = (Stretch)values[1], TileMode = (TileMode)values[2] };
                if (brush.TileMode != TileMode.None)
                {
                    // Each tile is drawn at the given size in pixels, from the top left corner.
                    brush.ViewportUnits = BrushMappingMode.Absolute;
                    brush.Viewport = new Rect(0, 0, (double)values[3], (double)values[4]);
                }
                return brush;
            }
            catch (Exception e)
            {
                Static.Log.Error("Failed to load the background image " + path + ": " + e.Message);
                return null;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// ActualWidth, ActualHeight, corner radius and border thickness to the rounded clip of the
    /// portal's inside, so the header and content corners follow the window border.
    /// </summary>
    public class RoundedClipConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Any(value => value == DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }
            double radius = Math.Max(0, (double)values[2] - (double)values[3]);
            return new RectangleGeometry(new Rect(0, 0, (double)values[0], (double)values[1]), radius, radius);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// ColumnHeaderTextAlignment (0 Center, 1 Left, 2 Right) to a HorizontalAlignment.
    /// </summary>
    public class ColumnAlignmentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (int)value switch
            {
                1 => HorizontalAlignment.Left,
                2 => HorizontalAlignment.Right,
                _ => HorizontalAlignment.Center,
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
