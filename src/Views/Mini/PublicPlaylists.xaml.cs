/*
 * Displays the public playlists, binding the shared MainWindowViewModel's PublicPlaylistsVM as
 * DataContext in the constructor, so that model must exist before construction.
 */
namespace OblaVik.Views.Mini
{
    using System.Windows;
    using System.Windows.Controls;
    using ViewModels.Mini;
    using System.Windows.Media.Animation;

    /// <summary>
    /// Interaction logic for PublicPlaylists.xaml
    /// </summary>
    public partial class PublicPlaylists : UserControl
    {
        public PublicPlaylists()
        {
            InitializeComponent();
            DataContext = MainWindow.MainWindowViewModel.PublicPlaylistsVM;
        }
    }
}
