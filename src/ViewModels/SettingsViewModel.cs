/*
 * Backs the settings window: account login or registration, logout, password change, language,
 * theme, speech recognition and download speed. Most properties read and write shared state on
 * App, LanguageBase, InternetSpeed and the services directly. The constructor builds a title from
 * the language and login state, then creates the commands, whose can-execute checks read
 * App.IsLoggedIn and the current user's mail and password. OpenSettings hosts the Settings view in
 * a fixed-size modal window. A successful login notifies both this view model and the main
 * window's view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using OblaVik.Languages;
using System.Collections.ObjectModel;
using OblaVik.Services;
using OblaVik.Extensions;
using OblaVik.Views;
using OblaVik.Models;
using OblaVik.Converters;
using OblaVik.Helpers;
using OblaVik.ViewModels.Mini;
using OblaVik.Controls.HardCoded;

namespace OblaVik.ViewModels
{
          [LanguageSettings("Settings")]
     public   class SettingsViewModel:ViewModelBase
     {
                #region Variables and statics
                     /// <summary>
                     /// Static, so the expanded state is shared by every settings instance and
                     /// outlives the window. registerorlogin resets it to false after a successful
                     /// login.
                     /// </summary>
                     static  bool isExpanded;
                            
                    #region Variables
                                   bool isAllowedToShowLastVideo=false;
                                   bool rememberMe=true;
                                   /// <summary>
                                   /// Seeded from InternetSpeed.DownloadSpeed when the instance is
                                   /// created; the DownloadSpeed setter keeps both in step
                                   /// afterwards.
                                   /// </summary>
                                   int downloadSpeed =InternetSpeed.DownloadSpeed  ;
                                  /// <summary>
                                  /// Holds the login error messages shown by the view.
                                  /// registerorlogin clears it before each attempt.
                                  /// </summary>
                                  ObservableCollection<string> errors=new ObservableCollection<string>();
                                 /// <summary>
                                 /// Returned by Playlists only while logged out; a logged-in user's
                                 /// playlists are read from App.ThisUser instead.
                                 /// </summary>
                                 ObservableCollection<UserPlaylist> playlists=new ObservableCollection<UserPlaylist>();

                    #endregion
                    
          #endregion
                    #region Constructor
                            public  SettingsViewModel()
                             {
                                     // The title is Greek for el-GR and English for any other
                                     // code. The user's name is added only when logged in, so
                                     // App.ThisUser is read only in that case.
                                     if (LanguageBase.LanguageCode.Equals("el-GR"))
                                      {
                                            title=App.IsLoggedIn ? string.Format("- Προσωπικές ρυθμίσεις του χρήστη {0}",App.ThisUser.Name   ) :" - Προσωπικές ρυθμίσεις" ;
                                      }
                                      else 
                                      {
                                            title=App.IsLoggedIn ? string.Format("- Personal settings of {0}",App.ThisUser.Name   ) :" - Personal settings" ;
                                       }
                                  LoadDelegatesVoid();
                              }
                        #endregion
                    
               #region Public Properties
                                 /// <summary>
                                 /// Has no change notification of its own; registerorlogin raises
                                 /// IsExpanded by name after changing the backing field.
                                 /// </summary>
                                 public static bool IsExpanded
                                 {
                                          get{ return isExpanded; }
                                          set{ isExpanded=value; }
                                 }

                                 public string SelectLanguageText
                                 {
                                          // Both texts are chosen at the time of reading: Greek
                                          // only for el-GR, English for every other code.
                                          get{ return LanguageBase.LanguageCode.Equals("el-GR") ? "Διαλέξτε γλώσσα , χειροκήνιτα ( ίσως χρειαστεί επανεκκίνηση του προγράμματος για  οριστικοποίηση αλλαγών  ) " : "Select language , manually ( maybe you have to restart the program to apply changes ) "; }
                                 }

                                 public string AllowStartupText
                                 {
                                          get{ return LanguageBase.LanguageCode.Equals("el-GR") ? " Άνοιγμα του OblaVik κατά την εκκίνηση του υπλογιστή μου  " : "Make OblaVik starts automatically with windows startup"; }
                                 }

                                 /// <summary>
                                 /// The login and register controls show only while logged out.
                                 /// CanViewRegistedContent is the inverse, for content that needs
                                 /// an account.
                                 /// </summary>
                                 public Visibility AccountLoginOrCreateVisible
                                 {
                                          get{ return App.IsLoggedIn ? Visibility.Collapsed : Visibility.Visible; }
                                 }

                                 /// <summary>
                                 /// The setting is saved first, then the speech service is started
                                 /// or stopped to match. The service is touched only on a change of
                                 /// state: enabling it while started, or disabling it while
                                 /// stopped, leaves it alone.
                                 /// </summary>
                                 public bool   EnableSpeechRecognition
                                 {
                                          get{ return App.OtherSettings.EnableSpeechRecognition; }
                                          set{   App.OtherSettings.EnableSpeechRecognition=value;
                                                 OnPropertyChanged("EnableSpeechRecognition");
                                                if (!SpeechService.HasStarted&&value)  {SpeechService.Start();}
                                                else if(!value&&SpeechService.HasStarted){SpeechService.Stop(); }
                                                 }
                                  }
                                  
                                 /// <summary>
                                 /// Index 0 means Greek and 1 English, and any code other than
                                 /// el-GR reads as 1. The setter switches only when the chosen
                                 /// index differs from the current code. Example: picking 0 while
                                 /// en-US is active sets both App.LanguageSettings and LanguageBase
                                 /// to el-GR, and every other combination leaves the code
                                 /// unchanged. The language settings are saved on every assignment,
                                 /// even when nothing changed.
                                 /// </summary>
                                 public int SelectedIndexLanguage
                               {
                                         get
                                         {
                                                if (LanguageBase.LanguageCode.Equals("el-GR")) {return 0;}
                                                return 1;
                                            }
                                          set 
                                          {
                                                 if(value==0&&LanguageBase.LanguageCode .Equals ("en-US" ))
                                                  {App.LanguageSettings.LanguageCode= "el-GR";LanguageBase.LanguageCode="el-GR"; }
                                                else if(value==1 &&LanguageBase.LanguageCode .Equals ("el-GR" ))
                                                 {App.LanguageSettings.LanguageCode="en-US" ;LanguageBase.LanguageCode="en-US"; }
                                                OnPropertyChanged("SelectedIndexLanguage"); App.LanguageSettings .Save(); 
                                               
                                          }
                                }
                        
            public List<Theme> Themes
            {
                 get
                   {return  ThemeService.Themes;  }
            }
            
            /// <summary>
            /// The shown value comes from App.OtherSettings.AllowPlayLastVideo, and the setter
            /// writes the new value there.
            /// </summary>
            public bool  IsAllowedToShowLastVideo 
            {
        get{return App.OtherSettings.AllowPlayLastVideo;   }
        set{isAllowedToShowLastVideo= value;App.OtherSettings.AllowPlayLastVideo=value;OnPropertyChanged("IsAllowedToShowLastVideo" );}
          }
         
          /// <summary>
          /// These two static switches write straight to App.OtherSettings and raise no change
          /// notification.
          /// </summary>
          public static bool CanPublishSearchTerms{get{return App.OtherSettings.CanPublishSearchTerms ;} set{   App.OtherSettings.CanPublishSearchTerms=value;}}
          public static bool ShowErrors{get{return App.OtherSettings.ShowErrors  ;} set{    App.OtherSettings.ShowErrors=value;}}
          
          public Visibility  CanViewRegistedContent
          {
              get{return   App.IsLoggedIn ? Visibility.Visible : Visibility.Collapsed;   }
              
           }
          
            /// <summary>
            /// On by default. When it is set at a successful login, the mail and the encoded
            /// password are copied into App.UserSettings.
            /// </summary>
            public bool RememberMe
            {
                 get{return rememberMe; } 
                 set{ rememberMe= value; OnPropertyChanged("RememberMe");}
           
           }
          /// <summary>
          /// Setting the value updates the shared InternetSpeed.DownloadSpeed as well as this copy,
          /// so the change applies outside this window.
          /// </summary>
          public int  DownloadSpeed
                {
                        get{return  downloadSpeed;}
                        set{downloadSpeed =value ;InternetSpeed.DownloadSpeed=value;OnPropertyChanged("DownloadSpeed");   }
                
                }
                        
          public ObservableCollection<string> Errors
          {
              get{return errors ;}
              set{errors = value; OnPropertyChanged("Errors");}
              
           }
           
         /// <summary>
         /// While logged in, the getter converts the user's playlists through ListConverter on
         /// every read. The value stored by the setter is returned only when logged out.
         /// </summary>
         public ObservableCollection<UserPlaylist> Playlists
         {
              get{ return App.IsLoggedIn ? ListConverter.Collection<UserPlaylist>(App.ThisUser.Playlists) : playlists;  }         
              set{playlists = value; OnPropertyChanged("Playlists");}
         }
         
             
                #endregion
     
           #region Commands
                         #region Public Properties
                 public ICommand RegisterOrLogin{get; private set; }
                 public ICommand ChangePassword{get; private set; }
                 public ICommand GoToUserPlaylist{get; private set; }
                 public ICommand Logout{get; private set; }
                 public ICommand ChangeTheme{get; private set; }
                  
                #endregion
                #region Actions
                           private void LoadDelegatesVoid()
                           {
                                          // Logout is enabled only while logged in.
                                          Logout=new DelegateCommand(obj=> logout(),
                                          obj=>App.IsLoggedIn );
                                          
                                           // Enabled only for a logged-in user whose password is
                                           // longer than three characters; it passes the current
                                           // user to UserExtented.Update.
                                           ChangePassword=new DelegateCommand(obj=>UserExtented.Update (App.ThisUser),
                                              obj=> App.IsLoggedIn && App.ThisUser.Password.Length>3);
                                              
                                             RegisterOrLogin=new DelegateCommand(obj=>registerorlogin(),
                                                     obj=> canregisterorlogin());
                                                     
                                                 // Because of the as casts, a parameter that is not a
                                                 // UserPlaylist or Theme reaches its handler as null.
                                                 GoToUserPlaylist=new DelegateCommand(playlist=> gotoplaylist (playlist as UserPlaylist )    );
                                                 
                                            ChangeTheme=new DelegateCommand(_theme=> changetheme (_theme as Theme)  );
                                     
                           }
                #endregion
            #endregion
                #region Open Methods
                     /// <summary>
                     /// Opens the settings as a modal window and blocks until it is closed. The
                     /// Greek layout needs more room, so the height is 610 for el-GR and 585
                     /// otherwise, at a fixed width of 540 with resizing turned off.
                     /// </summary>
                     public static void OpenSettings()
                       {    
                             
                             TubeWindow w;
                                 w = new TubeWindow(new OblaVik.Views.Settings()
                                {
                                    DataContext = new SettingsViewModel()
                                }, "OblaVik Settings", WindowStartupLocation.Manual, false)
                                {
                                    Width = 540,  ResizeMode = ResizeMode.NoResize, Height = LanguageBase.LanguageCode.Equals("el-GR") ? 610 : 585
                                };
                                w.ShowDialog ();
                                 
                          }

                #endregion
                 #region Methods
                                #region Command Methods
                                    
                           /// <summary>
                           /// Shows a wait cursor and encodes the typed password. It then tries
                           /// Login and, if that fails, TryLogin. With no errors it stores the
                           /// credentials when RememberMe is set and collapses the login area. It
                           /// also retitles the main window with the user's name and reloads the
                           /// playlists. Finally it raises notifications on this view model and the
                           /// main window's view model so that account-only content appears. The
                           /// arrow cursor is restored at the end either way.
                           /// </summary>
                           private void registerorlogin()
                           {	
                                Application.Current.MainWindow.Cursor= System.Windows.Input.Cursors.Wait;
                                     
                                        Errors.Clear ();   
                                        // The box holds the plain password; accounts keep it in base 64, as the start-up login sends it.
                                        App.ThisUser.Password = App.ThisUser.Password?.EncodeTo64();
                                                 // TryLogin runs only when Login returns false. The
                                                 // Greek error message is added only when both calls
                                                 // fail, and it leaves Errors non-empty so the
                                                 // success steps below are skipped.
                                                 if(!UserExtented.Login (App.ThisUser)  )                              {if (!   UserExtented.TryLogin(App.ThisUser) ) {Errors.Add("Το ε-μαιλ χρησιμοποιείτε  ήδη , παρακαλώ πληκτρολογήστε άλλο ...");}}
                                                         
                                           if(Errors.Count==0)
                                            {         
                                                     // The password saved here is the base 64 form
                                                     // produced above, not the typed text.
                                                     if(RememberMe) {App.UserSettings.Mail=App.ThisUser.Mail;App.UserSettings.Password= App.ThisUser.Password; }
                                                    isExpanded=false;Application.Current.MainWindow.Title=string.Format("{0} του χρήστη {1}",Title ,App.ThisUser.Name );
                                                    Playlists= ListConverter.Collection<UserPlaylist>(App.ThisUser.Playlists);
                                                    OnPropertyChanged("AccountLoginOrCreateVisible" );
                                                    OnPropertyChanged("IsExpanded" );
                                                    MainWindow.MainWindowViewModel.OnPropertyChanged("Playlists" );
                                                    MainWindow.MainWindowViewModel.OnPropertyChanged("MailDisplay" );
                                                    OnPropertyChanged("CanViewRegistedContent");
                                                    MainWindow.MainWindowViewModel.OnPropertyChanged("CanViewRegistedContent");
                                             }
                   
                  Application.Current.MainWindow.Cursor= System.Windows.Input.Cursors.Arrow;
                                         }
                           /// <summary>
                           /// Returns true whenever no one is logged in. For a logged-in user it
                           /// needs a password longer than three characters and a mail containing
                           /// @. Example: mail a@b with password abcd passes, while password abc
                           /// does not.
                           /// </summary>
                           private bool canregisterorlogin()
                           {
                                   if(!App.IsLoggedIn || (App.ThisUser!=null && App.ThisUser.Password!=null && App.ThisUser.Password.Length>3 && App.ThisUser.Mail!=null && App.ThisUser.Mail.Contains ("@") ) )
                                        {return true;}
                                          return false;
                                                 } 
                       private void gotoplaylist(UserPlaylist _playlist)
                      {   
                           MainWindow.MainWindowViewModel.PlaylistVM.Playlist=_playlist;
                         }
                        /// <summary>
                        /// Any exception from UserExtented.Logout is caught, so the main window is
                        /// closed even when logging out fails.
                        /// </summary>
                        private void logout()
                          {     try 
                                {
                                    UserExtented.Logout(App.ThisUser);
                                 }
                              catch(Exception){}
                             Application.Current.MainWindow.Close (); 
                           }
                          
                          private void changetheme(Theme _theme )
                          {
                               ThemeService.SetTheme(_theme,App.ThisUser );
                            }
        #endregion                   

            #endregion
   }
}
