/*
 * Creates a password reset request for one user and returns the link that redeems it. A fresh
 * random id is stored with the user name and a local expiry 24 hours ahead.
 */
using System;
using System.Utility.DBMS;
using System.Web;

namespace ValvoVo.Domain
{
    /// <summary>
    /// A password reset request: stored with its expiry, reached through Activate.aspx.
    /// </summary>
    public class ActivationLink
    {
        private const int ExpiryHours = 24;
        private readonly string userName;

        public ActivationLink(string userName)
        {
            this.userName = userName;
        }

        public string GenerateLink()
        {
            string requestId = Guid.NewGuid().ToString("N");
            DBHelper.Add("AddResetLink", requestId, userName, DateTime.Now.AddHours(ExpiryHours));
            // Resolved against the current request's URL, so this needs a live HTTP context and
            // takes its scheme and host from it.
            return new Uri(HttpContext.Current.Request.Url, "Activate.aspx?requestId=" + requestId).AbsoluteUri;
        }
    }
}
