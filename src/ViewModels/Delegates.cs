/*
 * Declares delegate signatures only; each fixes what an event of that type hands its handlers,
 * from nothing up to a view model, friend, playlist or video.
 */
using OblaVik.Models;
using OblaVik.Services;

namespace OblaVik.ViewModels
{
    public delegate void LoadInitiliazeFinishedHandler();

    public delegate void ViewModelChangedHandler(object sender, ViewModelBase vm);

    public delegate void SendMessageCompletedHandler(FacebookService.User friend);

    public delegate void HasStopHandler();

    public delegate void PlaylistSavedForUserHandler(UserPlaylist pl);

    public delegate void VideoFinishedHandler(Video video);
}
