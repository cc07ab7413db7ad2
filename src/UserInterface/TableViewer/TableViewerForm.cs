/*
 * Shows one named table from a file in a read-only grid. Initialize anchors the grid so it fills
 * the form. It then loads the table through TableData under a wait cursor and binds the first
 * table of the result. A load error is shown in a message box owned by the given window and leaves
 * the grid empty. Closing the form unbinds the grid.
 */
using Quamezo.UI;
using BenchmarkBuilder.Table;
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace BenchmarkBuilder.UserInterface.TableViewer
{
  public class TableViewerForm : Form
  {
    private ExtendedDataGridView _tableDataGridView;
    private IContainer components = null;

    #region Constructor

    public TableViewerForm()
    {
      InitializeComponent();
    }

    #endregion

    /// <summary>
    /// The window argument is used only as the owner of the error message box.
    /// </summary>
    public void Initialize(IWin32Window window, string filename, string tablename)
    {
      // Add the initial controls.
      this.Text = tablename;

      // Data grid view
      _tableDataGridView = new ExtendedDataGridView();
      _tableDataGridView.Left = 10;
      _tableDataGridView.Top = 10;
      _tableDataGridView.Width = this.Width - SystemInformation.FrameBorderSize.Width * 2 - 20;
      _tableDataGridView.Height = this.Height - _tableDataGridView.Top - SystemInformation.CaptionHeight - SystemInformation.FrameBorderSize.Width * 2 - 10;
      _tableDataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      _tableDataGridView.AllowUserToAddRows = false;
      _tableDataGridView.AllowUserToDeleteRows = false;
      _tableDataGridView.ReadOnly = true;
      _tableDataGridView.ShowRowNumbers = true;

      // DoubleBuffered is a protected property, so it is set through reflection to reduce flicker
      // when drawing large tables.
      _tableDataGridView.GetType().GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic)
                        .SetValue(_tableDataGridView, true, null);

      this.Controls.Add(_tableDataGridView);

      // Get the file information, but don't load the file data yet.
      FileInfo filenameFileInfo = new FileInfo(filename);

      // Get the table data and load into the data grid view.
      Cursor.Current = Cursors.WaitCursor;
      DataSet ds = null;
      // On failure, the cursor is reset before the message box appears, and ds stays null, so the
      // grid is left unbound.
      try
      {
        ds = TableData.GetTableData(filename, tablename);
      }
      catch (Exception error)
      {
        Cursor.Current = Cursors.Default;
        MessageBoxEx.Show(window, error.Message, "Error", 
                          MessageBoxButtons.OK, MessageBoxIcon.Error);
      }

      // Load the grid.
      if (ds != null)
      {
        // Only the first table of the DataSet is shown, through its default view.
        _tableDataGridView.DataSource = ds.Tables[0].DefaultView;
        _tableDataGridView.ScrollBars = ScrollBars.Both;

        // Have to do a refresh for the auto size of the columns to work.
        _tableDataGridView.Refresh();

        // Set the row header value for DataGridView.
        for (int i = 0; i < _tableDataGridView.Rows.Count; i++)
          _tableDataGridView.Rows[i].HeaderCell.Value = "1";

        // Redraws the grid after the row header values have been assigned.
        _tableDataGridView.Refresh();
      }

      Cursor.Current = Cursors.Default;

      FormClosing += new FormClosingEventHandler(TableViewerForm_FormClosing);
    }

    private void TableViewerForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Unbinds the grid from the table view as the form closes.
      _tableDataGridView.DataSource = null;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Text = "TableViewerForm";
    }
  }
}
