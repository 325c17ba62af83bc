/*
 * Help window that binds to the shared App.HelpViewModel and copies the list's newly selected help
 * item into it.
 */
using OblaVik.Models;
using System.Windows;
using System.Windows.Controls;

namespace OblaVik.Controls.Windows
{
    public partial class HelpWindow : Window
    {
        public HelpWindow()
        {
            InitializeComponent();
            this.DataContext = App.HelpViewModel;
        }

        private void HelpListItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When items are only deselected, nothing is added, so the previous SelectedHelpItem
            // is kept.
            if (e.AddedItems.Count > 0)
            {
                App.HelpViewModel.SelectedHelpItem = e.AddedItems[0] as HelpItem;
            }
        }
    }
}
