// Small stand-in for the Hardcodet WPF NotifyIcon library (namespace Hardcodet.Wpf.TaskbarNotification),
// which no registry here serves. Only what OblaVik uses: a TaskbarIcon placed in XAML that hands the
// tray icon, its tooltip and its balloon on to the WinForms NotifyIcon, opens its WPF ContextMenu on a
// right click, runs DoubleClickCommand on a double click, and shows a custom balloon in a WPF Popup.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using Forms = System.Windows.Forms;

namespace Hardcodet.Wpf.TaskbarNotification
{
    public enum BalloonIcon
    {
        None,
        Info,
        Warning,
        Error
    }

    public class TaskbarIcon : FrameworkElement
    {
        #region Fields

        private readonly Forms.NotifyIcon notifyIcon = new Forms.NotifyIcon();
        private Popup customBalloon;
        private DispatcherTimer balloonTimer;

        #endregion

        #region Constructor(s)

        static TaskbarIcon()
        {
            // The tray icon is shown while the element is Visible; a string ToolTip is the icon's text.
            VisibilityProperty.OverrideMetadata(typeof(TaskbarIcon),
                new PropertyMetadata(Visibility.Visible, (d, e) => ((TaskbarIcon)d).ShowIcon()));
            ToolTipProperty.OverrideMetadata(typeof(TaskbarIcon),
                new FrameworkPropertyMetadata(null, (d, e) => { if (e.NewValue is string text) ((TaskbarIcon)d).ToolTipText = text; }));
        }

        public TaskbarIcon()
        {
            notifyIcon.Icon = ApplicationIcon();
            notifyIcon.MouseUp += (s, e) => { if (e.Button == Forms.MouseButtons.Right) OpenContextMenu(); };
            notifyIcon.MouseDoubleClick += (s, e) =>
            {
                if (e.Button == Forms.MouseButtons.Left && DoubleClickCommand != null && DoubleClickCommand.CanExecute(null))
                    DoubleClickCommand.Execute(null);
            };

            // Bindings set while the XAML loads have their values once the dispatcher reaches Loaded.
            Dispatcher.BeginInvoke(new Action(ShowIcon), DispatcherPriority.Loaded);
            if (Application.Current != null)
                Application.Current.Exit += (s, e) => notifyIcon.Dispose();
        }

        #endregion

        #region Properties

        public static readonly DependencyProperty DoubleClickCommandProperty =
            DependencyProperty.Register("DoubleClickCommand", typeof(ICommand), typeof(TaskbarIcon), new PropertyMetadata(null));

        public ICommand DoubleClickCommand
        {
            get { return (ICommand)GetValue(DoubleClickCommandProperty); }
            set { SetValue(DoubleClickCommandProperty, value); }
        }

        /// <summary>
        /// The text shown when the mouse rests on the tray icon (NotifyIcon keeps at most 63 characters).
        /// </summary>
        public string ToolTipText
        {
            get { return notifyIcon.Text; }
            set { notifyIcon.Text = value == null || value.Length <= 63 ? value : value.Substring(0, 63); }
        }

        #endregion

        #region Public Methods

        public void ShowBalloonTip(string title, string text, BalloonIcon icon)
        {
            // NotifyIcon refuses an empty text, and an empty balloon would show nothing.
            if (String.IsNullOrEmpty(text)) return;

            notifyIcon.ShowBalloonTip(5000, title, text, (Forms.ToolTipIcon)Enum.Parse(typeof(Forms.ToolTipIcon), icon.ToString()));
        }

        /// <summary>
        /// Shows balloon at the corner of the work area, next to the tray, and closes it after
        /// timeout milliseconds (null keeps it until the next balloon). A newer balloon replaces it.
        /// </summary>
        public void ShowCustomBalloon(UIElement balloon, PopupAnimation animation, int? timeout)
        {
            CloseBalloon();

            balloon.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Rect area = SystemParameters.WorkArea;
            customBalloon = new Popup()
            {
                Child = balloon,
                AllowsTransparency = true,
                PopupAnimation = animation,
                StaysOpen = true,
                Placement = PlacementMode.AbsolutePoint,
                HorizontalOffset = area.Right - balloon.DesiredSize.Width,
                VerticalOffset = area.Bottom - balloon.DesiredSize.Height
            };
            customBalloon.IsOpen = true;

            if (timeout.HasValue)
            {
                balloonTimer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(timeout.Value) };
                balloonTimer.Tick += (s, e) => CloseBalloon();
                balloonTimer.Start();
            }
        }

        #endregion

        #region Private Methods

        private void ShowIcon()
        {
            notifyIcon.Visible = Visibility == Visibility.Visible;
        }

        private void CloseBalloon()
        {
            if (balloonTimer != null) balloonTimer.Stop();
            balloonTimer = null;
            if (customBalloon == null) return;
            customBalloon.IsOpen = false;
            customBalloon.Child = null;
            customBalloon = null;
        }

        private void OpenContextMenu()
        {
            var menu = ContextMenu;
            if (menu == null) return;

            // The menu is not in a visual tree, so it takes the icon's DataContext unless it has its own.
            if (menu.ReadLocalValue(DataContextProperty) == DependencyProperty.UnsetValue)
                menu.SetBinding(DataContextProperty, new Binding("DataContext") { Source = this });

            menu.Placement = PlacementMode.MousePoint;
            menu.IsOpen = true;

            // A menu of a window that is not in the foreground would not close on a click elsewhere.
            var source = PresentationSource.FromVisual(menu) as HwndSource;
            if (source != null) SetForegroundWindow(source.Handle);
        }

        private static System.Drawing.Icon ApplicationIcon()
        {
            var program = Assembly.GetEntryAssembly();
            return program != null && System.IO.File.Exists(program.Location)
                ? System.Drawing.Icon.ExtractAssociatedIcon(program.Location)
                : System.Drawing.SystemIcons.Application;
        }

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        #endregion
    }
}
