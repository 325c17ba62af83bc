/*
 * Holds the check states of the main navigation buttons and runs the toggles that switch the
 * right-hand pane between playlist, video details and downloads. Each setter stores its flag and,
 * except FacebookChecked, raises a change notice for bindings. The three click handlers are
 * reached through the commands built in LoadCommands. As long as only they change the flags,
 * exactly one of DetailsChecked, PlaylistChecked and DownloadsChecked stays true. When playlist or
 * downloads becomes checked, they pass the matching view model to the main window's View setter,
 * which places it on the right side.
 */
using OblaVik.Extensions;
using OblaVik.Languages;
using OblaVik.Views;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace OblaVik.ViewModels {
    [LanguageSettings("MainNavigation")]
    public class MainNavigationViewModel : ViewModelBase {

        //FIELDS + PROPERTIES

        private bool searchCecked = false;
        private bool settingsChecked = false;
        private bool activeVideoChecked = false;
        private bool facebookChecked = false;

        #region VideoDetails(PlayAndPlaylist split)
        private bool detailsChecked = false;
        private bool downloadsChecked = false;
        private bool playlistChecked = false;

        #endregion

        //CONSTRUCTOR
        public MainNavigationViewModel() {
            // Starts with search and playlist checked and details and downloads unchecked, which
            // is the one-of-three state the click handlers toggle from.
            SearchChecked = true;
            PlaylistChecked = true;
            LoadCommands();
        }

        #region Properties
        public bool SearchChecked {
            get { return searchCecked; }
            set {
                searchCecked = value;
                OnPropertyChanged("SearchChecked");
            }
        }

        public bool SettingsChecked {
            get { return settingsChecked; }
            set {
                settingsChecked = value;
                OnPropertyChanged("SettingsChecked");
            }
        }

        public bool ActiveVideoChecked {
            get { return activeVideoChecked; }
            set {
                activeVideoChecked = value;
                OnPropertyChanged("ActiveVideoChecked");
            }
        }

        public bool FacebookChecked {
            get { return facebookChecked; }
            set { facebookChecked = value; }
        }

        public bool DetailsChecked {
            get { return detailsChecked; }
            set {
                detailsChecked = value;
                OnPropertyChanged("DetailsChecked");
            }
        }

        public bool DownloadsChecked {
            get { return downloadsChecked; }
            set {
                downloadsChecked = value;
                OnPropertyChanged("DownloadsChecked");
            }
        }

        public bool PlaylistChecked {
            get { return playlistChecked; }
            set {
                playlistChecked = value;
                OnPropertyChanged("PlaylistChecked");
            }
        }
        #endregion

        #region DelegateCommands

        #region VideoDetails (SplitViewCommands)
        public ICommand GoToVideoDetails { get; private set; }
        public ICommand GoToPlaylist { get; private set; }
        public ICommand GoToDownloads { get; private set; }
        #endregion

        #region DelegateCommands loader
        /// <summary>
        /// Load delegate commands and their actions
        /// </summary>
        private void LoadCommands() {

            //Load split view commands
            GoToVideoDetails = new DelegateCommand((obj) => VideoDetailsClicked());
            GoToDownloads = new DelegateCommand((obj) => DownloadsClicked());
            // The command can run only once the main window's PlaylistVM has a current Playlist;
            // this is read through MainWindow.MainWindowViewModel each time the command is
            // queried.
            GoToPlaylist = new DelegateCommand((obj) => PlaylistClicked(), (obj) => MainWindow.MainWindowViewModel.PlaylistVM.Playlist != null);

        }
        #endregion

        #endregion

        #region SplitViewCommands actions
        /// <summary>
        /// Execute if clicked VideoDetails correct button
        /// </summary>
        private void VideoDetailsClicked() {
            // Clicking details when it is already checked falls back to the playlist. With details
            // true, PlaylistChecked is false, so PlaylistClicked takes its else branch, checks
            // playlist and shows PlaylistVM, and the next line clears details again. Otherwise
            // only the flags change and no View is set here.
            DownloadsChecked = false;
            if (DetailsChecked) {
                PlaylistClicked();
                DetailsChecked = false;
            }
            else {
                DetailsChecked = true;
                PlaylistChecked = false;
            }

        }

        /// <summary>
        /// Example: from playlist checked, a click gives details checked and playlist unchecked
        /// without changing View; from any other state it checks playlist, clears details and shows
        /// PlaylistVM.
        /// </summary>
        private void PlaylistClicked() {
            DownloadsChecked = false;
            if (PlaylistChecked) {
                DetailsChecked = true;
                PlaylistChecked = false;
            }
            else {
                PlaylistChecked = true;
                DetailsChecked = false;
                MainWindow.MainWindowViewModel.View = MainWindow.MainWindowViewModel.PlaylistVM;
            }
        }

        /// <summary>
        /// A second click returns to details without changing View, and a first click checks
        /// downloads and shows DownloadListVM; PlaylistChecked is cleared in both cases.
        /// </summary>
        private void DownloadsClicked() {
            PlaylistChecked = false;
            if (DownloadsChecked) {
                DownloadsChecked = false;
                DetailsChecked = true;
            }
            else {
                DetailsChecked = false;
                DownloadsChecked = true;
                MainWindow.MainWindowViewModel.View = MainWindow.MainWindowViewModel.DownloadListVM;
            }
        }
        #endregion
    }
}
