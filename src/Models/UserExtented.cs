/*
 * Signs users in against the stored User records and creates an account when the mail address is
 * unknown. Login alone sets App.ThisUser and App.IsLoggedIn and raises HasLogged, while Logout
 * clears both together with the saved settings credentials.
 */
using OblaVik.Database;
using System;

namespace OblaVik.Models
{
	public class UserExtented
	{
        public static event HasLoggedHandler HasLogged;

        public static bool TryLogin(User user)
        {
            DatabaseObject<User> users = new DatabaseObject<User>();
            // An existing account is tried first; if its mail is found but Login failed, the
            // password was wrong, so no account is created.
            if (Login(user) == true) { return true; }
			else if (users.Single(ob => ob.Mail.ToLower().Equals(user.Mail.ToLower())).Result != null)
			{
				return false;
			}
			else
			{
                user.LastActionDate = DateTime.Now;
                user.ThemeName = "default";
                return Login(users.Create(user, true).Result);
			}
		}

        public static void Update(User user) {
            user.LastActionDate = DateTime.Now;
            user.Password = Helpers.EncodeExtend.EncodeTo64(user.Password);
            new DatabaseObject<User>().Update(user);
        }

		public static bool Login(User user)
		{
			// Any exception, such as a null Mail or Password, yields false instead of propagating.
			try
			{
				string password = user.Password;
				user = (new DatabaseObject<User>()).Single(ob => ob.Mail.ToLower().Equals(user.Mail.ToLower()) && ob.Password.ToLower().Equals(user.Password.ToLower())).Result;
                // The query matches case-insensitively, so this ordinal check makes the password
                // case-sensitive.
                if (user == null || !string.Equals(user.Password, password, StringComparison.Ordinal)) { return false; }
				App.ThisUser = user;
                App.IsLoggedIn = true;
                if (HasLogged != null)
                {
                    HasLogged();
                }
                return true;
			}
			catch
			{
				return false;
			}
		}

		public static void Logout(User user)
		{
			user.Mail = "";
			user.ID = 0;
			user.Password = "";
			App.IsLoggedIn = false;
            App.ThisUser = null;
            App.UserSettings.Mail = "";
            App.UserSettings.Password = "";
		}
	}
}
