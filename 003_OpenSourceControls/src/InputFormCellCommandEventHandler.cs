/*
 * Handler signature that takes the sender and an InputFormCellCommandEventArgs.
 */
namespace OpenSource.Controls
{
    public delegate void InputFormCellCommandEventHandler(object sender, InputFormCellCommandEventArgs e);

}
