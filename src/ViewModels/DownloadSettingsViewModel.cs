/*
 * Backs the download settings view. Every property and command reads or writes the shared
 * App.DownloadSettings object, so the view model keeps no state of its own. The constructor wires
 * ChangeDownloadsPath to a folder picker. The chosen folder, or a fallback, is created on disk if
 * needed and then stored as the downloads path. The static SetDefaultDownloadType command routes
 * its parameter to the audio or video default format. The static Is*Checked properties report
 * which format is stored.
 */
using System;
using Ookii.Dialogs.Wpf;
using System.Windows.Input;
using OblaVik.Extensions;
using OblaVik;
using System.IO;
using OblaVik.Helpers;
using OblaVik.Languages;

namespace OblaVik.ViewModels
{
   [LanguageSettings("DownloadSettings")]
   public class  DownloadSettingsViewModel:ViewModelBase
   {       
        #region Commands
                    public  DownloadSettingsViewModel()
                      {
                           // The command ignores its parameter and calls the method with no path,
                           // so invoking it from the UI always shows the folder picker.
                           ChangeDownloadsPath  = new DelegateCommand(obj=>ChangeDownloadsPathVoid());
                     }
                   
                  public ICommand ChangeDownloadsPath { get; private set; }
                  
                        #region Action Methods
                                  /// <summary>
                                  /// With a null newPath the user is asked for a folder. A
                                  /// cancelled dialog keeps the current downloads path or, if none
                                  /// is stored, falls back to a Downloads folder on the desktop.
                                  /// The resulting path is created when missing and then saved, so
                                  /// on normal return the stored path names an existing directory.
                                  /// </summary>
                                  private  void    ChangeDownloadsPathVoid(string newPath=null )
                                  {
                                         if (newPath==null)
                                         {
                                               string description = "Please select a folder for downloaded files.";
                                              // Only the el-GR code gets the Greek prompt; every
                                              // other language code uses the English text.
                                              if(LanguageBase.LanguageCode.Equals("el-GR" )) 
                                              {
                                                      description="Παρακαλώ επιλέξτε φάκελο για αποθήκευση αρχείων.";
                                              }
                                              var dlg = new Ookii.Dialogs.Wpf.VistaFolderBrowserDialog ();
                                              dlg.Description = description;
                                              // The description doubles as the dialog title, so
                                              // the localized prompt is what the user sees at the
                                              // top of the picker.
                                              dlg.UseDescriptionForTitle = true;
                                              dlg.ShowNewFolderButton = true;
                                              bool?_isSelected=dlg.ShowDialog();
                                              if (_isSelected.Value)
                                              {
                                                   newPath=dlg.SelectedPath;                                          
                                              }
                                              else
                                              {
                                                  
                                                  // Cancelling the dialog never clears the setting: an
                                                  // existing non-empty path is kept as it is.
                                                  if(!string.IsNullOrEmpty(App.DownloadSettings.DownloadsPath))
                                                  {     
                                                         newPath= App.DownloadSettings.DownloadsPath ;
                                                  }
                                                  else
                                                  {     
                                                           // Example: with the desktop at C:\Users\x\Desktop
                                                           // the fallback becomes C:\Users\x\Desktop\Downloads\
                                                           // with a trailing separator.
                                                           newPath= string.Format("{0}\\Downloads\\",Environment.GetFolderPath (Environment.SpecialFolder.Desktop )   );
                                                    }
                                              }
                                        }
                                        
                                        // CreateDirectory also creates any missing parent folders,
                                        // so the whole chosen or fallback path is made in one
                                        // call.
                                        if(!Directory.Exists(newPath))
                                        {
                                              Directory.CreateDirectory(newPath);                                              
                                         }
                            
                                        App.DownloadSettings.DownloadsPath=  newPath;
                                }
                                     
                     #endregion
            #endregion

            #region Properties
                            /// <summary>
                            /// Both toggles write straight through to the shared settings and raise
                            /// change notification so bound checkboxes refresh.
                            /// </summary>
                            public bool ShowDownloadNotifications
                            {
                                   get{return App.DownloadSettings.ShowDownloadNotifications;}
                                   set{App.DownloadSettings.ShowDownloadNotifications=value;OnPropertyChanged("ShowDownloadNotifications");}
                            }
                            public bool AutoRemoveFinished
                            {
                                   get{return App.DownloadSettings.AutoRemoveFinished;}
                                   set{App.DownloadSettings.AutoRemoveFinished=value;OnPropertyChanged("AutoRemoveFinished");}
                            }

                            /// <summary>
                            /// These radio-button states are computed on every read by comparing
                            /// the stored format name case-sensitively. A stored value other than
                            /// the three names leaves all three false.
                            /// </summary>
                            public static bool IsFlashChecked{get{return App.DownloadSettings.DefaultVideoType .Equals ("flash" );}}
                           public static bool IsWebmChecked{get{return App.DownloadSettings.DefaultVideoType .Equals ("webm" );}}
                            public static bool IsMp4Checked{get{return App.DownloadSettings.DefaultVideoType .Equals ("mp4" );}}
                           
                             public static bool IsAacChecked{get{return App.DownloadSettings.DefaultAudioType .Equals ("aac" );}}
                            public   static bool IsMp3Checked{get{return App.DownloadSettings.DefaultAudioType .Equals ("mp3" );}}
                            public static bool IsVorbisChecked{get{return App.DownloadSettings.DefaultAudioType .Equals ("vorbis" );}}
             #endregion
            
           #region Methods
                         /// <summary>
                         /// The format text decides which setting changes: aac, mp3 and vorbis set
                         /// the audio default, while mp4, webm and flash set the video default. Any
                         /// other value changes nothing. Example: the parameter webm sets
                         /// DefaultVideoType to webm, after which IsWebmChecked reads true and the
                         /// other two video states read false.
                         /// </summary>
                         static void defaultDownloadType(string _format) 
                              {
                                        switch(_format ) 
                                         {
                                                         case "aac":
                                                         case "mp3":
                                                         case "vorbis":
                                                              { App.DownloadSettings .DefaultAudioType =_format ; break;}
                                                         case "mp4":
                                                         case "webm":
                                                         case "flash":
                                                              { App.DownloadSettings .DefaultVideoType =_format; break;}
                                         }
                            }
         #endregion
       
    
        #region Statics and Fields
                /// <summary>
                /// Static, so a view can bind to it without an instance. The command parameter is
                /// turned into text with ToString, and only one of the six format names has any
                /// effect.
                /// </summary>
                public static ICommand SetDefaultDownloadType=new DelegateCommand(obj=> defaultDownloadType(obj.ToString () ));

     #endregion
   }
}
