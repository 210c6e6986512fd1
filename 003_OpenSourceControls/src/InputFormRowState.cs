/*
 * Row state with one member, Normal, explicitly numbered zero.
 */
namespace OpenSource.Controls
{
    public enum InputFormRowState
    {
        // Fields
        Normal = 0
    }


}
