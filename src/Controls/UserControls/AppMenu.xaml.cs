/*
 * A title bar shared by several window kinds, where the WindowType field decides which window the
 * minimize, close and drag handlers act on. That window is found either through static view-model
 * references on MainWindow or by walking up from the control's visual parent. Captions come from a
 * per-control language file read into a dynamic object before the XAML loads, so bindings to Lang
 * see the loaded strings. Title, minimize-button visibility and background brush are dependency
 * properties, minimizing the main window hides it behind a static tray icon, and Restore resets
 * every settings group.
 */
#region

using System;
using System.Deployment.Application;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Hardcodet.Wpf.TaskbarNotification;
using OblaVik.Controls.HardCoded;
using OblaVik.Helpers;
using OblaVik.Languages;
using OblaVik.Services;
using OblaVik.ViewModels;
using OblaVik.Views;

#endregion

namespace OblaVik.Controls.UserControls
{
    /// <summary>
    ///     Interaction logic for AppMenu.xaml
    /// </summary>
    /// 
    [LanguageSettings("AppMenu")]
    public partial class AppMenu : UserControl
    {
        #region Constructor(s)

        /// <summary>
        /// LoadLanguage must run before InitializeComponent so Lang already holds the strings when
        /// the XAML bindings first read it; WindowType keeps its MainWindow default here.
        /// </summary>
        public AppMenu()
        {
            LoadLanguage();
            InitializeComponent();
        }

        public AppMenu(ControlWindowType _type, string _title = "OblaVik")
        {
            LoadLanguage();
            // The title is set before the XAML loads so the title text binding starts with it
            // rather than the "OblaVik" default.
            TitleWindow = _title;
            InitializeComponent();
            // WindowType is set after the XAML loads, which works because the handlers read it
            // only when the user clicks, double-clicks or drags.
            WindowType = _type;
        }

        #endregion

        #region Properties

        public static readonly DependencyProperty TitleWindowProperty = DependencyProperty.Register("TitleWindow", typeof(string), typeof(AppMenu), new PropertyMetadata("OblaVik"));

