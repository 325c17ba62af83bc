/*
 * Shows the download list and lets the user add, start and open downloads. The control takes its
 * DownloadListViewModel from the static MainWindow.MainWindowViewModel when it is constructed, so
 * that property must be set first. The view model becomes the DataContext once the control has
 * loaded. A link typed into the text box, or sent with the add button, is reduced to a video ID,
 * converted by YoutubeService and queued in View mode. Clipboard text found when the mouse enters
 * the panel goes through YoutubeService.DoWorkWithVideos and is queued the same way. Clicking a
 * list item either opens the saved folder of a finished download or starts one that has no
 * progress yet.
 */
namespace OblaVik.Views
{
    using System;
    using OblaVik.Controls.HardCoded;
    using OblaVik.Helpers;
    using OblaVik.Models;
    using OblaVik.Services;
    using OblaVik.ViewModels;
    using OblaVik.ViewModels.Mini;
    using System.Collections.Specialized;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using System.Windows.Media;
    using System.Diagnostics;

    /// <summary>
    /// Interaction logic for Downloads.xaml
    /// </summary>
    public partial class Downloads : UserControl
    {
        /// <summary>
        /// Read during field initialization, before the constructor body runs; a null
        /// MainWindow.MainWindowViewModel throws NullReferenceException here.
        /// </summary>
        DownloadListViewModel vm = MainWindow.MainWindowViewModel.DownloadListVM;
        public Downloads()
        {
            InitializeComponent();
            this.Loaded += Downloads_Loaded;
        }
        private void Downloads_Loaded(object sender, RoutedEventArgs e)
        {
            // Assignment waits for Loaded, so this control supplies no DataContext to its bindings
            // until it has loaded.
            this.DataContext = vm;
        }
        private void List_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Only additions are handled; every other action falls through the switch and does
                // nothing.
                case NotifyCollectionChangedAction.Add:
                    if (downloadListBox.Items != null)
                    {
                        // The container is null when none has been generated for the new index
                        // yet; then the grow animation is skipped but the scroll below still runs.
                        ListBoxItem lbi = downloadListBox.ItemContainerGenerator.ContainerFromIndex(e.NewStartingIndex) as ListBoxItem;
                        if (lbi != null)
                        {
                            // A fresh ScaleTransform is assigned before animating, so
                            // BeginAnimation drives this item's own transform. ScaleY runs from 0
                            // to 1 over 500 ms.
                            lbi.LayoutTransform = new ScaleTransform(1, 1);
                            DoubleAnimation animation = new DoubleAnimation();
                            animation.From = 0;
                            animation.To = 1;
                            animation.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 500));
                            ((ScaleTransform)lbi.LayoutTransform).BeginAnimation(ScaleTransform.ScaleYProperty, animation);
                        }
                        // Only the first added item is scrolled to, even when one change adds
                        // several.
                        downloadListBox.ScrollIntoView(e.NewItems[0]);
                    }
                    break;
            }
        }
        private void downloadListBoxItem_Clicked(object sender, MouseButtonEventArgs e)
        {
            // The hit-tested element is usually a child inside the item template, so the loop
            // walks up visual parents until it meets a ListBoxItem or reaches the ListBox itself.
            UIElement element = (UIElement)downloadListBox.InputHitTest(e.GetPosition(downloadListBox));

            while (element != downloadListBox)
            {
                ListBoxItem itemInList = element as ListBoxItem;
                if (itemInList != null)
                {
                    Video videoObject = (Video)itemInList.Content;
                    // A finished download opens its saved directory through the shell, one with
                    // Progress 0 starts downloading, and one already in progress is left alone.
                    if (videoObject.DownloadStatus.Finished)
                    {
                        Process.Start(videoObject.DownloadStatus.SavedDirectory);
                    }
                    else if (videoObject.DownloadStatus.Progress == 0)
                    {
                        (root.DataContext as DownloadListViewModel).DownloadVideoVoid(videoObject, null);
                    }
                    return;
                }
                element = (UIElement)VisualTreeHelper.GetParent(element);
            }
        }

        private void downloadListBox_Loaded(object sender, RoutedEventArgs e)
        {

        }


        /// <summary>
        /// LinkToAdd is refreshed on every key-up to mirror the text box. Only Return adds the
        /// link, and the conversion is awaited before adding.
        /// </summary>
        private async void videoName_KeyUp(object s, KeyEventArgs e)
        {
            vm.LinkToAdd = videoName.Text;
            switch (e.Key)
            {
                case Key.Return:
                    // ConvertFromYID is awaited before the result is queued in View mode. Unlike
                    // the button path, this path does not clear the text box.
                    MainWindow.MainWindowViewModel.DownloadListVM.AddVideoToDownload(
                        await YoutubeService.ConvertFromYID(
                        YoutubeService.ConvertYoutubeID(vm.LinkToAdd), 0, "format=5&license=youtube"),
                        DownloadListViewModel.OpenMode.View);
                    break;
            }
            // Every key-up is marked handled, not only Return, so none of them route further.
            e.Handled = true;
        }
        private async void LikToAddBtn_Clicked(object sender, MouseButtonEventArgs e)
        {
            vm.LinkToAdd = videoName.Text;
            MainWindow.MainWindowViewModel.DownloadListVM.AddVideoToDownload(
                        await YoutubeService.ConvertFromYID(
                        YoutubeService.ConvertYoutubeID(vm.LinkToAdd), 0, "format=5&license=youtube"),
                        DownloadListViewModel.OpenMode.View);
            // The box is cleared only after the awaited conversion and the add have finished.
            videoName.Text = "";
        }
        private void DownloadsPanel_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Runs on every mouse entry; clearing the clipboard afterwards keeps the same text
            // from being queued again on the next entry.
            if (Clipboard.ContainsText())
            {
                YoutubeService.DoWorkWithVideos(video =>
                {
                    // Null results from the service are skipped; the rest are converted into the
                    // download model before being queued.
                    if (video == null) return;
                    Models.Video dw = DownloadListViewModel.ConvertToDownloadVideo(video);
                    MainWindow.MainWindowViewModel.DownloadListVM.AddVideoToDownload(dw, DownloadListViewModel.OpenMode.View);
                }, Clipboard.GetText(), true);
                Clipboard.Clear();
            }
        }
    }
}
