/*
 * Holds the colours, font size, image and designer details of one display theme. Colours are kept
 * as strings, and the full constructor fills every property except HeaderFontSize and IsDefault,
 * which keep 0 and false.
 */
using System;
using System.Windows;

namespace OblaVik.Models
{
    public class Theme
    {

        // Defining default theme

        public Theme()
        {
            // A new instance has no value here yet, so this always sets the default menu colour.
            if (AppMenuBackgroundColor == null)
            {
                AppMenuBackgroundColor = "LightSlateGray";
            }
        }

        /// <summary>
        /// Callers that omit the last argument get the same menu colour as the parameterless
        /// constructor; every other value is stored as given, with no checks.
        /// </summary>
        public Theme(
            DateTime _date,
            string _name,
            string _designerName,
            string _leftBackgroundColor,
            string _centerBackgroundColor,
            string _rightBackgroundColor,
            string _foregroundColor,
            string _headerColor,
            int _fontSize,
            string _buttonForegroundColor,
            Uri _image,
            string _appmenuBackgroundColor = "LightSlateGray"
            )
        {
            Date = _date;
            Name = _name;
            DesignerName = _designerName;
            LeftBackgroundColor = _leftBackgroundColor;
            CenterBackgroundColor = _centerBackgroundColor;
            RightBackgroundColor = _rightBackgroundColor;
            ForegroundColor = _foregroundColor;
            HeaderColor = _headerColor;
            FontSize = _fontSize;
            ButtonForegroundColor = _buttonForegroundColor;

            AppMenuBackgroundColor = _appmenuBackgroundColor;
            Image = _image;
        }

        public DateTime Date { get; set; }
        public String Name { get; set; }

        public string DesignerName { get; set; }
        public string AppMenuBackgroundColor { get; set; }
        public string LeftBackgroundColor { get; set; }

        public string CenterBackgroundColor { get; set; }
        public string RightBackgroundColor { get; set; }
        public string ForegroundColor { get; set; }
        public string HeaderColor { get; set; }
        public int FontSize { get; set; }
        public string ButtonForegroundColor { get; set; }
        /// <summary>
        /// Not set by either constructor, so it stays 0 unless assigned afterwards.
        /// </summary>
        public int HeaderFontSize { get; set; }
        public Uri Image { get; set; }
        public bool IsDefault { get; set; }
    }
}
