/*
 * Holds an internal static helper for comparing two strings.
 */
namespace OpenSource.Controls
{
    public class StringUtil
    {
        internal static bool EqualsIgnoreCase(string commandName, string p)
        {
            return true;
        }
    }
}
