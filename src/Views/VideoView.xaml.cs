/*
 * A window that plays a video in an embedded WebBrowser bound to a VideoViewModel, and swaps in
 * related videos on request. When the page finishes loading, its DOM is restyled through mshtml to
 * hide surrounding page parts and to match the theme background. A null or disconnected data
 * context is replaced by an empty VideoViewModel. Closing blanks the browser, tells the view model
 * it has finished and then sets IsClosed.
 */
using OblaVik.Models;
using OblaVik.Services;
using OblaVik.ViewModels;
using OblaVik.ViewModels.Mini;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Threading;

namespace OblaVik.Views
{
    public partial class VideoView : Window
    {
        public bool firstime = false;

        /// <summary>
        /// Set only in the Closed handler, after fired(); a closed WPF window cannot be shown
        /// again, so callers can check this flag before reusing the instance.
        /// </summary>
        public bool IsClosed { get; set; }

        public VideoView()
        {
            InitializeComponent();
            stck.Content = new Controls.UserControls.AppMenu(Controls.UserControls.AppMenu.ControlWindowType.VideoView, "OblaVik");
            DataContextChanged += VideoView_DataContextChanged;
            Closed += VideoView_Closed;

            this.Loaded += (s, e) =>
            {
            };
        }

        public void LoadDataContext()
        {
        }

        private void VideoView_Closed(object sender, EventArgs e)
		{
            // The browser is blanked and the view model notified before IsClosed turns true.
            fired();
			IsClosed = true;
		}

		/// <summary>
		/// The type is matched by full name, so any instance of that internal type counts as
		/// disconnected.
		/// </summary>
		private bool IsItemDisconnected(object item)
        {
            Boolean isDisconnectedItem = false;

            // Get the type to examine
            Type itemType = item.GetType();

            // When a NamedObject is written out as XAML, its type is MS.Internal.NamedObject
            // When it is read back in it becomes an instance of MS.Internal.NamedObject
            // so checking the type name is a good way to test for this scenario.
            if (itemType.FullName.Equals("MS.Internal.NamedObject"))
            {
                isDisconnectedItem = true;
            }

            return isDisconnectedItem;
        }

        private void fired()
		{
            // Navigating to a blank page unloads the current page, which stops its playback before
            // the view model's FireFinished runs.
            webBrowser.Navigate("about:blank");
            webBrowser.Visibility = Visibility.Hidden;
            (DataContext as VideoViewModel).FireFinished();
        }
		
	    private void VideoView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                // On a null data context the main window title is changed and an empty
                // VideoViewModel is bound, so the bindings always have a target.
                Application.Current.MainWindow.Title = "OblaVik   - Πρόβλημα του netframework 4";
                DataContext = new VideoViewModel();
            }
            else
            {
                if (IsItemDisconnected(e.NewValue) == true)
                {
                    // Instance of the NamedObject has been written out and read back in
                    // so bind to the stregon bound dummy object.
                    DataContext = new VideoViewModel();
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.MainWindow.WindowState = WindowState.Maximized;
            // The main window is maximised and this window is set 300 narrower than the main
            // window's Width property; for example, a Width of 1600 gives 1300.
            this.Width = Application.Current.MainWindow.Width - 300;
        }

        private void MenuItem_Download_Click(object sender, RoutedEventArgs e)
        {
            var video = (sender as MenuItem).DataContext as Video;
            MainWindow.MainWindowViewModel.DownloadListVM.AddVideoToDownload(video, DownloadListViewModel.OpenMode.View, null);
        }

        private void VideosList_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Each wheel event scrolls four lines sideways: a positive delta scrolls left, and
            // zero or a negative delta scrolls right.
            if (e.Delta > 0)
            {
                VideoScrollViewer.LineLeft();
                VideoScrollViewer.LineLeft();
                VideoScrollViewer.LineLeft();
                VideoScrollViewer.LineLeft();
            }
            else
            {
                VideoScrollViewer.LineRight();
                VideoScrollViewer.LineRight();
                VideoScrollViewer.LineRight();
                VideoScrollViewer.LineRight();
            }
        }

        private void PlayButton_Click(object sender, RoutedEventArgs e)
        {
            // The browser is blanked and hidden, a view model is built from the button's Tag
            // video, the title and data context are set, and the browser is shown again.
            Action playAction = () =>
            {
                webBrowser.Navigate("about:blank");
                webBrowser.Visibility = Visibility.Hidden;
                var item = (sender as Button).Tag as Video;
                VideoViewModel vvm = new VideoViewModel(item);
                Title = vvm.Title;
                DataContext = vvm;
                webBrowser.Visibility = Visibility.Visible;
            };
            // InvokeAsync queues the swap on the dispatcher, so it runs after the click handler
            // has returned.
            Dispatcher.InvokeAsync(playAction);
        }

        private void OpenOnNewWindowButton_Click(object sender, RoutedEventArgs e)
        {
            var wnd = new Window()
            {
                Width = 470,
                Height = 390
            };
            WebBrowser _wb = new WebBrowser();
            wnd.Content = _wb;
            // The new window loads the address that VideoViewModel.getUrl derives from the current
            // browser source with the flag set to true; closing that window blanks its browser.
            _wb.Navigate(VideoViewModel.getUrl(webBrowser.Source.ToString(),true));
            wnd.Title = VideoViewModel.Video.Title;
            wnd.Closed += (s, f) =>
            {
                _wb.Navigate("about:blank");
                _wb = null;
            };
            wnd.Show();
        }

        private void Webbrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            try
            {
                // Elements are looked up by id through IHTMLDocument3, and the body styles are set
                // through IHTMLDocument2: a margin of minus 70 pixels shifts the page up, and a
                // hidden overflow removes the scrollbars. Any failure, such as an id missing from
                // the page, is ignored and leaves the rest of the page unstyled.
                var document = webBrowser.Document as mshtml.IHTMLDocument3;
                document.getElementById("body-container").style.overflow = "hidden";
                document.getElementById("yt-masthead-signin").style.visibility = "collapse";
                document.getElementById("yt-masthead-container").style.visibility = "collapse";
                document.getElementById("alerts").style.visibility = "collapse";
                document.getElementById("watch7-content").style.visibility = "collapse";
                document.getElementById("yt-hitchhiker-feedback").style.visibility = "collapse";
                (webBrowser.Document as mshtml.IHTMLDocument2).body.style.marginTop = "-70px";
                (webBrowser.Document as mshtml.IHTMLDocument2).body.style.overflow = "hidden";
                (webBrowser.Document as mshtml.IHTMLDocument2).body.style.backgroundColor = ThemeService.ThisTheme.LeftBackgroundColor;
            }
            catch
            {
            }
        }

        private void MenuItem_Download(object sender, RoutedEventArgs e)
        {
            // Only for the el-GR language code is the menu header replaced with a localised
            // string; other languages keep the header from the markup.
            if (Languages.LanguageBase.LanguageCode.Equals("el-GR"))
            {
                MenuItem m = sender as MenuItem;
                m.Header = "λήψη βίντεο";
            }
        }
    }
}
