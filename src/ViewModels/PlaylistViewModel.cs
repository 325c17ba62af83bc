/*
 * View model for the playlist screen: it holds the current playlist and the user's saved
 * playlists, and exposes commands and voice actions to play, stop, save, clear, export, import and
 * download them. Playback opens each video's watch page in an Internet Explorer window driven by
 * WatiN. A DispatcherTimer fires after each video's duration plus a wait chosen from the measured
 * download speed, moving PlayingIndex through the list and stopping at the end. Saving queues the
 * playlist and its videos into the DataCollection save lists, and announces the result through the
 * static PlaylistSavedForUser event, which every instance handles by making that playlist current.
 * Export, import and the file passed at start share one XML format: a Playlist root with one video
 * element per entry holding its YoutubeID.
 */
using OblaVik.Database;
using OblaVik.Extensions;
using OblaVik.Services;
using OblaVik.Helpers;
using OblaVik.Languages;
using OblaVik.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Policy;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml;
using WatiN.Core;
using Application = System.Windows.Application;
using Microsoft.Win32;
using System.IO;
using OblaVik.ViewModels.AsyncTasks;
using OblaVik.ViewModels.Mini;

namespace OblaVik.ViewModels
{
    [LanguageSettings("Playlist")]
    public class PlaylistViewModel : ViewModelBase, Services.SpeechSupported
    {
        #region Properties
        #region  <Events>

        /// <summary>
        /// Raised by the timer's Tick handler once PlayingIndex reaches the end of the playlist;
        /// the constructor subscribes stop to it, so reaching the end ends the run.
        /// </summary>
        public event HasStopHandler HasStop;
        /// <summary>
        /// Static, so a save made by any instance reaches the handler that each constructor adds,
        /// and every instance adopts the saved playlist.
        /// </summary>
        public static event PlaylistSavedForUserHandler PlaylistSavedForUser;
        #endregion

        private ICommand removetList;

        public ICommand RemoveFromList
        {
            get { return removetList; }
            private set { removetList = value; }
        }

        private ICommand exportCommand;

        public ICommand ExportPlaylist
        {
            get { return exportCommand; }
            private set { exportCommand = value; }
        }

        private ICommand importCommand;

        public ICommand ImportPlaylist
        {
            get { return importCommand; }
            private set { importCommand = value; }
        }

        private ICommand clearCommand;

        public ICommand ClearPlaylist
        {
            get { return clearCommand; }
            private set { clearCommand = value; }
        }

        private ICommand playVideoCommand;

        public ICommand PlayVideo
        {
            get { return playVideoCommand; }
            private set { playVideoCommand = value; }
        }

        private ICommand startCommand;

        public ICommand Start
        {
            get { return startCommand; }
            private set { startCommand = value; }
        }

        private ICommand stopCommand;

        public ICommand Stop
        {
            get { return stopCommand; }
            private set { stopCommand = value; }
        }

        private ICommand savePlaylistCommand;

        public ICommand SavePlaylist
        {
            get { return savePlaylistCommand; }
            private set { savePlaylistCommand = value; }
        }

        private ICommand setCurrentPlaylistCommand;

        public ICommand SetCurrentPlaylist
        {
            get { return setCurrentPlaylistCommand; }
            private set { setCurrentPlaylistCommand = value; }
        }
        private ICommand importFromFileCommand;

        public ICommand ImportFromFile
        {
            get { return importFromFileCommand; }
            private set { importFromFileCommand = value; }
        }

        private ICommand downloadAll;

        public ICommand DownloadAll
        {
            get { return downloadAll; }
            private set { downloadAll = value; }
        }
        /// <summary>
        /// The playlist that the commands act on; during loading it holds a placeholder named with
        /// the loading message.
        /// </summary>
        private UserPlaylist _playlist;

        public UserPlaylist Playlist
        {
            get { return _playlist; }
            set
            {
                _playlist = value;
                OnPropertyChanged("Playlist");
            }
        }
        /// <summary>
        /// The user's saved playlists; it is replaced after loading and grows as new playlists are
        /// saved.
        /// </summary>
        private ObservableCollection<UserPlaylist> _allPlaylists = new ObservableCollection<UserPlaylist>();

