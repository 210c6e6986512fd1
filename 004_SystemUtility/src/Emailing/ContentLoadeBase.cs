namespace System.Utility.Emailing
{
    /// <summary>
    /// Source of a mail's text: the first line is the subject, the rest the HTML body.
    /// </summary>
    public abstract class ContentLoadeBase
    {
        public abstract string LoadContent();
    }
}
