using System.Windows;
using System.Windows.Controls;

namespace OblaVik.Views
{
    /// <summary>
    /// Interaction logic for StartView.xaml
    /// </summary>
    public partial class StartView : UserControl
    {
        /// <summary>
        /// All layout and bindings come from StartView.xaml, so there is no code-behind state.
        /// </summary>
        public StartView()
        {
            InitializeComponent();
        }
    }
}
