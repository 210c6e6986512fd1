/*
 * Cell role within a row, numbered Header 0, Footer 1, Data 2, Action 3.
 */
namespace OpenSource.Controls
{
    using System;

    public enum InputFormRowCellType
    {
        // Fields
        Action = 3,
        Data = 2,
        Footer = 1,
        Header = 0
    }

}
