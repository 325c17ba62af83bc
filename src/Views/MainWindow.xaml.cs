/*
 * Hosts the main view and shares its MainWindowViewModel through a static property. Other views
 * read that property while they are being constructed, so it must be assigned before the window or
 * those controls are created. Unless isolated storage holds a non-empty "globalevents" entry, the
 * constructor hooks a keyboard listener whose media keys switch between the video view and the
 * main view. Other handlers send dropped videos to Facebook friends, swap the Facebook menu item
 * once the user is logged in, forward download-format choices and open the Facebook page.
 */
namespace OblaVik.Views
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using OblaVik.ViewModels;
    using OblaVik.Helpers;
    using System.Windows.Threading;
    using System.Threading;
    using OblaVik.Models;
    using OblaVik.Controls.Windows;
    using System.Diagnostics;
    using System.Windows.Input;
    using OblaVik.Services;
    using System.Linq;
    using GongSolutions.Wpf.DragDrop;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public static MainWindowViewModel MainWindowViewModel { get; set; }
        /// <summary>
        /// Captures the dispatcher of the thread that constructs the window.
        /// </summary>
        public DispatcherSynchronizationContext _dispatcher = new DispatcherSynchronizationContext(Dispatcher.CurrentDispatcher);

        public MainWindow()
        {
            InitializeComponent();

            DataContext = MainWindowViewModel;
            RegisterGlobalEvents();
        }
        void RegisterGlobalEvents()
        {
            // A stored "globalevents" entry with at least one element skips the listener entirely;
            // a null or empty entry registers it.
            if (IsolatedSave.Read("globalevents") != null && IsolatedSave.Read("globalevents").Count > 0) return;

            KeyboardListener keyboardListener = new KeyboardListener();
            keyboardListener.KeyDown += (s, e) =>
            {
                switch (e.Key)
                {
                    case Key.SelectMedia: case Key.MediaPlayPause:
                        // Play/pause and select react only when a video with a non-empty title is
                        // loaded, and then show a fresh VideoViewModel.
                        if (VideoViewModel.Video != null && !string.IsNullOrEmpty(VideoViewModel.Video.Title))
                        {
                            MainWindowViewModel.View = new VideoViewModel();
                        }
                        break;
                    case Key.MediaStop:
                        // Stop returns to the main view and clears the current video, again only
                        // when a titled video is loaded.
                        if (VideoViewModel.Video != null && !string.IsNullOrEmpty(VideoViewModel.Video.Title))
                        {
                            MainWindowViewModel.View = MainWindowViewModel;
                            VideoViewModel.Video = null;
                        }
                        break;
                }
            };
        }

        /// <summary>
        /// A new thread queues the action with the user on the window's dispatcher. That thread
        /// then waits in one-second slices until the operation completes or is aborted, so only the
        /// helper thread blocks.
        /// </summary>
        private void MakeDispatcher<T>(Action<T> _action, User _user)
        {
            Thread thread = new Thread(delegate ()
                {
                    DispatcherOperation downloadOperation = this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, _action, _user);
                    DispatcherOperationStatus downloadOperationStatus = downloadOperation.Status;
                    while (downloadOperationStatus != DispatcherOperationStatus.Completed)
                    {
                        downloadOperationStatus = downloadOperation.Wait(TimeSpan.FromMilliseconds(1000));
                        if (downloadOperationStatus == DispatcherOperationStatus.Aborted)
                        {
                            break;
                        }
                    }
                });
            thread.Start();
        }
        private void Online_Facebook_Panel_Drop(object sender, DragEventArgs e)
        {
            // As in the Facebook control, Single throws unless exactly one online friend's ID
            // matches the panel's ToolTip text.
            FacebookService.User user = FacebookViewModel.User.OnlineFriends.Single(usr => usr.ID.Equals((sender as StackPanel).ToolTip.ToString()));
            Video droppedData = new DropInfo(sender, e, null).Data as Video;

            if (droppedData != null)
            {
                MainWindowViewModel.FacebookVM.SendMessage(user, @"http://youtube.com/watch?v=" + droppedData.YoutubeID);
                e.Handled = true;
            }
        }
        private void FacebookMenuItem_Connect_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs when the item loads; if the user is not logged in by then, the item keeps its
            // XAML header and icon.
            if (MainWindowViewModel.FacebookVM != null && MainWindowViewModel.FacebookVM.IsLoggedIn)
            {
                (sender as MenuItem).Header = MainWindowViewModel.FacebookVM.Language.Friends;
                (sender as MenuItem).Icon = new Image()
                {
                    Source = new System.Windows.Media.Imaging.BitmapImage(
                        new Uri(FtpFileService.HttpServer + "/Images/friends.png", UriKind.RelativeOrAbsolute))
                    {
                        DecodePixelHeight = 15,
                        DecodePixelWidth = 15,
                    },
                    Width = 15,
                    Height = 15
                };
            }
        }
        #region Downloads Settings
        /// <summary>
        /// Each format option passes its own key string to SetDefaultDownloadType when checked;
        /// unchecking sends nothing.
        /// </summary>
        private void Flash_Checked(object sender, RoutedEventArgs e)
            => DownloadSettingsViewModel.SetDefaultDownloadType.Execute("flash");
        private void Webm_Checked(object sender, RoutedEventArgs e)
            => DownloadSettingsViewModel.SetDefaultDownloadType.Execute("webm");
        private void Mp4_Checked(object sender, RoutedEventArgs e)
            => DownloadSettingsViewModel.SetDefaultDownloadType.Execute("mp4");
        private void Mp3_Checked(object sender, RoutedEventArgs e)
            => DownloadSettingsViewModel.SetDefaultDownloadType.Execute("mp3");
        private void Aac_Checked(object sender, RoutedEventArgs e)
            => DownloadSettingsViewModel.SetDefaultDownloadType.Execute("aac");
        private void Vorbis_Checked(object sender, RoutedEventArgs e)
            => DownloadSettingsViewModel.SetDefaultDownloadType.Execute("vorbis");
        #endregion
        /// <summary>
        /// Opens the page through the shell's start command, run by a hidden cmd process.
        /// </summary>
        private void Like_Clicked(object sender, EventArgs e)
            => new Process
            {
                StartInfo = new ProcessStartInfo("cmd", "/c \"start http://facebook.com/OblaVik")
                {
                    RedirectStandardOutput = false,
                    UseShellExecute = false,
                    CreateNoWindow = true
                }
            }.Start();
    }
}
