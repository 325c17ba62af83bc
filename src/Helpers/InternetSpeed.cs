/*
 * Measures download speed by timing one download of a fixed page and stores it in a shared static
 * field, which keeps 385 until a measurement succeeds.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Windows;
using OblaVik.Languages;

namespace OblaVik.Helpers
{
    public class InternetSpeed
    {
        public static int DownloadSpeed = 385;

        /// <summary>
        /// Being async void, callers cannot await it, so DownloadSpeed changes later.
        /// </summary>
        public static async void CalculateDownloadSpeed()
        {
            using var client = new WebClient();

            var stopWatch = new Stopwatch();

            stopWatch.Start();
            try
            {
                var data = await client.DownloadDataTaskAsync(new Uri("http://www.youtube.com"));
                stopWatch.Stop();
                
                // Bits per second divided by 1024: 128,000 bytes in 1 s give 1,024,000 / 1024 =
                // 1000.
                DownloadSpeed = (int)((data.Length * 8) / stopWatch.Elapsed.TotalSeconds) / 1024;
            }
            catch
            {
                if (LanguageBase.LanguageCode.Equals("el-GR"))
                    MessageBox.Show("Δεν μπορείτε να ανοίξετε το πρόγραμμα μέχρι να αποκτήσετε πρόσβαση στο ιντερνετ", "Αποτυχία σύνδεσης στο ιντερνετ", MessageBoxButton.OK);
                else
                    MessageBox.Show("You cannot open the program until you get internet support", "Internet connection fails", MessageBoxButton.OK);
            }
        }
    }
}
