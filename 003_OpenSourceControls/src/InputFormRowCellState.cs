/*
 * Row cell state with a single member, Normal, whose value is zero.
 */
namespace OpenSource.Controls
{
    public enum InputFormRowCellState
    {
        Normal
    }

}
