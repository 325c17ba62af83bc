using System.ComponentModel;
using OblaVik.Languages;

namespace OblaVik.ViewModels
{
    /// <summary>
    /// Base of every view model: the texts of its [LanguageSettings] file (read by LanguageBase),
    /// change notification for the bindings and the title its window or panel shows.
    /// </summary>
    public class ViewModelBase : LanguageBase, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public, because other classes raise a change on a view model they hold.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        protected string title;

        public string Title
        {
            get { return title; }
            set { title = value; OnPropertyChanged("Title"); }
        }

        /// <summary>
        /// The language table as dynamic, so that a key reads as Language.Key.
        /// </summary>
        public new dynamic Language
        {
            get { return base.Language; }
            set { base.Language = value; }
        }

        /// <summary>
        /// The main window's view model. Found before the type of the same name, so that
        /// MainWindowViewModel.X reaches the instance in every view model.
        /// </summary>
        public static MainWindowViewModel MainWindowViewModel => Views.MainWindow.MainWindowViewModel;
    }
}
