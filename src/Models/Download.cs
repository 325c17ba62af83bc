/*
 * Tracks one download's progress and completion for a bound view through change notifications.
 * Progress alone decides State, Started, Waiting and CanRemove, so its setter announces all of
 * them. The Finished flag is stored apart from Progress and drives only the two visibility
 * strings, so the two can be set independently.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

using OblaVik.Services;

namespace OblaVik.Models
{
    public class Download : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name; when called from a property without an
        /// argument, the caller's member name is filled in.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        /// <summary>
        /// Checked in this order: Progress 0 gives Waiting, any positive value other than 100 gives
        /// Started, and 100 or a negative value gives Finished.
        /// </summary>
        public DownloadState State
        {
            get
            {
                if (Waiting)
                {
                    return DownloadState.Waiting;
                }
                else if (Started)
                {
                    return DownloadState.Started;
                }
                else
                {
                    return DownloadState.Finished;
                }
            }
        }

        public bool Started
        {
            get
            {
                return Progress > 0 && Progress != 100;
            }
        }
        public bool Waiting
        {
            get
            {
                return Progress == 0;
            }
        }

        public int Progress
        {
            get { return _progress; }
            // Only the names computed from Progress are announced; Finished and the visibility
            // strings do not change with it.
            set
            {
                _progress = value;
                OnPropertyChanged("Progress");
                OnPropertyChanged("Started");
                OnPropertyChanged("Waiting");
                OnPropertyChanged("State");
                OnPropertyChanged("CanRemove");
            }
        }

        public bool Finished
        {
            get { return _finished; }
            set
            {
                _finished = value;
                OnPropertyChanged("Finished");
                OnPropertyChanged("VisibilityForFinished");
                OnPropertyChanged("VisibilityForDownload");
            }
        }

        /// <summary>
        /// True while the state derived from Progress is Waiting or Finished, so for example
        /// Progress 40 gives false and 0 or 100 gives true.
        /// </summary>
        public bool CanRemove
        {
            get
            {
                return State == DownloadState.Finished || State == DownloadState.Waiting;
            }
        }
        /// <summary>
        /// Returns the names of WPF Visibility values as strings; this and VisibilityForDownload
        /// always give opposite results for the same Finished value.
        /// </summary>
        public string VisibilityForFinished
        {
            get
            {
                if (Finished)
                {
                    return "Visible";
                }
                else
                {
                    return "Collapsed";
                }
            }
        }
        public string VisibilityForDownload
        {
            get
            {
                if (!Finished)
                {
                    return "Visible";
                }
                else
                {
                    return "Collapsed";
                }
            }
        }

        public string SavedDirectory { get; set; }

        private int _progress = 0;
        private bool _finished = false;
    }
}