        public ObservableCollection<UserPlaylist> AllPlaylists
        {
            get { return _allPlaylists; }
            set
            {
                _allPlaylists = value;
                OnPropertyChanged("AllPlaylists");
            }
        }

        #endregion

        public PlaylistViewModel(IEnumerable<Video> pl = null, string playlist_name = null)
        {
            // The setter replaces Playlist with an empty placeholder, so the loaded-playlists
            // handler below finds it empty and may replace it.
            LoadingPlaylists = true;
            // The videos of every playlist are fetched on a separate thread. The last loaded
            // playlist becomes the current one unless videos were already put in the current one
            // (the playlist file given at start); a user without playlists gets a new one.
            // LoadingPlaylists is cleared only after Playlist and AllPlaylists are set.
            MainWindowAsyncTask.PlaylistLoaded += (_plst) =>
            {
                var _playlists = _plst.ToList();
                new System.Threading.Thread(() =>
                {
                    _playlists.ForEach((ob) => ob.GetVideos());
                    App.ThisUser.Playlists = _playlists;
                    // Without stored playlists a new one is named with today's short date.
                    if (Playlist.Count == 0) Playlist = _playlists.LastOrDefault() ?? new UserPlaylist() { Name = DateTime.Now.ToShortDateString() };
                    AllPlaylists = new ObservableCollection<UserPlaylist>(_playlists);
                    // Setting false leaves Playlist alone; only true swaps in the placeholder.
                    LoadingPlaylists = false;
                }).Start();
            };
            PlaylistSavedForUser += (pl) =>
            {
                // The event may be raised off the dispatcher, so the shared collection and the
                // cursor are updated through InvokeAsync. The saved playlist stays the current one,
                // so saving it again updates its row.
                Application.Current.MainWindow.Dispatcher.InvokeAsync(() =>
                {
                    if (!AllPlaylists.Contains(pl)) AllPlaylists.Add(pl);
                    Playlist = pl;
                    Application.Current.MainWindow.Cursor = Cursors.Arrow;
                });
            };
            // The command setup also starts loading a playlist file given at start; that runs
            // while LoadingPlaylists is still true, so it replaces the placeholder.
            LoadDelegateCommands();
            HasStop += () => { stop(); };
        }
        /// <summary>
        /// Extra seconds added after each video before the timer moves on, falling as the measured
        /// download speed rises. Example: a speed of 250 falls through the 400 and 300 checks,
        /// meets the 200 one, and gives 10 seconds; anything under 100 gives 20.
        /// </summary>
        public static int SecondsToWaitBeforePlayNextVideo()
        {
            if (InternetSpeed.DownloadSpeed >= 400)
            {
                return 5;
            }
            else if (InternetSpeed.DownloadSpeed >= 300)
            {
                return 6;
            }
            else if (InternetSpeed.DownloadSpeed >= 200)
            {
                return 10;
            }
            else if (InternetSpeed.DownloadSpeed >= 100)
            {
                return 15;
            }
            else
            {
                return 20;
            }
        }
        /// <summary>
        /// Raises the change notice for Playlist again without replacing it, so bindings re-read it
        /// after a change made in place.
        /// </summary>
        public void updatecompos()
        {
            OnPropertyChanged("Playlist");
        }

        /// <summary>
        /// True only when a playlist exists and holds at least one video.
        /// </summary>
        public bool HasPlaylist
        {
            get { return Playlist != null && Playlist.Videos.Count > 0; }
        }
        public static object _playlistLock = new object();
        private bool loadingPlaylists = true;

        /// <summary>
        /// While true the screen shows that playlists are loading; each set to true also replaces
        /// the current playlist with a placeholder named by Language.LoadingPlaylistsMessage.
        /// </summary>
        public bool LoadingPlaylists
        {
            get { return loadingPlaylists; }
            set
            {
                loadingPlaylists = value;
                OnPropertyChanged("LoadingPlaylists");
                if (value)
                {
                    Playlist = new UserPlaylist() { Name = Language.LoadingPlaylistsMessage };
                }
            }
        }
        private bool isStarted = false;
        /// <summary>
        /// -1 means nothing is playing; otherwise it is the index in Playlist.Videos of the video
        /// being played.
        /// </summary>
        public int PlayingIndex = -1;
        private bool isAudioPlayType = false;

