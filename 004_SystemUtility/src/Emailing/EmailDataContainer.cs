/*
 * Splits a loader's content at its first newline into a trimmed subject line and an untouched
 * body.
 */
namespace System.Utility.Emailing
{
    public class EmailDataContainer
    {
        public EmailDataContainer(ContentLoadeBase loader)
        {
            string[] parts = loader.LoadContent().Split(new[] { '\n' }, 2);
            Subject = parts[0].Trim();
            // With no newline, the whole text is the subject and the body is empty.
            Body = parts.Length > 1 ? parts[1] : string.Empty;
        }

        public string Subject { get; private set; }

        public string Body { get; private set; }
    }
}
