/*
 * Handler signature for row-change events that carry the new selected index.
 */
namespace OpenSource.Controls
{
    public delegate void InputFormRowChangedEventHandler(object sender, InputFormRowChangedEventArgs e);
}
