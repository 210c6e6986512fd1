/*
 * Ends a sign-in: drops the forms ticket, empties and abandons the session, nulls the stored user
 * and sends the browser to the login page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI.HtmlControls;

using System.Utility.DBMS;
using System.Utility;
using System.Utility.Logging;
using System.Utility.UI;
using ValvoVo.Domain;

namespace Logistics
{
    public class logout : System.Web.UI.Page
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            FormsAuthentication.SignOut();
            
            Session.Clear();
            Session.Abandon();

            StateManager<AppUser>.SetSessionState(SessionKey.User ,null);
            
            // Passing false lets the page finish without aborting the thread.
            Response.Redirect("loginpage.aspx",false);
        }
    }
}
