/*
 * Master page shared by the content pages. On every load it shows the signed-in user's name in a
 * label, but only when the request is authenticated.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Logistics
{
    public class SiteMaster1 : System.Web.UI.MasterPage
    {
        protected HtmlHead Head1;
        protected ContentPlaceHolder HeadContent;
        protected HtmlForm Form1;
        protected HtmlGenericControl admin;
        protected HtmlAnchor A1;
        protected HtmlAnchor A2;
        protected HtmlAnchor A3;
        protected HtmlAnchor A4;
        protected Label lblUser;
        protected ContentPlaceHolder FeaturedContent;
        protected ContentPlaceHolder MainContent;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Anonymous requests leave lblUser unchanged.
            if (HttpContext.Current.User.Identity.IsAuthenticated)
            {
                // After loginpage has issued the auth cookie, this name is the user's first and
                // last name joined by a space.
                this.lblUser.Text = HttpContext.Current.User.Identity.Name;
            }
        }
    }
}
