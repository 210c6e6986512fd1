/*
 * Enumerates four control kinds: input box, drop-down, list box or custom.
 */
namespace OpenSource.Controls
{
    public enum ControlType
    {
        InputBox,
        DropDown,
        ListBox,
        Custom
    }
}
