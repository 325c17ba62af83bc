namespace OblaVik.Services
{
    /// <summary>
    /// A view model that SpeechService listens for: Actions are its spoken phrases, and
    /// OnRecognize receives the index in Actions of the phrase heard.
    /// </summary>
    public interface SpeechSupported
    {
        string[] Actions { get; }

        void OnRecognize(int actionNumber);
    }
}
