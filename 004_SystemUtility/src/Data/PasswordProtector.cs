namespace System.Utility.Data
{
    public static class PasswordProtector
    {
        /// <summary>
        /// The stored form of a password; UpdatePassword stores DataSecurity.Encrypt(text, true) too.
        /// </summary>
        public static string Encrypt(string text)
        {
            return DataSecurity.Encrypt(text, true);
        }
    }
}
