using System.Configuration;
using System.IO;
using System.Net.Configuration;
using System.Net.Mail;

namespace System.Utility.Emailing
{
    public delegate void MailEventHandler(object sender, MailEventArgs eventArgs);

    public delegate void MailContentReplaceEventHandler(object sender, MailContentEventArgs e);

    public class MailEventArgs : EventArgs
    {
        public MailEventArgs(MailMessage mail)
        {
            MyMail = mail;
        }

        public MailMessage MyMail { get; private set; }
    }

    public class MailContentEventArgs : EventArgs
    {
        public MailContentEventArgs(string content)
        {
            Content = content;
        }

        public string Content { get; set; }
    }

    /// <summary>
    /// Sends a template mail through System.Net.Mail with the configured mail settings. MailContentReplace
    /// lets the caller fill the body's placeholders; ToMail lets it address the message.
    /// </summary>
    public class StandardTemplateEmailer
    {
        private readonly EmailDataContainer container;

        public StandardTemplateEmailer(EmailDataContainer container)
        {
            this.container = container;
        }

        public event MailEventHandler ToMail;

        public event MailContentReplaceEventHandler MailContentReplace;

        public void Send()
        {
            MailContentEventArgs content = new MailContentEventArgs(container.Body);
            if (MailContentReplace != null)
                MailContentReplace(this, content);
            using (MailMessage mail = new MailMessage())
            using (SmtpClient client = new SmtpClient())
            {
                mail.Subject = container.Subject;
                mail.Body = content.Content;
                mail.IsBodyHtml = true;
                if (ToMail != null)
                    ToMail(this, new MailEventArgs(mail));
                // Mono's SmtpClient reads only the network settings: the pickup folder (relative to the
                // site's root) and the sender are taken from the mail settings here.
                SmtpSection settings = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
                if (mail.From == null)
                    mail.From = new MailAddress(settings.From);
                if (settings.DeliveryMethod == SmtpDeliveryMethod.SpecifiedPickupDirectory)
                {
                    client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                    client.PickupDirectoryLocation = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, settings.SpecifiedPickupDirectory.PickupDirectoryLocation);
                }
                client.Send(mail);
            }
        }
    }
}
