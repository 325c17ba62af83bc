namespace OblaVik.Models
{
    /// <summary>
    /// One line shown in a chat.
    /// </summary>
    public class ChatMessage
    {
        public string Text { get; set; }
        public string UserName { get; set; }
        public string Time { get; set; }
    }
}
