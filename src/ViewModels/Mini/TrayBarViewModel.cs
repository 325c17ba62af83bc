/*
 * Drives the tray-bar mini view: it restores a minimized main window, opens the download list
 * popup and opens a help window. The constructor builds the three commands. The download-list
 * command's can-execute check and the DownloadListVisibility text both rest on
 * CanShowDownloadList, which walks the main window's view models and the shared videos list.
 * Restoring the main window collapses the tray item again, so TrayVisibility acts as the switch
 * between the two.
 */
using System;
using System.Windows;
using System.Windows.Input;
using OblaVik.Controls.Windows;
using OblaVik.Views;
using OblaVik.Languages;
using OblaVik.Extensions;
using OblaVik.ViewModels.Mini;

namespace OblaVik.ViewModels.Mini
{
        [LanguageSettings("TrayBar")]
    public  class TrayBarViewModel:ViewModelBase
    {
        public  TrayBarViewModel()
        {       
              LoadCommands();  
         }
        
         #region Commands
                  #region Properties

        /// <summary>
        /// The tray item starts hidden, and this class only ever sets it back to Collapsed.
        /// </summary>
        private Visibility _visibility = Visibility.Collapsed;
        
      public Visibility TrayVisibility 
      {
         get{return _visibility;}
         set{_visibility = value; OnPropertyChanged("TrayVisibility"); }
       
      }  
              
       /// <summary>
       /// Returned as text rather than a Visibility value, and worked out afresh on every read from
       /// CanShowDownloadList. The setter ignores its value and only raises change notification, so
       /// assigning anything makes bindings read it again.
       /// </summary>
       public string DownloadListVisibility 
      {
         get{ if (CanShowDownloadList ) return "Visible"; return "Collapsed";}
         set{OnPropertyChanged("DownloadListVisibility");}
      }  
        
           #endregion
         public   ICommand OpenDownloadList{get; private set; }
           public   ICommand RestoreMainWindow{get; private set; }
           public  ICommand OpenHelp{get; private set; }
              #region Private Commands


               private void LoadCommands()
                    {   
                            // The second delegate is the can-execute check, so the command is
                            // disabled while there is nothing in the list to show.
                            OpenDownloadList=new DelegateCommand(ob=>OpenDownloadListVoid(),
                                 ob=> CanShowDownloadList );
                            
                            RestoreMainWindow=new DelegateCommand(ob=>OpenMainWindowVoid());
                            
                            // The command parameter is turned into text, and only Automation makes
                            // the help window appear.
                            OpenHelp=new DelegateCommand(tx  =>OpenHelpWindow(tx.ToString() )  );
                    }
              #endregion
      #endregion
          #region Methods
                 #region Public Properties
                               /// <summary>
                               /// Every link in the chain is checked for null, and the videos list
                               /// must hold at least one entry. Any exception raised while reading
                               /// them is caught and reported as false, so this getter never
                               /// throws.
                               /// </summary>
                               public bool  CanShowDownloadList
                                   {

                                      get
                                             {   
                                                        try
                                                              {
                                                                   return  MainWindow.MainWindowViewModel != null 
                                                           && MainWindow.MainWindowViewModel.DownloadListVM != null
                                                        && MainWindow.MainWindowViewModel.DownloadListVM.PopupList != null
                                                        && DownloadListViewModel.VideosList != null
                                                        && DownloadListViewModel.VideosList .Count>0;
                                                            }
                                                        catch{return false;}
                                          }
  
                                 }
                   #endregion    
              #region Open Methods
                               private void OpenDownloadListVoid()
                                    {
                                        MainWindow.MainWindowViewModel.DownloadListVM.AddVideoToDownload (null, DownloadListViewModel.OpenMode.View);
                                     }
                              private void OpenMainWindowVoid()
                                    { 
                                          // Only a minimized main window is restored; otherwise
                                          // the command does nothing and the tray item is left as
                                          // it is. The window is put back in the taskbar, set to
                                          // Normal and activated before the tray item is hidden.
                                          if(Application.Current.MainWindow.WindowState == WindowState.Minimized  )
                                          {
                                              Application.Current.MainWindow .ShowInTaskbar=true;
                                              Application.Current.MainWindow .WindowState=WindowState.Normal ;
                                              Application.Current.MainWindow .Activate();
                                              TrayVisibility=Visibility .Collapsed;
                                                                          
                                          }
                                     }
                              private void OpenHelpWindow(string txt )
                                    {      
                                            
                                          // The window is constructed for every parameter but
                                          // shown and activated only for Automation.
                                          HelpWindow _help=new HelpWindow();
                                         if(txt.Equals ("Automation" ))
                                        {
                                             _help.Show (); _help.Activate ();
                                       }
                                    } 
               #endregion
       #endregion              
       
    }
}
