/*
 * Popup that shows a title, a message and button captions, reports a yes or no choice, and exposes
 * a progress value with a localized wait text. Captions and answer flags are dependency properties
 * for binding, while Progress is a plain field that raises PropertyChanged itself. Clicking a
 * button fires AnswerPressed with the choice and then updates an answer flag, but only when a
 * handler is subscribed.
 */
using System.ComponentModel;
using System.Windows;
using OblaVik.Languages;
using OblaVik.Services;

namespace OblaVik.Controls.Windows
{
    public partial class PopupWindow : INotifyPropertyChanged
    {
        public PopupWindow() => InitializeComponent();

        #region [  Dependency properties  ]
        public static readonly DependencyProperty NotifyTitleProperty =
            DependencyProperty.Register("NotifyTitle", typeof(string), typeof(PopupWindow),
            new PropertyMetadata(""));

        public string NotifyTitle
        {
            get => (string)GetValue(NotifyTitleProperty);
            set => SetValue(NotifyTitleProperty, value);
        }

        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(PopupWindow),
            new PropertyMetadata(""));

        public string Message
        {
            get => (string)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }

        public static readonly DependencyProperty OkProperty =
            DependencyProperty.Register("Ok", typeof(string), typeof(PopupWindow),
            new PropertyMetadata(""));

        public string Ok
        {
            get => (string)GetValue(OkProperty);
            set => SetValue(OkProperty, value);
        }

        /// <summary>
        /// Starts true, and only the No handler clears it.
        /// </summary>
        public static readonly DependencyProperty IsNotAnswerYetProperty =
            DependencyProperty.Register("IsNotAnswerYet", typeof(bool), typeof(PopupWindow),
            new PropertyMetadata(true));

        public bool IsNotAnswerYet
        {
            get => (bool)GetValue(IsNotAnswerYetProperty);
            set => SetValue(IsNotAnswerYetProperty, value);
        }

        /// <summary>
        /// Starts false, and only the Yes handler sets it.
        /// </summary>
        public static readonly DependencyProperty IsAnsweredYesProperty =
            DependencyProperty.Register("IsAnsweredYes", typeof(bool), typeof(PopupWindow),
            new PropertyMetadata(false));

        public bool IsAnsweredYes
        {
            get => (bool)GetValue(IsAnsweredYesProperty);
            set => SetValue(IsAnsweredYesProperty, value);
        }
        #endregion

        int progress = 0;
        /// <summary>
        /// PropertyChanged is raised on every assignment, even when the value does not change.
        /// </summary>
        public int Progress
        {
            get => progress;
            set { progress = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Progress")); }
        }

        /// <summary>
        /// Gives Greek text only when LanguageCode is exactly "el-GR" (case-sensitive), and English
        /// otherwise.
        /// </summary>
        public string PleaseWaitText => LanguageBase.LanguageCode.Equals("el-GR") ?
            "Παρακαλώ περιμένετε..." : "Please wait...";

        #region [  Dependency properties  ]

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Receives true for Yes and false for No.
        /// </summary>
        public delegate void AnswerPressedEventHandler(bool isYes);
        public event AnswerPressedEventHandler AnswerPressed;

        public static readonly DependencyProperty CancelProperty =
            DependencyProperty.Register("Cancel", typeof(string), typeof(PopupWindow),
            new PropertyMetadata(""));

        public string Cancel
        {
            get => (string)GetValue(CancelProperty);
            set => SetValue(CancelProperty, value);
        }
        #endregion

        private void Return_No(object sender, RoutedEventArgs e)
        {
            // With no subscriber the click does nothing, and IsNotAnswerYet stays true.
            if (AnswerPressed != null)
            {
                AnswerPressed.Invoke(false);
                IsNotAnswerYet = false;
            }
        }

        private void Return_Yes(object sender, RoutedEventArgs e)
        {
            // The event fires before IsAnsweredYes changes, so handlers still see the old flag
            // value.
            if (AnswerPressed != null)
            {
                AnswerPressed.Invoke(true);
                IsAnsweredYes = true;
            }
        }
    }
}
