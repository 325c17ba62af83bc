using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using OblaVik.Extensions;
using OblaVik.Models;

namespace OblaVik.ViewModels
{
    /// <summary>
    /// One chat with another user. Every chat made is kept in AvaibleChats, so RequestChat
    /// shows the same chat again for that user.
    /// </summary>
    public class ChatViewModel : ViewModelBase
    {
        private static ObservableCollection<ChatViewModel> avaibleChats = new ObservableCollection<ChatViewModel>();

        public static ObservableCollection<ChatViewModel> AvaibleChats
        {
            get { return avaibleChats; }
        }

        /// <summary>
        /// Run by SendTextMessage. The Chat view sets it to show the text as the user's message; one
        /// delegate, so a chat shown again does not show a message twice.
        /// </summary>
        public Action ShowMessage = null;

        public ChatViewModel(User otherUser)
        {
            OtherUser = otherUser;
            title = LanguageCode.Equals("el-GR") ? string.Format("- Συνομιλία με {0}", otherUser.Name) : string.Format("- Chat with {0}", otherUser.Name);
            SendTextMessage = new DelegateCommand(obj => { if (ShowMessage != null) ShowMessage(); });
            AvaibleChats.Add(this);
        }

        public User OtherUser { get; private set; }

        private ObservableCollection<ChatMessage> messages = new ObservableCollection<ChatMessage>();

        public ObservableCollection<ChatMessage> Messages
        {
            get { return messages; }
        }

        private string text;

        public string Text
        {
            get { return text; }
            set { text = value; OnPropertyChanged("Text"); }
        }

        public ICommand SendTextMessage { get; private set; }
    }
}
