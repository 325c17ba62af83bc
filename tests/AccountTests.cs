/*
 * Runs the account steps against the test database the way the user code does. An unknown mail
 * finds nothing and gets an account, login matches mail and password ignoring case, and a changed
 * password replaces the old one.
 */
using System;
using OblaVik.Database;
using OblaVik.Models;
using System.Threading.Tasks;
using Xunit;

namespace OblaVik.Tests
{
    public class AccountTests
    {
        [Fact]
        public async Task NewAccount_IsFoundByMailAndPassword()
        {
            TestSetup.UseDatabase();
            var db = new DatabaseObject<User>();
            // A fresh Guid in the mail keeps rows from earlier runs from matching.
            var mail = "User." + Guid.NewGuid().ToString("N") + "@Test.gr";

            // As UserExtented.TryLogin creates an account for an unknown mail.
            var user = new User { Mail = mail, Password = "c2VjcmV0", LastActionDate = DateTime.Now, ThemeName = "default" };
            Assert.Null(await db.Single(ob => ob.Mail.ToLower().Equals(mail.ToLower())));
            var created = await db.Create(user, true);

            Assert.True(created.ID > 0);
            Assert.Equal("default", created.ThemeName);
            Assert.Equal(created.ID, (await db.Single(ob => ob.Mail.ToLower().Equals(mail.ToLower()))).ID);

            // As UserExtented.Login looks the user up.
            Func<string, Task<User>> login = password =>
                db.Single(ob => ob.Mail.ToLower().Equals(mail.ToLower()) && ob.Password.ToLower().Equals(password.ToLower()));
            Assert.Equal(created.ID, (await login("c2VjcmV0")).ID);
            // A password string that was never stored must give null, not another user.
            Assert.Null(await login("d3Jvbmc="));

            // As UserExtented.Update changes the password.
            created.Password = "bmV3";
            // Update is not awaited, and the lookups below expect the new password to be stored
            // already.
            db.Update(created);
            Assert.Equal(created.ID, (await login("bmV3")).ID);
            Assert.Null(await login("c2VjcmV0"));
        }
    }
}
