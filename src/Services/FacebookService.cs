/*
 * Connects the app to Facebook's Graph API and posts to it through a single shared FacebookClient.
 * Connect reads an access token from the OAuth redirect URL, or reuses the stored one, and keeps
 * it in App.UserSettings. It then loads the user's profile, friends, groups and online friends
 * into a User and raises the static Connected event. PostImage, Share and Post all use the Client
 * that Connect creates, so Connect must succeed before any of them is called. User's instance
 * methods pass straight through to those static methods.
 */
using Facebook;
using OblaVik.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OblaVik.Services
{
    /// <summary>
    /// Receives the fully built signed-in User once every Graph request in Connect has succeeded.
    /// </summary>
    public delegate void FacebookConnected(FacebookService.User user);

    public class FacebookService
    {

        public static event FacebookConnected Connected;

        #region Props

        /// <summary>
        /// Αset a appID for application
        /// </summary>
        private static string AppSecretID
        {
            get
            { return "YOUR_APP_SECRET"; }
        }

        public static string AppID
        {
            get
            { return "YOUR_APP_ID"; }
        }

        /// <summary>
        /// This comma-separated permission list is placed into OAauthURL without URL-encoding.
        /// </summary>
        private static string Scope = "friends_online_presence,user_groups,user_status,publish_actions,status_update,share_item,publish_stream,user_likes";

        /// <summary>
        /// response_type=token asks for the implicit flow, so the token comes back inside the
        /// redirect URL that Connect parses.
        /// </summary>
        public static string OAauthURL
        {
            get
            {
                return String.Format("https://www.facebook.com/dialog/oauth?" +
                    "client_id={0}&redirect_uri=https://www.facebook.com/connect/login_success.html&response_type=token&scope={1}",
                    AppID, Scope);
            }
        }

        /// <summary>
        /// Only Connect assigns this. PostImage, Share and Post dereference it, so calling them
        /// before a successful Connect fails.
        /// </summary>
        public static FacebookClient Client  { get ; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// if url provided is null then token only is used for connection and no  post url is returned
        /// </summary>
        public static void Connect(string url = null)
        {
            if (url != null && url.Contains("access_token"))
            {
                // Two cuts isolate the token. With
                // "...login_success.html#access_token=ABC&expires_in=5183999", taking everything
                // after the first '=' gives "ABC&expires_in=5183999", and cutting at the last '&'
                // gives "ABC". If no '&' follows, LastIndexOf returns -1 and Substring throws.
                string token = url.Substring(url.IndexOf('=') + 1);
                token = token.Substring(0, token.LastIndexOf('&'));

                // This check runs before the token is stored, so settings stay unchanged if it
                // throws.
                if (String.IsNullOrEmpty(AppID) || String.IsNullOrEmpty(AppSecretID))
                {
                    throw new Exception("Please provide AppSecretID and AppID .");
                }

                App.UserSettings.FacebookAccessToken = token;
            }

            // A fresh token from the URL and a stored token from earlier take this same path,
            // which is how Connect(null) reconnects.
            if (!String.IsNullOrEmpty(App.UserSettings.FacebookAccessToken))
            {
                Client = new FacebookClient(App.UserSettings.FacebookAccessToken);
                dynamic me = null;

                // Any exception in this block goes to the catch and is treated as an expired
                // token. That includes failed Graph calls, a failure in the User constructor such
                // as a missing birthday, and exceptions thrown by Connected subscribers. Each of
                // these clears and saves the token.
                try
                {
                    me = Client.Get("/me/");
                    dynamic my_friends = Client.Get("/me/friends/");
                    dynamic my_groups = Client.Get("/me/groups/");
                    
                    // Selects friends whose presence is active or idle. It is sent as the q
                    // parameter of the fql endpoint.
                    string fql = "SELECT uid, name, pic_small, online_presence FROM user WHERE " +
                            "online_presence IN ('active', 'idle') AND " +
                            "uid IN (SELECT uid2 FROM friend WHERE uid1 = me())";

                    dynamic online_friends = Client.Get("fql", new { q = fql });

                    if (Connected != null)
                    {
                        Connected( new User(me.id, me.name, me.first_name, me.last_name, me.birthday,
                           Services.FacebookService.GetUserImage(me.id), my_friends.data, my_groups.data, online_friends.data));
                    }
                }
                catch
                {
                    Notify.ShowNotify("Facebook expires", "Facebook's  API Tokken has been expired , please click the 'Facebook' button again to login ",
                        "΄Λήξη χρόνου Facebook", "το 'εισιτήριο' του facebook έληξε , παρακαλώ πατήστε ξανά το κουμπί 'Facebook'",
                        "Facebook Error", "Facebook σφάλμα");
             
                    // Save is called only on this failure path, so clearing the token persists at
                    // once.
                    App.UserSettings.FacebookAccessToken = null;
                    App.UserSettings.Save();
                }

            }
        }

        public static string GetUserImage(string userID)
        {
            // Builds a plain picture URL from the id. User uses it for friends and groups as well
            // as the signed-in user.
            return String.Format("http://graph.facebook.com/{0}/picture", userID);
        }

        /// <summary>
        /// /// Post status with image
        /// </summary>
        /// <param name="status"></param>
        /// <param name="ImagePath"></param>
        public static void PostImage(string status, string ImagePath, PostType post_type = PostType.TimeLine , string otherID = "")
        {
            string method  = "/me/photos/";

            // Only SendTo changes the target, and otherID is inserted as given. An empty otherID
            // therefore yields "//photos/".
            switch (post_type)
            {
                case PostType.SendTo:
                    method = String.Format ("/{0}/photos/" ,otherID);
                    break;
            }
           
           // Post is synchronous here, so the upload finishes before the using block disposes the
           // file stream. The content type is always image/jpg, whatever the file extension.
           using (var image = File.OpenRead(ImagePath))
           {
               Client.Post(method, new {  status = status , source = new FacebookMediaStream() {  ContentType = "image/jpg" , 
                   FileName = Path.GetFileName(ImagePath) }.SetValue(image) });
           }
        }

        /// <summary>
        /// Share anything you want
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static Task Share(string url , string image_url)
        {
            // The name and description are fixed texts. The returned task is not awaited, so
            // failures appear only on that task.
            var parameters = new Dictionary<string, object>();

            parameters["picture"] = image_url;
            parameters["link"] = url;
            parameters["name"] = "OblaVik Like Video";
            parameters["description"] = "OblaVik Youtube video " + url;

            return Client.PostTaskAsync("/me/links/", parameters);

        }

        /// <summary>
        /// Post status only
        /// </summary>
        /// <param name="content"></param>
        public static Task   Post(string userID, string content, PostType post_type = PostType.TimeLine , string otherID = "")
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            string message = content;

            if (content.Contains("http://"))
            {
                message = "";
                var parts = content.Split(' ').ToList();
                parameters["link"] = parts.FirstOrDefault(ob => ob.StartsWith("http://"));

                parts.Remove(parts.FirstOrDefault(ob => ob.StartsWith("http://")));

                foreach (string part in parts)
                {
                    message += " " + part;
                }
            }

            parameters["message"] = message;

            string method = "/me/feed/";

            switch (post_type)
            {
                case PostType.SendTo:
                    method = String.Format("/{0}/feed/", otherID);
                    break;
            }

           return Client.PostTaskAsync(method, parameters);
        }

        #endregion

        #region Nested Classes

        /// <summary>
        /// SendTo targets otherID's feed or photos, and TimeLine targets the signed-in user's.
        /// </summary>
        public enum PostType
        {
            SendTo = 0,
            TimeLine = 1
        }

        /// <summary>
        /// Holds the signed-in user as well as each friend, group and online friend. Nested entries
        /// fill only some fields and leave Birthday at its default.
        /// </summary>
        public class User
        {
            #region Props

            public string ID { get; set; }
            public string Fullname { get; set; }
            public string Firstname { get; set; }
            public string Lastname { get; set; }
            public DateTime Birthday { get; set; }
            public int FriendsCount { get; set; }
            public int GroupsCount { get; set; }
            public List<User> Friends { get; set; }
            public List<User> Groups { get; set; }
            public Uri Image { get; set; }
            public List<User> OnlineFriends { get; set; }

            #endregion

            #region Constructor

            public User()
            {
               
            }

            /// <summary>
            /// friends and groups are dereferenced without a null check, so they must be Graph data
            /// arrays. Only online_friends may be null.
            /// </summary>
            public User(string _id, string name,string first_name,string last_name, string birthday,string user_image_link = "", dynamic friends = null,
                         dynamic groups = null , dynamic online_friends = null)
            {
                ID = _id;
                Fullname = name;
                Firstname = first_name;
                Lastname = last_name;
                // The Graph sends MM/DD/YYYY whatever the machine's culture; a missing or
                // unparsable birthday throws.
                Birthday = DateTime.Parse(birthday, System.Globalization.CultureInfo.InvariantCulture);
                // These counts cover only the items in the returned data arrays.
                FriendsCount = friends.Count;
                GroupsCount = groups.Count;

                #region Friends

                Friends = new List<User>();

                foreach (var friend in friends)
                {
                    Friends.Add(new User()
                    {
                        Fullname = friend.name,
                        ID = friend.id,
                        Firstname = ((string)friend.name).Split(' ')[0],
                        Lastname = ((string)friend.name).Split(' ').Skip(1).FirstOrDefault(),
                        Image = new Uri(Services.FacebookService.GetUserImage(friend.id))
                    });
                }

                #endregion

                #region Groups

                Groups = new List<User>();

                foreach (var group in groups)
                {
                    this.Groups.Add(new User()
                    {
                        Fullname = group.name,
                        ID = group.id,
                        Image = new Uri(Services.FacebookService.GetUserImage(group.id))
                    });
                }

                #endregion

                #region Online  Friends

                OnlineFriends = new List<User>();

                if (online_friends != null)
                {
                    foreach (var friend in online_friends)
                    {
                        OnlineFriends.Add(new User()
                        {
                            ID = friend.uid.ToString(),
                            Fullname = friend.name,
                            Image = new Uri(friend.pic_small),
                            Firstname = ((string)friend.name).Split(' ')[0],
                            Lastname = ((string)friend.name).Split(' ').Skip(1).FirstOrDefault()
                        });
                    }
                }

                #endregion

                // With the default empty link, Image stays null. Connect always passes a picture
                // URL here.
                if (user_image_link != "")
                {
                    Image = new Uri(user_image_link);
                }
            }

            #endregion

            #region Public Methods

            /// <summary>
            /// This and the two methods below go through the shared static Client, not a per-user
            /// client. Post forwards this user's ID.
            /// </summary>
            public void PostImage(string status, string imgPath,PostType post_type = PostType.TimeLine , string otherID = "")
            {
                FacebookService.PostImage(status, imgPath, post_type, otherID);
            }

            public Task Post(string content, PostType post_type = PostType.TimeLine, string otherID = "")
            {
                return FacebookService.Post(this.ID, content, post_type, otherID); 
            }

            public Task Share(string url, string image_url)
            {
                return FacebookService.Share(url , image_url);
            }

            #endregion
        }

        #endregion
    }
}
