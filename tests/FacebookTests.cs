/*
 * Checks two things of FacebookService: the OAuth dialog address, and how FacebookService.User
 * reads the Graph answers that Connect asks for. The second test points the static
 * FacebookClient.GraphAddress at a local server with canned JSON and switches the thread to Greek
 * culture. It restores both in finally, because both outlive this test.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Facebook;
using OblaVik.Services;
using Xunit;

namespace OblaVik.Tests
{
    public class FacebookTests
    {
        [Fact]
        public void OAauthURL_StartsItsQueryWithTheClientId()
        {
            // client_id must come right after the question mark and be followed by further
            // parameters.
            Assert.StartsWith("https://www.facebook.com/dialog/oauth?client_id=" + FacebookService.AppID + "&", FacebookService.OAauthURL);
        }

        [Fact]
        public void User_HoldsFriendsGroupsAndOnlineFriendsFromTheGraph()
        {
            string graph = FacebookClient.GraphAddress;
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            using (var server = new LocalServer())
            {
                // The canned answers are the signed-in user, two friends (one with a single-word
                // name), one group, and an FQL result listing one online friend.
                server.Add("/me/", "{\"id\":\"100\",\"name\":\"Maria Papa\",\"first_name\":\"Maria\",\"last_name\":\"Papa\",\"birthday\":\"08/25/1990\"}")
                    .Add("/me/friends/", "{\"data\":[{\"name\":\"Nikos Georgiou\",\"id\":\"101\"},{\"name\":\"Eleni\",\"id\":\"102\"}]}")
                    .Add("/me/groups/", "{\"data\":[{\"name\":\"Music\",\"id\":\"200\"}]}")
                    .Add("/fql", "{\"data\":[{\"uid\":101,\"name\":\"Nikos Georgiou\",\"pic_small\":\"http://127.0.0.1/101.jpg\",\"online_presence\":\"active\"}]}");
                FacebookClient.GraphAddress = server.Address;
                // A Greek machine reads dates day first; the Graph's birthday is month first.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("el-GR");
                try
                {
                    // As FacebookService.Connect builds the signed-in user.
                    var client = new FacebookClient("token");
                    dynamic me = client.Get("/me/");
                    dynamic friends = client.Get("/me/friends/");
                    dynamic groups = client.Get("/me/groups/");
                    dynamic online = client.Get("fql", new { q = "SELECT uid, name, pic_small, online_presence FROM user" });
                    FacebookService.User user = new FacebookService.User(me.id, me.name, me.first_name, me.last_name, me.birthday,
                        FacebookService.GetUserImage(me.id), friends.data, groups.data, online.data);

                    // The birthday must be read month first whatever the culture; day-first
                    // parsing would fail on 25 as a month.
                    Assert.Equal(new DateTime(1990, 8, 25), user.Birthday);
                    Assert.Equal(new Uri(FacebookService.GetUserImage("100")), user.Image);
                    Assert.Equal(2, user.FriendsCount);
                    Assert.Equal(new[] { "101", "102" }, user.Friends.Select(f => f.ID));
                    Assert.Equal(new[] { "Nikos", "Eleni" }, user.Friends.Select(f => f.Firstname));
                    // First and last names come from the friend's single name field, and a
                    // one-word name leaves Lastname null.
                    Assert.Equal(new[] { "Georgiou", null }, user.Friends.Select(f => f.Lastname));
                    Assert.Equal("Music", user.Groups.Single().Fullname);
                    Assert.Equal(1, user.GroupsCount);
                    // Online friends come from the FQL answer, whose uid is a number.
                    var onlineFriend = user.OnlineFriends.Single();
                    // The FQL uid is a JSON number, yet ID comes out as the string "101".
                    Assert.Equal("101", onlineFriend.ID);
                    Assert.Equal("Nikos", onlineFriend.Firstname);
                    Assert.Equal(new Uri("http://127.0.0.1/101.jpg"), onlineFriend.Image);
                }
                finally
                {
                    FacebookClient.GraphAddress = graph;
                    Thread.CurrentThread.CurrentCulture = culture;
                }
            }
        }
    }
}
