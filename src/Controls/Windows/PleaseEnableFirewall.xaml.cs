/*
 * A window with no logic of its own beyond loading its markup.
 */
using Ookii.Dialogs.Wpf;
using System.Windows;
using System.Windows.Controls;

namespace OblaVik.Controls.Windows
{
    public partial class PleaseEnableFirewall : Window
    {
        public PleaseEnableFirewall()
        {
            InitializeComponent();
        }
    }
}
