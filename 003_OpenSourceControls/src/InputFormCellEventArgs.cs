/*
 * Passes one InputFormCell to event handlers; the Cell setter lets a handler put a different cell,
 * or null, in its place.
 */
using System;
using System.Security.Permissions;

namespace OpenSource.Controls
{
    public class InputFormCellEventArgs : EventArgs
    {
        private InputFormCell cell;

        public InputFormCellEventArgs(InputFormCell cell)
        {
            this.cell = cell;
        }

        public InputFormCell Cell
        {
            get
            {
                return this.cell;
            }
            set
            {
                this.cell = value;
            }
        }
    }
}
