/*
 * Hosts a web browser for a linked page and, once that page loads, restyles its HTML to hide the
 * surrounding page elements. Callers set WatchLink and PlayType through Continue and blank the
 * page through Stop. The load handler reads both properties and the hosting TubeWindow, and
 * shrinks everything for audio playback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using mshtml;
using OblaVik.Controls.HardCoded;
using OblaVik.Models;
using OblaVik.Services;

namespace OblaVik.Controls.Windows
{
    /// <summary>
    /// Interaction logic for PlaylistVideo.xaml
    /// </summary>
    public partial class PlaylistVideo
    {
        public PlaylistVideo() => InitializeComponent();

        #region [  Dependency properties  ]
        /// <summary>
        /// No default is registered, so WatchLink starts null and the load handler skips restyling
        /// until it is set.
        /// </summary>
        public static readonly DependencyProperty WatchLinkProperty =
            DependencyProperty.Register("WatchLink", typeof(Uri), typeof(PlaylistVideo),
            new PropertyMetadata());

        public Uri WatchLink
        {
            get => (Uri)GetValue(WatchLinkProperty);
            set => SetValue(WatchLinkProperty, value);
        }

        public static readonly DependencyProperty PlayTypeProperty =
            DependencyProperty.Register("PlayType", typeof(PlayType), typeof(PlaylistVideo),
            new PropertyMetadata(PlayType.Video));

        public PlayType PlayType
        {
            get => (PlayType)GetValue(PlayTypeProperty);
            set => SetValue(PlayTypeProperty, value);
        }
        #endregion

        /// <summary>
        /// Only assigns the two properties and does not navigate the browser itself.
        /// </summary>
        public void Continue(Uri link, PlayType playType)
        {
            WatchLink = link;
            PlayType = playType;
        }

        public void Stop()
        {
            // The load that follows returns early at the about:blank check below.
            webBrowser.Navigate("about:blank");
        }

        private void Webbrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            if (webBrowser.Source == null || WatchLink is null)
            {
                return;
            }

            // Uri.Equals turns the string into a Uri before comparing, so this catches a blank
            // WatchLink as well as a blank browser page.
            if (WatchLink.Equals("about:blank") || webBrowser.Source.ToString().Equals("about:blank"))
            {
                return;
            }

            // Requires this control to sit directly in a StackPanel whose parent is a TubeWindow,
            // and hides that window's settings menu.
            var mWnd = (Parent as StackPanel).Parent as TubeWindow;
            mWnd.AppMenu.SettingsMenu.Visibility = Visibility.Hidden;

            // Requires the loaded page to contain every id below, because each lookup result is
            // dereferenced directly.
            IHTMLDocument3 document = webBrowser.Document as IHTMLDocument3;
            document.getElementById("body-container").style.overflow = "hidden";
            document.getElementById("yt-masthead-signin").style.visibility = "collapse";
            document.getElementById("yt-masthead-container").style.visibility = "collapse";
            document.getElementById("alerts").style.visibility = "collapse";
            document.getElementById("watch7-content").style.visibility = "collapse";
            document.getElementById("yt-hitchhiker-feedback").style.visibility = "collapse";

            (webBrowser.Document as IHTMLDocument2).body.style.marginTop = "-70px";
            (webBrowser.Document as IHTMLDocument2).body.style.overflow = "hidden";
            (webBrowser.Document as IHTMLDocument2).body.style.backgroundColor = ThemeService.ThisTheme.LeftBackgroundColor;

            // Audio mode shifts the body up 475px and sizes the control to 100 high, the browser
            // to 520 wide and the window to 400x75, leaving a small strip.
            if (PlayType == PlayType.Audio)
            {
                Height = 100;
                (webBrowser.Document as IHTMLDocument2).body.style.marginTop = "-475px";
                mWnd.Height = 75;
                webBrowser.Width = 520;
                mWnd.Width = 400;
            }
        }
    }
}
