namespace OblaVik.Views
{
    using OblaVik.ViewModels;

    /// <summary>
    /// The application's main window for the whole run: the main screen of MainWindow, with the
    /// start-up panel over it until the user has signed in. A XAML class cannot be the root of
    /// another XAML file, so this one is code only.
    /// </summary>
    public class StartupWindow : MainWindow
    {
        public StartupWindow()
        {
            // The base constructors have run, so Application.Current.MainWindow is this window
            // when the view models are made. The StartupWindowViewModel creates
            // MainWindow.MainWindowViewModel, which the base constructor still found null.
            StartupPanel.DataContext = new StartupWindowViewModel();
            DataContext = MainWindowViewModel;
        }
    }
}
