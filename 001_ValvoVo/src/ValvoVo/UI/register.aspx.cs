/*
 * Creates an account from the signup form and signs the new user in. A user returned by AddUser is
 * stored in session and given a non-persistent forms authentication cookie before going to
 * Home.aspx. A null user shows the GE0001 message, and an exception is logged and shown as its
 * mapped message.
 */
using System;
using System.Web;
using System.Utility.UI;
using System.Utility;
using System.Utility.DBMS;
using System.Utility.Messaging;
using System.Utility.Extentions;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ValvoVo.Domain;

namespace ValvoVo.UI
{
    public class register : System.Web.UI.Page
    {
        protected HtmlForm Form1;
        protected HtmlInputText usernamesignup;
        protected HtmlInputText firstName;
        protected HtmlInputText lastName;
        protected HtmlInputText emailsignup;
        protected HtmlInputPassword passwordsignup;
        protected HtmlInputPassword passwordsignup_confirm;
        protected Button btnRegister;

        protected void Page_Load(object sender, EventArgs e)
        {
            
        }

        protected void btnRegister_Click(object sender, EventArgs e)
        {
            try
            {
               var user= AppUser.AddUser(usernamesignup.Value, firstName.Value,lastName.Value, emailsignup.Value, passwordsignup.Value);

               if (user != null)
               {
                   StateManager<AppUser>.SetSessionState(SessionKey.User, user);

                   var persistCookie = false;

                   // The ticket name is the first and last name joined by a space, and false makes
                   // it a session cookie rather than a persistent one.
                   FormsAuthentication.SetAuthCookie(user.FirstName + " " + user.LastName, persistCookie);

                   // Passing false lets the page finish rather than aborting the request thread.
                   Response.Redirect("Home.aspx", false);
               }
               else
               {
                   Logger.LogMessage("throwing messsage", LogLevel.Low, LogMessageType.Information);
                   PageUtility.RegisterClientScriptBlockByMessageId(this, "GE0001");
               }
            }
            catch(Exception ex)
            {
                var code = MessageUtility.LogAndGetMessageCode(ex);
                PageUtility.RegisterClientScriptBlockByMessageId(this, code);
            }

        }
    }
}
