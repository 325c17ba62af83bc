using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using OblaVik.Controls.HardCoded;
using OblaVik.Views;
using OblaVik.Helpers;
using OblaVik.Extensions;
using System;
using System.Windows.Input;
using OblaVik.Services;
using OblaVik.Controls.UserControls;
using System.Windows.Threading;
using OblaVik.Languages;

namespace OblaVik.ViewModels
{
    /// <summary>
    /// FacebookViewModel class
    /// </summary>

    [LanguageSettings("Facebook")]
    public class FacebookViewModel : ViewModelBase
    {

        #region fields & properties

        private bool isLoggedIn = false;

        public bool IsLoggedIn
        {
            get
            {
                return isLoggedIn;
            }
            set
            {
                isLoggedIn = value;
                OnPropertyChanged("IsLoggedIn");
                // FacebookPanelVisibility and FacebookErrorVisibility are computed from
                // IsLoggedIn, so both must be raised here or the bound panels keep their old
                // state.
                OnPropertyChanged("FacebookErrorVisibility");
                OnPropertyChanged("FacebookPanelVisibility");
            }
        }

        /// <summary>
        /// This is static, so every instance of this view model shares the one signed-in user.
        /// </summary>
        private static FacebookService.User _user = null;

        public static FacebookService.User User
        {
            get
            {
                return _user;
            }
            set
            {
                _user = value;
            }
        }

        private ObservableCollection<FacebookService.User> _facebookOnlineFriends = null;

        public ObservableCollection<FacebookService.User> FacebookOnlineFriends
        {
            get
            {
                return _facebookOnlineFriends;
            }
            set
            {
                _facebookOnlineFriends = value;
                OnPropertyChanged("FacebookOnlineFriends");
            }
        }

        public string FacebookPanelVisibility
        {
            get
            {
                // This returns the strings "Visible" or "Collapsed", which a binding converts to
                // Visibility values.
                return (IsLoggedIn) ? "Visible" : "Collapsed";
            }
        }

        public string FacebookErrorVisibility
        {
            get
            {
                return (!IsLoggedIn) ? "Visible" : "Collapsed";
            }
        }

        /* délégués et évènements */

        public event SendMessageCompletedHandler SendMessageCompleted;

        private ICommand _loginToFacebook;
        public ICommand LoginToFacebook { get => _loginToFacebook; private set => _loginToFacebook = value; }

        private ICommand _openPopup;
        public ICommand OpenPopup { get => _openPopup; private set => _openPopup = value; }

        private bool _isPopup = false;
        private bool IsPopupOpen { get => _isPopup; set => _isPopup = value; }

        private Window _popupWindow;
        public Window PopupWindow { get => _popupWindow; set => _popupWindow = value; }

        #endregion


        #region constructor

        /// <summary>
        /// Initializes a new instance of the FacebookViewModel class.
        /// </summary>
        public FacebookViewModel()
        {
            // The wait cursor covers the silent reconnect below, which runs synchronously inside
            // the constructor.
            Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Wait;

            this.SendMessageCompleted += FacebookViewModel_SendMessageCompleted;

            // The command can only run while no popup is open. The popup's IsVisibleChanged and
            // Closed handlers clear the flag again.
            this.OpenPopup = new DelegateCommand((ob) => openPopup(), (ob) => !IsPopupOpen);

            FacebookService.Connected += (user) =>
            {
                // An empty first name marks a failed connect, which leaves the user signed out.
                if (!string.IsNullOrEmpty(user.Firstname)) UpdateCombos(user);
            };

            this.LoginToFacebook = new DelegateCommand((ob) => Login());

            // This reconnects silently only when a stored token exists. An empty token leaves the
            // user signed out until Login runs.
            if (string.IsNullOrEmpty(App.UserSettings.FacebookAccessToken) == false)
            {
                Services.FacebookService.Connect(null);
            }

            Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Arrow;
        }


        /// <summary>
        /// FacebookViewModel_SendMessageCompleted method to trigger when someone sends a message to his friends
        /// </summary>
        /// <param name="_friend">The friend the message was sent to</param>
        private void FacebookViewModel_SendMessageCompleted(FacebookService.User _friend)
        {
            Notify.ShowNotify("Facebook - Message sent", "Your message to " + _friend.Fullname + " was sent successfully !",
                "Facebook - Μήνυμα εστάλει", "Το μήνυμά σας στον / στην " + _friend.Fullname + " στάλθηκε επιτυχώς !",
                "Facebook - Message sent", "Facebook - Μήνυμα στάλθηκε");
        }

        #endregion

        #region other methods

        public void UpdateCombos(FacebookService.User user)
        {
            User = user;

            IsLoggedIn = true;
        }

