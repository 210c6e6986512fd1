/*
 * Sets a new password for the user named by the UID query value, which must be a key in session
 * holding that user's id. On submit the request is checked, the password is trimmed and passed
 * through DataSecurity.Encrypt, and UpdateUserPassword is run. The row it returns becomes the
 * session user, and the browser is redirected.
 */
using System;
using System.Data;
using System.Utility;
using System.Utility.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Utility.DBMS;
using ValvoVo.Domain;
using System.Utility.UI;
using System.Utility.Messaging;
using System.Threading;

namespace ValvoVo
{
    public class UpdatePassword : System.Web.UI.Page
    {
        protected HtmlForm Form1;
        protected HtmlInputPassword passwordsignup;
        protected HtmlInputPassword passwordsignup_confirm;
        protected Button btnRegister;

        protected void Page_Load(object sender, EventArgs e)
        {


        }

        /// <summary>
        /// The request counts as valid only when session holds an entry keyed by the UID value. A
        /// missing UID, a missing entry or any exception makes it invalid.
        /// </summary>
        private bool ValidateRequest()
        {
            bool isValid = false;
            try
            {
                // name/value pair
                string uid = Request.QueryString["UID"];

                if (Session[uid] != null)
                {
                    isValid = true;

                    Logger.LogMessage("Update password request has been mode for userid - " + uid, LogLevel.Major, LogMessageType.Debug);
                }
            }
            catch (Exception)
            {
                isValid = false;
            }

            return isValid;

        }

        /// <summary>
        /// An empty result redirects to loginpage.aspx without ending the response. A returned row
        /// fills an AppUser, stores it in session and redirects, sending admins to Home.aspx. False
        /// is returned only after an exception has been logged and shown.
        /// </summary>
        private bool updatePasswordRequest(long userid, string password)
        {
            try
            {
                DataSet ds = DBHelper.GetDataTable("UpdateUserPassword", userid, password);

                if (ds == null || ds.Tables.Count <= 0) //if no user found
                {
                    Response.Redirect("loginpage.aspx", false);
                }
                else if (ds != null && ds.Tables.Count > 0)
                {
                    DataTable dt = ds.Tables[0];

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        string redirectUrl = "loginpage.aspx";
                        AppUser objAppUser = new AppUser();
                        DBHelper.PopulateObject(objAppUser, dt.Rows[0]);//Fill the logged in user profile object

                        StateManager<AppUser>.SetSessionState(SessionKey.CurrentUser, objAppUser);

                        if (objAppUser.Type == AppUserType.Admin)//if its admin
                            redirectUrl = "Home.aspx";

                        // This overload ends the response by throwing ThreadAbortException. The
                        // catch below rethrows it so it is not reported as an error.
                        Response.Redirect(redirectUrl);


                    }
                }
            }
            catch (ThreadAbortException)
            {
                throw; // the redirect has ended the response
            }
            catch (Exception exp)
            {
                string sMsgCode = MessageUtility.LogAndGetMessageCode(exp);
                PageUtility.RegisterClientScriptBlockByMessageId(this, sMsgCode);
                return false;
            }
            return true;
        }

        protected void btnRegister_Click(object sender, EventArgs e)
        {
            Logger.LogMessage("Before updating the password ", LogLevel.Major, LogMessageType.Debug);

            if (!ValidateRequest())
            {
                PageUtility.RegisterClientScriptBlockByMessageId(this, "UI1002");
                return;
            }

            // name/value pair
            string encryptedId = Request.QueryString["UID"];

            // ValidateRequest has just confirmed the entry exists. Its value must parse as a long,
            // or this line throws.
            long userId = long.Parse(Session[encryptedId].ToString());
            Logger.LogMessage("Encrypt id -  " + encryptedId, LogLevel.Major, LogMessageType.Debug);

            Logger.LogMessage("Updating password in database", LogLevel.Major, LogMessageType.Debug);
            if (!updatePasswordRequest(userId, DataSecurity.Encrypt(passwordsignup.Value.Trim(), true)))
                return;
            Logger.LogMessage("Password Changed Successfully and redirecting to the login page", LogLevel.Major, LogMessageType.Debug);

            // Reached only when updatePasswordRequest returned without ending the response.
            Response.Redirect("Loginpage.aspx", false);

        }
    }
}
