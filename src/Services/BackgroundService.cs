/*
 * Watches the clipboard on a timer and sends newly copied text to YoutubeService, then adds each
 * returned video to the playlist or queues and downloads it, depending on App.AutomationSettings.
 * StartAutomation builds the timer, attaches the handler and starts it only when the settings
 * allow automation. Stop halts it. The static Timer, Started and HandledText fields are shared by
 * both calls, so there is one watcher per process.
 */
using OblaVik.Helpers;
using OblaVik.Models;
using OblaVik.Services;
using OblaVik.ViewModels.Mini;
using static OblaVik.Views.MainWindow;
using System.Timers;
using System.Windows;

namespace OblaVik.Services
{
    public class BackgroundService
    {
        private static Timer Timer = new Timer(3800);
        private static bool Started = false;
        // The clipboard text already handled, so a copied link is sent once and not on every tick.
        private static string HandledText = null;

        /// <summary>
        /// Starts the automation process for Youtube
        /// </summary>
        public static void StartAutomation(double interval = 3800)
        {
            // Started guards against a second timer and a second handler running at once.
            if (!Started)
            {
                // A new timer on each start, so the handler below is attached to it once.
                Timer = new Timer(interval);
                Timer.Elapsed += (s, e) =>
                {
                    // Elapsed fires on a thread-pool thread, and WPF clipboard and view-model
                    // access must run on the UI thread, so the whole tick is marshalled through
                    // the dispatcher.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // Text that contains VideoViewModel.CopyParameterFromOblaVik is skipped,
                        // as is text equal to the last handled value.
                        if (Clipboard.ContainsText() && Clipboard.GetText() != HandledText &&
                            !Clipboard.GetText().Contains(ViewModels.VideoViewModel.CopyParameterFromOblaVik))
                        {
                            // This is recorded before the work runs, so the same text is not sent
                            // again even when no video comes back.
                            HandledText = Clipboard.GetText();
                            YoutubeService.DoWorkWithVideos(video =>
                            {
                                // A null video ends the callback with nothing added or downloaded.
                                if (video == null) return;
                                /* Allow Automatic Playlist */
                                if (App.AutomationSettings.AllowAutomaticPlaylist)
                                {
                                    /* Add the video to playlist */
                                    MainWindowViewModel.PlaylistVM.Playlist.Videos.Add(video);

                                    // English and Greek versions of the title and message are
                                    // passed together.
                                    Notify.ShowNotify("Playlist update",
                                                      "Video " + video.Title + " was added to playlist , you can disable it from personal settings",
                                                      "Αλλαγή της λίστας αναπαραγωγής",
                                                      "Το βίντεο " + video.Title + " προστέθηκε στην λίστα αναπαραγωγής , μπορείτε να το απενεργοποιήσετε από τις προσωπικές ρυθμίσεις σας",
                                                      "OblaVik Playlist update",
                                                      "OblaVik Αλλαγή λίστας αναπαραγωγής");
                                }
                                /* End */

                                /* Download Automatic Video Audio */
                                else
                                {
                                    // Reached whenever the playlist option is off; the video is
                                    // added to the download list before its download begins.
                                    var downloadvideo = DownloadListViewModel.ConvertToDownloadVideo(video);
                                    MainWindowViewModel.DownloadListVM.AddVideoToDownload(downloadvideo);
                                    // Audio is downloaded only when AllowAutomaticDownloadAudio is
                                    // set, otherwise the full video is.
                                    if (App.AutomationSettings.AllowAutomaticDownloadAudio)
                                    {
                                        MainWindowViewModel.DownloadListVM.DownloadAudioVoid(downloadvideo);
                                    }
                                    else MainWindowViewModel.DownloadListVM.DownloadVideoVoid(downloadvideo);
                                }
                                /* End */
                            }, Clipboard.GetText(), true);
                        }
                    });
                };

                // If downloads are disallowed or no option is enabled, the timer is built but
                // never started and Started stays false.
                if (!App.AutomationSettings.DisallowAutomaticDownloads && (App.AutomationSettings.AllowAutomaticPlaylist ||
                    App.AutomationSettings.AllowAutomaticDownloadVideo || App.AutomationSettings.AllowAutomaticDownloadAudio))
                {
                    Timer.Start();
                    Started = true;
                }
            }
        }

        /// <summary>
        /// Stop Automation
        /// </summary>
        public static void Stop()
        {
            if (Timer != null)
            {
                // Resetting Started lets a later StartAutomation build a fresh timer.
                if (Started)
                {
                    Timer.Stop();
                    Started = false;
                }
            }
        }
    }
}