        /// <summary>
        /// Switches the play type of all videos together, deciding by the first video only: turning
        /// audio on converts the list only if that video is Video, and turning it off only if it is
        /// Audio. The playlist must hold at least one video, because Videos[0] is read.
        /// </summary>
        public bool IsAudioPlayType
        {
            get { return isAudioPlayType; }
            set
            {
                if (value && Playlist.Videos[0].PlayType == PlayType.Video)
                {
                    Playlist.Videos.ToList().ForEach((Video ob) => ob.PlayType = PlayType.Audio);
                }
                else if (!value && Playlist.Videos[0].PlayType == PlayType.Audio)
                {
                    Playlist.Videos.ToList().ForEach((Video ob) => ob.PlayType = PlayType.Video);
                }
                isAudioPlayType = value;
                OnPropertyChanged("IsAudioPlayType");
            }
        }
        /// <summary>
        /// Drives playback; stop replaces it with a new instance.
        /// </summary>
        private DispatcherTimer _timer = new DispatcherTimer();
        /// <summary>
        /// WatiN Internet Explorer window used for playback; it is null while nothing is playing.
        /// </summary>
        private IE _browser;

        public IE Browser
        {
            get { return _browser; }
            set { _browser = value; }
        }



        #region start

        private bool playlistwindowclosed = false;
        public event EventHandler<Video> VideoFinished;

        /// <summary>
        /// Plays the video at PlayingIndex, beginning at index 0 when nothing is playing. Each call
        /// sets the timer interval to that video's duration plus the wait; for example a 180-second
        /// video at speed 350 gives 180 + 6 = 186 seconds before the next Tick.
        /// </summary>
        private void start(bool autpl = true)
        {
            if (PlayingIndex == -1)
            {
                PlayingIndex = 0;
                isStarted = true;
            }
            var vid = Playlist.Videos[PlayingIndex];
            vid.IsPlaying = true;
            // TimeSpan(0, 0, seconds) takes the duration in whole seconds.
            _timer.Interval = new TimeSpan(0, 0, vid.Duration + SecondsToWaitBeforePlayNextVideo());
            // Attached once, by the first start.
            if (VideoFinished == null) VideoFinished += (s, v) =>
            {
                v.IsPlaying = false;
            };
            // The Tick handler is attached only while the timer is idle, which is the first start
            // after construction or after stop, because later calls from Tick find it running.
            if (!_timer.IsEnabled)
            {
                _timer.Tick += (s, e) =>
                {
                    // Each Tick marks the current video finished, advances the index and either
                    // raises HasStop at the end or plays the next video through start, which
                    // resets the interval.
                    VideoFinished(null, Playlist.Videos[PlayingIndex]);
                    PlayingIndex++;
                    if (PlayingIndex == Playlist.Count)
                    {
                        if (HasStop != null) HasStop();
                    }
                    else
                    {
                        start();
                    }
                };
                _timer.Start();
            }
            // One browser window serves the whole run; whether it is hidden is decided by the play
            // type of the video that opens it.
            if (Browser == null)
            {
                Browser = new IE(true);
                Browser.SizeWindow(735, 535);
                if (vid.PlayType == PlayType.Audio)
                {
                    Browser.ShowWindow(WatiN.Core.Native.Windows.NativeMethods.WindowShowStyle.Hide);
                }
                else
                {
                    Browser.ShowWindow(WatiN.Core.Native.Windows.NativeMethods.WindowShowStyle.ShowNormal);
                }
            }
            // The page load is not awaited; the timer alone decides when the next video begins.
            Browser.GoToNoWait(vid.WatchLink + "&hd=1");
        }

