/*
 * Opens a separate window that lists public playlists, and exposes those playlists for binding.
 * The constructor wires the ShowWindow command, and running it builds a fresh PublicPlaylists view
 * hosted in a centred 400 by 550 TubeWindow titled with the localized window title.
 */
using System.Collections.Generic;
using System.Windows.Input;
using OblaVik.Views;
using System.Windows;
using OblaVik.Extensions;
using OblaVik.Services;
using OblaVik.Controls.HardCoded;
using OblaVik.Views.Mini;
using OblaVik.Languages;
using OblaVik.Models;


namespace OblaVik.ViewModels.Mini
{
    [LanguageSettings("PublicPlaylists")]
    public class PublicPlaylistsViewModel : ViewModelBase
    {
        /// <summary>
        /// Reads the Result of DatabaseService.PublicPlaylists on every get; nothing is cached in
        /// this class.
        /// </summary>
        public IEnumerable<PublicPlaylist> AllPublicPlaylists
        {
            get { return DatabaseService.PublicPlaylists.Result; }
        }
        public ICommand ShowWindow {get; private set;}

        private void LoadDelegateComamnds()
        {
            ShowWindow = new DelegateCommand(ob=> showWindowVoid());
        }

        /// <summary>
        /// Each execution creates a new view and window, so repeated clicks open separate windows.
        /// </summary>
        private void showWindowVoid()
        {
            var playlists = new PublicPlaylists();
            TubeWindow playlistsWin = new TubeWindow(playlists, "OblaVik - " + Language.WindowTitle, WindowStartupLocation.CenterScreen, false);
            playlistsWin.Width = 400;
            playlistsWin.Height = 550;
            playlistsWin.Show();
        }

        public PublicPlaylistsViewModel()
        {
            LoadDelegateComamnds();
        }
    }
}
