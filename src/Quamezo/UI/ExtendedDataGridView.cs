/*
 * A DataGridView with optional row drag-and-drop and row numbers in the row header. With
 * AllowRowDragDrop on, a press on a cell or row header records the start row, a left-button move
 * over a cell with rows selected turns AllowDrop on and starts a Move drag, OnDragOver tracks and
 * repaints the hovered row so OnRowPostPaint outlines it with dashes, and OnDragDrop raises
 * RowDrop with the selection, start row and target row. The grid moves no rows itself; that is
 * left to the RowDrop handler. Mouse up and drop clear the indices and turn AllowDrop back off;
 * Escape clears the selection.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Quamezo.UI
{
    public class ExtendedDataGridView : DataGridView
    {
        #region Variables and Properties
        #region Private
        /// <summary>
        /// Row where the press started; -1 after a press that missed rows and headers, and after
        /// mouse up.
        /// </summary>
        private int _selectedRowIndex;
        /// <summary>
        /// Row currently under the drag, or -1 when there is none; it decides which row gets the
        /// dashed outline.
        /// </summary>
        private int _dragOverRowIndex;
        /// <summary>
        /// Previous hover row, kept so its outline can be erased; it is never reset to -1, so it is
        /// range-checked before use.
        /// </summary>
        private int _lastDragOverRowIndex;
        #endregion

        #region Public
        public bool AllowRowDragDrop { get; set; }
        public bool ShowRowNumbers { get; set; }
        #endregion
        #endregion

        #region Events
        /// <summary>
        /// Starts with an empty handler so raising RowDrop never meets a null delegate.
        /// </summary>
        public event EventHandler<DragRowEventArgs> RowDrop = delegate { };
        #endregion

        #region Constructors
        public ExtendedDataGridView()
        {
            Initialize();
        }
        #endregion

        #region Functions

        private void Initialize()
        {
            AllowRowDragDrop = false;
            ShowRowNumbers = false;
        }
        #region Overrides

        /// <summary>
        /// Row tracking happens only with AllowRowDragDrop on; otherwise this is plain base
        /// handling.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (AllowRowDragDrop)
            {
                HitTestInfo hitTest = HitTest(e.X, e.Y);
                if (hitTest.Type == DataGridViewHitTestType.Cell)
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        _selectedRowIndex = hitTest.RowIndex;
                        _dragOverRowIndex = -1;
                        //prevent deselection of currently selected rows when selecting
                        //onto a single row that is already selected
                        if (IsRowSelected(hitTest.RowIndex))
                        {
                            return;
                        }
                    }
                    // When a cell is hit, base handling runs here once and the press ends.
                    base.OnMouseDown(e);
                    return;
                }
                else if (hitTest.Type == DataGridViewHitTestType.RowHeader)
                {
                    // A row header press records the start row but falls through to the base
                    // handler below.
                    _selectedRowIndex = hitTest.RowIndex;
                    _dragOverRowIndex = -1;
                }
                else
                {
                    // Presses elsewhere clear the start row, so a following move cannot start a
                    // drag.
                    _selectedRowIndex = -1;
                }
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (AllowRowDragDrop)
            {
                _dragOverRowIndex = -1;
                _selectedRowIndex = -1;
                // AllowDrop stays on only during a drag this grid started.
                AllowDrop = false;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (AllowRowDragDrop)
            {
                // A drag starts only with the left button held over a cell, a recorded start row
                // and at least one selected row; DoDragDrop does not return until the drag ends.
                if (e.Button == MouseButtons.Left
                    && HitTest(e.X, e.Y).Type == DataGridViewHitTestType.Cell
                    && _selectedRowIndex >= 0
                    && Rows.GetRowCount(DataGridViewElementStates.Selected) > 0)
                {
                    AllowDrop = true;
                    DoDragDrop(this, DragDropEffects.Move);
                }
            }
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);

            if (AllowRowDragDrop)
            {
                // Drag coordinates arrive in screen space and are converted before the hit test.
                Point clientPoint = PointToClient(new Point(drgevent.X, drgevent.Y));
                HitTestInfo hitTest = HitTest(clientPoint.X, clientPoint.Y);
                if (hitTest.RowIndex != -1)
                {
                    // Work is done only when the hovered row changes: the old row is repainted to
                    // erase its outline and the new one to draw it.
                    if (hitTest.RowIndex != _dragOverRowIndex)
                    {
                        if (_lastDragOverRowIndex >= 0 && _lastDragOverRowIndex < Rows.Count)
                        {
                            InvalidateRow(_lastDragOverRowIndex);
                        }
                        _dragOverRowIndex = hitTest.RowIndex;
                        _lastDragOverRowIndex = hitTest.RowIndex;
                        InvalidateRow(_dragOverRowIndex);
                        drgevent.Effect = DragDropEffects.Move;
                    }
                }
                else
                {
                    // Outside any row, the drop target is cleared and the drop is refused.
                    _dragOverRowIndex = -1;
                    drgevent.Effect = DragDropEffects.None;
                }
            }
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            if (AllowRowDragDrop)
            {
                // RowDrop is raised only for a valid target row, even when it equals the start
                // row; other drops only reset state.
                if (_dragOverRowIndex >= 0
                    && _dragOverRowIndex < Rows.Count)
                {
                    OnRowDrop(new DragRowEventArgs(SelectedRows, _selectedRowIndex, _dragOverRowIndex));
                }
                _dragOverRowIndex = -1;

                // A full repaint removes any dashed outline left on the grid.
                Invalidate();
                AllowDrop = false;
            }
        }

        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
            if (AllowRowDragDrop)
            {
                _dragOverRowIndex = -1;

                Invalidate();
            }
        }

        /// <summary>
        /// The drag outline and the row number are drawn over each row after its own painting.
        /// </summary>
        protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
        {
            base.OnRowPostPaint(e);
            DrawDragIndicator(e);
            DrawRowNumbers(e);
        }
        #endregion
        #region On... (Events)
        protected virtual void OnRowDrop(DragRowEventArgs e)
        {
            RowDrop(this, e);
        }
        #endregion

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                ClearSelection();
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
        #region Helper Functions

        private void DrawDragIndicator(DataGridViewRowPostPaintEventArgs e)
        {
            if (AllowRowDragDrop)
            {
                // No outline is drawn on the start row, or when either index is -1; the dashed
                // rectangle is 2 px shorter than the row.
                if (e.RowIndex == _dragOverRowIndex && e.RowIndex != _selectedRowIndex)
                {
                    if (_dragOverRowIndex != -1 && _selectedRowIndex != -1)
                    {
                        SolidBrush solidBrush = new SolidBrush(Color.Black);
                        Pen penDraw = new Pen(solidBrush) { DashStyle = DashStyle.Dash };
                        Rectangle bounds = e.RowBounds;
                        Rectangle pointRect = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height - 2);
                        e.Graphics.DrawRectangle(penDraw, pointRect);
                        solidBrush.Dispose();
                        penDraw.Dispose();
                    }
                }
            }
        }

        private void DrawRowNumbers(DataGridViewRowPostPaintEventArgs e)
        {
            if (ShowRowNumbers)
            {
                if (e.RowIndex != NewRowIndex)
                {
                    // Numbers are one-based, so row index 4 shows "5"; the new-row placeholder
                    // gets no number.
                    string rowIndex = (e.RowIndex + 1).ToString();
                    SizeF size = e.Graphics.MeasureString(rowIndex, Font);
                    PointF loc = new PointF(e.RowBounds.Location.X + 15,
                                            e.RowBounds.Location.Y + (e.RowBounds.Height/2 - size.Height/2));
                    e.Graphics.DrawString(rowIndex, Font, SystemBrushes.ControlText, loc);
                    // The header width needed is the row's x plus 15, the text width and 5: for x
                    // = 0 and a 14 px number that is 34. The header only ever grows, never
                    // shrinks.
                    int headerWidth = (int) (e.RowBounds.Location.X + 15 + size.Width + 5);
                    if (RowHeadersWidth < headerWidth)
                    {
                        RowHeadersWidth = headerWidth;
                    }
                }
            }
        }

        /// <summary>
        /// Linear scan over SelectedRows comparing row indices.
        /// </summary>
        private bool IsRowSelected(int rowIndex)
        {
            foreach (DataGridViewRow selRow in SelectedRows)
            {
                if (selRow.Index == rowIndex)
                    return true;
            }
            return false;
        }
        #endregion
        #region CheckValues Functions
        /// <summary>
        /// True when any row other than rowIndex holds the same value in the column; null and
        /// DBNull cells are skipped, and the unboxing cast expects the cell value to be an int.
        /// </summary>
        public bool IsDuplicateIntValue(int rowIndex, int columnIndex, int value)
        {
            foreach (DataGridViewRow row in Rows)
            {
                if (row.Cells[columnIndex].Value != null
                    && row.Cells[columnIndex].Value != DBNull.Value
                    && row.Index != rowIndex
                    && (int)row.Cells[columnIndex].Value == value)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares each cell's ToString with ordinal, case-sensitive equality, so "abc" and "ABC"
        /// are not duplicates; the row at rowIndex is excluded so it cannot match itself.
        /// </summary>
        public bool IsDuplicateStringValue(int rowIndex, int columnIndex, string value)
        {
            foreach (DataGridViewRow row in Rows)
            {
                if (row.Cells[columnIndex].Value != null
                    && row.Cells[columnIndex].Value != DBNull.Value
                    && row.Index != rowIndex
                    && row.Cells[columnIndex].Value.ToString() == value)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        #endregion
    }
}
