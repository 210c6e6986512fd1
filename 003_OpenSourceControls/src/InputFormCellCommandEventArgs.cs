/*
 * Carries the cell and row indices of a new selection to event handlers; both are set by the
 * constructor, which takes the cell index first, and both can be changed afterwards.
 */
using System;

namespace OpenSource.Controls
{

   
    public class InputFormCellCommandEventArgs : EventArgs
    {
        private int _newSelectedCellIndex;
        private int _newSelectedRowIndex;

        public int NewSelectedCellIndex {
            get { return _newSelectedCellIndex; }
            set { _newSelectedCellIndex = value; }
        }

        public int NewSelectedRowIndex {
            get { return _newSelectedRowIndex; }
            set { _newSelectedRowIndex = value; }
        }


        /// <summary>
        /// 构造函数
        /// </summary>
        public InputFormCellCommandEventArgs(int newSelectedCellIndex, int newSelectedRowIndex)
        {
            _newSelectedCellIndex = newSelectedCellIndex;
            _newSelectedRowIndex = newSelectedRowIndex;
        }
    }
}
