/*
 * Login form. The entered user name and password go to AppUser.GetUser. A null result shows
 * message GE0001. Otherwise the user is stored in session, a forms authentication cookie is issued
 * in the user's full name, and the browser is redirected.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Utility;
using System.Utility.DBMS;
using ValvoVo.Domain;
using System.Utility.Messaging;
using System.Utility.UI;
using System.Web.Security;

namespace ValvoVo.UI
{
    public class loginpage : System.Web.UI.Page
    {
        protected HtmlForm Form1;
        protected Label errorMsg;
        protected HtmlInputText username;
        protected HtmlInputPassword password;
        protected Button btnLogin;

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void btnLogin_Click(object sender, EventArgs e)
        {
            // Users who are not admins are sent back to loginpage.aspx; only admins go to
            // Home.aspx.
            string redirectUrl = "loginpage.aspx";

            //Authenticate the user against the login name and password and upon successful authentication
            //fetch the user profile name which will be used to display the name of the user logged in.

            try
            {
                Logger.LogMessage("fetching user info", LogLevel.Information, LogMessageType.Debug);

                //fetched user profile
                AppUser objAppUser = AppUser.GetUser(this.username.Value, this.password.Value);

                Logger.LogMessage("after fetching user info", LogLevel.Information, LogMessageType.Debug);

                if (objAppUser == null)
                {
                    Logger.LogMessage("throwing messsage", LogLevel.Information, LogMessageType.Debug);

                    PageUtility.RegisterClientScriptBlockByMessageId(this, "GE0001"); //If the user and password combination is invalid
                }
                else
                {
                    // Other pages read the signed-in user from session under
                    // SessionKey.CurrentUser.
                    StateManager<AppUser>.SetSessionState(SessionKey.CurrentUser, objAppUser);

                    // With false, the auth cookie lasts only for the browser session and is not
                    // kept across restarts.
                    bool rememberMe = false;

                    FormsAuthentication.SetAuthCookie(objAppUser.FirstName + " " + objAppUser.LastName, rememberMe);


                    if (objAppUser.Type == AppUserType.Admin)//if its admin
                        redirectUrl = "Home.aspx";

                    // Passing false skips ending the response, so no ThreadAbortException reaches
                    // the catch below.
                    Response.Redirect(redirectUrl, false);

                }

            }
            catch (Exception ex)
            {
                // On any failure the exception text is shown in errorMsg, and it is also logged
                // and shown as a message code.
                errorMsg.Text = ex.Message;
                string message = MessageUtility.LogAndGetMessageCode(ex);
                PageUtility.RegisterClientScriptBlockByMessageId(this, message);
            }
        }
    }
}
