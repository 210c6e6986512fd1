/*
 * Event data carrying the new selected row index. The constructor sets it, and it stays writable
 * afterwards, so a handler can replace it.
 */
namespace OpenSource.Controls
{
    using System;

    public class InputFormRowChangedEventArgs : EventArgs
    {
        private int _newSelectedIndex;
        public int NewSelectedIndex
        {
            get
            {
                return _newSelectedIndex;
            }
            set
            {
                _newSelectedIndex = value;
            }
        }

        public InputFormRowChangedEventArgs(int newSelectedIndex)
        {
            this._newSelectedIndex = newSelectedIndex;
        }
    }
}
