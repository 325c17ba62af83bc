/*
 * Code-behind for the video search view, which takes its view model from the main window view
 * model and wires its handlers once the control has loaded. The search box, the result-count box
 * and the search image feed the view model's Name, MaxResults and Search command. Selecting videos
 * goes through one event: Select_Video_Clicked updates a map from each selected video to its panel
 * and raises VideoSelectedChanged. The handler then recolours the panel and keeps
 * vm.SelectedVideos in step. Pressing Space sends the selection to the download list and raises a
 * clear.
 */
using OblaVik.Controls.UserControls;
using OblaVik.Models;
using OblaVik.ViewModels;
using OblaVik.ViewModels.Mini;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;

namespace OblaVik.Views
{
    /// <summary>
    /// Interaction logic for VideoSearch.xaml
    /// </summary>
    public partial class VideoSearch : UserControl
    {
        public VideoSearchViewModel vm;

        /// <summary>
        /// Maps each selected video to the StackPanel that shows it, so the handler can recolour
        /// that panel; a video counts as selected exactly when it is a key here.
        /// </summary>
        Dictionary<Video, StackPanel> VideoContainers_Selected;

        public VideoSearch()
        {
            //initialize the view search vm
            vm = MainWindow.MainWindowViewModel.VideoSearchVM;
            VideoContainers_Selected = new Dictionary<Video, StackPanel>();

            InitializeComponent();
            // The wiring is done in Loaded rather than the constructor, so the named controls it
            // uses are in place by then.
            Loaded += (s, e) => { LoadEvents(); };
        }

        /// <summary>
        /// Select event
        /// </summary>
        public event VideoSelectedChangedHandler VideoSelectedChanged;

        private void LoadEvents()
        {
            //The event
            VideoSelectedChanged += (s, e) =>
            {
                // "clear" is raised with a null video: it drops every selected video from the
                // result list, replaces SelectedVideos with a new empty collection and empties the
                // map.
                if (s == "clear")
                {
                    foreach (var i in VideoContainers_Selected)
                    {
                        vm.VideoList.Remove(i.Key);
                    }
                    vm.SelectedVideos = new ObservableCollection<Video>();
                    VideoContainers_Selected.Clear();
                }
                else if (s == "add")
                {
                    // "add" relies on Select_Video_Clicked having put the video into the map just
                    // before raising it; otherwise this indexer lookup would throw.
                    VideoContainers_Selected[e].Background = new SolidColorBrush(Colors.Gray);
                    vm.SelectedVideos.Add(e);
                }
                else
                {
                    // Any signal other than "clear" or "add" is a removal; the panel is recoloured
                    // before the key is removed, because the indexer needs the key.
                    VideoContainers_Selected[e].Background = new SolidColorBrush(Colors.Transparent);
                    VideoContainers_Selected.Remove(e);
                    vm.SelectedVideos.Remove(e);
                }
            };

            //keydown event for search
            SearchTxt.KeyUp += (s, e) =>
            {
                // Name is copied on every key release, so the search image click also uses the
                // current text; only Return with non-blank text runs the search here.
                vm.Name = SearchTxt.Text;
                if (e.Key == Key.Return && !string.IsNullOrWhiteSpace(vm.Name))
                {
                    vm.Search.Execute(null);
                }
                e.Handled = true;
            };

            // The search history is a plain list that grows while the program runs, so the
            // suggestions are read again each time the list opens.
            SearchTxt.DropDownOpened += (s, e) =>
            {
                SearchTxt.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
                SearchTxt.Items.Refresh();
            };

            //textbox event for max result numbers
            MaxResultsTxt.ValueChanged += (s, e) =>
            {
                // The new value goes through its string form into int.Parse; a null value, as from
                // a cleared box, leaves the previous MaxResults in place.
                if(e.NewValue != null) vm.MaxResults = int.Parse(e.NewValue.ToString());
            };

            //this is for keyboard select to add to download
            VideosList.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Space)
                {
                    // The view switches to downloads first; then each selected video is queued in
                    // view mode, and the clear also removes these videos from the search results.
                    MainWindow.MainWindowViewModel.Navigation.GoToDownloads.Execute(null);
                    foreach (var i in vm.SelectedVideos)
                    {
                        MainWindow.MainWindowViewModel.DownloadListVM.AddVideoToDownload(i, DownloadListViewModel.OpenMode.View, null);
                    }
                    VideoSelectedChanged("clear", null);
                    // Marking the key as handled keeps Space from reaching the list's own key
                    // handling.
                    e.Handled = true;
                }
            };
        }

        private void Button_MouseEnter_1(object sender, MouseEventArgs e)
        {
            // Hovering shows details only while the navigation's details toggle is on; each hover
            // replaces the right-side view model with a new one for that button's video.
            if (MainWindow.MainWindowViewModel.Navigation.DetailsChecked)
            {
                var video = (sender as Button).DataContext as Video;
                MainWindow.MainWindowViewModel.RightSideViewModel = new VideoDetailsViewModel(video);
            }
        }

        private void SearchImage_Clicked(object sender, MouseButtonEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(vm.Name))
            {
                //execute search
                vm.Search.Execute(null);
            }
        }

        private void Advanced_Settings_Expanded(object sender, RoutedEventArgs e)
        {
            AdvancedSettingsPanel.IsOpen = true;
        }

        private void Advanced_Settings_Collapsed(object sender, RoutedEventArgs e)
        {
            AdvancedSettingsPanel.IsOpen = false;
        }

        private void Play_Video_Clicked(object sender, MouseButtonEventArgs e)
        {
            // Playing replaces the main view with a VideoViewModel built from the clicked button's
            // Video data context.
            MainWindow.MainWindowViewModel.View = new VideoViewModel((sender as Button).DataContext as Video);
        }

        private void Select_Video_Clicked(object sender, RoutedEventArgs e)
        {
            // The button's parent panel serves both as the highlight target and as the holder of
            // the Video data context.
            var parent = ((sender as Button).Parent as StackPanel);
            var video = (parent.DataContext as Video);

            if (VideoContainers_Selected.ContainsKey(video))
            {
                VideoSelectedChanged("remove", video);
            }
            else
            {
                VideoContainers_Selected.Add(video, parent);
                VideoSelectedChanged("add", video);
            }
        }
    }

    /// <summary>
    /// The callers here pass "add", "remove" or "clear", with a null video for "clear".
    /// </summary>
    public delegate void VideoSelectedChangedHandler(string signalType, Video video);
}