        public static readonly DependencyProperty MinimizeVisibilityProperty =
            DependencyProperty.Register("MinimizeVisibility", typeof(Visibility), typeof(AppMenu), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// The theme's color string is parsed into a brush once, when the type is initialized, and
        /// that single brush is the default for every instance until AppMenuColor is set.
        /// </summary>
        public static readonly DependencyProperty AppMenuColorProperty =
           DependencyProperty.Register("AppMenuColor", typeof(Brush), typeof(AppMenu), new PropertyMetadata(new BrushConverter().ConvertFromString(ThemeService.ThisTheme.AppMenuBackgroundColor)));

        public string TitleWindow
        {
            get { return (string)GetValue(TitleWindowProperty); }
            set { SetValue(TitleWindowProperty, value); }
        }

        public Visibility MinimizeVisibility
        {
            get { return (Visibility)GetValue(MinimizeVisibilityProperty); }
            set { SetValue(MinimizeVisibilityProperty, value); }
        }

        public Brush AppMenuColor
        {
            get { return (Brush)GetValue(AppMenuColorProperty); }
            set { SetValue(AppMenuColorProperty, value); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Captured when the control is created; the maximize and double-click handlers always act
        /// on this window, whatever WindowType says.
        /// </summary>
        private readonly StartupWindow mainWindow = Application.Current.MainWindow as StartupWindow;
        public ControlWindowType WindowType = ControlWindowType.MainWindow;
        /// <summary>
        /// Static, so every AppMenu instance and the static ToTray share the same tray icon.
        /// </summary>
        public static TrayBar TrayIcon = new TrayBar();

        #region MenuBar buttons

        /// <summary>
        /// Dispatches on WindowType: the download-list and Facebook popups are reached through
        /// static view models, VideoView through the ContentPresenter, StackPanel, VideoView parent
        /// chain, and GenericTubeWindow through StackPanel, TubeWindow. SettingsView does nothing,
        /// and MainWindow or any other type goes to the tray.
        /// </summary>
        private void MinimizeBtn_Click(object sender, EventArgs e)
        {
            if (WindowType == ControlWindowType.PopupDowloadList)
            {
                OblaVik.Views.MainWindow.MainWindowViewModel.DownloadListVM.PopupList.WindowState = WindowState.Minimized;
            }
            else if (WindowType == ControlWindowType.VideoView)
            {
                (((VisualParent as ContentPresenter).Parent as StackPanel).Parent as VideoView).WindowState = WindowState.Minimized;
            }
            else if (WindowType == ControlWindowType.PopupFacebook) 
            {
                OblaVik.Views.MainWindow.MainWindowViewModel.FacebookVM.PopupWindow.WindowState = WindowState.Minimized;
            }
            else if (WindowType == ControlWindowType.SettingsView)
            {
                
            }
            else if(WindowType == ControlWindowType.GenericTubeWindow)
            {
                ((VisualParent as StackPanel).Parent as TubeWindow).WindowState = WindowState.Minimized;
            }
            else
            {
                ToTray();
            }
        }

        /// <summary>
        /// Static so it can be called without an AppMenu instance. It minimizes the main window,
        /// removes it from the taskbar, shows the tray icon through its view model, and pops a
        /// balloon with the localized BalloonText.
        /// </summary>
        public static void ToTray()
        {
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
            Application.Current.MainWindow.ShowInTaskbar = false;
            TrayBar.TrayBarVM.TrayVisibility = Visibility.Visible;
            TrayIcon.Tray_TaskBarIcon.ShowBalloonTip("OblaVik ", TrayBar.TrayBarVM.Language.BalloonText, BalloonIcon.Info);
        }

        /// <summary>
        /// Toggles between Maximized and Normal; a minimized window counts as not maximized and
        /// becomes Maximized.
        /// </summary>
        private void MaximizeBtn_Click(object sender, RoutedEventArgs e)
        {
            if (mainWindow.WindowState == WindowState.Maximized)
                mainWindow.WindowState = WindowState.Normal;
            else
                mainWindow.WindowState = WindowState.Maximized;
        }

        /// <summary>
        /// The download list and a visible Facebook popup are hidden rather than closed, so they
        /// can be shown again. The visible-popup Facebook branch must stay ahead of the plain
        /// PopupFacebook branch, which closes the hosting TubeWindow instead.
        /// </summary>
        private void ExitBtn_Click(object sender, EventArgs e)
        {
            if(OblaVik.Views.MainWindow.MainWindowViewModel.DownloadListVM.IsOpen && WindowType == ControlWindowType.PopupDowloadList)
            {
                OblaVik.Views.MainWindow.MainWindowViewModel.DownloadListVM.PopupList.Hide();
                // Clearing IsOpen keeps the flag in step with the hidden window; the drag handler
                // checks it before moving the list.
                OblaVik.Views.MainWindow.MainWindowViewModel.DownloadListVM.IsOpen = false;
            }
            else if (WindowType == ControlWindowType.VideoView) 
            {
                (((VisualParent as ContentPresenter).Parent as StackPanel).Parent as VideoView).Close();
            }
            else if (WindowType == ControlWindowType.PopupFacebook && OblaVik.Views.MainWindow.MainWindowViewModel.FacebookVM.PopupWindow != null && OblaVik.Views.MainWindow.MainWindowViewModel.FacebookVM.PopupWindow.IsVisible) 
            {
                OblaVik.Views.MainWindow.MainWindowViewModel.FacebookVM.PopupWindow.Hide();
            }
            else if(WindowType == ControlWindowType.GenericTubeWindow)
            {
                ((VisualParent as StackPanel).Parent as TubeWindow).Close();
            }
            else if(WindowType == ControlWindowType.PopupFacebook)
            {
                ((VisualParent as StackPanel).Parent as TubeWindow).Close();
            }
            else if(WindowType == ControlWindowType.SettingsView)
            {
                ((VisualParent as StackPanel).Parent as TubeWindow).Close();
            }
            else
            {
                // Closing the main window is the fallback for MainWindow and any type not matched
                // above.
                Application.Current.MainWindow.Close();
                
            }
        }

        // Maximize app when double-click on menubar
        private void ApplicationMenu_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Same toggle as the maximize button, always on the captured main window.
            if (mainWindow.WindowState == WindowState.Maximized)
                mainWindow.WindowState = WindowState.Normal;
            else
                mainWindow.WindowState = WindowState.Maximized;
        }
        #endregion

        #region Language
        /// <summary>
        /// Filled by LoadLanguage with one member per key in the language file and exposed through
        /// Lang for binding.
        /// </summary>
        private object language = new DynamiExpando();
        private string languagePath;

        public object Lang
        {
            get { return language; }
            set { language = value; }
        }
        private void LoadLanguage()
        {
            // The LanguageSettings attribute on the class supplies the file name stem, "AppMenu"
            // here.
            var ThisControlAttr = GetType().GetCustomAttributes(typeof(LanguageSettings), true).FirstOrDefault() as LanguageSettings;
            
            // Example: Path "AppMenu" with language code "en" gives "Languages/AppMenu.en.lang",
            // in the program's folder.
            languagePath = string.Format("{0}.{1}.{2}", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages", ThisControlAttr.Path), LanguageBase.LanguageCode, "lang");
            if (languagePath != null)
            {
                // A missing file leaves Lang without members, and no error is raised.
                if (File.Exists(languagePath))
                {
                    // The file is decoded with Windows code page 1253, not UTF-8.
                    var fileLines = File.ReadAllLines(languagePath, Encoding.GetEncoding(1253));
                    // Each line is split at its first '=' only: "Title=\tA=B" gives key "Title"
                    // and value "A=B", with tabs removed from the value but not the key. A line
                    // without '=' gives the whole line as the key with an empty value, and a
                    // repeated key overwrites the earlier value.
                    foreach (String fileLine in fileLines)
                        ((dynamic)Lang).Members[fileLine.Split('=')[0]] = string.Join("=", fileLine.Split('=').Skip(1).ToArray()).Replace("\t", "");
                }
            }
        }
        #endregion

        public string VersionText
        {
            get
            {
                // A ClickOnce-deployed app reports its deployment version; otherwise
                // Product.Version is used.
                if (ApplicationDeployment.IsNetworkDeployed)
                {
                    return ApplicationDeployment.CurrentDeployment.CurrentVersion.ToString();
                }
                return Product.Version.ToString();
            }
        }
        #endregion

        private void StackPanel_MouseLeftButtonDown_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove only works while the left button is held down, so the handler acts only on
            // a press.
            if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed)
            {
                if(WindowType == ControlWindowType.VideoView)
                {
                    (((VisualParent as ContentPresenter).Parent as StackPanel).Parent as VideoView).DragMove();
                }
                else if (WindowType == ControlWindowType.PopupFacebook && OblaVik.Views.MainWindow.MainWindowViewModel.FacebookVM.PopupWindow != null && OblaVik.Views.MainWindow.MainWindowViewModel.FacebookVM.PopupWindow.IsVisible) 
                {
                    // As in the close handler, a visible Facebook popup is dragged directly, and
                    // otherwise the TubeWindow hosting this bar is dragged.
                    OblaVik.Views.MainWindow.MainWindowViewModel.FacebookVM.PopupWindow.DragMove();
                }
                else if (WindowType == ControlWindowType.PopupFacebook)
                {
                    ((VisualParent as StackPanel).Parent as TubeWindow).DragMove();
                }
                else if (WindowType == ControlWindowType.SettingsView)
                {
                    ((VisualParent as StackPanel).Parent as TubeWindow).DragMove();
                }
                else if( WindowType == ControlWindowType.GenericTubeWindow)
                {
                    ((VisualParent as StackPanel).Parent as TubeWindow).DragMove();
                }
                else if( WindowType == ControlWindowType.PopupDowloadList && OblaVik.Views.MainWindow.MainWindowViewModel.DownloadListVM.IsOpen)
                {
                    // The download list is dragged only while IsOpen is set; otherwise the main
                    // window is dragged.
                    OblaVik.Views.MainWindow.MainWindowViewModel.DownloadListVM.PopupList.DragMove();
                }
                else
                {
                    Application.Current.MainWindow.DragMove();
                }
            }
        }

        private void Settings_Edit_Click(object sender, RoutedEventArgs e)
        {
            // Opening the settings window is left to SettingsViewModel.
            SettingsViewModel.OpenSettings();
        }
        private void Restore_Click(object sender, RoutedEventArgs e)
        {
            App.OtherSettings.Reset();
            // DownloadsPath is assigned after this Reset; assigning it first would be undone by
            // the reset.
            App.DownloadSettings.Reset();
            // Reset empties the downloads folder; it falls back to Desktop\Downloads, as at start.
            App.DownloadSettings.DownloadsPath = string.Format("{0}\\Downloads\\", Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            App.AutomationSettings.Reset();
            App.ThemeSettings.Reset();
        }

        /// <summary>
        /// These are the window kinds the handlers above switch on; MainWindow is the default, and
        /// its minimize goes to the tray.
        /// </summary>
        public enum ControlWindowType { MainWindow, PopupDowloadList, VideoView, PopupFacebook, SettingsView, GenericTubeWindow };
    }
}
