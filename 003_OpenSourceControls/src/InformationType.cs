/*
 * Selects how InformationCell renders its text: text box, label or hyperlink.
 */
namespace OpenSource.Controls
{
    public enum InformationType
    {
        Input,
        OutPut,
        Link
    }
}
