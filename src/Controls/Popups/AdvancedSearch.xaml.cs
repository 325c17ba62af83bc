using OblaVik.Controls.HardCoded;
using OblaVik.Models;
using OblaVik.Services;
using OblaVik.Views;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace OblaVik.Controls.Popups
{
    /// <summary>
    /// Interaction logic for AdvancedSearch.xaml
    /// </summary>
    public partial class AdvancedSearch : Popup
    {
        public static readonly DependencyProperty ThemeProperty =
            DependencyProperty.Register(nameof(Theme), typeof(Theme), typeof(AdvancedSearch),
                new PropertyMetadata(ThemeService.ThisTheme));

        public Theme Theme
        {
            get { return (Theme)GetValue(ThemeProperty); }
            set { SetValue(ThemeProperty, value); }
        }

        public AdvancedSearch()
        {
            InitializeComponent();
            // The metadata default is captured once per type, so each instance takes the theme
            // current at its creation.
            this.Theme = ThemeService.ThisTheme;
            // The popup is built anew with the search view, so each category box shows the
            // categories the search still filters by (setting IsChecked does not run the command).
            foreach (var box in new[] { musicBtn, animalsBtn, howtoBtn, newsBtn, gamingBtn, entertaimnetBtn })
                box.IsChecked = MainWindow.MainWindowViewModel.VideoSearchVM.SelectedCategories.Contains(box.Category);
        }

        private void OrderBy_Checked(object sender, RoutedEventArgs e)
        {
            // Sender must be a RadioButtonOrderBy, or the cast yields null.
            MainWindow.MainWindowViewModel.VideoSearchVM.SelectedOrderBy = (sender as RadioButtonOrderBy).OrderBy;
        }

        private void SearchTerm_Checked(object sender, RoutedEventArgs e)
        {
            // Sender must be a RadioButtonSearchTerm.
            MainWindow.MainWindowViewModel.VideoSearchVM.SelectedSearchTerm = (sender as RadioButtonSearchTerm).Term;
        }
    }
}
