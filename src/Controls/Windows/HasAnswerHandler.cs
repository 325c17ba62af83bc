namespace OblaVik.Controls.Windows
{
    /// <summary>
    /// The user's answer in an AskTo window: true for yes, false for no.
    /// </summary>
    public delegate void HasAnswerHandler(bool answer);
}