        /// <summary>
        /// Skips to the next video without waiting for the timer. It needs a prior start, because
        /// the VideoFinished handler is attached there.
        /// </summary>
        public void next()
        {
            VideoFinished(null, Playlist.Videos[PlayingIndex]);
            PlayingIndex++;
            start(true);
        }
        #endregion
        #region stop
        /// <summary>
        /// Ends a run: it halts the timer, returns the main view to video search, clears the video
        /// view, resets every video's playing flag and the index, and closes the browser.
        /// </summary>
        private void stop()
        {
            _timer.Stop();
            // A new timer drops this run's Tick handler, so the next start attaches exactly one.
            _timer = new DispatcherTimer();
            MainWindowViewModel.View = MainWindowViewModel.VideoSearchVM;
            VideoViewModel.Video = null;
            Playlist.Videos.ToList().ForEach(vid => vid.IsPlaying = false);
            PlayingIndex = -1;
            // Errors from closing the browser are ignored, including when no browser was opened,
            // so the reset below always runs.
            try
            {
                Browser.ForceClose();
            }
            catch
            {

            }
            Browser = null;
            isStarted = false;
        }
        #endregion

        #region save

        /// <summary>
        /// Writes the current playlist to the database work lists on the dispatcher, with the wait
        /// cursor shown meanwhile. An empty playlist returns without saving.
        /// </summary>
        private void saveplaylist()
        {
            Application.Current.MainWindow.Cursor = Cursors.Wait;
            Application.Current.MainWindow.Dispatcher.InvokeAsync(() =>
            {
                if (Playlist.Videos == null || Playlist.Videos.Count == 0)
                {
                    return;

                }
                else
                {
                    if (Playlist.Name == null)
                    {
                        // An unnamed playlist is named with the current date and time.
                        Playlist.Name = DateTime.Now.ToString();
                    }
                    DatabaseObject<UserPlaylist> db = new DatabaseObject<UserPlaylist>();
                    UserPlaylist pl = null;

                    // A positive ID means the playlist is already stored: the playlist and all its
                    // videos are queued for saving, and only videos not yet stored (ID 0) get the
                    // playlist's ID.
                    if (Playlist.ID > 0)
                    {
                        pl = Playlist;
                        DataCollection<UserPlaylist>.ObjectsToSave.Add(Playlist);
                        foreach (var vid in Playlist.Videos)
                        {
                            if (vid.ID == 0)
                            {
                                vid.PlaylistID = pl.ID;
                            }
                            vid.AddedDate = DateTime.Now;
                            DataCollection<Video>.ObjectsToSave.Add(vid);
                        }

                    }
                    else
                    {
                        // A new playlist first gets a database record, and the dispatcher waits on
                        // the result to obtain its ID; each video is then tied to that ID, added
                        // to the returned playlist and queued.
                        var task = db.Create(new UserPlaylist() { CreatedDate = DateTime.Now, Name = Playlist.Name, UserID = App.ThisUser.ID }, true);
                        var result = task.Result;
                        foreach (Video vid in Playlist.Videos)
                        {
                            vid.PlaylistID = result.ID;
                            vid.AddedDate = DateTime.Now;
                            result += vid;
                            DataCollection<Video>.ObjectsToSave.Add(vid);
                        }


                        pl = result;


                    }
                    // The handler of this event makes the stored playlist current and restores the
                    // arrow cursor, so for a new playlist the returned record replaces the edited
                    // one.
                    if (pl != null) if (PlaylistSavedForUser != null) PlaylistSavedForUser(pl);
                }
            });
        }
        #endregion

