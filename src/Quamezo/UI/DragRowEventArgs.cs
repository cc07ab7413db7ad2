/*
 * Carries a row drop raised by ExtendedDataGridView's RowDrop event: the selected rows, the row
 * the drag started from and the row it was dropped on. The two-index constructor leaves
 * SelectedRows null.
 */
using System;
using System.Windows.Forms;

namespace Quamezo.UI
{
    public class DragRowEventArgs : EventArgs
    {
        public DataGridViewSelectedRowCollection SelectedRows { get; set; }
        public int SelectedRowIndex { get; set; }
        public int DropRowIndex { get; set; }

        public DragRowEventArgs(DataGridViewSelectedRowCollection selectedRows, int selectedIndex, int dropIndex)
        {
            SelectedRows = selectedRows;
            SelectedRowIndex = selectedIndex;
            DropRowIndex = dropIndex;
        }

        public DragRowEventArgs(int selectedIndex, int dropIndex)
        {
            SelectedRowIndex = selectedIndex;
            DropRowIndex = dropIndex;
        }
    }
}
