using Ookii.Dialogs.Wpf;
using System.Windows;
using System.Windows.Controls;

namespace OblaVik.Controls.Windows
{
    public partial class PleaseEnableFirewall : Window
    {
        /// <summary>
        /// Its markup is PleaseDisableFirewall.xaml; the x:Class there binds it to this class.
        /// </summary>
        public PleaseEnableFirewall()
        {
            InitializeComponent();
        }
    }
}
