/*
 * Chooses whether a list is rendered as a drop-down or a list box.
 */
namespace OpenSource.Controls
{
    public enum ListType
    {
        DropDownList,
        ListBox
    }
}
