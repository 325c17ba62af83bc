using System.Windows.Controls.Primitives;
using OblaVik.Controls.UserControls;
using OblaVik.Languages;

namespace OblaVik.Helpers
{
    public class Notify
    {
        /// <summary>
        /// Shows the user a custom Notify Icon with the specified title and text on it
        /// </summary>
        /// <param name="en_title">The title on the ENGLISH mode</param>
        /// <param name="en_text">The text on the ENGLISH mode</param>
        /// <param name="el_title">The title on the GREEK mode</param>
        /// <param name="el_text">The text on the GREEK mode</param>
        /// <param name="en_tooltip">The tooltip on the ENGLISH mode. Default is "Tube ++ Notify Window". Optional parameter</param>
        /// <param name="el_tooltip">The tooltip on the GREEK mode. Default is "Tube ++ Παράθυρο Ειδοποίησης". Optional parameter</param>
        public static void ShowNotify(string en_title, string en_text, string el_title, string el_text, string en_tooltip = "Tube ++ Notify Window", string el_tooltip = "Tube ++ Παράθυρο Ειδοποίησης")
        {
            // Dispatcher.Invoke runs this on the UI thread and blocks the caller until it
            // finishes, so background threads may call this method.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                var customPopUp = new NotifyWindow();

                // Any language code other than "el-GR" uses the English texts.
                if (LanguageBase.LanguageCode.Equals("el-GR"))
                {
                    AppMenu.TrayIcon.Tray_TaskBarIcon.ToolTipText = el_tooltip;
                    customPopUp.NotifyText = el_text;
                    customPopUp.NotifyTitle = el_title;
                }
                else
                {
                    AppMenu.TrayIcon.Tray_TaskBarIcon.ToolTipText = en_tooltip;
                    customPopUp.NotifyText = en_text;
                    customPopUp.NotifyTitle = en_title;
                }

                // The balloon fades in and closes after 4000 ms.
                AppMenu.TrayIcon.Tray_TaskBarIcon.ShowCustomBalloon(customPopUp,
                PopupAnimation.Fade, 4000);

            });
        }
    }
}