        #region Condition For Starting playlist
        /// <summary>
        /// Playback may start only with more than one video and no run in progress. The voice
        /// action calls start directly and does not pass through this check.
        /// </summary>
        private bool canStart()
        {
            if (Playlist != null && Playlist.Videos.Count > 1 && !isStarted)
            {
                return true;
            }
            return false;
        }
        #endregion
        /// <summary>
        /// Playlists folder on the desktop, with a trailing backslash so a file name can be
        /// appended directly, as the export fallback does.
        /// </summary>
        private readonly string _directoryForPlaylists = (String.Format(@"{0}\Playlists\",
                                                      Environment.GetFolderPath(
                                                          Environment.SpecialFolder.
                                                              Desktop)));
        public bool IsSaved = false;
        #region Export
        /// <summary>
        /// Builds an XML playlist: a Playlist root with user_id and name attributes and a video
        /// element per entry holding its YoutubeID. It saves the file where the user picks,
        /// creating the desktop Playlists folder first.
        /// </summary>
        private void export()
        {
            Application.Current.MainWindow.Cursor = Cursors.Wait;
            if (!Directory.Exists(_directoryForPlaylists))
            {
                Directory.CreateDirectory(_directoryForPlaylists);
            }
            // A user who is not logged in is written as user_id 0.
            int id = App.IsLoggedIn ? App.ThisUser.ID : 0;
            var playlist = new XmlDocument();
            XmlDeclaration xmldecli = playlist.CreateXmlDeclaration("1.0", "UTF-8", null);
            playlist.AppendChild(xmldecli);

            XmlElement rootElement = playlist.CreateElement("Playlist");
            rootElement.SetAttribute("user_id", id.ToString());


            rootElement.SetAttribute("name", Playlist.Name);
            playlist.AppendChild(rootElement);
            foreach (var vid in Playlist.Videos)
            {
                XmlNode videoElement = playlist.CreateElement("video");
                XmlNode videoYID = playlist.CreateElement("YoutubeID");
                videoYID.AppendChild(playlist.CreateTextNode(vid.YoutubeID));

                videoElement.AppendChild(videoYID);
                rootElement.AppendChild(videoElement);
            }

            SaveFileDialog sfd = new SaveFileDialog();
            // Slashes from the short date are replaced by dashes so the date can serve as a file
            // name.
            sfd.FileName = DateTime.Now.ToShortDateString().Replace("/", "-");
            // Dialog titles are chosen by language code, with a Greek title for el-GR and English
            // otherwise.
            if (LanguageBase.LanguageCode.Equals("el-GR"))
            {
                sfd.Title = "Διαλέξτε που θέλετε να αποθηκεύσετε την λίστα ";
            }
            else
            {
                sfd.Title = "Select where you want to save your playlist";
            }

            sfd.DefaultExt = ".oblavik";
            sfd.Filter = "OblaVik Playlists (.OblaVik)|*.oblavik";
            if (Directory.Exists(_directoryForPlaylists))
            {
                sfd.CustomPlaces.Add(new FileDialogCustomPlace(_directoryForPlaylists));
                sfd.InitialDirectory = _directoryForPlaylists;
            }
            if (sfd.ShowDialog() == true)
            {
                playlist.Save(sfd.FileName);

            }
            else
            {

                playlist.Save(String.Format(@"{0}{1}.oblavik", _directoryForPlaylists,
                                              DateTime.Now.ToShortDateString().Replace("/", "-")));
            }

            Application.Current.MainWindow.Cursor = Cursors.Arrow;
        }
        #endregion
        #region Import
        /// <summary>
        /// Reads a file in the export format and appends its videos to the current playlist,
        /// waiting for each YouTube lookup to finish. The file's name attribute is used only when
        /// there is no current playlist.
        /// </summary>
        private void import()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.DefaultExt = ".oblavik";
            ofd.Multiselect = false;
            if (LanguageBase.LanguageCode.Equals("el-GR"))
            {
                ofd.Title = "Επιλέξτε το αρχείο που περιέχει την λίστα ";
            }
            else
            {
                ofd.Title = "Select file which contains playlist";
            }



            ofd.Filter = "OblaVik Playlists (.OblaVik)|*.oblavik";
            if (Directory.Exists(_directoryForPlaylists))
            {
                ofd.CustomPlaces.Add(new FileDialogCustomPlace(_directoryForPlaylists));
                ofd.InitialDirectory = _directoryForPlaylists;
            }
            if (ofd.ShowDialog() == true)
            {
                Application.Current.MainWindow.Cursor = Cursors.Wait;
                var doc = new XmlDocument();
                // With no resolver, external resources named in the file are not fetched while
                // loading it.
                doc.XmlResolver = null;

                doc.Load(ofd.FileName);
                var root = doc.DocumentElement;
                var videos = root.SelectNodes("/Playlist/video");
                if (Playlist == null)
                {
                    Playlist = new UserPlaylist();
                    Playlist.Name = root.GetAttribute("name");
                    Playlist.Videos = new ObservableCollection<Video>();
                }
                foreach (XmlNode video in videos)
                {
                    // The first child of each video element holds the YouTube id, which is turned
                    // into a Video and added through the playlist's + operator, keeping file
                    // order.
                    Playlist += YoutubeService.ConvertFromYID(video.FirstChild.InnerText).Result;

                }

                OnPropertyChanged("Playlist");
                Application.Current.MainWindow.Cursor = Cursors.Arrow;
            }
        }
        #endregion

