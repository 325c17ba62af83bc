/*
 * Caches user and public playlists in static lists that load from DatabaseObject on first read.
 * The lists are handed out as already completed tasks. Public playlists are deduplicated by
 * PlaylistID on load.
 */
using OblaVik.Database;
using OblaVik.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OblaVik.Services
{
    public class DatabaseService
    {
        public DatabaseService() { }

        static List<UserPlaylist> userPlaylists = new List<UserPlaylist>();
        static List<PublicPlaylist> publicPlaylists = new List<PublicPlaylist>();

        public static Task<List<UserPlaylist>> UserPlaylists
        {
            get
            {
                // A null or empty cache is reloaded, so an empty table is read again on every get.
                if (userPlaylists == null || userPlaylists.Count == 0)
                {
                    userPlaylists = new DatabaseObject<UserPlaylist>().List;
                }

                // Task.FromResult wraps the cached list in a completed task and does no
                // asynchronous work.
                return Task.FromResult(userPlaylists);
            }

            set
            {
                // Reading Result blocks until the assigned task finishes.
                userPlaylists = value.Result;
            }
        }

        public static Task<List<PublicPlaylist>> PublicPlaylists
        {
            get
            {
                if (publicPlaylists == null || publicPlaylists.Count == 0)
                {
                    // Distinct keeps the first playlist for each PlaylistID, because equality and
                    // hashing both use only that ID.
                    publicPlaylists = new DatabaseObject<PublicPlaylist>().List
                        .Distinct(new DataModelComparer<PublicPlaylist>((pl1, pl2) => pl1.PlaylistID == pl2.PlaylistID, 
                        pl => pl.PlaylistID.GetHashCode())).ToList();
                }

                return Task.FromResult(publicPlaylists);
            }

            set
            {
                publicPlaylists = value.Result;
            }
        }
    }
}
