using System;
using System.Configuration;

namespace OblaVik.Database
{
    /// <summary>
    /// Where the database is and what time it is for it.
    /// </summary>
    public static class DatabaseConnection
    {
        /// <summary>
        /// The "OblaVik" connection string of the program's configuration, or the server on this
        /// machine when the configuration has none.
        /// </summary>
        public static string conString =
            ConfigurationManager.ConnectionStrings["OblaVik"]?.ConnectionString
            ?? "Server=127.0.0.1;Port=3306;Database=oblavik;Uid=oblavik;Pwd=oblavik;";

        /// <summary>
        /// The time in Greece. Windows names the zone "GTB Standard Time", other systems
        /// "Europe/Athens".
        /// </summary>
        public static DateTime GreekDateNow
        {
            get
            {
                TimeZoneInfo greece;
                try
                {
                    greece = TimeZoneInfo.FindSystemTimeZoneById("GTB Standard Time");
                }
                catch (TimeZoneNotFoundException)
                {
                    greece = TimeZoneInfo.FindSystemTimeZoneById("Europe/Athens");
                }
                return TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, greece);
            }
        }
    }
}