        #region Clear
        private void clear()
        {
            // A running play is stopped first; its timer would read the new, empty playlist.
            if (isStarted) stop();
            // ID 0 marks the new playlist as not stored, so a later save creates a new record for
            // it.
            Playlist = new UserPlaylist() { Name = DateTime.Now.ToShortDateString(), ID = 0, Videos = new ObservableCollection<Video>() };
            PlayingIndex = -1;

            this.updatecompos();
        }
        #endregion

        #region Remove From List
        /// <summary>
        /// Queues the video for removal from the database and takes it out of the current playlist
        /// with the playlist's - operator.
        /// </summary>
        private void removeFromList(Video _video)
        {
            DataCollection<Video>.ObjectsToRemove.Add(_video);
            Playlist -= _video;

            updatecompos();
        }
        #endregion

        #region Play Video
        /// <summary>
        /// Opens the single video in the main window's video view; the playlist timer is not
        /// involved.
        /// </summary>
        private void playvideo(Video _video)
        {
            MainWindowViewModel.View = new VideoViewModel(_video);
        }
        #endregion
        #region Import From File
        /// <summary>
        /// Reads a chosen file as text and hands it to YoutubeService.DoWorkWithVideos, which
        /// passes each video it finds to the callback, then switches to the playlist screen.
        /// </summary>
        private void ImportFromFileVoid()
        {

            OpenFileDialog ofd = new OpenFileDialog();
            ofd.DefaultExt = ".*";
            ofd.Multiselect = false;
            if (LanguageBase.LanguageCode.Equals("el-GR"))
            {
                ofd.Title = "Επιλέξτε το αρχείο που περιέχει τα βίντεο που επιθυμείτε να προσθέσετε στη λίστα  ";
            }
            else
            {
                ofd.Title = "Select file to import the content of its on playlist";
            }
            ofd.Filter = "Any Document (.txt,.doc,.htm,.xml) (.*)|*.*";
            if (ofd.ShowDialog() == true)
            {
                var content = File.ReadAllText(ofd.FileName);
                // Null results are dropped; other videos are added on the UI dispatcher because
                // the bound collection belongs to that thread.
                Action<Video> act = (Video video) =>
                {

                    if (video == null) { return; }
                    else
                        Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                            Playlist.Videos.Add(video);
                        });
                };
                YoutubeService.DoWorkWithVideos(act, content, true);
                MainWindowViewModel.Navigation.GoToPlaylist.Execute(null);
            }
        }
        #endregion
        /// <summary>
        /// Queues every video of the current playlist for download with OpenMode.Nothing and then
        /// switches to the downloads screen.
        /// </summary>
        private void DownloadAllVoid()
        {
            foreach (var v in Playlist.Videos)
            {
                MainWindowViewModel.DownloadListVM.AddVideoToDownload(v, ViewModels.Mini.DownloadListViewModel.OpenMode.Nothing);
            }
            MainWindowViewModel.Navigation.GoToDownloads.Execute(null);
        }
        /// <summary>
        /// Builds the commands with their enabling checks, registers this object for voice control,
        /// and loads a playlist file passed as the first program argument. Being async void, it
        /// runs in the constructor until the first await, so the file's playlist replaces the
        /// loading placeholder before the stored playlists arrive.
        /// </summary>
        private async void LoadDelegateCommands()
        {
            RemoveFromList = new DelegateCommand((ob) =>
            {
                removeFromList(ob as Video);
            });

            ClearPlaylist = new DelegateCommand((obj) =>
            {
                clear();
            }
                                              , (obj) =>
                                              {
                                                  // Clearing, exporting and downloading all require a
                                                  // playlist with at least one video.
                                                  return Playlist != null && Playlist.Videos.Count > 0;
                                              });
            ExportPlaylist = new DelegateCommand((obj) =>
            {
                export();
            }
                                                 , (obj) =>
                                                 {
                                                     return Playlist != null && Playlist.Videos.Count > 0;
                                                 });
            ImportPlaylist = new DelegateCommand((obj) =>
            {
                import();
            });
            Start = new DelegateCommand((obj) =>
            {
                start();
            },
                                        (obj) =>
                                        {
                                            return canStart();
                                        });
            Stop = new DelegateCommand((obj) =>
            {
                stop();
            },
                                        (obj) =>
                                        {
                                            // Stop is enabled only while a run started by start is
                                            // in progress.
                                            return isStarted;
                                        });
            PlayVideo = new DelegateCommand((video) =>
            {
                playvideo(video as Video);
            });
            SavePlaylist = new DelegateCommand((obj) =>
            {
                saveplaylist();
            },
                                                (obj) =>
                                                {
                                                    // Saving also requires a logged-in user, since new
                                                    // records carry App.ThisUser.ID.
                                                    return App.IsLoggedIn && Playlist != null && Playlist.Videos.Count > 0;
                                                });
            SetCurrentPlaylist = new DelegateCommand((obj) =>
            {
                // Makes the chosen playlist from the list the current one; a parameter that is not
                // a UserPlaylist sets it to null.
                Playlist = obj as UserPlaylist;

            });

            ImportFromFile = new DelegateCommand((ob) =>
            {
                // The import runs on its own STA thread, because a file dialog needs one.
                Thread import = new Thread(ImportFromFileVoid) { IsBackground = true };
                import.SetApartmentState(ApartmentState.STA);
                import.Start();
            });
            DownloadAll = new DelegateCommand((ob) =>
            {
                DownloadAllVoid();
            },
                                              (oob) =>
                                              {
                                                  return Playlist != null && Playlist.Videos != null && Playlist.Videos.Count > 0;
                                              });

            // Registers this object with the speech service, which maps a recognized phrase from
            // Actions to OnRecognize by its index.
            SpeechService.AddSupport(this);
            try
            {

                if (!string.IsNullOrWhiteSpace(App.FirstArgument))
                {

                    Application.Current.MainWindow.Cursor = Cursors.Wait;
                    var doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(App.FirstArgument);
                    var root = doc.DocumentElement;
                    var videos = root.SelectNodes("/Playlist/video");
                    // The placeholder shown while loading is replaced; any other current playlist
                    // gets the file's videos appended.
                    if (Playlist == null || LoadingPlaylists)
                    {
                        Playlist = new UserPlaylist();
                        Playlist.Name = root.GetAttribute("name");
                        Playlist.Videos = new ObservableCollection<Video>();
                    }
                    foreach (XmlNode video in videos)
                    {
                        // Lookups are awaited one after another, so videos keep file order and the
                        // UI thread stays free between them.
                        Playlist += await YoutubeService.ConvertFromYID(video.FirstChild.InnerText);
                    }
                    OnPropertyChanged("Playlist");
                    Application.Current.MainWindow.Cursor = Cursors.Arrow;
                }
            }
            catch (Exception e)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    MessageBox.Show(e.Message);
                });
            }
        }

        /// <summary>
        /// Phrases for voice control; each phrase's index is the number that OnRecognize switches
        /// on, so the two lists must change together.
        /// </summary>
        public string[] Actions => new string[] { "start play", "stop play", "save play list", "clear play list", "export play list", "import play list" };


        /// <summary>
        /// Runs the action at the given index of Actions; numbers outside 0 to 5 do nothing. These
        /// calls skip the commands' enabling checks.
        /// </summary>
        public void OnRecognize(int actionNumber)
        {
            switch (actionNumber)
            {
                case 0: start(); break;
                case 1: stop(); break;
                case 2: saveplaylist(); break;
                case 3: clear(); break;
                case 4: export(); break;
                case 5: import(); break;
            }
        }
    }

}
