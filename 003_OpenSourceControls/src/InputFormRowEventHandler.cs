/*
 * Handler signature for events that pass one InputFormRowField through InputFormRowEventArgs.
 */
namespace OpenSource.Controls
{
    public delegate void InputFormRowEventHandler(object sender, InputFormRowEventArgs e);

}
