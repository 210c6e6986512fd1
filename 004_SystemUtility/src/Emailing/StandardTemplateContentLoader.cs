/*
 * Loads a mail template's text from disk for the email code, resolving the configured folder
 * against the application base directory.
 */
using System.Configuration;
using System.IO;

namespace System.Utility.Emailing
{
    /// <summary>
    /// Reads the template file templateName.htm from the folder in appSettings "MailTemplateFolder".
    /// </summary>
    public class StandardTemplateContentLoader : ContentLoadeBase
    {
        private readonly string templateName;

        public StandardTemplateContentLoader(string templateName)
        {
            this.templateName = templateName;
        }

        public override string LoadContent()
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["MailTemplateFolder"]);
            // The file is read again on every call, and a missing template throws from
            // File.ReadAllText.
            return File.ReadAllText(Path.Combine(folder, templateName + ".htm"));
        }
    }
}
