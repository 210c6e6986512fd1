/*
 * Handler signature that takes the sender and an InputFormCellEventArgs instance.
 */
namespace OpenSource.Controls
{
    public delegate void InputFormCellEventHandler(object sender, InputFormCellEventArgs e);
}
