/*
 * Backs the video player view. The current video is held in a static property shared by all
 * instances. The view model builds the embed address with an autoplay flag and offers commands to
 * download, copy the link, open it in the browser and share it. The constructor that takes a video
 * records it as the last played and, when logged in, as the user's current video. Both
 * constructors wire the commands through LoadDelegates. Suggested videos are fetched lazily from
 * YoutubeService, and FireFinished raises VideoFinished.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel ;
using System.Windows;
using OblaVik.Models;
using System.Windows.Input;
using OblaVik.Languages;
using OblaVik.Extensions;
using OblaVik.Services;
using OblaVik.ViewModels.Mini;
using OblaVik.Converters;
using System.Diagnostics;
using OblaVik.Controls;
using System.Windows.Controls;
using OblaVik.Helpers;
using OblaVik.Views;
using OblaVik.Controls.HardCoded;

namespace OblaVik.ViewModels
{
    [LanguageSettings ("VideoView")]
     public class VideoViewModel:ViewModelBase
         {


                      #region Fields
                     /// <summary>
                     /// Static, so every VideoViewModel reads and replaces the same current video.
                     /// </summary>
                     static Video video = new Video();
                   
                     /// <summary>
                     /// Appended, after an &amp;, to every watch address this class hands to the
                     /// browser or the clipboard.
                     /// </summary>
                     public static string CopyParameterFromOblaVik="IsCopyFromOblaVik=true";
                      readonly Process p = new Process();
                   
                    bool autoPlay=false;
                            #endregion

             #region Events

                         public event VideoFinishedHandler VideoFinished;

              #endregion

              #region Commands
                          #region Command Properties
                 
                          /// <summary>
                          /// Turning autoplay on or off rewrites the stored link's autoplay=0 or
                          /// autoplay=1 text in place, and a link with neither is left as it was.
                          /// Example: a link ending &amp;autoplay=0 ends with &amp;autoplay=1 after
                          /// setting true.
                          /// </summary>
                          public bool AutoPlay
                          {
                              get { return autoPlay ; }
                              set
                              {
                                  autoPlay = value;
                                  if (value && Video != null)
                                   {
                                       Video.Link=new Uri( Video.Link .ToString ().Replace ("autoplay=0", "autoplay=1")) ;
                                   }
                                  else if (Video != null)
                                  {
                                      Video.Link=new Uri( Video.Link .ToString ().Replace ("autoplay=1", "autoplay=0")) ;
                                  }
                                 OnPropertyChanged("AutoPlay");
                                 // The player is reloaded with the new autoplay value.
                                 OnPropertyChanged("Url");
                              }
                          }
                  
                    ObservableCollection<Video> _suggestedVideos=new ObservableCollection<Video>() ;
                   public static Video Video
                           {
                               get { return video ; }
                               set { video =value; }
                           }
                   /// <summary>
                   /// Turns a watch address into the embed form and appends the autoplay flag.
                   /// Example: watch?v=abc&amp;feature=related with isAuto true becomes
                   /// v/abc&amp;feature=related, then v/abc?fs=1&amp;hl=el_GR, and finally
                   /// v/abc?fs=1&amp;hl=el_GR&amp;autoplay=1.
                   /// </summary>
                   public static string getUrl(string videolink,bool isAuto=true)
            {
                string auto="0";
                if(isAuto)
                    {auto="1";}
                    videolink = videolink.Replace("watch?v=", "v/");
                        videolink = videolink.Replace("&feature=related", "?fs=1&hl=el_GR");
                      videolink=string.Format("{0}&autoplay={1}",videolink,auto );
            
                 return videolink;
            }

                    /// <summary>
                    /// When autoplay is on and the link already has an autoplay parameter, only
                    /// that parameter is switched to 1. With no video or link a fixed fallback
                    /// address is returned. Otherwise the flag is appended first and the watch and
                    /// feature parts are rewritten afterwards, the same rewriting getUrl applies.
                    /// </summary>
                    public string Url
                         {
                           get
                          {
                              if(Video != null && Video.Link != null && Video.Link.ToString ().Contains ("autoplay")&&AutoPlay)
                              {return Video.Link .ToString ().Replace ("autoplay=0", "autoplay=1");}
                              if(Video == null || Video.Link == null) { return "http://home-page.example"; }
                              
                              string auto="0";
                              if(AutoPlay )
                                   {auto="1";}
                               string refined= string.Format("{0}&autoplay={1}",Video.Link .ToString() ,auto);
                               refined = refined.Replace("watch?v=", "v/");
                               refined = refined.Replace("&feature=related", "?fs=1&hl=el_GR");
                                 return refined;
                            }
                         }

                    #endregion
                    #region Command Implementations
                       public ICommand DownloadVideo { get; private set; }
                      public ICommand VideoCopyLink { get; private set; }
                      public ICommand OpenVideoToBrowser { get; private set; }
                      public ICommand ShareVideo { get; private set; }
                           #endregion
                           #region Command Methods
                    
                                               void LoadDelegates()
                                                  {
                                                               // The open and copy commands read the static Video
                                                               // when they run, not when they are created, so they
                                                               // follow whichever video is current.
                                                               DownloadVideo = new DelegateCommand(o => OpenDownloadList());
                                                               OpenVideoToBrowser = new DelegateCommand(vid => Open_Video_To_Browser(Video.YoutubeID));
                                                               VideoCopyLink=new DelegateCommand( vid=>Copy_Video_Link(Video.YoutubeID) );
                                                               // Sharing is enabled only while the main window has
                                                               // a Facebook view model and FacebookViewModel.User
                                                               // is set. It shares the video's watch address
                                                               // together with its image.
                                                               ShareVideo=new DelegateCommand (vid=>FacebookViewModel.User.Share("http://youtube.com/watch?v="+Video.YoutubeID,Video.ImageUri),
                                                                                                               vid=>MainWindow.MainWindowViewModel.FacebookVM !=null && FacebookViewModel.User !=null);
                                                                     }
        
                           public static Window DownloadList{get{ return MainWindow.MainWindowViewModel.DownloadListVM.PopupList; }}
                       private void OpenDownloadList()
                             {     
                             
                                        // The current static video is passed to the download list
                                        // along with the View mode.
                                        MainWindow.MainWindowViewModel.DownloadListVM.AddVideoToDownload(Video , DownloadListViewModel.OpenMode.View);
                                }
                     #endregion
             #endregion
            #region Constructors
              /// <summary>
              /// Takes the title from the static Video, which starts as an empty Video, so a fresh
              /// instance reflects whichever video was last assigned.
              /// </summary>
              public VideoViewModel()
                     {

                         LoadDelegates();
                         title=Video.Title  ;
                      }

        /// <summary>
        /// UseShellExecute hands the address to the shell, which opens it with the default handler
        /// for web addresses. Disposing the Process object right after starting it only releases
        /// this side's handle.
        /// </summary>
        public static void Open_Video_To_Browser(string id)
         {
             var myprocess= new Process
                      {StartInfo =new System.Diagnostics.ProcessStartInfo("http://youtube.com/watch?v=" + id +"&"+ CopyParameterFromOblaVik)
                      {
                               UseShellExecute = true
                          }
                        ,
                           };
                              myprocess.Start();
                              myprocess.Dispose();
                   
            
        }
         /// <summary>
         /// Copies the watch address with the marker parameter. WPF's Clipboard must be called from
         /// an STA thread, as the UI thread is.
         /// </summary>
         public static void Copy_Video_Link(string id)
                  {
                            Clipboard.SetText("http://www.youtube.com/watch?v=" + id +"&"+ CopyParameterFromOblaVik);
                   }
                      
                     /// <summary>
                     /// Listeners receive the current static Video; with no subscribers nothing
                     /// happens.
                     /// </summary>
                     public void FireFinished() 
                    {
                               if (VideoFinished != null) VideoFinished(Video);
                                  }
                     
                        /// <summary>
                        /// A null video leaves the current static video untouched, wires only the
                        /// commands and leaves title unassigned. Otherwise the video becomes
                        /// current and its YouTube ID is stored as the last video in
                        /// App.OtherSettings. A logged-in user's CurrentVideo is also set before
                        /// the commands are wired.
                        /// </summary>
                        public VideoViewModel(Video vid)
                         {
                              if (vid != null)  { Video = vid; }
                                else { LoadDelegates(); return; }
                              
                              title=Video .Title  ;
                              App.OtherSettings  .LastVideoYoutubeID =Video.YoutubeID;
                              if(App.IsLoggedIn ){App.ThisUser.CurrentVideo=Video;}
                              LoadDelegates();
                          }

        #endregion
              #region Properties
                  
                    /// <summary>
                    /// The related list is fetched from YoutubeService, using the static Video's
                    /// ID, only when the stored collection is null or empty. An empty result is
                    /// therefore requested again on the next read.
                    /// </summary>
                    public ObservableCollection<Video> SuggestedVideos
                    {
                           get
                        {
                                if(_suggestedVideos==null || _suggestedVideos.Count ==0)
                                   {
                                              _suggestedVideos= new ObservableCollection <Video>(YoutubeService.GetReleteadVideos (Video.YoutubeID ));}
                                   
                                return _suggestedVideos;
                          }
                          set{_suggestedVideos=value; OnPropertyChanged("SuggestedVideos");}
                     }


            #endregion
    }
}
