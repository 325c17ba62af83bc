/*
 * View model for the download list: it keeps a list of videos, shows that list in a popup or
 * sidebar window, and starts video or audio downloads for its items. Every instance works on one
 * static collection, so items added through any instance appear in all bindings. Each download
 * runs on its own thread: the YouTube watch URL is resolved into VideoInfo candidates, one is
 * chosen by type (falling back to Mp4 or Mp3), and it is written into the downloads folder while
 * progress and completion go to the item's DownloadStatus. Imports and download callbacks change
 * the list off the UI thread, so the list is registered for collection synchronization and changes
 * take a shared lock. Speech support maps recognized phrase indexes onto the same actions.
 */
using OblaVik.Controls.UserControls;
using OblaVik.Extensions;
using OblaVik.Helpers;
using OblaVik.Languages;
using OblaVik.Models;
using OblaVik.Services;
using OblaVik.Services.Downloader;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace OblaVik.ViewModels.Mini
{
    [LanguageSettings("DownloadList")]
    public class DownloadListViewModel : ViewModelBase, SpeechSupported
    {

        /// <summary>
        /// Tracks whether the popup window is visible. The window's IsVisibleChanged handler and
        /// AddVideoToDownload both set it, and the CanExecute of OpenPopup and OpenSidebar reads
        /// it.
        /// </summary>
        private bool isOpen = false;
        public bool IsOpen
        {
            get { return this.isOpen; }
            set
            {
                this.isOpen = value;
                base.OnPropertyChanged("IsOpen");
            }
        }

        /// <summary>
        /// Set by both constructors from the language text LinkToAddText.
        /// </summary>
        public string LinkToAdd { get; set; }

        /// <summary>
        /// Starts as the static VideosList, so a new instance sees the items that earlier instances
        /// or imports added. The setter replaces the static collection as well.
        /// </summary>
        private ObservableCollection<Video> _list = DownloadListViewModel.VideosList;
        public ObservableCollection<Video> List
        {
            get
            {
                return this._list;
            }
            set
            {
                this._list = value;
                DownloadListViewModel.VideosList = value;
                base.OnPropertyChanged("List");
            }
        }

        public ICommand ImportFromFile { get; private set; }

        /// <summary>
        /// Shared store behind List. AddVideoToDownload adds to it directly and skips an item whose
        /// YoutubeID is already present.
        /// </summary>
        public static ObservableCollection<Video> VideosList = new ObservableCollection<Video>();
        /// <summary>
        /// Lock object passed to EnableCollectionSynchronization and taken by each change, because
        /// import and download callbacks touch the list from non-UI threads. Shared, as the list is.
        /// </summary>
        private static object _listLock = new object();
        #region Commands implementations

        public ICommand DownloadVideo { get; private set; }
        public ICommand DownloadVideoFLASH { get; private set; }
        public ICommand DownloadVideoWEBM { get; private set; }
        public ICommand DownloadAudio { get; private set; }
        public ICommand DownloadAudioAAC { get; private set; }
        public ICommand DownloadAudioVORBIS { get; private set; }
        public ICommand RemoveFromList { get; private set; }
        public ICommand DownloadAllVideo { get; private set; }
        public ICommand DownloadAllAudio { get; private set; }
        public ICommand PlayVideo { get; private set; }
        public ICommand OpenPopup { get; private set; }
        public ICommand OpenSidebar { get; private set; }

        #endregion
        /// <summary>
        /// Called by both constructors. It fills in a default downloads path when none is set, then
        /// builds every command this class exposes.
        /// </summary>
        private void LoadDelegateCommands()
        {
            // The default becomes "<Desktop>\Downloads\", built from the current user's Desktop
            // folder.
            if (App.DownloadSettings.DownloadsPath == null || String.IsNullOrEmpty(App.DownloadSettings.DownloadsPath))
            {
                App.DownloadSettings.DownloadsPath = string.Format("{0}\\Downloads\\", Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            }
            // The import runs on its own STA thread (a file dialog needs one), so the dialog and
            // the file read do not run on the UI thread.
            this.ImportFromFile = new DelegateCommand(ob => { Thread import = new Thread(this.ImportFromFileVoid) { IsBackground = true }; import.SetApartmentState(ApartmentState.STA); import.Start(); });
            // Both open commands are disabled while the window is open, so a second click does not
            // try to show it again.
            this.OpenPopup = new DelegateCommand(obj => AddVideoToDownload(null, OpenMode.Popup), obj => this.IsOpen == false);
            this.OpenSidebar = new DelegateCommand(obj => AddVideoToDownload(null, OpenMode.Sidebar), obj => this.IsOpen == false);

            // The strings passed here are the only values DownloadVideoVoid maps to a non-Mp4
            // type.
            this.DownloadVideoFLASH = new DelegateCommand(obj => this.DownloadVideoVoid(obj, "flash"));

            this.DownloadVideoWEBM = new DelegateCommand(obj => this.DownloadVideoVoid(obj, "webm"));

            // With no format string, DownloadVideoVoid uses DefaultVideoType from the download
            // settings.
            this.DownloadVideo = new DelegateCommand(obj => this.DownloadVideoVoid(obj));

            // Enabled only when some item still has Progress 0, meaning no progress has been
            // reported for it yet.
            this.DownloadAllVideo = new DelegateCommand(obj => this.DownloadAllVideoVoid(), obj => this.List.Count > 0 && this.List.Any(ob => ob.DownloadStatus.Progress == 0));

            this.DownloadAllAudio = new DelegateCommand(obj => this.DownloadAllAudioVoid(),
               obj => this.List.Count > 0 && this.List.Any(ob => ob.DownloadStatus.Progress == 0));

            this.DownloadAudio = new DelegateCommand(obj => this.DownloadAudioVoid(obj));
            this.DownloadAudioAAC = new DelegateCommand(obj => this.DownloadAudioVoid(obj, "aac"));
            this.DownloadAudioVORBIS = new DelegateCommand(obj => this.DownloadAudioVoid(obj, "vorbis"));
            this.PlayVideo = new DelegateCommand(obj => this.PlayVideoVoid(obj as Video));
            // Takes the list lock because finished-download handlers call this command from worker
            // threads.
            this.RemoveFromList = new DelegateCommand(obj => { lock (_listLock) this.List.Remove(obj as Video); });

            // Hands this instance to SpeechService; its Actions and OnRecognize members are
            // defined at the end of the class.
            SpeechService.AddSupport(this);
        }

        /// <summary>
        /// Runs on the STA thread started by ImportFromFile. The chosen file is read whole as text
        /// and handed to YoutubeService.DoWorkWithVideos, which calls back with videos. Each
        /// non-null video is copied and added in View mode, so items whose YoutubeID is already
        /// listed are skipped.
        /// </summary>
        private void ImportFromFileVoid()
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.DefaultExt = ".*";
            dlg.Multiselect = false;

            // The Greek title is shown only when the language code is exactly el-GR; any other
            // code gets the English title.
            if (LanguageBase.LanguageCode.Equals("el-GR"))
            {
                dlg.Title = "Επιλέξτε το αρχείο που περιέχει τα βίντεο που επιθυμείτε να κατεβάσετε ";
            }
            else
            {
                dlg.Title = "Select file to import the content of its on download list";
            }


            // The filter accepts any file, and whatever is chosen is read as plain text.
            dlg.Filter = "Any Document (.txt,.doc,.htm,.xml) (.*)|*.*";
            // Show open file dialog box
            bool? result = dlg.ShowDialog();

            if (result == true)
            {

                string input = File.ReadAllText(dlg.FileName);

                YoutubeService.DoWorkWithVideos(video =>
                {
                    if (video == null)
                        return;
                
                    // Only Title, Image and YoutubeID are carried into the new item.
                    Video _video = DownloadListViewModel.ConvertToDownloadVideo(video);
                    // Goes through the main window's DownloadListVM rather than this instance.
                    // Both share the static list, and that path brings the duplicate check and the
                    // View navigation.
                    MainWindowViewModel.DownloadListVM.AddVideoToDownload(_video, OpenMode.View);

                }, input,true);
            }

            // Runs even when the dialog was cancelled, so the downloads view opens either way.
            MainWindowViewModel.Navigation.GoToDownloads.Execute(null);
        }

        /// <summary>
        /// True only for a non-null Video whose Progress is still 0. Null gives false.
        /// </summary>
        private bool CheckDownloadVideo(object _video)
        {
            if (_video != null)
                return (_video as Video).DownloadStatus.Progress == 0;
            else
                return false;
        }

        /// <summary>
        /// SavedDirectory holds the full file path stored when the download finished, so
        /// Process.Start opens that file with its associated program.
        /// </summary>
        private void PlayVideoVoid(Video _video)
        {
                Process.Start(_video.DownloadStatus.SavedDirectory);
        }

        /// <summary>
        /// Maps the format string to a VideoType: "flash" gives Flash, "webm" gives WebM, and any
        /// other value gives Mp4. That includes a default setting that is neither string. The
        /// download then runs on a new foreground thread, so the call returns at once.
        /// </summary>
        public void DownloadVideoVoid(object obj, string commandParameter = null)
        {
            if(commandParameter == null)
                commandParameter = App.DownloadSettings.DefaultVideoType;

            Video _video = (Video)obj;
            VideoType _type = VideoType.Mp4;

            switch (commandParameter)
            {
                case "flash":
                    _type = VideoType.Flash;
                    break;
                case "webm":
                    _type = VideoType.WebM;
                    break;
            }
            // The thread is not marked as a background thread, so a running download keeps the
            // process alive after the windows close.
            new Thread(() => DownloadVideoTask(_video, _type)).Start();
        }

        /// <summary>
        /// Same mapping for audio: "aac" gives Aac, "vorbis" gives Vorbis, and anything else gives
        /// Mp3. This method always passes a type, so the Aac default of DownloadAudioTask is not
        /// used from here.
        /// </summary>
        public void DownloadAudioVoid(object obj, string commandPamameter = null)
        {
            if(commandPamameter == null)
                commandPamameter = App.DownloadSettings.DefaultAudioType;

            Video _video = (Video)obj;
            AudioType _type = AudioType.Mp3;
            switch (commandPamameter)
            {
                case "aac":
                    _type = AudioType.Aac;
                    break;
                case "vorbis":
                    _type = AudioType.Vorbis;
                    break;
            }

            new Thread(() => DownloadAudioTask(_video, _type)).Start();
        }

        /// <summary>
        /// Runs on a worker thread. It creates the downloads folder if needed, then resolves the
        /// watch URL for the item's YoutubeID into VideoInfo entries.
        /// </summary>
        public void DownloadVideoTask(Video _video, VideoType _type = VideoType.Mp4)
        {
            if (_video == null)
                return;

            if (!Directory.Exists(App.DownloadSettings.DownloadsPath))
            {
                Directory.CreateDirectory(App.DownloadSettings.DownloadsPath);
            }

            IEnumerable<VideoInfo> videoInfos = null;

            try
            {
                videoInfos = DownloadUrlResolver.GetDownloadUrls(string.Format("http://youtube.com/watch?v={0}", _video.YoutubeID));

                VideoInfo video = null;
                try
                {
                    // Takes the first entry of the requested type at 1080, 720, 480, 360 or 240 in
                    // the resolver's order, not the highest resolution. When none matches and the
                    // type is not Mp4, it retries with Mp4. For example, a WebM request with only
                    // a 720 Mp4 entry picks that entry.
                    video = videoInfos.First(
                        info => info.VideoType == _type && (info.Resolution == 1080 || info.Resolution == 720 || info.Resolution == 480 || info.Resolution == 360 || info.Resolution == 240));
                }
                catch
                {
                    if (_type != VideoType.Mp4)
                    {
                        video = videoInfos.First(
                            info => info.VideoType == VideoType.Mp4 && (info.Resolution == 1080 || info.Resolution == 720 || info.Resolution == 480 || info.Resolution == 360 || info.Resolution == 240));
                    }
                }

                // The file name is the title without characters that Path.GetInvalidFileNameChars
                // rejects, plus the chosen extension. For example, the title "a/b: c" with ".mp4"
                // becomes "ab c.mp4" inside DownloadsPath.
                var fullDir = Path.Combine(App.DownloadSettings.DownloadsPath, string.Format("{0}{1}", ToFileName(video.Title.Replace("\\\\", "")), video.VideoExtension));

                var downloader = new VideoDownloader(video, fullDir);

                // On completion the item is marked Finished and keeps its file path for PlayVideo.
                // A notification appears if enabled, and with AutoRemoveFinished the item leaves
                // the list through RemoveFromList, which takes the list lock.
                downloader.DownloadFinished += (s, e) =>
                {

                    _video.DownloadStatus.Finished = true;
                    _video.DownloadStatus.SavedDirectory = fullDir;

                    if (App.DownloadSettings.ShowDownloadNotifications)
                        Helpers.Notify.ShowNotify("Download completed", "Download of " + _video.Title + " just finished !",
                                           "Λήψη ολοκληρώθηκε", "Η λήψη του " + _video.Title + " μόλις ολοκληρώθηκε",
                                           "Tube ++ Notify Window", "Tube ++ Παράθυρο Ειδοποίησης");
                    
                        if(App.DownloadSettings.AutoRemoveFinished)
                             this.RemoveFromList.Execute(_video);

                };

                // The percentage is truncated to an int. Once it is above 0, the download-all
                // commands skip this item.
                downloader.DownloadProgressChanged += (s, args) =>
                  _video.DownloadStatus.Progress = (int)args.ProgressPercentage;

                // Both handlers are attached before Execute, so progress and completion from the
                // start of the download are seen.
                downloader.Execute();
            }
            catch
            {
                // Any exception from resolving, selecting, building the path or downloading ends
                // here. A message box appears only when ShowErrors is set; otherwise the failure
                // passes silently.
                if (App.OtherSettings.ShowErrors)
                {
                    if (LanguageBase.LanguageCode.Equals("el-GR"))
                    {

                        MessageBox.Show("Η λήψη βίντεο απέτυχε για άγνωστο λόγο , προσπαθήστε αργότερα", "Αποτυχία", MessageBoxButton.OK, MessageBoxImage.Hand);

                    }
                    else
                    {

                        MessageBox.Show("Video download was unsuccessful , please try again later", "Unsuccessful", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as DownloadVideoTask for audio. An empty or null resolver result returns at
        /// once without any message.
        /// </summary>
        public void DownloadAudioTask(Video _video, AudioType _type = AudioType.Aac)
        {
            if (_video == null)
                return;

            if (!Directory.Exists(App.DownloadSettings.DownloadsPath))
            {
                Directory.CreateDirectory(App.DownloadSettings.DownloadsPath);
            }
            IEnumerable<VideoInfo> videoInfos = null;
            try
            {
                videoInfos = DownloadUrlResolver.GetDownloadUrls(string.Format("http://youtube.com/watch?v={0}", _video.YoutubeID));
                VideoInfo video = null;
                if (videoInfos == null || videoInfos.Count() == 0)
                {
                    return;
                }
                try
                {
                    // Among entries whose audio can be extracted and whose AudioType matches, the
                    // highest AudioBitrate wins. For example, with 128 and 192, the 192 entry is
                    // chosen. If none matches and the type is not Mp3, Mp3 entries are tried the
                    // same way.
                    video = videoInfos.Where(info => info.CanExtractAudio && info.AudioType == _type).OrderByDescending(info => info.AudioBitrate).First();
                }
                catch
                {
                    if (_type != AudioType.Mp3)
                    {
                        video = videoInfos.Where(
                         info => info.CanExtractAudio && info.AudioType == AudioType.Mp3).OrderByDescending(info => info.AudioBitrate).First();
                    }
                }

                // Named like the video file, but with the audio extension.
                var fullDir = Path.Combine(App.DownloadSettings.DownloadsPath, string.Format("{0}{1}", ToFileName(video.Title), video.AudioExtension));

                var audioDownloader = new AudioDownloader(video, fullDir);

                audioDownloader.DownloadFinished += (s, e) =>
                {
                    _video.DownloadStatus.Finished = true;
                    _video.DownloadStatus.SavedDirectory = fullDir;

                    if (App.DownloadSettings.ShowDownloadNotifications)
                        Helpers.Notify.ShowNotify("Download completed", "Download of " + _video.Title + " just finished !",
                                           "Λήψη ολοκληρώθηκε", "Η λήψη του " + _video.Title + " μόλις ολοκληρώθηκε !",
                                           "Tube ++ Notify Window", "Tube ++ Παράθυρο Ειδοποίησης");
                    // Same completion steps as for video; removal goes through the locked
                    // RemoveFromList command.
                    if (App.DownloadSettings.AutoRemoveFinished)
                        this.RemoveFromList.Execute(_video);
                };

                audioDownloader.DownloadProgressChanged += (s, args) =>
                  _video.DownloadStatus.Progress = (int)args.ProgressPercentage;

                audioDownloader.Execute();
            }
            catch
            {
                // Same error rule as for video: a message only when ShowErrors is set, in Greek
                // for el-GR.
                if (App.OtherSettings.ShowErrors)
                {
                    if (LanguageBase.LanguageCode.Equals("el-GR"))
                    {
                        MessageBox.Show("Η λήψη ήχου απέτυχε για άγνωστο λόγο , προσπαθήστε αργότερα", "Αποτυχία", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    else
                    {
                        MessageBox.Show("Audio download was unsuccessful , please try again later", "Unsuccessful", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }
        }

        /// <summary>
        /// Drops every character that is invalid in a file name. A null title gives an empty name.
        /// </summary>
        private static string ToFileName(string title)
        {
            char[] invalid = Path.GetInvalidFileNameChars();
            return new string((title ?? string.Empty).Where(c => !invalid.Contains(c)).ToArray());
        }

        /// <summary>
        /// Starts one video download thread, with the default video type, for each item whose
        /// Progress is 0. The filter is evaluated lazily while the loop runs.
        /// </summary>
        public void DownloadAllVideoVoid()
        {
            var videosToDownload = this.List.Where(ob => ob.DownloadStatus.Progress == 0);
            foreach (var vid in videosToDownload)
            {
                this.DownloadVideoVoid(vid);
                this.DownloadAllAudio.CanExecute(this.List.Any(ob => ob.DownloadStatus.Progress == 0));
            }
        }

        /// <summary>
        /// Same as DownloadAllVideoVoid, but each item gets an audio download of the default audio
        /// type.
        /// </summary>
        public void DownloadAllAudioVoid()
        {
            var videosToDownload = this.List.Where(ob => ob.DownloadStatus.Progress == 0);
            foreach (var vid in videosToDownload)
            {
                this.DownloadAudioVoid(vid);
                this.DownloadAllAudio.CanExecute(this.List.Any(ob => ob.DownloadStatus.Progress == 0));
            }
        }

        #region Download options
        /// <summary>
        /// Created by each constructor; exposes the download options alongside the list.
        /// </summary>
        private DownloadSettingsViewModel _downloadSettingsVM;
        public DownloadSettingsViewModel DownloadSettingsVM
        {
            get { return _downloadSettingsVM; }
            set { _downloadSettingsVM = value; }
        }
        #endregion

        #region Constructors
        public DownloadListViewModel()
        {
            DownloadSettingsVM = new DownloadSettingsViewModel();
            this.LinkToAdd = this.Language.LinkToAddText;
            // Registers the shared list with the shared lock, so WPF bindings take the same lock
            // as the code that changes the list from worker threads.
            BindingOperations.EnableCollectionSynchronization(this.List, _listLock);
            this.LoadDelegateCommands();
        }

        /// <summary>
        /// Seeds the shared list with the given video if it is not null. Unlike AddVideoToDownload,
        /// this adds it without checking for a duplicate YoutubeID.
        /// </summary>
        public DownloadListViewModel(Video _video)
        {
            this.LinkToAdd = this.Language.LinkToAddText;
            BindingOperations.EnableCollectionSynchronization(this.List, _listLock);

            if (_video != null)
            {
                this.List.Add(_video);
            }
            this.LoadDelegateCommands();
            DownloadSettingsVM = new DownloadSettingsViewModel();
        }
        #endregion

        #region Convert to Download video
        /// <summary>
        /// Builds a new Video carrying only Title, Image and YoutubeID from the given one.
        /// </summary>
        public static Video ConvertToDownloadVideo(Video _video)
        {
            return new Video()
            {
                Title = _video.Title,
                Image = _video.Image,
                YoutubeID = _video.YoutubeID
            };
        }
        #endregion

        #region Popup List
        /// <summary>
        /// Created on first use by AddVideoToDownload and then reused, because closing only hides
        /// it.
        /// </summary>
        private Window _popupList;
        public Window PopupList
        {
            get { return this._popupList; }
            set { this._popupList = value; }
        }

        /// <summary>
        /// Starts true. The setter also applies the value to the popup window if one exists.
        /// </summary>
        private bool windowTopMost = true;
        public bool WindowTopMost
        {
            get { return this.windowTopMost; }
            set
            {
                this.windowTopMost = value;
                if (this.PopupList != null)
                {
                    this.PopupList.Topmost = value;
                }
                base.OnPropertyChanged("WindowTopMost");
            }
        }

        /// <summary>
        /// The window is built on the UI dispatcher before this returns, so the caller can show it
        /// at once. Each time it is shown it docks as a sidebar when the last open command was
        /// Sidebar (popupMode).
        /// </summary>
        private void InitializePopupList()
        {

            // Invoke runs the block on the UI thread and waits for it. This is needed because
            // AddVideoToDownload can be reached from the import thread, and a WPF window must be
            // created on the UI thread. Transparency, opacity, background and style are copied
            // from the main window so the popup looks the same.
            Application.Current.Dispatcher.Invoke(() =>
            {
                this.PopupList = new Window();
                this.PopupList.AllowsTransparency = Application.Current.MainWindow.AllowsTransparency;
                this.PopupList.Opacity = Application.Current.MainWindow.Opacity;
                this.PopupList.Background = Application.Current.MainWindow.Background;
                this.PopupList.WindowStyle = Application.Current.MainWindow.WindowStyle;
                this.PopupList.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                this.PopupList.Width = 264;
                this.PopupList.Height = 510;

                StackPanel stackMain = new StackPanel();
                stackMain.HorizontalAlignment = HorizontalAlignment.Left;

                this.PopupList.Resources.Source = new Uri("../Styles.xaml", UriKind.RelativeOrAbsolute);

                // The menu is 254 wide inside a 264-wide window and hides its minimize button.
                stackMain.Children.Add(new AppMenu(AppMenu.ControlWindowType.PopupDowloadList, "OblaVik") { Width = 254, MinimizeVisibility = Visibility.Collapsed });
                stackMain.Children.Add(new OblaVik.Views.Downloads());

                this.PopupList.Content = stackMain;

                // Keeps IsOpen in step with visibility. In Sidebar mode each showing forces
                // Topmost and docks the window in the bottom-right corner of the work area.
                this.PopupList.IsVisibleChanged += (s, e) =>
                {
                    if ((bool)e.NewValue)
                    {
                        this.IsOpen = true;
                        if (this.popupMode == OpenMode.Sidebar)
                        {
                            this.WindowTopMost = true;
                            this.PopupList.Topmost = this.WindowTopMost;
                            Rect workingArea = SystemParameters.WorkArea;

                            // For example, a work area with Right 1920 and Bottom 1040 gives Left
                            // 1920 - 264 = 1656 and Top 1040 - 510 = 530.
                            this.PopupList.Left = workingArea.Right - this.PopupList.Width;
                            this.PopupList.Top = workingArea.Bottom - this.PopupList.Height;
                        }
                    }
                    else
                    {
                        this.IsOpen = false;
                    }
                };
                // Closing only hides the window, as the menu's exit button does, so that it can be
                // shown again (a closed window cannot).
                this.PopupList.Closing += (s, e) => { e.Cancel = true; this.PopupList.Hide(); };
            });
        }

        /// <summary>
        /// View switches the main window to the download list, Popup shows the window, Sidebar
        /// shows it docked and calls AppMenu.ToTray, and Nothing only adds the item.
        /// </summary>
        public enum OpenMode
        {
            View, Popup, Sidebar, Nothing
        };
        /// <summary>
        /// Read by the visibility handler to choose docking. It is changed only when Popup or
        /// Sidebar is requested without a video.
        /// </summary>
        private OpenMode popupMode = OpenMode.Popup;

        /// <summary>
        /// With no video and Popup or Sidebar mode, it only shows or brings back the window. With a
        /// video, it adds the video if its YoutubeID is new and shows the window in Popup mode. The
        /// View mode step and the tray bar update run in every case.
        /// </summary>
        public void AddVideoToDownload(Video _video = null, OpenMode mode = OpenMode.View, string DirectDownloadTo = null)
        {
            if (this.PopupList == null)
            {
                this.InitializePopupList();
            }

            // A null video with View or Nothing falls through to the else branch and adds nothing.
            if (_video == null && (mode == OpenMode.Popup || mode == OpenMode.Sidebar))
            {
                this.popupMode = mode;
                if (mode == OpenMode.Sidebar)
                {
                    AppMenu.ToTray();
                }

                if (!this.IsOpen)
                {
                    this.PopupList.Show();
                    this.IsOpen = true; 
                }
                else if (this.IsOpen == true)
                {
                    // If the window is already open, it is restored from minimized and its Topmost
                    // is reapplied, instead of being shown again.
                    if (this.PopupList.WindowState == System.Windows.WindowState.Minimized)
                    {
                        this.PopupList.WindowState = System.Windows.WindowState.Normal;
                    }
                    this.PopupList.Topmost = this.WindowTopMost;
                }
            }
            else
            {
                if (_video != null)
                {
                        lock (_listLock)
                        {
                            // The duplicate check and the add happen under the lock, so two
                            // threads adding the same ID cannot both insert it.
                            if (!VideosList.Any(ob => ob.YoutubeID == _video.YoutubeID))
                            {
                                VideosList.Add(_video);
                            }
                        }

                    // In Sidebar mode with a video, the item is added but the window is not shown.
                    if (mode == OpenMode.Popup)
                    {
                        if (!this.IsOpen)
                        {
                            this.PopupList.Show();
                            this.IsOpen = true;
                        }
                    }
                }
            }



            //Go to downloadlist
            if (mode == OpenMode.View)
            {
                // Makes the main window display the download list of the main window view model.
                MainWindowViewModel.View = MainWindowViewModel.DownloadListVM;
            }
            else if (mode == OpenMode.Nothing)
            {
                // do nothing
            }

            // Refreshes the tray bar's DownloadListVisibility after every call, whatever the mode.
            Controls.UserControls.TrayBar.TrayBarVM.OnPropertyChanged("DownloadListVisibility");
        }
        #endregion

        #region Speech implementation
        /// <summary>
        /// The position of each phrase is the action number that OnRecognize receives, so the order
        /// must match its cases.
        /// </summary>
        public string[] Actions
        {
            get
            {
                return new string[]
                {
                    "clear download list",
                    "download all video",
                    "download all music",
                    "download first video",
                    "download second video",
                    "download third video",
                    "download first music",
                    "download second music",
                    "download third music"
                };
            }
        }

        /// <summary>
        /// 0 clears the list on the UI thread, 1 and 2 download everything pending, 3 to 5 start a
        /// video download and 6 to 8 an audio download for the first three items. With fewer items
        /// the indexer throws. Numbers outside 0 to 8 do nothing.
        /// </summary>
        public void OnRecognize(int actionNumber)
        {
            switch (actionNumber)
            {
                case 0:
                    // The clear runs through the dispatcher so the bound views are updated on the
                    // UI thread.
                    Application.Current.Dispatcher.Invoke(() => this.List.Clear());
                    break;
                case 1:
                    this.DownloadAllVideoVoid();
                    break;
                case 2:
                    this.DownloadAllAudioVoid();
                    break;
                case 3:
                    this.DownloadVideoVoid(this.List[0]);
                    break;
                case 4:
                    this.DownloadVideoVoid(this.List[1]);
                    break;
                case 5:
                    this.DownloadVideoVoid(this.List[2]);
                    break;
                case 6:
                    this.DownloadAudioVoid(this.List[0]);
                    break;
                case 7:
                    this.DownloadAudioVoid(this.List[1]);
                    break;
                case 8:
                    this.DownloadAudioVoid(this.List[2]);
                    break;
            }
        }
        #endregion
    }
}
