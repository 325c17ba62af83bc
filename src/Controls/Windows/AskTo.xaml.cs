/*
 * A yes/no prompt window: clicking Yes or No raises HasAnswer with true or false and then closes
 * the window. A subscriber must attach before the click, because the answer is sent only to
 * handlers present at that moment.
 */
using OblaVik.Views;
using Ookii.Dialogs.Wpf;
using System.Windows;
using System.Windows.Controls;

namespace OblaVik.Controls.Windows
{
    /// <summary>
    /// Interaction logic for AskTo.xaml
    /// </summary>
    public partial class AskTo : Window
    {
        
        /// <summary>
        /// Handlers receive a single bool; with no subscribers the button still closes the window
        /// and the answer is lost.
        /// </summary>
        public event HasAnswerHandler HasAnswer;
        
        public AskTo()
        {
            InitializeComponent();
        }

        private void Yes_Clicked(object sender, RoutedEventArgs e)
        {
            if (HasAnswer != null)
            {
                HasAnswer(true);
            }
            this.Close();
        }

        private void No_Clicked(object sender, RoutedEventArgs e)
        {
            if (HasAnswer != null)
            {
                HasAnswer(false);
            }
            this.Close();
        }
    }
}
