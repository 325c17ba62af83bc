/*
 * Code-behind for the settings panel; pressing Save closes the hosting TubeWindow, found as the
 * parent of the StackPanel that holds this control.
 */
using System.Windows;
using System.Windows.Controls;
using OblaVik.Controls.HardCoded;

namespace OblaVik.Views
{
    /// <summary>
    /// Interaction logic for Settings.xaml
    /// </summary>
    public partial class Settings : UserControl
    {

        public Settings()
        {
            InitializeComponent();
        }

        private void Save_Clicked(object sender, RoutedEventArgs e)
        {
            (((Parent as StackPanel).Parent) as TubeWindow).Close();
        }
    }
}
