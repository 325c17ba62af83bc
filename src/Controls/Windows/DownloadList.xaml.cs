/*
 * Shows the download queue and reacts to it. The window binds to its own DownloadListViewModel
 * once it has loaded. It animates and scrolls to rows as videos are added. A click on a row either
 * starts that video's download or opens the folder where it was saved. On close it clears the open
 * flag on the main window's view model.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using OblaVik.Models;
using OblaVik.ViewModels.Mini;
using OblaVik.Views;
using OblaVik.Controls.HardCoded;
using System.Windows.Media.Effects;
using System.Diagnostics;
using GongSolutions.Wpf.DragDrop;

namespace OblaVik.Controls.Windows
{
    /// <summary>
    /// Interaction logic for DownloadList.xaml
    /// </summary>
    public partial class DownloadList : Window
    {
        /// <summary>
        /// Created with the window, but used as DataContext only from Loaded, so bindings stay
        /// empty until the window has loaded.
        /// </summary>
        OblaVik.ViewModels.Mini.DownloadListViewModel vm = new OblaVik.ViewModels.Mini.DownloadListViewModel();

        public DownloadList()
        {
            this.InitializeComponent();
            this.Loaded += DownloadList_Loaded;
        }

        private void DownloadList_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = vm;
        }

        private void DownloadList_Closed(object sender, EventArgs e)
        {
            // Resets the shared open flag so the main window knows this list is no longer shown.
            OblaVik.Views.MainWindow.MainWindowViewModel.DownloadListVM.IsOpen = false;
        }

        private void downloadListBox_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Only additions are handled; removals, moves and resets leave the list unanimated.
        /// </summary>
        private void List_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (downloadListBox.Items != null)
                {
                    // The container can be null if the ListBox has not generated it yet. In that
                    // case the grow animation is skipped, but the scroll below still runs.
                    ListBoxItem lbi = downloadListBox.ItemContainerGenerator.ContainerFromIndex(e.NewStartingIndex) as ListBoxItem;
                    if (lbi != null)
                    {
                        // A LayoutTransform, unlike a RenderTransform, changes the row's measured
                        // height, so rows below are pushed down as the scale grows.
                        lbi.LayoutTransform = new ScaleTransform(1, 1);

                        // This grows the new row's height from zero to full over 500 ms.
                        DoubleAnimation da = new DoubleAnimation();
                        da.From = 0;
                        da.To = 1;
                        da.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 500));
                        ((ScaleTransform)lbi.LayoutTransform).BeginAnimation(ScaleTransform.ScaleYProperty, da);
                    }

                    // Scrolls to the first added item only, even when several were added at once.
                    downloadListBox.ScrollIntoView(e.NewItems[0]);
                }
            }

        }

        /// <summary>
        /// Finds the clicked row by walking up the visual tree from the element under the pointer
        /// until a ListBoxItem turns up or the ListBox itself is reached.
        /// </summary>
        private void downloadListBoxItem_Clicked(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var hitTestResults = downloadListBox.InputHitTest(e.GetPosition(downloadListBox)) as UIElement;
            for (UIElement parent = hitTestResults; parent != downloadListBox; parent = VisualTreeHelper.GetParent(parent) as UIElement)
            {
                // parent cannot be null; if it is, tree ended without valid results
                if (parent is ListBoxItem)
                {
                    // Each row's Content is taken to be a Video; any other item type would throw
                    // an InvalidCastException here.
                    OblaVik.Models.Video v = (OblaVik.Models.Video)((ListBoxItem)parent).Content;
                    if (!v.DownloadStatus.Finished)
                    {
                        // A download starts only when it is unfinished and at zero progress, so
                        // clicking a row already in progress does nothing.
                        if (v.DownloadStatus.Progress == 0)
                        {
                            (root.DataContext as DownloadListViewModel).DownloadVideoVoid(v, null);
                        }
                    }
                    else
                    {
                        // Finished downloads open their saved directory through the shell.
                        Process.Start(v.DownloadStatus.SavedDirectory);
                    }
                    // Stops at the nearest ListBoxItem so outer containers are not examined.
                    break;
                }
            }
        }
    }
}
