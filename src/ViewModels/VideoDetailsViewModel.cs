/*
 * Holds a single Video for the details view and raises change notification whenever it is
 * replaced, so bindings to its fields refresh.
 */
using OblaVik.Services;
using OblaVik.Models;
using OblaVik.Settings;
using OblaVik.Extensions;
using System.Windows;
using System.Windows.Threading;
using OblaVik.Controls.Windows;
using OblaVik.ViewModels.Mini;
using System.Windows.Controls;
using Microsoft.Win32;
using OblaVik.Helpers;
using OblaVik.Controls;
using OblaVik.Languages;
using OblaVik.Controls.HardCoded;
using OblaVik.Views;
using System.Windows.Media.Animation;

namespace OblaVik.ViewModels
{
     public class VideoDetailsViewModel:ViewModelBase
        {
             #region Fields and Properties
                            /// <summary>
                            /// Starts as an empty Video. The constructor then replaces it with
                            /// whatever video is passed, null included.
                            /// </summary>
                            Video video=new Video();
                       public Video Video
                            {
                                     get{return video;}
                                     set{video=value;OnPropertyChanged("Video");}
                            }

              #endregion
             #region Constructor
                  public VideoDetailsViewModel(Video _video)
                         {
                             Video=_video;
                          }
                #endregion               
          }
}
