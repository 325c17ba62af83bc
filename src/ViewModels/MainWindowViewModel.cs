/*
 * Central view model of the main window: it owns the child view models, builds the commands the
 * window binds to, and routes navigation through the View setter. View first clears the Navigation
 * flags that do not belong to the target. It then sorts the target by type: playlist, details and
 * download lists go to RightSideViewModel, and a VideoViewModel goes to a separate VideoView
 * window. Any other view model replaces LeftSideViewModel, while the static PrevViewModel and
 * NextViewModel keep a one-step back and forward history.
 */
using OblaVik.Controls.UserControls;
using OblaVik.Extensions;
using OblaVik.Languages;
using OblaVik.Models;
using OblaVik.Services.Downloader;
using OblaVik.ViewModels.Mini;
using OblaVik.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace OblaVik.ViewModels {
    [LanguageSettings("MainWindow")]
    public class MainWindowViewModel : ViewModelBase {
        #region Fields, events, constructor
        private event LoadInitiliazeFinishedHandler LoadInsideSearchFinished;

        private ViewModelBase rightViewModel;
        private ViewModelBase leftSideViewModel;
        /// <summary>
        /// Static, so shared by all instances; the View setter compares these by reference, so a
        /// newly constructed view model never matches them.
        /// </summary>
        public static ViewModelBase PrevViewModel = null;
        public static ViewModelBase NextViewModel = null;

        /// <summary>
        /// Called with a null sender and the new view model after a left-side change only, not for
        /// right-side or video window targets.
        /// </summary>
        public ViewModelChangedHandler ViewModelChanged = null;

        private DownloadSettingsViewModel downloadsettingsVM;
        public DownloadSettingsViewModel DownloadSettingsVM {
            get { return downloadsettingsVM; }
            set { downloadsettingsVM = value; }
        }

        //FIELDS && PROPERTIES
        public bool startUp = true; // used to determine the startup position of split container
        private object _searchesLock = new Object();
        private object _playlistsLock = new object();

        //FIELDS && PROPERTIES
        private MainNavigationViewModel navigation = new MainNavigationViewModel();

        private FacebookViewModel _facebookvm;
        public FacebookViewModel FacebookVM {
            get { return _facebookvm; }
            set { _facebookvm = value; }
        }


        private VideoSearchViewModel videoSearchVM = new VideoSearchViewModel();
        private DownloadListViewModel downloadlistVM = new DownloadListViewModel();
        private PlaylistViewModel playlistVM = new PlaylistViewModel(null, null);
        private PublicPlaylistsViewModel publicPlaylistsVM = new PublicPlaylistsViewModel();

        private StartViewModel startViewModel = new StartViewModel();

        //Used for menu left view.
        private ObservableCollection<User> onlineUsers = new ObservableCollection<User>();
        private ObservableCollection<Models.Video> videossearched = new ObservableCollection<Models.Video>();

        public MainWindowViewModel() {
            // Lets WPF bindings read VideosSearched while other threads change it, provided those
            // threads lock _searchesLock; the field initializer has already created the
            // collection.
            BindingOperations.EnableCollectionSynchronization(VideosSearched, _searchesLock);

            LoadDelegateCommands();
            DefaultViewModel = VideoSearchVM;

            this.downloadsettingsVM = new DownloadSettingsViewModel();

            _facebookvm = new FacebookViewModel();
        }

        #endregion

        #region ViewModels
        public ViewModelBase RightSideViewModel {
            get { return rightViewModel; }
            set {
                rightViewModel = value;
                OnPropertyChanged("RightSideViewModel");
            }
        }

        public ViewModelBase LeftSideViewModel {
            get { return leftSideViewModel; }
            set {
                leftSideViewModel = value;
                OnPropertyChanged("LeftSideViewModel");
            }
        }

        public MainNavigationViewModel Navigation {
            get { return navigation; }
            set {
                navigation = value;
                OnPropertyChanged("Navigation");
            }
        }
        public VideoSearchViewModel VideoSearchVM {
            get { return videoSearchVM; }
            set {
                videoSearchVM = value;
                OnPropertyChanged("VideoSearchVM");
            }
        }

        public DownloadListViewModel DownloadListVM {
            get { return downloadlistVM; }
            set {
                downloadlistVM = value;
                OnPropertyChanged("DownloadListVM");
            }
        }

        public PlaylistViewModel PlaylistVM {
            get { return playlistVM; }
            set {
                playlistVM = value;
                OnPropertyChanged("PlaylistVM");
            }
        }

        public PublicPlaylistsViewModel PublicPlaylistsVM {
            get { return publicPlaylistsVM; }
            set {
                publicPlaylistsVM = value;
                OnPropertyChanged("PublicPlaylistsVM");
            }
        }

        public StartViewModel StartViewModel {
            get { return startViewModel; }
            set {
                startViewModel = value;
                OnPropertyChanged("StartViewModel");
            }
        }

        public ViewModelBase DefaultViewModel { get; set; }

        /// <summary>
        /// Hidden, unlike Collapsed, keeps the layout space of the bound element while the user is
        /// logged out.
        /// </summary>
        public Visibility CanViewRegistedContent {
            get {

                if (App.IsLoggedIn) {
                    return Visibility.Visible;
                }
                else {
                    return Visibility.Hidden;
                }
            }
        }
        #endregion

        #region UserSocialControls
        public ObservableCollection<User> OnlineUsers {
            get { return onlineUsers; }
            set {
                onlineUsers = value;
                OnPropertyChanged("OnlineUsers");
            }
        }

        public ObservableCollection<Models.Video> VideosSearched {
            get { return videossearched; }
            set {
                videossearched = value;
                OnPropertyChanged("VideosSearched");
            }
        }
        #endregion

        #region ViewSwitcher

        /// <summary>
        /// The separate window used for VideoViewModel targets; the View setter recreates it only
        /// after it has closed.
        /// </summary>
        private VideoView videoWindow { get; set; }

        public ViewModelBase View {
            get {
                return LeftSideViewModel;
            }
            set {
                // since VideoViewModel is hosted in another window handle only the nessesary here (update details only)
                if (value is VideoSearchViewModel) {
                    // Each of these four cases clears the three other top-level navigation flags
                    // and leaves the target's own flag unchanged. This chain runs independently of
                    // the pane choice below, so a VideoViewModel passes through both.
                    this.Navigation.SettingsChecked = false;
                    this.Navigation.ActiveVideoChecked = false;
                    this.Navigation.FacebookChecked = false;
                }
                else if (value is VideoViewModel) {
                    this.Navigation.SettingsChecked = false;
                    this.Navigation.SearchChecked = false;
                    this.Navigation.FacebookChecked = false;
                }
                else if (value is SettingsViewModel) {
                    this.Navigation.SearchChecked = false;
                    this.Navigation.ActiveVideoChecked = false;
                    this.Navigation.FacebookChecked = false;
                }
                else if (value is FacebookViewModel) {
                    this.Navigation.SettingsChecked = false;
                    this.Navigation.ActiveVideoChecked = false;
                    this.Navigation.SearchChecked = false;
                }


                // These targets go to the right side and do not touch the back and forward
                // history; the matching PlaylistVM or DownloadListVM property is replaced too, so
                // later commands act on the shown instance.
                if (value is PlaylistViewModel || value is VideoDetailsViewModel || value is DownloadListViewModel) {
                    if (value is PlaylistViewModel)
                        PlaylistVM = value as PlaylistViewModel;
                    if (value is DownloadListViewModel)
                        DownloadListVM = (DownloadListViewModel)value;

                    // Dispatcher.Invoke runs the assignment synchronously on the UI thread, so the
                    // change notice reaches bindings there even when View is set from another
                    // thread.
                    Application.Current.Dispatcher.Invoke(() => { RightSideViewModel = value; });
                }
                else if (value is VideoViewModel) {
                    // A new window is made only when none exists or the last one has closed;
                    // otherwise the open window is reused by swapping its DataContext and title,
                    // so this setter keeps a single video window.
                    if (videoWindow == null || videoWindow.IsClosed) {
                        videoWindow = new VideoView();
                        videoWindow.DataContext = value;
                        videoWindow.Title = value.Title;
                        videoWindow.Show();
                        videoWindow.BringIntoView();
                    }
                    else {
                        videoWindow.DataContext = value;
                        videoWindow.Title = value.Title;
                        videoWindow.Activate();
                        videoWindow.BringIntoView();
                    }
                }
                else {
                    // The view left is the one GoPrev shows; after going back, GoNext shows it again.
                    if (value == PrevViewModel) { PrevViewModel = null; NextViewModel = LeftSideViewModel; }
                    else if (value != LeftSideViewModel) { PrevViewModel = LeftSideViewModel; NextViewModel = null; }
                    // The history lines above must run before this assignment, because they
                    // compare against the old LeftSideViewModel. Example: going from search S to
                    // settings T gives Prev S and Next null. GoPrev to S gives Prev null and Next
                    // T, and GoNext to T gives Prev S and Next null again. Setting the view
                    // already shown leaves both unchanged. value must not be null here, since its
                    // Title is read next.
                    Application.Current.Dispatcher.Invoke(() => { LeftSideViewModel = value; });
                    Application.Current.MainWindow.Title = value.Title;

                    if (ViewModelChanged != null) {
                        ViewModelChanged(null, value);
                    }
                }
            }
        }
        #endregion

        #region DelegateCommands
        public ICommand GoPrev { get; private set; }
        public ICommand GoToSelectedPlayList { get; private set; }
        public ICommand GoNext { get; private set; }
        public ICommand RequestChat { get; private set; }
        public ICommand GoToUserOnlineVideo { get; private set; }
        public ICommand GoToCurrentVideo { get; private set; }
        public ICommand GoToSearch { get; private set; }
        public ICommand AddToPlaylist { get; private set; }
        public ICommand GoToPlaylist { get; private set; }
        public ICommand GoToSettings { get; private set; }
        public ICommand ShareVideoWithOneUser { get; private set; }
        public ICommand ExtractVideo { get; private set; }

        /// <summary>
        /// Load delegate commands and their actions
        /// </summary>
        private void LoadDelegateCommands() {

            //load viewmodels
            GoPrev = new DelegateCommand((obj) => View = MainWindowViewModel.PrevViewModel, (obj) => MainWindowViewModel.PrevViewModel != null);
            // Both history commands are disabled while their static slot is null, which keeps null
            // out of the View setter's left-side branch.
            GoNext = new DelegateCommand((obj) => View = MainWindowViewModel.NextViewModel, (obj) => MainWindowViewModel.NextViewModel != null);
            // obj is read through ToString and int.Parse, so either a string or a boxed number ID
            // works; the command is off for logged-out users and for the user's own ID.
            RequestChat = new DelegateCommand((obj) => reuqestChat(int.Parse(obj.ToString())), (obj) => obj != null && (App.IsLoggedIn == true && !App.ThisUser.ID.Equals(int.Parse(obj.ToString()))));
            GoToUserOnlineVideo = new DelegateCommand((obj) => View = new VideoViewModel((obj as Models.Video)), (obj) => { return canWatchVideo((Models.Video)obj); });
            ShareVideoWithOneUser = new DelegateCommand((obj) => shareVideo((int)obj), (obj) => obj != null && (App.IsLoggedIn == true && App.ThisUser.CurrentVideo != null && !App.ThisUser.ID.Equals((int)obj)));
            GoToSearch = new DelegateCommand((obj) => View = videoSearchVM);
            // && binds tighter than ||, so the command is on when videos are selected, or when the
            // video window is active and VideoViewModel.Video is set.
            AddToPlaylist = new DelegateCommand((video) => addtoplaylist(), (video) => App.SelectedVideos.Count > 0 || videoWindow != null && videoWindow.IsActive && VideoViewModel.Video != null);
            GoToPlaylist = new DelegateCommand((obj) => View = PlaylistVM);
            // obj must be a UserPlaylist. It becomes the current playlist of the one PlaylistVM (which
            // keeps AllPlaylists and the saved ID), so later AddToPlaylist calls fill this playlist.
            GoToSelectedPlayList = new DelegateCommand((obj) => { PlaylistVM.Playlist = obj as Models.UserPlaylist; View = PlaylistVM; });
            // Opens the current video through a parameterless VideoViewModel; it requires the
            // static VideoViewModel.Video and its Author to be set.
            GoToCurrentVideo = new DelegateCommand((obj) => View = new VideoViewModel(), (obj) => VideoViewModel.Video != null && VideoViewModel.Video.Author != null && !(View is VideoViewModel));
            GoToSettings = new DelegateCommand((obj) => View = new SettingsViewModel());
            ExtractVideo = new DelegateCommand((obj) => extractVideoVoid());
        }

        /// <summary>
        /// Converts each chosen file with FlvFile into the download folder, then starts a process
        /// on the folder of the first chosen file. The output name replaces every ".flv" in the
        /// file name with ".mp3", so clip.flv becomes DownloadsPath\clip.mp3. FileNames and
        /// SafeFileNames are read at the same index i.
        /// </summary>
        private void extractVideoVoid() {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.DefaultExt = ".flv";
            openFileDialog.Multiselect = false;
            // Only the dialog title is localized, chosen by comparing LanguageBase.LanguageCode
            // with el-GR.
            if (LanguageBase.LanguageCode.Equals("el-GR")) {
                openFileDialog.Title = "Επιλέξτε το αρχείο που θέλετε να μετατρέψετε";
            }
            else {
                openFileDialog.Title = "Select file which you want to extract/convert";
            }

            openFileDialog.Multiselect = true;
            if (openFileDialog.ShowDialog() == true) {
                // Makes sure the output folder exists; nothing changes if it is already there.
                Directory.CreateDirectory(App.DownloadSettings.DownloadsPath);
                for (int i = 0; i < openFileDialog.FileNames.Count(); i++) {
                    FlvFile ff = new FlvFile(openFileDialog.FileNames[i], App.DownloadSettings.DownloadsPath + "\\" + openFileDialog.SafeFileNames[i].Replace(".flv", ".mp3"));
                    ff.ExtractStreams();
                }
                Process pro = new Process();
                pro.StartInfo.FileName = new FileInfo(openFileDialog.FileNames[0]).Directory.FullName;
                pro.Start();
            }
        }

        /// <summary>
        /// Only switches to a chat already listed in ChatViewModel.AvaibleChats for that user ID;
        /// if there is none, nothing happens. SingleOrDefault throws if two chats share the ID.
        /// </summary>
        private void reuqestChat(int _userWhoIWantToChat) {
            // First check if such chat alredy exists
            if (ChatViewModel.AvaibleChats.SingleOrDefault(obj => obj.OtherUser.ID.Equals(_userWhoIWantToChat)) != null) {
                View = ChatViewModel.AvaibleChats
                    .SingleOrDefault(obj => obj.OtherUser.ID.Equals(_userWhoIWantToChat));
            }
        }

        private void shareVideo(int to_user_id) {
            Application.Current.MainWindow.Cursor = Cursors.Wait;

            Application.Current.MainWindow.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Example: a video that has a Link gives false if the logged-in user already watches a
        /// video with the same title, because the title check, when it applies, replaces the Link
        /// result. With no current video or an empty current title, a non-null Link is enough.
        /// </summary>
        private bool canWatchVideo(Models.Video obj) {

            bool haveaccess = false;

            if (obj != null) {
                haveaccess = obj != null && obj.Link != null;
                if (App.IsLoggedIn && App.ThisUser.CurrentVideo != null && !string.IsNullOrEmpty(App.ThisUser.CurrentVideo.Title)) {
                    haveaccess = obj.Title != App.ThisUser.CurrentVideo.Title;
                }
            }

            return haveaccess;
        }

        #endregion

        #region ShowPlaylist && AddToPlaylist
        /// <summary>
        /// When the video window is active, adds only the video it plays. Otherwise it moves every
        /// selected video from VideosSearched into the current playlist and empties the selection.
        /// PlaylistVM.Playlist must be set, since its Videos list is used directly. updatecompos
        /// runs after either path.
        /// </summary>
        private void addtoplaylist() {
            if (videoWindow != null && videoWindow.IsActive) {
                PlaylistVM.Playlist.Videos.Add(VideoViewModel.Video);
            }
            else {
                foreach (Models.Video v in App.SelectedVideos) {
                    PlaylistVM.Playlist.Videos.Add(v);
                    VideosSearched.Remove(v);
                }
                App.SelectedVideos.Clear();
            }
            PlaylistVM.updatecompos();
        }
        #endregion

        #region PassedViewModelCollection
        public static ObservableCollection<ViewModelBase> PassedViewModels = new ObservableCollection<ViewModelBase>();
        #endregion

        /// <summary>
        /// Forwards to the static TrayBar.TrayBarVM instead of holding its own instance.
        /// </summary>
        public TrayBarViewModel TrayBarVM {
            get {
                return TrayBar.TrayBarVM;
            }
        }
    }
}
