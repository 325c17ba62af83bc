/*
 * Shows the current playlist from the shared MainWindowViewModel and lets the user rename it, play
 * an item by double click and delete the selected items with the Delete key. Selection changes are
 * mirrored into a private list, which the Delete handler drains through the view model's
 * RemoveFromList command. A button folds the control to a small tab by collapsing all but the last
 * two panel children, and pressing it again restores the saved size.
 */
namespace OblaVik.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using OblaVik.ViewModels;
    using OblaVik.Models;
    using OblaVik.Services;
    using System.Windows.Input;
    using OblaVik.Helpers;
    using GongSolutions.Wpf.DragDrop;
    using System.Collections.Generic;
    using Microsoft.Win32;
    using Ookii.Dialogs.Wpf;

    /// <summary>
    /// Interaction logic for Playlist.xaml
    /// </summary>
    public partial class Playlist : UserControl
    {
        private bool isOpen = true;
        private double originalHeight;
        private double originalWidth;
        public PlaylistViewModel vm = MainWindow.MainWindowViewModel.PlaylistVM;
        /// <summary>
        /// Mirrors the ListBox selection as SelectionChanged reports it, so the Delete handler
        /// knows which videos to remove.
        /// </summary>
        private List<Video> vids = new List<Video>();

        public Playlist()
        {
            InitializeComponent();
            Keyboard.AddKeyDownHandler(playlistListBox, delFromlist);
            DataContext = vm;
        }
        private void TextBlock_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var line = (sender as TextBox).Text;
                // Empty text is ignored, so the playlist keeps its name.
                if (!string.IsNullOrEmpty(line))
                {
                    vm.Playlist.Name = line;
                }
            }
        }
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0)
            {
                foreach (Video video in e.RemovedItems)
                {
                    vids.Remove(video);
                }
            }
            if (e.AddedItems.Count > 0)
            {
                foreach (Video video in e.AddedItems)
                {
                    vids.Add(video);
                }
            }
        }
        private void delFromlist(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // Iterates a copy because vids changes inside the loop, and a foreach over vids
                // itself would then throw.
                foreach (Video vid in new List<Video>(vids))
                {
                    vids.Remove(vid);
                    vm.RemoveFromList.Execute(vid);
                }
            }
        }
        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                // With nothing selected, the command receives null.
                vm.PlayVideo.Execute(playlistListBox.SelectedItem as Video);
            }
        }
        private void playlist_view_button_click(object sender, RoutedEventArgs e)
        {
            if (isOpen)
            {
                originalHeight = this.Height;
                originalWidth = this.Width;
                // Hides children 0 to Count-3 and keeps the last two visible; with 5 children,
                // indices 0, 1 and 2 collapse while 3 and 4 stay.
                for (int i = 0; i <= playlistStackPanel.Children.Count - 3; i++)
                    playlistStackPanel.Children[i].Visibility = Visibility.Collapsed;
                this.Width = 35;
                this.Height = 40;
                isOpen = false;
            }
            else
            {
                this.Width = originalWidth;
                this.Height = originalHeight;
                for (int i = 0; i <= playlistStackPanel.Children.Count - 3; i++)
                    playlistStackPanel.Children[i].Visibility = Visibility.Visible;
                isOpen = true;
            }
        }
    }
}
