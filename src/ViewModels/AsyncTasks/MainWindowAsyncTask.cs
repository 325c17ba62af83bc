using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using OblaVik.Controls.Windows;
using OblaVik.Database;
using OblaVik.Helpers;
using OblaVik.Languages;
using OblaVik.Models;
using OblaVik.Services;
using OblaVik.ViewModels.Mini;
using OblaVik.Views;

namespace OblaVik.ViewModels.AsyncTasks
{
    public delegate void PlaylistLoadedHandler(IEnumerable<UserPlaylist> playlists);

    /// <summary>
    /// Runs the start-up steps on a worker thread, showing each step's text and the progress on
    /// the StartupWindowViewModel; its Login command is enabled once the progress reaches 100.
    /// When the user has signed in, the user's playlists are loaded and the start-up panel is
    /// hidden.
    /// </summary>
    public class MainWindowAsyncTask
    {
        public static event PlaylistLoadedHandler PlaylistLoaded;

        private StartupWindowViewModel vm;

        public MainWindowAsyncTask(StartupWindowViewModel vm)
        {
            this.vm = vm;
            UserExtented.HasLogged += hasLogged;
            new Thread(run) { IsBackground = true }.Start();
        }

        #region steps
        private void run()
        {
            step(vm.CheckForUpdates, 12, checkForUpdates);
            step(vm.FirstUseStatusText, 25, firstUse);
            step(vm.CalculateDownloadSpeed, 37, InternetSpeed.CalculateDownloadSpeed);
            step(vm.CheckPersonalSettings, 50, () => BackgroundService.StartAutomation());
            step(vm.SearchingVideos, 62, LoadSearchTerms);
            step(vm.LoadingHelp, 75, () => App.HelpViewModel = new HelpViewModel());
            step(vm.CheckLastVideoPlayed, 87, lastVideo);
            step(vm.CheckLogin, 100, checkLogin);
            // The Login button asks CanExecute again only on a requery.
            Application.Current.Dispatcher.Invoke(CommandManager.InvalidateRequerySuggested);
        }

        /// <summary>
        /// A step that fails is reported and the start goes on with the next one.
        /// </summary>
        private void step(string text, int progress, Action action)
        {
            vm.CurrentLoading = text;
            try
            {
                action();
            }
            catch (Exception e)
            {
                CatchExceptionService.Catch(e.GetBaseException().Message, this, false);
            }
            vm.LoadingProgress = progress;
        }

        /// <summary>
        /// The newest updater row (rows come highest id first) when its version is above the
        /// running one; otherwise null.
        /// </summary>
        public static Updater NewerVersion()
        {
            Updater newest = new DatabaseObject<Updater>().List.FirstOrDefault();
            return newest != null && new Version(newest.Version) > Product.Version ? newest : null;
        }

        private void checkForUpdates()
        {
            Updater update = NewerVersion();
            if (update != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    AskTo ask = new AskTo() { Title = vm.CheckForUpdates };
                    ask.contentTxt.Text = LanguageBase.LanguageCode.Equals("el-GR")
                        ? string.Format("Υπάρχει νεότερη έκδοση ({0}). Θέλετε να την κατεβάσετε;", update.Version)
                        : string.Format("A newer version ({0}) is available. Do you want to download it?", update.Version);
                    ask.HasAnswer += answer => { if (answer) Process.Start(update.Link); };
                    ask.ShowDialog();
                });
            }
        }

        /// <summary>
        /// The program's files are fetched once, into a folder that does not exist yet. A failed
        /// fetch removes the folder again, so the next start tries again.
        /// </summary>
        private void firstUse()
        {
            if (!Directory.Exists(FtpFileService.PathToDownload))
            {
                Directory.CreateDirectory(FtpFileService.PathToDownload);
                try
                {
                    FtpFileService.DownloadFiles();
                }
                catch
                {
                    Directory.Delete(FtpFileService.PathToDownload, true);
                    throw;
                }
            }
        }

        /// <summary>
        /// Every stored term, whatever its language: the search box's suggestions and the list
        /// SearchHistory.SaveSearchTerm compares with.
        /// </summary>
        public static void LoadSearchTerms()
        {
            SearchHistory.SearchTerms = new DatabaseObject<SearchHistory>().List.Select(history => history.SearchTerm).ToList();
        }

        private void lastVideo()
        {
            if (App.OtherSettings.AllowPlayLastVideo && !string.IsNullOrEmpty(App.OtherSettings.LastVideoYoutubeID))
            {
                VideoViewModel video = new VideoViewModel(YoutubeService.ConvertFromYID(App.OtherSettings.LastVideoYoutubeID).Result);
                Application.Current.Dispatcher.Invoke(() => MainWindow.MainWindowViewModel.View = video);
            }
        }

        /// <summary>
        /// A saved mail and password sign in at once; otherwise the user signs in with the Login
        /// command.
        /// </summary>
        private void checkLogin()
        {
            if (!string.IsNullOrEmpty(App.UserSettings.Mail) && !string.IsNullOrEmpty(App.UserSettings.Password))
            {
                App.ThisUser.Mail = App.UserSettings.Mail;
                App.ThisUser.Password = App.UserSettings.Password;
                UserExtented.TryLogin(App.ThisUser);
            }
            if (!App.IsLoggedIn)
            {
                vm.CurrentLoading = vm.WaitingUserAuthentication;
            }
        }
        #endregion

        /// <summary>
        /// Runs on the thread that signed in. The user's theme and playlists are loaded, then the
        /// main screen is uncovered.
        /// </summary>
        private void hasLogged()
        {
            Theme theme = ThemeService.Themes.FirstOrDefault(t => t.Name == App.ThisUser.ThemeName);
            // The theme already in use needs no change (SetTheme would only write the same row again).
            if (theme != null && theme != ThemeService.ThisTheme) ThemeService.SetTheme(theme, App.ThisUser);

            List<UserPlaylist> playlists = DatabaseService.UserPlaylists.Result.Where(pl => pl.UserID == App.ThisUser.ID).ToList();
            if (PlaylistLoaded != null) PlaylistLoaded(playlists);

            Application.Current.Dispatcher.Invoke(() => vm.StartupPanelVisibility = Visibility.Collapsed);
        }
    }
}
