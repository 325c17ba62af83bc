/*
 * Drives a video search screen: it builds a query from the search text and the chosen order, feed,
 * uploader and categories, then passes it to a YouTube service, which raises an event with the
 * results. Results can be played in place, toggled into a selection shared across the app, moved
 * to the playlist, queued for download in a chosen format, copied as a link, or opened in a
 * browser or a separate window. Both constructors call LoadDelegatedCommands, which creates every
 * command and registers with the speech service. Speech phrases are matched to actions by their
 * index in Actions.
 */
using OblaVik.Controls.HardCoded;
using OblaVik.Extensions;
using OblaVik.Languages;
using OblaVik.Models;
using OblaVik.Services;
using OblaVik.ViewModels.Mini;
using OblaVik.Views;
using OblaVik.Views.Mini;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace OblaVik.ViewModels
{
    [LanguageSettings("VideoSearch")]
    public class VideoSearchViewModel : ViewModelBase, SpeechSupported
    {
        /// <summary>
        /// One service instance per view model; the SearchCompleted handler attached in
        /// LoadDelegatedCommands sends the results of every search run on it to this view model's
        /// VideoList.
        /// </summary>
        public YoutubeService Youtube = new YoutubeService();

        public ICommand GoToVideo { get; private set; }
        public ICommand AddToSelectionListOrPlay { get; private set; }

        public ICommand Search { get; private set; }

        public ICommand OpenToNewWindow { get; private set; }

        public ICommand AddToPlaylist { get; private set; }
        public ICommand AddToDownloadList { get; private set; }
        public ICommand DownloadMp4 { get; private set; }
        public ICommand DownloadFlash { get; private set; }
        public ICommand DownloadWebm { get; private set; }
        public ICommand DownloadMp3 { get; private set; }
        public ICommand DownloadAac { get; private set; }
        public ICommand DownloadVorbis { get; private set; }

        public ICommand CopyLink { get; private set; }
        public ICommand OpenToBrowser { get; private set; }

        private void LoadDelegatedCommands()
        {
            // Search is enabled only while Name holds text; a null or empty term disables the
            // command.
            Search = new DelegateCommand(obj => search(), obj => string.IsNullOrEmpty(Name) ? false : true);
            // When results arrive, they become the result list, the normal cursor comes back and
            // the search term is saved (when the settings let search terms be published) on a
            // background task so the UI thread is not held up. Subscribed once, so each search
            // saves its term once.
            Youtube.SearchCompleted += (ObservableCollection<Video> list) =>
            {
                VideoList = list;
                System.Windows.Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Arrow;
                if (App.OtherSettings.CanPublishSearchTerms) System.Threading.Tasks.Task.Factory.StartNew(() => SearchHistory.SaveSearchTerm(Name));
            };

            // The parameter is cast with as, so a parameter that is not a Video reaches
            // addtoselectionlistorplayvideo as null.
            AddToSelectionListOrPlay = new DelegateCommand((video) => addtoselectionlistorplayvideo(video as Video));

            // Must run before any search, because it sets UploaderName and creates
            // SelectedCategories, which search reads.
            LoadAdvancedSettingsDelegatedCommands();

            OpenToNewWindow = new DelegateCommand(obj => openToNewWindow(obj as Video));

            // Moves a result: it is added to the playlist, then removed from the list held by the
            // main window's search view model, which need not be this instance's VideoList.
            AddToPlaylist = new DelegateCommand(obj =>
            {
                MainWindowViewModel.PlaylistVM.Playlist.Videos.Add(obj as Video);
                MainWindowViewModel.VideoSearchVM.VideoList.Remove(obj as Video);
            });

            //note to myself: if someone drag into the downloadList trigger the below command, he/she will open the downloadlistview

            AddToDownloadList = new DelegateCommand(obj => MainWindowViewModel.DownloadListVM.AddVideoToDownload(obj as Video, DownloadListViewModel.OpenMode.View, null));

            // The format text given here is passed by download_generic to the download list; the
            // three audio formats also pass true so the audio start path is taken.
            DownloadMp4 = new DelegateCommand((obj) => download_generic(obj, "mp4"));

            DownloadFlash = new DelegateCommand((obj) => download_generic(obj, "flash"));

            DownloadWebm = new DelegateCommand((obj) => download_generic(obj, "webm"));

            DownloadMp3 = new DelegateCommand((obj) => download_generic(obj, "mp3", true));

            DownloadAac = new DelegateCommand((obj) => download_generic(obj, "aac", true));

            DownloadVorbis = new DelegateCommand((obj) => download_generic(obj, "vorbis", true));

            // The link comes from the parameter's ToString, so a null parameter throws here.
            CopyLink = new DelegateCommand(obj => VideoViewModel.Copy_Video_Link(obj.ToString()));

            OpenToBrowser = new DelegateCommand(obj => VideoViewModel.Open_Video_To_Browser(obj.ToString()));

            // Registers this object, so the speech service can read Actions and call OnRecognize
            // with a matching index.
            SpeechService.AddSupport(this);
        }

        /// <summary>
        /// The video is added to the download list in view mode, then its download starts; isaudio
        /// picks the audio or the video start method, and both get the same format text. The cast
        /// is direct, so a parameter that is not a Video throws InvalidCastException.
        /// </summary>
        private void download_generic(object obj, string parameter, bool isaudio = false)
        {
            var video = (Video)obj;
            MainWindowViewModel.DownloadListVM.AddVideoToDownload(video, DownloadListViewModel.OpenMode.View, parameter);
            if (isaudio)
            {
                MainWindowViewModel.DownloadListVM.DownloadAudioVoid(video, parameter);
            }
            else
            {
                MainWindowViewModel.DownloadListVM.DownloadVideoVoid(video, parameter);
            }
        }

        private void addtoselectionlistorplayvideo(Video video)
        {
            // Holding either Ctrl or either Shift turns a click into a toggle: a video already in
            // the shared selection is removed, otherwise it is added, so two modified clicks leave
            // the selection as it was. A plain click replaces the main window's current view with
            // a player view of that video.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl) || Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                if (SelectedVideos.Contains(video))
                {
                    SelectedVideos.Remove(video);
                }
                else
                {
                    SelectedVideos.Add(video);
                }
            }
            else
            {
                OblaVik.Views.MainWindow.MainWindowViewModel.View = new VideoViewModel(video);
            }
        }

        /// <summary>
        /// Starts non-empty, so the Search command is enabled as soon as the view loads.
        /// </summary>
        private string name = "Northwind Media";




        public string UploaderName { get; set; }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Number of results requested from the service for each search.
        /// </summary>
        private int maxResults = 16;

        public int MaxResults
        {
            get
            {
                return maxResults;
            }
            set
            {
                maxResults = value;
                OnPropertyChanged("MaxResults");
            }
        }

        /// <summary>
        /// Starts empty; each completed search replaces the whole collection, which is why the
        /// setter raises the change notification.
        /// </summary>
        private ObservableCollection<Video> videoList = new ObservableCollection<Video>();

        public ObservableCollection<Video> VideoList
        {
            get
            {
                return videoList;
            }
            set
            {
                videoList = value;
                OnPropertyChanged("VideoList");
            }
        }

        /// <summary>
        /// Nothing is stored here: reads and writes go straight to App.SelectedVideos, so every
        /// view model using it shares one selection.
        /// </summary>
        public ObservableCollection<Video> SelectedVideos
        {
            get
            {
                return OblaVik.App.SelectedVideos;
            }
            set
            {
                OblaVik.App.SelectedVideos = value;
            }
        }



        /// <summary>
        /// Filled by the category check boxes and passed to the service as is, including when it is
        /// empty.
        /// </summary>
        public List<SearchCategories> SelectedCategories { get; set; }

        public OrderBy SelectedOrderBy { get; set; }


        public SearchTerm SelectedSearchTerm { get; set; }

        public ICommand SelectCategory { get; private set; }
        public ICommand SelectOrderBy { get; private set; }
        public ICommand SelectSearchTerm { get; set; }

        /// <summary>
        /// Lock object given to WPF so that the bound collection can be changed from threads other
        /// than the UI thread.
        /// </summary>
        private object _searchesLock = new object();

        public VideoSearchViewModel()
        {
            LoadDelegatedCommands();
            BindingOperations.EnableCollectionSynchronization(VideoList, _searchesLock);
        }
        /// <summary>
        /// VideoList is assigned before the commands are built and before synchronization is
        /// enabled, so both apply to the supplied list rather than the default empty one.
        /// </summary>
        public VideoSearchViewModel(ObservableCollection<Video> list)
        {
            VideoList = list;
            LoadDelegatedCommands();
            title = "";
            BindingOperations.EnableCollectionSynchronization(VideoList, _searchesLock);
        }

        private void LoadAdvancedSettingsDelegatedCommands()
        {
            // UploaderName starts as the localized prompt text; search treats that exact text as
            // meaning no uploader was entered.
            UploaderName = Language.WriteUploader;
            SelectedCategories = new List<SearchCategories>();
            SelectCategory = new DelegateCommand((ob) =>
            {
                var cat = (ob as CheckBoxSearchCategory).Category;
                // Toggle: a category already in the list is removed and any other is added, so
                // checking and then unchecking a box leaves the list unchanged.
                if (SelectedCategories.Exists(obj => obj.Equals(cat)))
                {
                    SelectedCategories.Remove(cat);
                }
                else SelectedCategories.Add(cat);
            });

            SelectOrderBy = new DelegateCommand((ob) =>
            {
                // The clicked radio button carries the enum value; the last one clicked wins.
                SelectedOrderBy = (ob as RadioButtonOrderBy).OrderBy;
            });

            SelectSearchTerm = new DelegateCommand((ob) =>
            {
                SelectedSearchTerm = (ob as RadioButtonSearchTerm).Term;
            });
        }

        private void search()
        {
            // The wait cursor stays until the SearchCompleted handler sets the arrow cursor again.
            System.Windows.Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Wait;

            // The order defaults to "relevance"; otherwise the enum name is lowercased, except
            // "viewcount", which is sent as "viewCount" with its capital C kept.
            string orderby = "relevance";
            if (!string.IsNullOrEmpty(SelectedOrderBy.ToString()))
            {
                if (SelectedOrderBy.ToString().ToLower().Equals("viewcount"))
                {
                    orderby = "viewCount";
                }
                else
                {
                    orderby = SelectedOrderBy.ToString().ToLower();
                }
            }

            // The plain videos feed is the default; each standard-feed choice replaces it with
            // that feed's address.
            string feed = "https://gdata.youtube.com/feeds/api/videos";
            string uploader = null;
            switch (SelectedSearchTerm)
            {
                case SearchTerm.MostDiscussed:
                    feed = "https://gdata.youtube.com/feeds/api/standardfeeds/most_discussed";
                    break;
                case SearchTerm.MostPopular:
                    feed = "https://gdata.youtube.com/feeds/api/standardfeeds/most_popular";
                    break;
                case SearchTerm.MostRecent:
                    feed = "https://gdata.youtube.com/feeds/api/standardfeeds/most_recent";
                    break;
                case SearchTerm.TopRated:
                    feed = "https://gdata.youtube.com/feeds/api/standardfeeds/top_rated";
                    break;
                case SearchTerm.Uploader:
                    // The uploader filter is set only when the user has changed the prompt text;
                    // otherwise it stays null and the default feed is searched.
                    if (UploaderName != Language.WriteUploader) uploader = UploaderName;
                    break;
                case SearchTerm.Default:
                    feed = "https://gdata.youtube.com/feeds/api/videos";
                    break;
            }

            // Nothing is returned here; the results arrive later through the SearchCompleted
            // handler.
            Youtube.Search(Name, MaxResults, orderby, feed, uploader, SelectedCategories);
        }

        private void openToNewWindow(Video vid)
        {
            // Opens a non-modal 470 by 390 window, titled with the video's title, that hosts a web
            // browser pointed at the video's link.
            Window win = new Window();
            win.Width = 470;
            win.Height = 390;
            WebBrowser _wb = new WebBrowser();
            _wb.Navigate(vid.Link.ToString());
            win.Content = _wb;
            win.Closed += (s, f) => { _wb.Navigate("http://www.site.example");/*navigate away to stop any sounds (maybe the video playing background)*/ _wb = null; };
            win.Title = vid.Title;
            win.Show();
        }

        public string[] Actions
        {
            // The position of each phrase is the actionNumber passed to OnRecognize; for example,
            // "add first to downloads" is at index 4.
            get { return new string[] { "clear search list", "add selected to play list", "add selected to downloads", "add first to play list", "add first to downloads", "add second to play list", "add second to downloads", "add third to play list", "add third to downloads" }; }
        }

        public void OnRecognize(int actionNumber)
        {
            // Clearing the list waits on the UI dispatcher with Invoke; the other actions are
            // queued with InvokeAsync and return at once.
            switch (actionNumber)
            {
                case 0:
                    Application.Current.Dispatcher.Invoke(() => VideoList.Clear());
                    break;
                case 1:
                    Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        foreach (var v in SelectedVideos)
                        {
                            // Uses the playlist's + operator to append each selected video.
                            OblaVik.Views.MainWindow.MainWindowViewModel.PlaylistVM.Playlist += v;
                        }
                    });
                    break;
                case 2:
                    Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        foreach (var v in SelectedVideos)
                        {
                            OblaVik.Views.MainWindow.MainWindowViewModel.DownloadListVM.List.Add(v);
                        }
                    });
                    break;
                case 3:
                    Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        // The first-result actions do nothing when the result list is empty.
                        if (VideoList.Count > 0)
                            OblaVik.Views.MainWindow.MainWindowViewModel.PlaylistVM.Playlist += VideoList[0];
                    });
                    break;
                case 4:
                    Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        if (VideoList.Count > 0)
                            OblaVik.Views.MainWindow.MainWindowViewModel.DownloadListVM.List.Add(VideoList[0]);
                    });
                    break;
                case 5:
                    break;
                case 6:
                    break;
                case 7:
                    break;
                case 8:
                    break;
            }
        }
    }
}
