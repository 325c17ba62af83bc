// Small stand-in for WatiN (namespaces WatiN.Core and WatiN.Core.Native.Windows), which no registry
// here serves. Only what OblaVik uses: IE, a plain stand-in for an Internet Explorer window. It is a
// WPF Window holding a WebBrowser, made on a thread of its own (STA, with its own Dispatcher) so that
// the caller's thread never waits on the page; the window sizes, shows or hides, navigates and closes.
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using WatiN.Core.Native.Windows;

namespace WatiN.Core
{
    public class IE
    {
        #region Fields

        private readonly Dispatcher dispatcher;
        private Window window;
        private WebBrowser browser;
        private bool hasBeenShown;

        #endregion

        #region Constructor

        /// <summary>
        /// Opens a browser window of its own (not shown until ShowWindow). newWindow is kept for the
        /// callers: every IE here is a new window.
        /// </summary>
        public IE(bool newWindow)
        {
            Dispatcher browserDispatcher = null;
            using (var ready = new ManualResetEvent(false))
            {
                var thread = new Thread(() =>
                {
                    browser = new WebBrowser();
                    window = new Window() { Content = browser, Title = "Internet Explorer" };
                    // The thread ends with its window.
                    window.Closed += (s, e) =>
                    {
                        browser.Dispose();
                        Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.Background);
                    };
                    browserDispatcher = Dispatcher.CurrentDispatcher;
                    ready.Set();
                    Dispatcher.Run();
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Start();
                ready.WaitOne();
            }
            dispatcher = browserDispatcher;
        }

        #endregion

        #region Public Methods

        public void SizeWindow(int width, int height)
        {
            Run(() =>
            {
                window.Width = width;
                window.Height = height;
            });
        }

        public void ShowWindow(NativeMethods.WindowShowStyle showStyle)
        {
            Run(() =>
            {
                if (showStyle == NativeMethods.WindowShowStyle.Hide)
                {
                    // The WebBrowser is made when its window is first shown, so a window that is to
                    // stay hidden is shown minimized once, out of the task bar, and hidden again.
                    if (!hasBeenShown)
                    {
                        window.ShowInTaskbar = false;
                        window.ShowActivated = false;
                        window.WindowState = WindowState.Minimized;
                        window.Show();
                    }
                    window.Hide();
                }
                else
                {
                    window.ShowInTaskbar = true;
                    window.Show();
                    window.WindowState = WindowState.Normal;
                    window.Activate();
                }
                hasBeenShown = true;
            });
        }

        /// <summary>
        /// Starts loading url and returns at once.
        /// </summary>
        public void GoToNoWait(string url)
        {
            if (dispatcher.HasShutdownStarted) return;
            dispatcher.BeginInvoke(new Action(() =>
            {
                window.Title = url;
                browser.Navigate(url);
            }));
        }

        /// <summary>
        /// Closes the window, which ends the browser's thread.
        /// </summary>
        public void ForceClose()
        {
            Run(() => window.Close());
        }

        #endregion

        #region Private Methods

        private void Run(Action action)
        {
            // A window the user has closed already has nothing left to do.
            if (!dispatcher.HasShutdownStarted) dispatcher.Invoke(action);
        }

        #endregion
    }
}

namespace WatiN.Core.Native.Windows
{
    public static class NativeMethods
    {
        /// <summary>
        /// How ShowWindow shows a window (values as the Win32 SW_ constants).
        /// </summary>
        public enum WindowShowStyle
        {
            Hide = 0,
            ShowNormal = 1
        }
    }
}