        public void Login()
        {
            if (!IsLoggedIn)
            {
                Window _win = new Window();
                WebBrowser _wb = new WebBrowser();

                FacebookConnected onConnected = (user) =>
                {
                    // An empty first name marks a failed connect. Returning here leaves the
                    // sign-in window open.
                    if (string.IsNullOrEmpty(user.Firstname))
                    {
                        // VC l'erreur est déjà gérés par les Info Bulles. (The error is already gereted by the notify)
                        return;
                    }

                    UpdateCombos(user);

                    _win.Close();
                    _wb = null;

                    Helpers.Notify.ShowNotify("Connected as " + User.Firstname, "Mr/Mrs " + User.Fullname + " , you have just connect your account with facebook !",
                        "Σύνδεση ως " + User.Firstname, User.Fullname + " , μόλις συνδέσατε τον λογαριασμό σας με το facebook !", 
                        "OblaVik Facebook", "OblaVik Facebook");
                };
                FacebookService.Connected += onConnected;

                // Navigation starts before ShowDialog, which blocks until the window closes.
                _wb.Navigate(FacebookService.OAauthURL);

                _win.Closed += (s, e) =>
                {
                    // This sign-in's handler goes with its window, so a later Login adds the only one.
                    FacebookService.Connected -= onConnected;
                    if (!IsLoggedIn)
                    {
                        // VC l'erreur est déjà gérés par les Info Bulles. (The error is already gereted by the notify)
                    }
                };

                _wb.LoadCompleted += (s, e) =>
                {
                    // Every completed page load, including intermediate pages, hands its current
                    // address to Connect.
                    FacebookService.Connect(_wb.Source.AbsoluteUri);
                };

                _win.Content = _wb;

                _win.Title = "Facebook - " + this.Language.Login;

                _win.ShowDialog();
            }
            else
            {
                // Once signed in, the same command opens the friends page instead of the sign-in
                // browser.
                Views.Facebook page = new Views.Facebook();

                page.DataContext = this;

                TubeWindow window = new TubeWindow(page, "OblaVik Facebook", WindowStartupLocation.Manual, false) { Width = 450, Height = 450 };

                window.Show();
            }
        }

        #endregion

        #region Popup

        /// <summary>
        /// openPopup method to open the Facebook page into a Windows (It's a popup)
        /// </summary>
        public void openPopup()
        {
            IsPopupOpen = true;

            // If the window is not visible or is null, so we open a new window
            if (PopupWindow == null || !(PopupWindow.IsVisible))
            {
                PopupWindow = new Window() { Width = 240, Height = 450 };

                // Transparency and WindowStyle are both copied from the main window. WPF requires
                // WindowStyle.None whenever AllowsTransparency is true, so they must stay paired.
                PopupWindow.AllowsTransparency = App.Current.MainWindow.AllowsTransparency;
                PopupWindow.Opacity = App.Current.MainWindow.Opacity;
                PopupWindow.Background = App.Current.MainWindow.Background;
                PopupWindow.WindowStyle = App.Current.MainWindow.WindowStyle;
                PopupWindow.WindowStartupLocation = WindowStartupLocation.Manual;

                PopupWindow.Resources.Source = new Uri("../Styles.xaml", UriKind.RelativeOrAbsolute);

                StackPanel stackPanel = new StackPanel() { HorizontalAlignment = HorizontalAlignment.Left };
                stackPanel.Children.Add(new AppMenu(AppMenu.ControlWindowType.PopupFacebook, "OblaVik") { Width = 240 });

                // The popup binds to MainWindowViewModel.FacebookVM rather than this instance, so
                // its state follows that shared view model.
                Views.Facebook facebookView = new Views.Facebook() { DataContext = MainWindowViewModel.FacebookVM };
                facebookView.ProfileVisibility = Visibility.Collapsed;

                stackPanel.Children.Add(facebookView);

                PopupWindow.Content = stackPanel;

                // Quand on ferme la fenetre on remet a false IsPopup
                PopupWindow.IsVisibleChanged += (s, e) =>
                {
                    // This also catches Hide, not only Close, so the popup command becomes
                    // available again in both cases.
                    IsPopupOpen = (bool)e.NewValue;
                };

                PopupWindow.Closed += (s, e) =>
                {
                    IsPopupOpen = false;
                };
            }

            // On montre la fenetre
            PopupWindow.Show();
        }

        #endregion

        /************************
        * Facebook messaging VER *
        *************************/
        public void SendMessage(FacebookService.User to, string video_url)
        {
            #region url

            string URL = string.Format("https://www.facebook.com/dialog/send?" +
            // L'app ID de OblaVik
            "app_id={0}&" +
            // L'url d'un lien dans la vidéo que vous souhaitez partager
            "link={1}&" +
            // Sans l'url de votre site ou programme, lorsque un de vos amis clique le message il ne sera pas reversé dans votre programme.
            "redirect_uri={2}&" +
            // Supposément le type d'affichage du message
            "display=popup" + "&to={3}", FacebookService.AppID, Uri.EscapeDataString(video_url ?? string.Empty), "http://oblavik.example", to.ID);

            #endregion

            Window _window = new Window();
            WebBrowser _browser = new WebBrowser();

            _browser.Source = new Uri(URL);

            _browser.LoadCompleted += (s, e) =>
            {
                // The dialog returns to redirect_uri after sending. This prefix must match the
                // redirect_uri passed in the URL above, or completion is never detected.
                if (e.Uri.ToString().StartsWith("http://oblavik.example"))
                {
                    _browser = null;
                    _window.Close();

                    if (SendMessageCompleted != null)
                    {
                        // Cette fonction envoie un messageau FacebookView pour le prévenir que l'utilisateur à envoyer un messagee aux ses amis sur Messenger
                        SendMessageCompleted(to);
                    }
                }
            };

            _window.Content = _browser;

            _window.Title = "Facebook - " + this.Language.SendMessageTitle;
            _window.Width = 550;
            _window.Height = 450;

            // ShowDialog blocks, so SendMessage returns only after the dialog window has closed.
            _window.ShowDialog();
        }
    }
}
