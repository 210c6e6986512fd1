/*
 * Event data that wraps one InputFormRowField, passed to the constructor and exposed read-only
 * through Row.
 */
namespace OpenSource.Controls
{
    using System;

    public class InputFormRowEventArgs : EventArgs
    {
        private InputFormRowField row;

        // Methods
        public InputFormRowEventArgs(InputFormRowField row)
        {
            this.row = row;
        }

        // Properties
        public InputFormRowField Row
        {
            get
            {
                return this.row;
            }
        }
    }

}
