/*
 * Code-behind for the video details panel; clicking an image hands that image's source address to
 * the operating system shell to open.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace OblaVik.Views
{
	/// <summary>
	/// Interaction logic for VideoDetails.xaml
	/// </summary>
    public partial class VideoDetails : UserControl
    {
        public VideoDetails()
        {
			this.InitializeComponent();
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // With UseShellExecute the source string goes to the shell, so whatever program is
            // registered for that address or file type opens it; the process is started and not
            // awaited.
            System.Diagnostics.Process p = new System.Diagnostics.Process()
            {
                StartInfo = new System.Diagnostics.ProcessStartInfo((sender as Image).Source.ToString())
                {
                    RedirectStandardOutput = false,
                    UseShellExecute = true
                }
            };
            p.Start();
        }
    }
}
