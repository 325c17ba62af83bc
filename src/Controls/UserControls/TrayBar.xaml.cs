using System.Windows.Controls;
using OblaVik.ViewModels.Mini;

namespace OblaVik.Controls.UserControls
{
    /// <summary>
    ///     Interaction logic for TrayBar.xaml
    /// </summary>
    public partial class TrayBar : UserControl
    {
        #region Constructor(s)

        public TrayBar()
        {
            DataContext = TrayBarVM;
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// One view model for the tray icon, shared by AppMenu, MainWindowViewModel and the download list.
        /// </summary>
        public static TrayBarViewModel TrayBarVM { get; } = new TrayBarViewModel();

        #endregion
    }
}
