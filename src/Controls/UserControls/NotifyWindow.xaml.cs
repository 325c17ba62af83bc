/*
 * Holds the balloon's title and text as two string dependency properties. The XAML can bind to
 * them, and the code that shows the balloon only sets strings. Both start as empty strings rather
 * than null.
 */
using System.Windows;
using System.Windows.Controls;

namespace OblaVik.Controls.UserControls
{
    /// <summary>
    ///     The balloon that Notify shows above the tray icon: a title and a text.
    /// </summary>
    public partial class NotifyWindow : UserControl
    {
        public NotifyWindow() => InitializeComponent();

        #region Properties

        /// <summary>
        /// The registered names must match the wrappers below, since XAML bindings reach the value
        /// through the property system and never call these setters.
        /// </summary>
        public static readonly DependencyProperty NotifyTitleProperty =
            DependencyProperty.Register("NotifyTitle", typeof(string), typeof(NotifyWindow),
            new PropertyMetadata(""));

        public string NotifyTitle
        {
            get => (string)GetValue(NotifyTitleProperty);
            set => SetValue(NotifyTitleProperty, value);
        }

        public static readonly DependencyProperty NotifyTextProperty =
            DependencyProperty.Register("NotifyText", typeof(string), typeof(NotifyWindow),
            new PropertyMetadata(""));

        public string NotifyText
        {
            get => (string)GetValue(NotifyTextProperty);
            set => SetValue(NotifyTextProperty, value);
        }

        #endregion
    }
}
