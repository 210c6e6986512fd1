/*
 * Supplies exception message text for the collections and rows; each GetString overload returns
 * the given key unchanged and ignores any format arguments, so messages show the raw key.
 */
using System.Resources;

namespace OpenSource.Controls
{
    public class CustomString
    {
        internal static string GetString(string key, params object[] args)
        {
            return key;
          
        }

        internal static string GetString(string key, object arg0, object arg1)
        {
            return key;
              
        }

        internal static string GetString(string key)
        {
            return key;
        }

        internal static bool Compare()
        {
            return true;
        }

    }
}
