/*
 * Maps a playing flag to a brush for WPF bindings: true gives LawnGreen, false gives Transparent,
 * and the reverse maps LawnGreen back to true.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace OblaVik.Converters
{
    public class PlayingToColorConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // Unboxing expects a bool, so null or another type throws.
            var playing = (bool)value;

            if (playing)
            {
                return Brushes.LawnGreen;
            }
            return Brushes.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            var color = (Brush)value;

            // Compares by reference against the shared LawnGreen brush, so any other brush gives
            // false.
            if (color == Brushes.LawnGreen)
            {
                return true;
            }
            return false;
        }

        #endregion
    }
}
