using System;
using System.Windows;
using System.Windows.Controls;
using OblaVik.Controls.UserControls;

namespace OblaVik.Controls.HardCoded
{
	/// <summary>
	/// A window without the system frame that shows the program's AppMenu as its title bar with
	/// the given content below it. AppMenu and the hosted pages find the window through
	/// the StackPanel that is its Content.
	/// </summary>
	public class TubeWindow : Window
	{
		public AppMenu AppMenu { get; private set; }

		public TubeWindow(UIElement content, string title, WindowStartupLocation startupLocation, bool topMost)
		{
			Title = title;
			WindowStartupLocation = startupLocation;
			WindowStyle = WindowStyle.None;
			Topmost = topMost;
			Resources.Source = new Uri("../Styles.xaml", UriKind.Relative);

			// The settings page is opened as a dialog, whose menu does not minimize.
			AppMenu = new AppMenu(content is OblaVik.Views.Settings ? AppMenu.ControlWindowType.SettingsView : AppMenu.ControlWindowType.GenericTubeWindow, title);

			StackPanel panel = new StackPanel();
			panel.Children.Add(AppMenu);
			panel.Children.Add(content);
			Content = panel;
		} //TubeWindow()
	} //class
} //namespace
