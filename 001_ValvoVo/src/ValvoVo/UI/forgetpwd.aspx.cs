/*
 * Sends a password reset email to the address typed into the username box. The ResetEmail template
 * is loaded and handed to an emailer whose two events fill in the recipient and the reset link
 * before Send. On success the browser goes to the login page.
 */
using System;
using System.Web;
using System.Utility.UI;
using System.Utility;
using System.Utility.DBMS;
using System.Utility.Messaging;
using System.Utility.Extentions;
using System.Utility.Emailing;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ValvoVo.Domain;

namespace ValvoVo.UI
{
    public class forgetpwd : System.Web.UI.Page
    {
        protected HtmlForm Form1;
        protected HtmlInputText username;
        protected Button btnLogin;

        protected void Page_Load(object sender, EventArgs e)
        {
            
        }

        protected void btnLogin_Click(object sender, EventArgs e)
        {
            try
            {
                ContentLoadeBase mailContentReader = new StandardTemplateContentLoader("ResetEmail");

                var mailData = new EmailDataContainer(mailContentReader);

                var standardMailer = new StandardTemplateEmailer(mailData);

                // Both handlers are attached before Send so they can supply the link and the
                // recipient.
                standardMailer.MailContentReplace += new MailContentReplaceEventHandler(standardMailer_MailContentReplace);

                standardMailer.ToMail += new MailEventHandler(standardMailer_ToMail);

                standardMailer.Send();

                Logger.LogMessage("email sent to - " + username.Value, LogLevel.Low, LogMessageType.Error);
            }
            catch (Exception exp)
            {
                string sMsgCode = MessageUtility.LogAndGetMessageCode(exp);
                PageUtility.RegisterClientScriptBlockByMessageId(this, sMsgCode);
                // Returning here keeps the browser on this page to show the error message instead
                // of redirecting.
                return;
            }
            Response.Redirect("loginpage.aspx", false);
        }

        void standardMailer_ToMail(object sender, MailEventArgs eventArgs)
        {
            // Any recipients already on the message are dropped so the mail goes to the username
            // value alone.
            eventArgs.MyMail.To.Clear();
            eventArgs.MyMail.To.Add(username.Value);
        }

        void makerCheckerReplace(object sender, MailContentEventArgs e)
        {
            
        }

        void standardMailer_MailContentReplace(object sender, MailContentEventArgs e)
        {
            // A link is generated from the username value and replaces every $$ResetPasswordLink$$
            // marker in the template text.
            ActivationLink link = new ActivationLink(username.Value);

            var url = link.GenerateLink();

            e.Content = e.Content.Replace("$$ResetPasswordLink$$", url);
        }
        
    }
}
