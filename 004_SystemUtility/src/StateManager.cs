using System.Web;

namespace System.Utility
{
    public enum SessionKey
    {
        User,
        CurrentUser
    }

    /// <summary>
    /// Keeps typed values in the current session under a SessionKey.
    /// </summary>
    public static class StateManager<T>
    {
        public static void SetSessionState(SessionKey key, T value)
        {
            HttpContext.Current.Session[key.ToString()] = value;
        }
    }
}
