/*
 * Drives the startup screen: localized labels (Greek only when LanguageCode is exactly "el-GR",
 * English otherwise), loading progress and status text, the list of login errors and the Login
 * command. The constructor creates MainWindow.MainWindowViewModel before starting
 * MainWindowAsyncTask with this instance, so that view model exists before anything else needs it.
 * Login stays disabled until LoadingProgress reaches 100 and while an attempt is running. Each
 * attempt checks the fields and calls UserExtented.TryLogin on a background thread, adding errors
 * to Errors under _errorsLock. On success it may save the credentials and loads the user's
 * playlists into the playlist view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using OblaVik.Models;
using OblaVik.Extensions;
using OblaVik.Helpers;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using System.Threading;
using OblaVik.Services;
using OblaVik.ViewModels.AsyncTasks;
using OblaVik.Views;
using System.Windows.Controls;

using OblaVik.Languages;


namespace OblaVik.ViewModels
{
    [LanguageSettings("Startup")]
    public class StartupWindowViewModel : ViewModelBase
    {

        #region GUI DECOR
        public string DescriptionTitle { get { return LanguageCode.Equals("el-GR") ? "Ένα βοηθητικό πρόγραμμα που δημιουργήθηκε για να βοηθάει όλους τους χρήστες να βρίσκουν , να φορτώνουν και να κατεβάζουν τα  προτινώμενα βίντεό τους, τα οποία μπορούν να τα αποθηκεύουν σε λίστες αναπαραγωγής . Το πρόγραμμα έχει μια πανίσχυρη λειτουργία αναζήτησης και παρέχει βασικά στοιχεία ελέγχου αναπαραγωγής,ώστε ο καθένας μπορεί να το χρησιμοποιήσει με μεγάλη ευκολία." : "Utility that was created to help all users find , load and download their preferred videos,save them in playlists or offline. The program has a powerful search function and provides basic playback controls so anyone can use it with great ease."; } }

        public string SupporingOSText { get { return LanguageCode.Equals("el-GR") ? "Υποστιριζόμενα λειτουργικά συστήματα : WinXP,WinVista,Win7,Win8,WinServer2003,WinServer2008,  WinServer2012." : "Operating system support : WinXP,WinVista,Win7,Win8,WinServer2003,WinServer2008,  WinServer2012."; } }

        public string AutoAccountsText { get { return LanguageCode.Equals("el-GR") ? "Οι λογαριασμοί δημιουργούνται αυτόματα , απλά γράψτε το ε-μαιλ σας και έναν  κωδικό ο οποίος θα χρησιμοποιείται  για πρόσβαση στο πρόγραμμα." : "Accounts are auto created , just input your e-mail address and α password which is used by program's authentication"; } }

        public string MailLabel { get { return LanguageCode.Equals("el-GR") ? "Ηλεκ. Ταχυδρομείο (E-Mail) :" : "E-Mail :"; } }

        public string PasswordLabel { get { return LanguageCode.Equals("el-GR") ? "Κωδικός :" : "Password :"; } }

        public string LoginButtonLabel { get { return LanguageCode.Equals("el-GR") ? "Σύνδεση" : "Login"; } }

        public string LoadingHelp { get { return LanguageCode.Equals("el-GR") ? "Φόρτωση βοήθειας ..." : "Loading help content ..."; } }

        public string LoginToFacebook { get { return LanguageCode.Equals("el-GR") ? "σύνδεση στο facebook" : "login to facebook"; } }

        public string CheckForUpdates { get { return LanguageCode.Equals("el-GR") ? "λήψη ενημερώσεων" : "download updates"; } }

        public string CheckFlashPlayer { get { return LanguageCode.Equals("el-GR") ? "έλεγχος flashplayer" : "flashplayer check 'n "; } }

        public string FirstUseStatusText { get { return LanguageCode.Equals("el-GR") ? "προετοιμασία για πρώτη χρήση " : "prepare for first use "; } }

        public string CalculateDownloadSpeed { get { return LanguageCode.Equals("el-GR") ? "ρύθμιση ταχύτητας" : "calculate download speed"; } }

        public string CheckLogin { get { return LanguageCode.Equals("el-GR") ? "έλεγχος χρήστη" : "checking login"; } }

        public string CheckLastVideoPlayed { get { return LanguageCode.Equals("el-GR") ? "έλεγχος και εμφάνιση τελευταίου πολυμέσου" : "check and view last video played"; } }

        public string CheckPersonalSettings { get { return LanguageCode.Equals("el-GR") ? "φόρτωση προσωπικών ρυθμίσεων" : "loading personal settings"; } }

        public string SearchingVideos { get { return LanguageCode.Equals("el-GR") ? "προετοιμασία της λίστας αναζήτησης" : "prepare video searching list"; } }

        public string WaitingUserAuthentication { get { return LanguageCode.Equals("el-GR") ? "περιμένοντας για επαλήθευση των στοιχείων σας ." : "waiting for user authentication ."; } }
        #endregion


        #region props
        public ICommand Login
        {
            get;
            private set;
        }
        static System.Action OnLoginAction;

        /// <summary>
        /// Defaults to true, so a successful login saves mail and password unless the user clears
        /// it.
        /// </summary>
        public bool RememberMe
        {
            get { return rememberMe; }
            set { rememberMe = value; OnPropertyChanged("RememberMe"); }
        }
        private bool rememberMe = true;

        private ObservableCollection<string> errors = new ObservableCollection<string>();

        /// <summary>
        /// The lock registration made in the constructor is tied to the collection instance that
        /// existed then; a collection assigned here does not carry it.
        /// </summary>
        public ObservableCollection<string> Errors
        {
            get { return errors; }

            set { errors = value; OnPropertyChanged("Errors"); }
        }

        /// <summary>
        /// Returns a reversed copy so the most recently saved mail comes first, e.g. saved [a, b,
        /// c] gives [c, b, a]; returns null when nothing has been saved.
        /// </summary>
        public List<string> SavedMails
        {
            get
            {
                if (App.UserSettings.SavedMails != null) return App.UserSettings.SavedMails.AsEnumerable().Reverse().ToList();
                return App.UserSettings.SavedMails;
            }
        }

        #endregion


        #region events
        /// <summary>
        /// Set on the UI thread before the worker starts and cleared by the worker at the end; the
        /// command's CanExecute reads it to block a second attempt while one is running.
        /// </summary>
        bool tryToLogin = false;
        private void login(String pass)
        {
            // From here on the password is held in its EncodeTo64 form, which is what TryLogin
            // receives and what gets saved in the user settings.
            App.ThisUser.Password = pass.EncodeTo64();
            // Cleared before the worker starts, so the Count check later reflects only this
            // attempt.
            Errors.Clear();
            Application.Current.MainWindow.Cursor = Cursors.Wait;
            tryToLogin = true;

            // Runs on a separate thread to keep the UI responsive; every change to Errors inside
            // it takes _errorsLock.
            Thread loginTask = new Thread(() => {
                if (string.IsNullOrWhiteSpace(App.ThisUser.Mail) || string.IsNullOrWhiteSpace(App.ThisUser.Password))
                {
                    lock (_errorsLock)
                    {
                        if (LanguageCode.Equals("el-GR")) Errors.Add("Παρακαλώ συμπληρώστε σωστά τα πεδία");
                        else Errors.Add("Please provide e-mail and password");
                    }
                }
                else
                {

                    if (!UserExtented.TryLogin(App.ThisUser))
                    {
                        lock (_errorsLock)
                        {
                            if (LanguageCode.Equals("el-GR"))
                                Errors.Add("Λάθος κωδικός ή το ε-μαιλ  χρησιμοποιείται ήδη , παρακαλώ ξαναπροσπαθήστε ...");
                            else Errors.Add("Whrong password or e-mail is already in use , please try again ...");
                        }
                    }

                    // Errors only holds entries from this attempt, so a count of zero means the
                    // fields were filled and TryLogin succeeded.
                    if (Errors.Count == 0)
                    {
                        if (RememberMe)
                        {
                            App.UserSettings.Mail = App.ThisUser.Mail;
                            App.UserSettings.Password = App.ThisUser.Password;
                            App.UserSettings.SaveMail(App.ThisUser.Mail);
                        }
                        

                        // Requires MainWindow.MainWindowViewModel, which the constructor creates
                        // before any login can run.
                        MainWindow.MainWindowViewModel.PlaylistVM.AllPlaylists = new ObservableCollection<UserPlaylist>(App.ThisUser.Playlists);
                    }

                
                }

                // The cursor belongs to the UI thread, so it is reset through the Dispatcher; this
                // runs whether the login succeeded or not.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Application.Current.MainWindow.Cursor = Cursors.Arrow;
                });
                tryToLogin = false;
                
            });

            loginTask.Start();
        }

        private object _errorsLock = new object(); //thred safe collection

        #region viewmodels
        public StartupWindowViewModel()
        {
            // The command parameter must be the PasswordBox; any other object makes the as-cast
            // yield null. CanExecute example: LoadingProgress 99 keeps Login disabled, while 100
            // with no running attempt enables it.
            Login = new DelegateCommand(obj => login((obj as PasswordBox).Password),be => LoadingProgress >= 100 && !tryToLogin);

            //auto sync locking required
            BindingOperations.EnableCollectionSynchronization(Errors, _errorsLock);

            //the mainwindow must load but before I must init all viemodels so that mainwindow has access to any one
            MainWindow.MainWindowViewModel = new MainWindowViewModel();

            //this class async task is importand it handles the asynchronous setup before loading the main window
            new MainWindowAsyncTask(this);
        }

        
        private int loadingProgress = 0;
        /// <summary>
        /// The Login command's CanExecute compares this value against 100.
        /// </summary>
        public int LoadingProgress
        {
            get { return loadingProgress; }
            set { loadingProgress = value; OnPropertyChanged("LoadingProgress"); }
        }

        /// <summary>
        /// Status text shown before the first update of the loading step.
        /// </summary>
        private string currentLoading = "counting elements";
        public string CurrentLoading
        {
          get { return currentLoading;}
          set { currentLoading = value; OnPropertyChanged("CurrentLoading"); }
        }

        // The start-up panel covers the main screen until the user has signed in.
        private Visibility startupPanelVisibility = Visibility.Visible;
        public Visibility StartupPanelVisibility
        {
            get { return startupPanelVisibility; }
            set { startupPanelVisibility = value; OnPropertyChanged("StartupPanelVisibility"); }
        }

        #endregion

        #region app properties

        public Uri StartUpSource
        {
            get
            {
                // Relative URI of the page the main frame loads at startup.
                return new Uri("/Views/MainPage.xaml", UriKind.RelativeOrAbsolute);
            }
        }

        #endregion
        #endregion
    }
}
