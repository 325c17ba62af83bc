using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using OblaVik.Controls;
using OblaVik.Settings;
using System.Windows.Threading;
using OblaVik.Languages;
using OblaVik.ViewModels.Mini;
using System.Diagnostics;
using OblaVik.Services;
using OblaVik.Helpers;
using System.Globalization;
using OblaVik.ViewModels;
using OblaVik.Models;
using OblaVik.Views;
using OblaVik.Database;

namespace OblaVik
{
    public class App : Application
    {
        public App()
        {
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            Exit += new ExitEventHandler(this.App_Exit);
        }

        #region Fields

        private static ObservableCollection<Video> selectedVideos;

        public static string FirstArgument;
        #endregion

        #region Methods

        private void App_Exit(object sender, ExitEventArgs e)
        {
            try
            {
                //Cleaning everything that is pending to dispose
                foreach (ViewModelBase viewModel in MainWindowViewModel.PassedViewModels)
                {
                    if (viewModel is VideoViewModel)
                    {

                    }
                }

                //Killing the browser thread
                if (Views.MainWindow.MainWindowViewModel.PlaylistVM.Browser != null)
                {
                    Views.MainWindow.MainWindowViewModel.PlaylistVM.Browser.ForceClose();
                }

                //Save all the settings
                UserSettings.Save();
                OtherSettings.Save();
                AutomationSettings.Save();
                LanguageSettings.Save();
                ThemeSettings.Save();
                DownloadSettings.Save();

                //Bring back the user's preference
                WindowsHelper.ShowTaskBar();

                //Stop the background service
                BackgroundService.Stop();

                //Save the user playlists
                DataCollection<UserPlaylist>.Save();
                DataCollection<Video>.Save();
            }
            catch (Exception ex)
            {
                CatchExceptionService.Catch(ex.Message, null, false);
            }
        }

        private void App_Startup(object sender, StartupEventArgs e)
        {
        }
        
        #endregion

        #region Properties and Fields

        public static HelpViewModel HelpViewModel { get; set; }

        //Determines if the user has verified
        static bool isLoggedIn = false;
        static User thisUser = new User();

        public static bool IsLoggedIn
        {
            get { return isLoggedIn; }
            set { isLoggedIn = value; }
        }
        
        public static User ThisUser
        {
            get { return thisUser; }
            set { thisUser = value; }
        }
        
        public static UserSettings UserSettings = new UserSettings();

        public static OtherSettings OtherSettings = new OtherSettings();
        public static OblaVik.Settings.LanguageSettings LanguageSettings = new OblaVik.Settings.LanguageSettings();

        public static ThemeSettings ThemeSettings = new ThemeSettings();
        public static AutomationSettings AutomationSettings = new AutomationSettings();
        public static DownloadSettings DownloadSettings = new DownloadSettings();
        #endregion

        static ThreadStart ResetSyncDownloadRun;
        public static ObservableCollection<Video> SelectedVideos
        {
            get { if (selectedVideos == null) selectedVideos = new ObservableCollection<Video>(); return selectedVideos; }
            set { selectedVideos = value; }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            if (e.Args != null)
                if (e.Args.Length > 0)
                    if (e.Args[0].Contains(".oblavik"))  //Means that the user clicked to open a .oblavik file
                        FirstArgument = e.Args[0];  //Save this value because this will be the file that will be retrieved from the user

            if (LanguageSettings.LanguageCode == null)
            {
                if (Thread.CurrentThread.CurrentCulture.DisplayName.Equals(new CultureInfo("el-GR").DisplayName))
                {
                    LanguageSettings.LanguageCode = "el-GR";
                    LanguageBase.LanguageCode = "el-GR";
                }
                else
                {
                    LanguageSettings.LanguageCode = "en-US";
                    LanguageBase.LanguageCode = "en-US";
                }
            }
            else
            {
                LanguageBase.LanguageCode = LanguageSettings.LanguageCode;
            }

            //Start the catch service before everything
            CatchExceptionService.Start();

            StartupWindow startupWindow = new StartupWindow();
            startupWindow.Visibility = Visibility.Visible;
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            Application.Current.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(Current_DispatcherUnhandledException);
            startupWindow.Show();

            //Start the speech recognition service if activated
            new Thread(() =>
            {
                if (OtherSettings.EnableSpeechRecognition)
                {
                    SpeechService.Start();
                }
            }).Start();
        }

        void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            CatchExceptionService.Catch(e.Exception.Message, null, true);
            MainWindow.Close();
        }

        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            CatchExceptionService.Catch(e.ExceptionObject.ToString(), null, true);
            Dispatcher.Invoke(() => MainWindow.Close());
        }

        [STAThread]
        public static void Main()
        {
            App app = new App();
            app.Run();
        }
    }
}
