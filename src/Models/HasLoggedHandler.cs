namespace OblaVik.Models
{
    /// <summary>
    /// Raised by UserExtented once a user has signed in.
    /// </summary>
    public delegate void HasLoggedHandler();
}
