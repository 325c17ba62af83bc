using OblaVik.Database;
using OblaVik.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OblaVik.Services
{
    /// <summary>
    /// The themes the program offers and the one in use. Controls read ThisTheme when they are
    /// created, so a new theme shows on the windows and pages opened after SetTheme.
    /// </summary>
    public static class ThemeService
    {
        /// <summary>
        /// The first theme is the default; its name is the one a new account is created with.
        /// </summary>
        public static List<Theme> Themes { get; } = new List<Theme>
        {
            new Theme(new DateTime(2014, 1, 1), "default", "OblaVik", "WhiteSmoke", "White", "WhiteSmoke", "Black", "SlateGray", 12, "Black", null) { IsDefault = true },
            new Theme(new DateTime(2014, 1, 1), "dark", "OblaVik", "#FF1E1E1E", "#FF252526", "#FF1E1E1E", "WhiteSmoke", "SteelBlue", 12, "WhiteSmoke", null, "#FF2D2D30"),
            new Theme(new DateTime(2014, 1, 1), "ocean", "OblaVik", "AliceBlue", "White", "AliceBlue", "MidnightBlue", "SteelBlue", 12, "MidnightBlue", null, "SteelBlue")
        };

        /// <summary>
        /// Starts with the theme saved in the theme settings, or the default one.
        /// </summary>
        public static Theme ThisTheme { get; private set; } =
            Themes.FirstOrDefault(t => t.Name == App.ThemeSettings.ThemeName) ?? Themes[0];

        /// <summary>
        /// Makes the theme the current one, keeps its name in the settings and on the user, and
        /// writes it to the user's row when signed in.
        /// </summary>
        public static void SetTheme(Theme theme, User user)
        {
            ThisTheme = theme;
            App.ThemeSettings.ThemeName = theme.Name;
            user.ThemeName = theme.Name;

            if (App.IsLoggedIn)
            {
                new DatabaseObject<User>().Update(user);
            }
        }
    }
}
