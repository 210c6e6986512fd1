namespace System.Utility.Messaging
{
    public static class MessageUtility
    {
        public const string GeneralErrorCode = "GE0002";

        /// <summary>
        /// Logs the exception and returns the code of the message the user sees for it.
        /// </summary>
        public static string LogAndGetMessageCode(Exception ex)
        {
            Logger.LogMessage(ex.ToString(), LogLevel.Major, LogMessageType.Error);
            return GeneralErrorCode;
        }
    }
}
