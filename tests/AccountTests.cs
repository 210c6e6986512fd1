/*
 * End-to-end tests of the account pages on the running site: sign-up, a taken user name, login
 * with wrong and right passwords, logout, and the password reset by mailed link, including expired
 * and unknown links. Each test gets its user from Site.SignUp. It opens another Site where it
 * needs a separate session from the one that signed up.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace ValvoVo.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// Climbs four folders from the test output (bin, configuration, framework) to the
        /// repository root. So the tests expect the usual build layout, and the site must write its
        /// mails there as .eml files.
        /// </summary>
        private static readonly string MailFolder = Path.Combine(AppContext.BaseDirectory, "../../../../001_ValvoVo/src/ValvoVo/App_Data/Mail");

        [Fact]
        public void RegisterSignsInAndShowsTheNameOnTheMasterPage()
        {
            var site = new Site();
            string name = site.SignUp();
            Assert.Equal("/Home.aspx", site.Current.Path);
            Assert.Contains("Test " + name, site.Current.Text("lblUser"));
            // Once signed in, the master page must link every main section and logout.
            foreach (string link in new[] { "Home.aspx", "SalesReport.aspx", "MasterTargetSales.aspx", "FicsalReport.aspx", "Logout.aspx" })
                Assert.Contains($"href=\"{link}\"", site.Current.Html);
        }

        [Fact]
        public void RegisterWithATakenUserNameShowsAMessage()
        {
            var site = new Site();
            string name = site.SignUp();
            var other = new Site();
            // The register page is loaded first, and Post submits the form of that page. A taken
            // name must keep the user on register.aspx with the generic alert.
            other.Get("register.aspx");
            var page = other.Post(("usernamesignup", name), ("firstName", "X"), ("lastName", "Y"), ("emailsignup", "x@example.com"),
                ("passwordsignup", "p"), ("passwordsignup_confirm", "p"), ("btnRegister", "Register"));
            Assert.Equal("/register.aspx", page.Path);
            Assert.Equal("Your request could not be completed. Please check the values and try again.", page.Alert);
        }

        [Fact]
        public void LogInWithTheRightPasswordOnlyAndLogOut()
        {
            // The user is made in a throwaway Site, so this session starts signed out.
            string name = new Site().SignUp("right");
            var site = new Site();
            site.Get("loginpage.aspx");
            var wrong = site.Post(("username", name), ("password", "wrong"), ("btnLogin", "Log in"));
            Assert.Equal("/loginpage.aspx", wrong.Path);
            Assert.Equal("Invalid user name or password.", wrong.Alert);

            var home = site.Post(("username", name), ("password", "right"), ("btnLogin", "Log in"));
            Assert.Equal("/Home.aspx", home.Path);
            Assert.Contains(name, home.Text("lblUser"));

            Assert.Equal("/loginpage.aspx", site.Get("Logout.aspx").Path);
            // After logout, Home.aspx must send the user back to login, which shows the session
            // itself was ended.
            Assert.Equal("/loginpage.aspx", site.Get("Home.aspx").Path);
        }

        [Fact]
        public void ForgotPasswordMailsALinkThatSetsANewPassword()
        {
            string name = new Site().SignUp("old");
            var site = new Site();
            site.Get("forgetpwd.aspx");
            Assert.Equal("/loginpage.aspx", site.Post(("username", name + "@example.com"), ("btnLogin", "Send")).Path);

            // Single makes the test fail unless exactly one mail in the folder is addressed to
            // this user.
            string mail = Directory.GetFiles(MailFolder, "*.eml").Select(File.ReadAllText).Single(m => m.Contains("To: " + name + "@"));
            string link = Regex.Match(mail, "href=\"(http://127.0.0.1:8080/Activate.aspx\\?requestId=[^\"]+)\"").Groups[1].Value;
            // StartsWith, because the update page is reached with a query string of its own.
            Assert.StartsWith("/UpdatePassword.aspx", site.Get(link).Path);
            // A 160-character password must be refused with the generic alert and keep the user on
            // the update page. Only the later short one is saved.
            string tooLong = new string('p', 160);
            var failed = site.Post(("passwordsignup", tooLong), ("passwordsignup_confirm", tooLong), ("btnRegister", "Save password"));
            Assert.StartsWith("/UpdatePassword.aspx", failed.Path);
            Assert.Equal("Your request could not be completed. Please check the values and try again.", failed.Alert);
            site.Post(("passwordsignup", "new"), ("passwordsignup_confirm", "new"), ("btnRegister", "Save password"));

            // A fresh session shows that the new password signs the user in, not the session left
            // by the reset.
            site = new Site();
            site.Get("loginpage.aspx");
            Assert.Equal("/Home.aspx", site.Post(("username", name), ("password", "new"), ("btnLogin", "Log in")).Path);
        }

        [Fact]
        public void ResetLinkExpiredOrUnknownShowsItsMessage()
        {
            string name = new Site().SignUp();
            // Writes a reset row straight into ResetLinks with a time an hour in the past, giving
            // an expired link without waiting for the real expiry.
            Site.Sql("INSERT INTO ResetLinks SELECT ?, UserId, NOW() - INTERVAL 1 HOUR FROM Users WHERE Name = ?", "old" + name, name);
            var site = new Site();
            var expired = site.Get("Activate.aspx?requestId=old" + name);
            Assert.Equal("This password reset link has expired. Please ask for a new one.", expired.Text("lblMessage"));
            // An expired link still offers the login form, while an unknown one does not.
            Assert.Contains("id=\"login\"", expired.Html);

            var unknown = site.Get("Activate.aspx?requestId=none" + name);
            Assert.Equal("This password reset link is not valid.", unknown.Text("lblMessage"));
            Assert.DoesNotContain("id=\"login\"", unknown.Html);

            // Posting a new password with an unknown UId must be rejected with the invalid-link
            // alert.
            site.Get("UpdatePassword.aspx?UId=none" + name);
            var withoutReset = site.Post(("passwordsignup", "p"), ("passwordsignup_confirm", "p"), ("btnRegister", "Save password"));
            Assert.Equal("This password reset link is not valid.", withoutReset.Alert);
        }
    }
}
