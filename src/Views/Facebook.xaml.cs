/*
 * Lets the user share a video by dragging it onto a Facebook friend's panel. A dropped Video is
 * matched to the online friend whose ID is stored in the panel's ToolTip. A YouTube watch link
 * built from the video's YoutubeID is then sent to that friend through FacebookVM. Drag enter,
 * leave and drop recolor the panel as feedback, and ProfileVisibility is a dependency property for
 * the XAML to bind.
 */
namespace OblaVik.Views
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using OblaVik.Controls.Windows;
    using OblaVik.Models;
    using GongSolutions.Wpf.DragDrop;
    using OblaVik.Services;
    using OblaVik.ViewModels;

    /// <summary>
    /// Interaction logic for Facebook.xaml
    /// </summary>
    public partial class Facebook : UserControl
    {
        public Facebook()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Defaults to Visible when nothing sets it.
        /// </summary>
        public static readonly DependencyProperty ProfileVisibilityProperty =
            DependencyProperty.Register("ProfileVisibility",
            typeof(Visibility), typeof(Facebook), new PropertyMetadata(Visibility.Visible));

        public Visibility ProfileVisibility
        {
            get { return (Visibility)this.GetValue(ProfileVisibilityProperty); }
            set { this.SetValue(ProfileVisibilityProperty, value); }
        }
        private void Online_Facebook_Panel_Drop(object sender, DragEventArgs e)
        {
            (sender as StackPanel).Background = new SolidColorBrush(Colors.Transparent);
            // Single throws if no online friend, or more than one, has an ID equal to the ToolTip
            // text.
            FacebookService.User user = FacebookViewModel.User.OnlineFriends.Single(ob => ob.ID.Equals((sender as StackPanel).ToolTip.ToString()));
            // A payload that is not a Video gives null; the drop is then neither sent nor marked
            // handled.
            Video droppedData = new DropInfo(sender, e, null).Data as Video;

            if (droppedData != null)
            {
                MainWindow.MainWindowViewModel.FacebookVM.SendMessage(user, @"http://youtube.com/watch?v=" + droppedData.YoutubeID);
                e.Handled = true;
            }
        }
        /// <summary>
        /// Highlights the friend panel while a drag is over it. DragLeave and Drop reset it to transparent.
        /// </summary>
        private void Online_Facebook_Panel_DragEnter(object sender, DragEventArgs e)
        {
            (sender as StackPanel).Background = new SolidColorBrush(Colors.DarkSeaGreen);
        }
        private void Online_Facebook_Panel_DragLeave(object sender, DragEventArgs e)
        {
            (sender as StackPanel).Background = new SolidColorBrush(Colors.Transparent);
        }
    }
}
