/*
 * Code-behind for a register-or-login control that keeps App.ThisUser.Password in step with its
 * password box.
 */
using System.Windows;
using System.Windows.Controls;

namespace OblaVik.Controls.UserControls
{
    /// <summary>
    /// Interaction logic for RegisterOrLogin.xaml
    /// </summary>
    public partial class RegisterOrLogin : UserControl
    {
        public RegisterOrLogin()
        {
            InitializeComponent();
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Runs on every edit, so the shared user always holds the box's current text.
            App.ThisUser.Password = ((PasswordBox)sender).Password;
        }
    }
}
