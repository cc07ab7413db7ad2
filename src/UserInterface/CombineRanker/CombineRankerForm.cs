/*
 * Gathers a list of ranker files, a duplicate-removal percentage and method, optional catchment
 * attribute table columns and an output path, then hands them to a CombineRankerProcessor and
 * shows its progress. The user adds files through a dialog, can reorder them by dragging rows and
 * can delete them; the grid's row order is the order passed to the processor. Pressing Combine
 * validates the inputs, sets _isRunning, relabels the button as Cancel and starts Process.
 * Processor events may be raised on another thread, so each handler re-enters itself on the form's
 * thread before touching controls. Error, Cancelled and Finished clear _isRunning and restore the
 * interface, and while it is set the form refuses to close.
 */
using Quamezo.UI;
using Quamezo.Utilities;
using BenchmarkBuilder.CombineRanker;
using BenchmarkBuilder.EventArguments;
using BenchmarkBuilder.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BenchmarkBuilder.Table;
using Timer = System.Windows.Forms.Timer;

namespace BenchmarkBuilder.UserInterface.CombineRanker
{
    public class CombineRankerForm : Form
    {
        /// <summary>
        /// A new instance is created on every press of Combine, before any input is validated, so a
        /// rejected attempt also replaces it. Finished later reads StartTime, EndTime and
        /// HasDuplicateIDs from whichever instance this field holds.
        /// </summary>
        private BenchmarkBuilder.CombineRanker.CombineRankerProcessor _combineRankerFilesProcessor;
        /// <summary>
        /// Set just before Process is called. Cleared by Error and Cancelled on the raising thread,
        /// and by Finished on the form's thread. It decides whether the combine button starts or
        /// cancels a run and whether closing is blocked.
        /// </summary>
        private bool _isRunning;
        private ToolTip _toolTip;
        /// <summary>
        /// Stays null until InitializeToolTips creates it, because InitializeComponent never
        /// assigns it. Dispose disposes it, and the tooltip with it.
        /// </summary>
        private IContainer components = null;
        private Button combineButton;
        private ExtendedDataGridView rankerFileDataGridView;
        private TextBox outputFileTextBox;
        private ToolStrip toolStrip;
        private ToolStripButton openRankerFileToolStripButton;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton deleteToolStripButton;
        private GroupBox rankerFilesGroupBox;
        private DataGridViewTextBoxColumn filenameColumn;
        private GroupBox duplicateRemovalGroupBox;
        private Label overlapLabel;
        private TextBox overlapTextBox;
        private Label outputFileLabel;
        private GroupBox methodGroupBox;
        private GroupBox byAreaGroupBox;
        private ComboBox areaWaterComboBox;
        private RadioButton byAreaRadioButton;
        private Label areaWaterLabel;
        private GroupBox areaTypeGroupBox;
        private RadioButton waterRadioButton;
        private RadioButton landRadioButton;
        private RadioButton landWaterRadioButton;
        private ComboBox areaLandComboBox;
        private Label areaLandLabel;
        private ComboBox catchnumComboBox;
        private Button openCATButton;
        private Label catchmentAttributeTableLabel;
        private TextBox catchmentAttributeTableTextBox;
        private Label catchnumLabel;
        private RadioButton byCountRadioButton;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel spacerToolStripStatusLabel;
        private ToolStripStatusLabel statusToolStripStatusLabel;
        private ToolStripProgressBar toolStripProgressBar;
        private ToolStripProgressBar secondToolStripProgressBar;
        private Button outputFileButton;

        /// <summary>
        /// InitializeComponent must run first, because both later calls use the controls it
        /// creates.
        /// </summary>
        public CombineRankerForm()
        {
            this.InitializeComponent();
            this.InitializeToolTips();
            this.Initialize();
            return;
        }

        /// <summary>
        /// The tooltips use 80% as an example, while Initialize puts 100 in the percentage box.
        /// </summary>
        private void InitializeToolTips()
        {
            this.components = new Container();
            this._toolTip = new ToolTip (this.components);
            this._toolTip.SetToolTip (this.overlapLabel, "A benchmark is removed if it shares, for example, ≥ 80% of its catchments or area with another benchmark.");
            this._toolTip.SetToolTip (this.byCountRadioButton, "A benchmark is removed if it shares, for example, ≥ 80% of its catchments with another benchmark.");
            this._toolTip.SetToolTip (this.byAreaRadioButton, "A benchmark is removed if it shares, for example, ≥ 80% of its area with another benchmark.");
            return;
        }

        /// <summary>
        /// Attaches the handlers and sets default values. The order matters: the by-count radio
        /// button is checked once before its handler is attached and then toggled once after.
        /// </summary>
        private void Initialize()
        {
            this.statusToolStripStatusLabel.Text = string.Empty;
            this.openRankerFileToolStripButton.Click += new EventHandler (this.OpenRankerFileToolStripButton_Click);
            this.deleteToolStripButton.Click += new EventHandler (this.DeleteToolStripButton_Click);
            this.catchmentAttributeTableTextBox.TextChanged += new EventHandler (this.CatchmentAttributeTableTextBox_TextChanged);
            this.openCATButton.Click += new EventHandler (this.OpenCATButton_Click);
            this.combineButton.Click += new EventHandler (this.CombineButton_Click);
            this.byCountRadioButton.Checked = true;
            this.byCountRadioButton.CheckedChanged += new EventHandler (this.ByCountRadioButton_CheckedChanged);
            this.byAreaRadioButton.CheckedChanged += new EventHandler (this.ByAreaRadioButton_CheckedChanged);
            this.rankerFileDataGridView.KeyDown += new KeyEventHandler (this.RankerFileDataGridView_KeyDown);
            this.rankerFileDataGridView.RowDrop += new EventHandler<DragRowEventArgs> (this.RankerFileDataGridView_RowDrop);
            this.outputFileButton.Click += new EventHandler (OutputFileButton_Click);
            // The box holds a percentage that CombineRankerFiles parses as a double.
            this.overlapTextBox.Text = "100";
            // Checked was set above before the handler was attached, so no handler ran then. Setting
            // it false and back to true now makes ByCountRadioButton_CheckedChanged run, which
            // disables the by-area controls at startup.
            this.byCountRadioButton.Checked = false;
            this.byCountRadioButton.Checked = true;
            // ProgressChanged assigns the processor's value straight to this bar, so values must
            // stay within 0 to 2; an out-of-range value makes ProgressBar.Value throw
            // ArgumentOutOfRangeException.
            this.toolStripProgressBar.Maximum = 2;
            this.statusToolStripStatusLabel.Text = string.Empty;
            return;
        }

        /// <summary>
        /// While a run is active, closing always asks for confirmation through Cancel and is
        /// refused whatever the answer. The form can close only after Error, Cancelled or Finished
        /// has cleared _isRunning.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (this._isRunning)
            {
                this.Cancel();
                e.Cancel = true;
            }
            return;
        }

        /// <summary>
        /// Selections are reset before the items are cleared, so no combo box keeps an index into a
        /// list that no longer exists. When the file is missing, all three boxes are left empty.
        /// Otherwise every header goes into all three boxes, and each box selects the first header
        /// that matches its names, ignoring case. For example, headers ID, CATCHNUM, AreaLand
        /// select index 1 for catchnum and index 2 for land area, while water area stays at -1 with
        /// empty text.
        /// </summary>
        private void SetCatchmentAttributeTable(string catFilename)
        {
            this.catchnumComboBox.SelectedIndex = -1;
            this.areaLandComboBox.SelectedIndex = -1;
            this.areaWaterComboBox.SelectedIndex = -1;
            this.catchnumComboBox.Items.Clear();
            this.areaLandComboBox.Items.Clear();
            this.areaWaterComboBox.Items.Clear();
            if (File.Exists(catFilename) == true)
            {
                foreach (var e in TableInfo.GetHeaders (catFilename))
                {
                    this.catchnumComboBox.Items.Add (e.Name);
                    this.areaLandComboBox.Items.Add (e.Name);
                    this.areaWaterComboBox.Items.Add (e.Name);
                }
                for (int i = 0; i < this.catchnumComboBox.Items.Count; i++)
                {
                    if (this.catchnumComboBox.Items[i].ToString().Equals ("catchnum", StringComparison.OrdinalIgnoreCase) == true)
                    {
                        this.catchnumComboBox.SelectedIndex = i;
                        break;
                    }
                }
                for (int i = 0; i < this.areaLandComboBox.Items.Count; i++)
                {
                    string s = this.areaLandComboBox.Items[i].ToString();
                    if (s.Equals ("area_land", StringComparison.OrdinalIgnoreCase) == true || s.Equals ("arealand", StringComparison.OrdinalIgnoreCase) == true)
                    {
                        this.areaLandComboBox.SelectedIndex = i;
                        break;
                    }
                }
                for (int i = 0; i < this.areaWaterComboBox.Items.Count; i++)
                {
                    string s = this.areaWaterComboBox.Items[i].ToString();
                    if (s.Equals ("area_water", StringComparison.OrdinalIgnoreCase) == true || s.Equals ("areawater", StringComparison.OrdinalIgnoreCase) == true)
                    {
                        this.areaWaterComboBox.SelectedIndex = i;
                        break;
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Checks run in this order, and each failure shows a message and returns before anything
        /// starts: at least two existing files, a numeric percentage, confirmation to overwrite an
        /// existing output file or a writable new path, and, for by-area removal, an existing
        /// attribute table.
        /// </summary>
        private void CombineRankerFiles()
        {
            // Subscribing here, before validation, means that the processor started at the end is
            // the same object whose events update this form.
            this._combineRankerFilesProcessor = new CombineRankerProcessor();
            this._combineRankerFilesProcessor.ProgressChanged += new EventHandler<ProgressEventArgs> (this.CombineRankerProcessor_ProgressChanged);
            this._combineRankerFilesProcessor.SecondaryProgressChanged += new EventHandler<ProgressEventArgs> (this.CombineRankerProcessor_SecondaryProgressChanged);
            this._combineRankerFilesProcessor.StatusChanged += new EventHandler<StatusEventArgs> (this.CombineRankerProcessor_StatusChanged);
            this._combineRankerFilesProcessor.Error += new EventHandler<StatusEventArgs> (this.CombineRankerProcessor_Error);
            this._combineRankerFilesProcessor.Cancelled += new EventHandler<EventArgs> (this.CombineRankerProcessor_Cancelled);
            this._combineRankerFilesProcessor.Finished += new EventHandler<EventArgs> (this.CombineRankerProcessor_Finished);
            var rankerFiles = new List<string>();
            // Rows whose path is invalid or missing are skipped without a message. The processor
            // therefore receives only the remaining files, in grid order.
            foreach (DataGridViewRow r in this.rankerFileDataGridView.Rows)
            {
                string filename = r.Cells["filenameColumn"].Value.ToString();
                if (FileUtils.IsValidFilename (filename) == true && File.Exists (filename) == true)
                {
                    rankerFiles.Add (filename);
                }
            }
            // The count is taken after filtering. For example, three rows with one missing file
            // still pass with two files.
            if (rankerFiles.Count < 2)
            {
                MessageBoxEx.Show (this, "Two or more ranker files required!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            double overlap;
            // No range check is made here. The parsed value, such as 80 for "80", goes unchanged
            // to Process.
            if (Numeric.IsNumeric (this.overlapTextBox.Text) == true)
            {
                overlap = Convert.ToDouble (this.overlapTextBox.Text);
            }
            else
            {
                MessageBoxEx.Show (this, "Removal percentage must be a number!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            OverlapType overlapType;
            if (this.byAreaRadioButton.Checked == true)
            {
                overlapType = OverlapType.ByArea;
            }
            else
            {
                overlapType = OverlapType.ByCount;
            }
            // Land+Water is the fallback when no area radio button is checked. The area type is
            // passed even in by-count mode.
            var areaType = AreaType.LandWaterAreaType;
            if (this.landWaterRadioButton.Checked == true)
            {
                areaType = AreaType.LandWaterAreaType;
            }
            if (this.landRadioButton.Checked == true)
            {
                areaType = AreaType.LandAreaType;
            }
            if (this.waterRadioButton.Checked == true)
            {
                areaType = AreaType.WaterAreaType;
            }
            string outFilename = this.outputFileTextBox.Text;
            // An existing file is only confirmed and is not tested for writability. Answering No
            // cancels the whole run.
            if (File.Exists (outFilename) == true)
            {
                var result = MessageBoxEx.Show (this, outFilename + " exists already.  Overwrite?", "Overwrite", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.No)
                {
                    return;
                }
            }
            else
            {
                // This creates an empty file as a test of whether the path can be written to, and
                // removes it again once the test has passed.
                try { using (File.Create (outFilename)) { } File.Delete (outFilename); }
                catch
                {
                    MessageBoxEx.Show (this, "Output filename is not valid:\n" + outFilename, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            CatchmentAttributeTable areaTable = null;
            // The table is loaded only for by-area removal, where an empty path does not exist.
            // Otherwise null is passed to Process. The combo box texts may be empty when no header
            // matched.
            if (this.byAreaRadioButton.Checked == true)
            {
                // The text box path is used as it stands. The three column names are whatever the
                // combo boxes currently show.
                if (File.Exists (this.catchmentAttributeTableTextBox.Text) == true)
                {
                    areaTable = new CatchmentAttributeTable (this.catchmentAttributeTableTextBox.Text, this.areaLandComboBox.Text, this.areaWaterComboBox.Text, this.catchnumComboBox.Text);
                }
                else
                {
                    MessageBoxEx.Show (this, this.catchmentAttributeTableTextBox.Text + " does not exist.", "Overwrite", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            // Falls back to one processor when no core count is reported.
            var cpu = new CPUInformation();
            cpu.GetCPUCount();
            int processorCount;
            if (cpu.ProcessorCoreCount != 0)
            {
                processorCount = cpu.ProcessorCoreCount;
            }
            else
            {
                processorCount = 1;
            }
            // Secondary progress values are assigned directly, so they are expected to run from 0
            // up to the number of files.
            this.secondToolStripProgressBar.Maximum = rankerFiles.Count;
            // The flag is set before Process is called, so that events raised during the call
            // already see a running state. The combine button sits outside the groups that
            // EnableInterface disables, so it stays usable as Cancel.
            this._isRunning = true;
            this.combineButton.Text = "Cancel";
            this.EnableInterface (false);
            // The event handlers check InvokeRequired, so events raised from a worker thread are
            // marshalled to the form's thread.
            this._combineRankerFilesProcessor.Process (rankerFiles, areaTable, overlap, overlapType, areaType, outFilename, processorCount);
            return;
        }
        
        /// <summary>
        /// _isRunning is checked again after the dialog closes, because the run may have ended
        /// while the question was open. The button is disabled so a second cancel cannot be
        /// requested, and the Error, Cancelled and Finished handlers enable it again.
        /// </summary>
        private void Cancel()
        {
            var result = MessageBoxEx.Show (this, "Confirm cancel?", "Cancel", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.Yes)
            {
                if (this._isRunning == true)
                {
                    this.combineButton.Enabled = false;
                    this._combineRankerFilesProcessor.Cancel();
                }
            }
            return;
        }

        /// <summary>
        /// The prompt is pluralised from the selection count. One row gives "Delete 1 row?" and
        /// three give "Delete 3 rows?". Nothing is removed unless the user answers OK.
        /// </summary>
        private void Delete()
        {
            int count = this.rankerFileDataGridView.SelectedRows.Count;
            if (count > 0)
            {
                string text = "Delete " + count + " row";
                if (this.rankerFileDataGridView.SelectedRows.Count > 1)
                {
                    text += "s?";
                }
                else
                {
                    text += "?";
                }
                var result = MessageBoxEx.Show (this, text, "Delete", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (result == DialogResult.OK)
                {
                    foreach (DataGridViewRow r in this.rankerFileDataGridView.SelectedRows)
                    {
                        this.rankerFileDataGridView.Rows.Remove (r);
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Only the two group boxes and the output-file label and text box change state. The
        /// combine button and the output-file browse button are not in this list.
        /// </summary>
        private void EnableInterface(bool enable)
        {
            this.rankerFilesGroupBox.Enabled = enable;
            this.duplicateRemovalGroupBox.Enabled = enable;
            this.outputFileLabel.Enabled = enable;
            this.outputFileTextBox.Enabled = enable;
            return;
        }

        /// <summary>
        /// Setting Text raises TextChanged when the path differs, and that handler already reloads
        /// the headers. The explicit call that follows reloads them again, which also covers
        /// choosing the same path as before.
        /// </summary>
        private void OpenCATButton_Click(object sender, EventArgs e)
        {
            var openFileDialog = new OpenFileDialog();
            new FileDialogFilter();
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = "CSV delimited files (*.csv;*.txt)|*.csv;*.txt|dBASE files (*.dbf)|*.dbf|All files (*.*)|*.*";
            if (openFileDialog.ShowDialog (this) == DialogResult.OK)
            {
                this.catchmentAttributeTableTextBox.Text = openFileDialog.FileName;
                this.SetCatchmentAttributeTable (openFileDialog.FileName);
            }
            return;
        }

        /// <summary>
        /// Each chosen file is appended as a new row. No duplicate check is made, so the same path
        /// can appear more than once.
        /// </summary>
        private void OpenRankerFileToolStripButton_Click(object sender, EventArgs e)
        {
            var openFileDialog = new OpenFileDialog();
            new FileDialogFilter();
            openFileDialog.Multiselect = true;
            openFileDialog.Filter = "Ranker files (*.csv)|*.csv|All files (*.*)|*.*";
            if (openFileDialog.ShowDialog (this) == DialogResult.OK)
            {
                foreach (string s in openFileDialog.FileNames)
                {
                    this.rankerFileDataGridView.Rows.Add (new object[] { s });
                }
            }
            return;
        }
        /// <summary>
        /// The two method radio buttons sit in different containers, so Windows Forms does not make
        /// them mutually exclusive; each handler unchecks the other one. Only direct children of
        /// the by-area group are disabled, matched by Name so the by-area radio button stays
        /// clickable. Disabling the area type group also disables its three radio buttons.
        /// </summary>
        private void ByCountRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (this.byCountRadioButton.Checked == true)
            {
                this.byAreaRadioButton.Checked = false;
                foreach (Control c in this.byAreaGroupBox.Controls)
                {
                    if (c.Name != "byAreaRadioButton")
                    {
                        c.Enabled = false;
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Re-enables every control in the by-area group. When no area type is checked it selects
        /// Land+Water, the same default that CombineRankerFiles uses.
        /// </summary>
        private void ByAreaRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (this.byAreaRadioButton.Checked == true)
            {
                this.byCountRadioButton.Checked = false;
                foreach (Control c in this.byAreaGroupBox.Controls)
                {
                    c.Enabled = true;
                }
                if (this.landWaterRadioButton.Checked == false && this.landRadioButton.Checked == false && this.waterRadioButton.Checked == false)
                {
                    this.landWaterRadioButton.Checked = true;
                }
            }
            return;
        }

        /// <summary>
        /// Runs on every edit, so headers are re-read each time the typed text names an existing
        /// file. For any other text the combo boxes are cleared.
        /// </summary>
        private void CatchmentAttributeTableTextBox_TextChanged(object sender, EventArgs e)
        {
            this.SetCatchmentAttributeTable (this.catchmentAttributeTableTextBox.Text);
            return;
        }

        /// <summary>
        /// The same button starts a run or requests cancellation, depending on _isRunning.
        /// </summary>
        private void CombineButton_Click(object sender, EventArgs e)
        {
            if (this._isRunning == false)
            {
                this.CombineRankerFiles();
            }
            else
            {
                this.Cancel();
            }
            return;
        }

        /// <summary>
        /// Invoke is synchronous, so the raising thread waits until the bar is updated. The
        /// re-entered call finds InvokeRequired false and takes the else branch.
        /// </summary>
        private void CombineRankerProcessor_ProgressChanged(object sender, ProgressEventArgs e)
        {
            if (this.InvokeRequired == true)
            {
                this.Invoke ((MethodInvoker)delegate { this.CombineRankerProcessor_ProgressChanged (sender, e); });
            }
            else
            {
                this.toolStripProgressBar.Value = e.Progress;
            }
            return;
        }
        /// <summary>
        /// Same marshalling as primary progress, but the value goes to the bar whose maximum is the
        /// file count.
        /// </summary>
        private void CombineRankerProcessor_SecondaryProgressChanged(object sender, ProgressEventArgs e)
        {
            if (this.InvokeRequired == true)
            {
                this.Invoke ((MethodInvoker)delegate { this.CombineRankerProcessor_SecondaryProgressChanged (sender, e); });
            }
            else
            {
                this.secondToolStripProgressBar.Value = e.Progress;
            }
            return;
        }

        /// <summary>
        /// BeginInvoke does not wait, so the status text may appear after the raising thread has
        /// moved on.
        /// </summary>
        private void CombineRankerProcessor_StatusChanged(object sender, StatusEventArgs e)
        {
            if (this.InvokeRequired == true)
            {
                this.BeginInvoke ((MethodInvoker)delegate { this.CombineRankerProcessor_StatusChanged (sender, e); });
            }
            else
            {
                this.statusToolStripStatusLabel.Text = e.Status;
            }
            return;
        }

        /// <summary>
        /// The flag is cleared before marshalling, on whatever thread raised the event. Enabling
        /// the button undoes the disabling done by Cancel, and the message is shown only after the
        /// interface is restored.
        /// </summary>
        private void CombineRankerProcessor_Error(object sender, StatusEventArgs e)
        {
            this._isRunning = false;
            if (this.InvokeRequired == true)
            {
                this.BeginInvoke ((MethodInvoker)delegate { this.CombineRankerProcessor_Error (sender, e); });
            }
            else
            {
                this.statusToolStripStatusLabel.Text = "Error.";
                this.combineButton.Text = "Combine";
                this.combineButton.Enabled = true;
                this.EnableInterface (true);
                MessageBoxEx.Show (this, e.Status, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return;
        }

        /// <summary>
        /// Restores the interface the same way Error does, but without a message box.
        /// </summary>
        private void CombineRankerProcessor_Cancelled(object sender, EventArgs e)
        {
            this._isRunning = false;
            if (this.InvokeRequired == true)
            {
                this.BeginInvoke ((MethodInvoker)delegate { this.CombineRankerProcessor_Cancelled (sender, e); });
            }
            else
            {
                this.statusToolStripStatusLabel.Text = "Cancelled.";
                this.combineButton.Text = "Combine";
                this.combineButton.Enabled = true;
                this.EnableInterface (true);
            }
            return;
        }

        /// <summary>
        /// The elapsed time is EndTime minus StartTime read from the current processor. The
        /// duplicate-ID warning is shown only after the button and interface are restored.
        /// </summary>
        private void CombineRankerProcessor_Finished(object sender, EventArgs e)
        {
            if (this.InvokeRequired == true)
            {
                this.BeginInvoke ((MethodInvoker)delegate { this.CombineRankerProcessor_Finished (sender, e); });
            }
            else
            {
                // The flag is cleared here on the form's thread, so a click on the Cancel-labelled
                // button before this runs still cancels and does not start a new run.
                this._isRunning = false;
                // Whole hours, minutes and seconds are shown. For example, 3725 seconds displays as
                // 01:02:05, and 26 hours as 26:00:00.
                var ts = this._combineRankerFilesProcessor.EndTime.Subtract (this._combineRankerFilesProcessor.StartTime);
                string time = ((int)ts.TotalHours).ToString ("00") + ":" + ts.Minutes.ToString ("00") + ":" + ts.Seconds.ToString ("00");
                this.statusToolStripStatusLabel.Text = "Finished | " + time;
                this.combineButton.Text = "Combine";
                this.combineButton.Enabled = true;
                this.EnableInterface (true);
                if (this._combineRankerFilesProcessor.HasDuplicateIDs == true)
                {
                    MessageBoxEx.Show (this, "Output file contains duplicate IDs.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            return;
        }

        private void DeleteToolStripButton_Click(object sender, EventArgs e)
        {
            this.Delete();
            return;
        }

        /// <summary>
        /// Setting Handled stops the grid from processing the Delete key any further.
        /// </summary>
        private void RankerFileDataGridView_KeyDown(object sender, KeyEventArgs e)
        {
            var dgv = (ExtendedDataGridView)sender;
            if (e.KeyCode == Keys.Delete)
            {
                this.Delete();
                e.Handled = true;
            }
            return;
        }

        /// <summary>
        /// If any selected row is itself the drop target, nothing moves.
        /// </summary>
        private void RankerFileDataGridView_RowDrop(object sender, DragRowEventArgs e)
        {
            var dgv = (ExtendedDataGridView)sender; // the DataGridView

            // process the list in reverse order or you'll have trouble inserting
            var rows = dgv.SelectedRows;
            bool doInsert = true;

            var sorted = new List<DataGridViewRow>();
            foreach (DataGridViewRow r in dgv.SelectedRows)
            {
                sorted.Add (r);
                if (r.Index == e.DropRowIndex)
                {
                    doInsert = false;
                }
            }
            if (doInsert == true)
            {
                // The rows are sorted by descending index, highest first.
                sorted.Sort (
                    delegate (DataGridViewRow r1, DataGridViewRow r2)
                    {
                        return r2.Index.CompareTo (r1.Index);
                    });

                // Dropping below the dragged row inserts after the target. For example, with rows
                // A0 B1 C2 D3, dragging B onto D gives targetRow 4; the insert makes A B C D B',
                // removing index 1 leaves A C D B', and targetRow becomes 3, which is where B' now
                // is.
                int targetRow = e.DropRowIndex;
                if (e.DropRowIndex > e.SelectedRowIndex)
                {
                    targetRow++;
                }
                bool first = true;
                foreach (DataGridViewRow r in sorted)
                {
                    int rowIndex = r.Index;
                    // The loop copies each cell's value into the clone before it is inserted.
                    DataGridViewRow dataRow = (DataGridViewRow)r.Clone();
                    for (int i = 0; i < r.Cells.Count; i++)
                    {
                        DataGridViewCell cell = r.Cells[i];
                        dataRow.Cells[i].Value = cell.Value;
                    }

                    this.rankerFileDataGridView.Rows.Insert (targetRow, dataRow);
                    // When the original row lay below the drop point, the insertion above it
                    // shifted it down by one. For example, dragging D3 onto B1 inserts at 1,
                    // giving A D' B C D, and D is then removed from index 4.
                    if (rowIndex > e.DropRowIndex)
                    {
                        this.rankerFileDataGridView.Rows.RemoveAt (rowIndex + 1);
                    }
                    else
                    {
                        this.rankerFileDataGridView.Rows.RemoveAt (rowIndex);
                        // Removing a row above the insertion point moves the new row up by one, so
                        // the selection index follows it.
                        targetRow--;
                    }

                    if (targetRow >= 0)
                    {
                        // select the new row
                        if (first == true)
                        {
                            // Only the first moved row becomes the current cell; the other moved
                            // rows are just added to the selection.
                            dgv.CurrentCell = dgv.Rows[targetRow].Cells[0];
                            first = false;
                        }
                        dgv.Rows[targetRow].Selected = true;
                    }
                }
            }
            return;
        }

        /// <summary>
        /// CheckFileExists is false so that a new, not yet existing name can be chosen. No filter
        /// is set, and the dialog is shown without an owner.
        /// </summary>
        private void OutputFileButton_Click(object sender, EventArgs e)
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.CheckFileExists = false;
            
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                this.outputFileTextBox.Text = openFileDialog.FileName;
            }
            return;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the tooltip created in InitializeToolTips.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            return;
        }

        /// <summary>
        /// Builds the controls and layout. The by-count radio button is placed in methodGroupBox
        /// and the by-area one in byAreaGroupBox, which is why their exclusivity is handled in
        /// code. The column Name "filenameColumn" is the key CombineRankerFiles reads, and
        /// AllowUserToAddRows false keeps a blank new-row placeholder out of Rows.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CombineRankerForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.combineButton = new System.Windows.Forms.Button();
            this.outputFileTextBox = new System.Windows.Forms.TextBox();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.openRankerFileToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.deleteToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.rankerFilesGroupBox = new System.Windows.Forms.GroupBox();
            this.duplicateRemovalGroupBox = new System.Windows.Forms.GroupBox();
            this.methodGroupBox = new System.Windows.Forms.GroupBox();
            this.byAreaGroupBox = new System.Windows.Forms.GroupBox();
            this.areaWaterComboBox = new System.Windows.Forms.ComboBox();
            this.byAreaRadioButton = new System.Windows.Forms.RadioButton();
            this.areaWaterLabel = new System.Windows.Forms.Label();
            this.areaTypeGroupBox = new System.Windows.Forms.GroupBox();
            this.waterRadioButton = new System.Windows.Forms.RadioButton();
            this.landRadioButton = new System.Windows.Forms.RadioButton();
            this.landWaterRadioButton = new System.Windows.Forms.RadioButton();
            this.areaLandComboBox = new System.Windows.Forms.ComboBox();
            this.areaLandLabel = new System.Windows.Forms.Label();
            this.catchnumComboBox = new System.Windows.Forms.ComboBox();
            this.openCATButton = new System.Windows.Forms.Button();
            this.catchmentAttributeTableLabel = new System.Windows.Forms.Label();
            this.catchmentAttributeTableTextBox = new System.Windows.Forms.TextBox();
            this.catchnumLabel = new System.Windows.Forms.Label();
            this.byCountRadioButton = new System.Windows.Forms.RadioButton();
            this.overlapLabel = new System.Windows.Forms.Label();
            this.overlapTextBox = new System.Windows.Forms.TextBox();
            this.outputFileLabel = new System.Windows.Forms.Label();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.spacerToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.secondToolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.outputFileButton = new System.Windows.Forms.Button();
            this.rankerFileDataGridView = new Quamezo.UI.ExtendedDataGridView();
            this.filenameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.toolStrip.SuspendLayout();
            this.rankerFilesGroupBox.SuspendLayout();
            this.duplicateRemovalGroupBox.SuspendLayout();
            this.methodGroupBox.SuspendLayout();
            this.byAreaGroupBox.SuspendLayout();
            this.areaTypeGroupBox.SuspendLayout();
            this.statusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rankerFileDataGridView)).BeginInit();
            this.SuspendLayout();
            //
            // combineButton
            //
            this.combineButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this.combineButton.Location = new System.Drawing.Point(323, 592);
            this.combineButton.Name = "combineButton";
            this.combineButton.Size = new System.Drawing.Size(65, 29);
            this.combineButton.TabIndex = 0;
            this.combineButton.Text = "Combine";
            this.combineButton.UseVisualStyleBackColor = true;
            //
            // outputFileTextBox
            //
            this.outputFileTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.outputFileTextBox.Location = new System.Drawing.Point(59, 564);
            this.outputFileTextBox.Name = "outputFileTextBox";
            this.outputFileTextBox.Size = new System.Drawing.Size(614, 20);
            this.outputFileTextBox.TabIndex = 3;
            //
            // toolStrip
            //
            this.toolStrip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.toolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openRankerFileToolStripButton,
            this.toolStripSeparator1,
            this.deleteToolStripButton});
            this.toolStrip.Location = new System.Drawing.Point(565, 18);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(64, 25);
            this.toolStrip.TabIndex = 88;
            this.toolStrip.Text = "toolStrip2";
            //
            // openRankerFileToolStripButton
            //
            this.openRankerFileToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.openRankerFileToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("openRankerFileToolStripButton.Image")));
            this.openRankerFileToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.openRankerFileToolStripButton.Name = "openRankerFileToolStripButton";
            this.openRankerFileToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.openRankerFileToolStripButton.Text = "toolStripButton1";
            this.openRankerFileToolStripButton.ToolTipText = "Open fire definition file";
            //
            // toolStripSeparator1
            //
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            //
            // deleteToolStripButton
            //
            this.deleteToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.deleteToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("deleteToolStripButton.Image")));
            this.deleteToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.deleteToolStripButton.Name = "deleteToolStripButton";
            this.deleteToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.deleteToolStripButton.Text = "toolStripButton2";
            this.deleteToolStripButton.ToolTipText = "Delete";
            //
            // rankerFilesGroupBox
            //
            this.rankerFilesGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rankerFilesGroupBox.Controls.Add(this.rankerFileDataGridView);
            this.rankerFilesGroupBox.Controls.Add(this.toolStrip);
            this.rankerFilesGroupBox.Location = new System.Drawing.Point(25, 21);
            this.rankerFilesGroupBox.Name = "rankerFilesGroupBox";
            this.rankerFilesGroupBox.Size = new System.Drawing.Size(647, 203);
            this.rankerFilesGroupBox.TabIndex = 89;
            this.rankerFilesGroupBox.TabStop = false;
            this.rankerFilesGroupBox.Text = "Ranker Files";
            //
            // duplicateRemovalGroupBox
            //
            this.duplicateRemovalGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.duplicateRemovalGroupBox.Controls.Add(this.methodGroupBox);
            this.duplicateRemovalGroupBox.Controls.Add(this.overlapLabel);
            this.duplicateRemovalGroupBox.Controls.Add(this.overlapTextBox);
            this.duplicateRemovalGroupBox.Location = new System.Drawing.Point(26, 230);
            this.duplicateRemovalGroupBox.Name = "duplicateRemovalGroupBox";
            this.duplicateRemovalGroupBox.Size = new System.Drawing.Size(647, 303);
            this.duplicateRemovalGroupBox.TabIndex = 97;
            this.duplicateRemovalGroupBox.TabStop = false;
            this.duplicateRemovalGroupBox.Text = "Remove Duplicates";
            //
            // methodGroupBox
            //
            this.methodGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.methodGroupBox.Controls.Add(this.byAreaGroupBox);
            this.methodGroupBox.Controls.Add(this.byCountRadioButton);
            this.methodGroupBox.Location = new System.Drawing.Point(14, 57);
            this.methodGroupBox.Name = "methodGroupBox";
            this.methodGroupBox.Size = new System.Drawing.Size(621, 234);
            this.methodGroupBox.TabIndex = 104;
            this.methodGroupBox.TabStop = false;
            this.methodGroupBox.Text = "Method";
            //
            // byAreaGroupBox
            //
            this.byAreaGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.byAreaGroupBox.Controls.Add(this.areaWaterComboBox);
            this.byAreaGroupBox.Controls.Add(this.byAreaRadioButton);
            this.byAreaGroupBox.Controls.Add(this.areaWaterLabel);
            this.byAreaGroupBox.Controls.Add(this.areaTypeGroupBox);
            this.byAreaGroupBox.Controls.Add(this.areaLandComboBox);
            this.byAreaGroupBox.Controls.Add(this.areaLandLabel);
            this.byAreaGroupBox.Controls.Add(this.catchnumComboBox);
            this.byAreaGroupBox.Controls.Add(this.openCATButton);
            this.byAreaGroupBox.Controls.Add(this.catchmentAttributeTableLabel);
            this.byAreaGroupBox.Controls.Add(this.catchmentAttributeTableTextBox);
            this.byAreaGroupBox.Controls.Add(this.catchnumLabel);
            this.byAreaGroupBox.Location = new System.Drawing.Point(13, 45);
            this.byAreaGroupBox.Name = "byAreaGroupBox";
            this.byAreaGroupBox.Size = new System.Drawing.Size(595, 177);
            this.byAreaGroupBox.TabIndex = 105;
            this.byAreaGroupBox.TabStop = false;
            //
            // areaWaterComboBox
            //
            this.areaWaterComboBox.FormattingEnabled = true;
            this.areaWaterComboBox.Location = new System.Drawing.Point(410, 144);
            this.areaWaterComboBox.Name = "areaWaterComboBox";
            this.areaWaterComboBox.Size = new System.Drawing.Size(175, 21);
            this.areaWaterComboBox.TabIndex = 9;
            //
            // byAreaRadioButton
            //
            this.byAreaRadioButton.AutoSize = true;
            this.byAreaRadioButton.Location = new System.Drawing.Point(14, 29);
            this.byAreaRadioButton.Name = "byAreaRadioButton";
            this.byAreaRadioButton.Size = new System.Drawing.Size(62, 17);
            this.byAreaRadioButton.TabIndex = 102;
            this.byAreaRadioButton.TabStop = true;
            this.byAreaRadioButton.Text = "By Area";
            this.byAreaRadioButton.UseVisualStyleBackColor = true;
            //
            // areaWaterLabel
            //
            this.areaWaterLabel.AutoSize = true;
            this.areaWaterLabel.Location = new System.Drawing.Point(407, 128);
            this.areaWaterLabel.Name = "areaWaterLabel";
            this.areaWaterLabel.Size = new System.Drawing.Size(61, 13);
            this.areaWaterLabel.TabIndex = 8;
            this.areaWaterLabel.Text = "Area Water";
            //
            // areaTypeGroupBox
            //
            this.areaTypeGroupBox.Controls.Add(this.waterRadioButton);
            this.areaTypeGroupBox.Controls.Add(this.landRadioButton);
            this.areaTypeGroupBox.Controls.Add(this.landWaterRadioButton);
            this.areaTypeGroupBox.Location = new System.Drawing.Point(76, 10);
            this.areaTypeGroupBox.Name = "areaTypeGroupBox";
            this.areaTypeGroupBox.Size = new System.Drawing.Size(225, 48);
            this.areaTypeGroupBox.TabIndex = 101;
            this.areaTypeGroupBox.TabStop = false;
            //
            // waterRadioButton
            //
            this.waterRadioButton.AutoSize = true;
            this.waterRadioButton.Location = new System.Drawing.Point(154, 19);
            this.waterRadioButton.Name = "waterRadioButton";
            this.waterRadioButton.Size = new System.Drawing.Size(54, 17);
            this.waterRadioButton.TabIndex = 96;
            this.waterRadioButton.TabStop = true;
            this.waterRadioButton.Text = "Water";
            this.waterRadioButton.UseVisualStyleBackColor = true;
            //
            // landRadioButton
            //
            this.landRadioButton.AutoSize = true;
            this.landRadioButton.Location = new System.Drawing.Point(96, 19);
            this.landRadioButton.Name = "landRadioButton";
            this.landRadioButton.Size = new System.Drawing.Size(52, 17);
            this.landRadioButton.TabIndex = 95;
            this.landRadioButton.TabStop = true;
            this.landRadioButton.Text = " Land";
            this.landRadioButton.UseVisualStyleBackColor = true;
            //
            // landWaterRadioButton
            //
            this.landWaterRadioButton.AutoSize = true;
            this.landWaterRadioButton.Location = new System.Drawing.Point(6, 19);
            this.landWaterRadioButton.Name = "landWaterRadioButton";
            this.landWaterRadioButton.Size = new System.Drawing.Size(84, 17);
            this.landWaterRadioButton.TabIndex = 94;
            this.landWaterRadioButton.TabStop = true;
            this.landWaterRadioButton.Text = "Land+Water";
            this.landWaterRadioButton.UseVisualStyleBackColor = true;
            //
            // areaLandComboBox
            //
            this.areaLandComboBox.FormattingEnabled = true;
            this.areaLandComboBox.Location = new System.Drawing.Point(217, 144);
            this.areaLandComboBox.Name = "areaLandComboBox";
            this.areaLandComboBox.Size = new System.Drawing.Size(173, 21);
            this.areaLandComboBox.TabIndex = 7;
            //
            // areaLandLabel
            //
            this.areaLandLabel.AutoSize = true;
            this.areaLandLabel.Location = new System.Drawing.Point(214, 128);
            this.areaLandLabel.Name = "areaLandLabel";
            this.areaLandLabel.Size = new System.Drawing.Size(56, 13);
            this.areaLandLabel.TabIndex = 6;
            this.areaLandLabel.Text = "Area Land";
            //
            // catchnumComboBox
            //
            this.catchnumComboBox.FormattingEnabled = true;
            this.catchnumComboBox.Location = new System.Drawing.Point(16, 144);
            this.catchnumComboBox.Name = "catchnumComboBox";
            this.catchnumComboBox.Size = new System.Drawing.Size(179, 21);
            this.catchnumComboBox.TabIndex = 5;
            //
            // openCATButton
            //
            this.openCATButton.Image = ((System.Drawing.Image)(resources.GetObject("openCATButton.Image")));
            this.openCATButton.Location = new System.Drawing.Point(16, 89);
            this.openCATButton.Name = "openCATButton";
            this.openCATButton.Size = new System.Drawing.Size(28, 29);
            this.openCATButton.TabIndex = 4;
            this.openCATButton.UseVisualStyleBackColor = true;
            //
            // catchmentAttributeTableLabel
            //
            this.catchmentAttributeTableLabel.AutoSize = true;
            this.catchmentAttributeTableLabel.Location = new System.Drawing.Point(14, 69);
            this.catchmentAttributeTableLabel.Name = "catchmentAttributeTableLabel";
            this.catchmentAttributeTableLabel.Size = new System.Drawing.Size(130, 13);
            this.catchmentAttributeTableLabel.TabIndex = 3;
            this.catchmentAttributeTableLabel.Text = "Catchment Attribute Table";
            //
            // catchmentAttributeTableTextBox
            //
            this.catchmentAttributeTableTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.catchmentAttributeTableTextBox.Location = new System.Drawing.Point(52, 94);
            this.catchmentAttributeTableTextBox.Name = "catchmentAttributeTableTextBox";
            this.catchmentAttributeTableTextBox.Size = new System.Drawing.Size(533, 20);
            this.catchmentAttributeTableTextBox.TabIndex = 2;
            //
            // catchnumLabel
            //
            this.catchnumLabel.AutoSize = true;
            this.catchnumLabel.Location = new System.Drawing.Point(13, 128);
            this.catchnumLabel.Name = "catchnumLabel";
            this.catchnumLabel.Size = new System.Drawing.Size(55, 13);
            this.catchnumLabel.TabIndex = 1;
            this.catchnumLabel.Text = "Catchnum";
            //
            // byCountRadioButton
            //
            this.byCountRadioButton.AutoSize = true;
            this.byCountRadioButton.Location = new System.Drawing.Point(27, 23);
            this.byCountRadioButton.Name = "byCountRadioButton";
            this.byCountRadioButton.Size = new System.Drawing.Size(68, 17);
            this.byCountRadioButton.TabIndex = 104;
            this.byCountRadioButton.TabStop = true;
            this.byCountRadioButton.Text = "By Count";
            this.byCountRadioButton.UseVisualStyleBackColor = true;
            //
            // overlapLabel
            //
            this.overlapLabel.AutoSize = true;
            this.overlapLabel.Location = new System.Drawing.Point(21, 29);
            this.overlapLabel.Name = "overlapLabel";
            this.overlapLabel.Size = new System.Drawing.Size(160, 13);
            this.overlapLabel.TabIndex = 99;
            this.overlapLabel.Text = "Percent Duplication for Removal";
            //
            // overlapTextBox
            //
            this.overlapTextBox.Location = new System.Drawing.Point(187, 26);
            this.overlapTextBox.Name = "overlapTextBox";
            this.overlapTextBox.Size = new System.Drawing.Size(68, 20);
            this.overlapTextBox.TabIndex = 98;
            //
            // outputFileLabel
            //
            this.outputFileLabel.AutoSize = true;
            this.outputFileLabel.Location = new System.Drawing.Point(24, 540);
            this.outputFileLabel.Name = "outputFileLabel";
            this.outputFileLabel.Size = new System.Drawing.Size(58, 13);
            this.outputFileLabel.TabIndex = 97;
            this.outputFileLabel.Text = "Output File";
            //
            // statusStrip
            //
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.spacerToolStripStatusLabel,
            this.statusToolStripStatusLabel,
            this.toolStripProgressBar,
            this.secondToolStripProgressBar});
            this.statusStrip.Location = new System.Drawing.Point(0, 634);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(698, 22);
            this.statusStrip.TabIndex = 98;
            this.statusStrip.Text = "statusStrip1";
            //
            // spacerToolStripStatusLabel
            //
            this.spacerToolStripStatusLabel.Name = "spacerToolStripStatusLabel";
            this.spacerToolStripStatusLabel.Size = new System.Drawing.Size(370, 17);
            this.spacerToolStripStatusLabel.Spring = true;
            //
            // statusToolStripStatusLabel
            //
            this.statusToolStripStatusLabel.Name = "statusToolStripStatusLabel";
            this.statusToolStripStatusLabel.Size = new System.Drawing.Size(109, 17);
            this.statusToolStripStatusLabel.Text = "toolStripStatusLabel1";
            //
            // toolStripProgressBar
            //
            this.toolStripProgressBar.Name = "toolStripProgressBar";
            this.toolStripProgressBar.Size = new System.Drawing.Size(100, 16);
            //
            // secondToolStripProgressBar
            //
            this.secondToolStripProgressBar.Name = "secondToolStripProgressBar";
            this.secondToolStripProgressBar.Size = new System.Drawing.Size(100, 16);
            //
            // outputFileButton
            //
            this.outputFileButton.Image = ((System.Drawing.Image)(resources.GetObject("outputFileButton.Image")));
            this.outputFileButton.Location = new System.Drawing.Point(25, 559);
            this.outputFileButton.Name = "outputFileButton";
            this.outputFileButton.Size = new System.Drawing.Size(28, 29);
            this.outputFileButton.TabIndex = 99;
            this.outputFileButton.UseVisualStyleBackColor = true;
            //
            // rankerFileDataGridView
            //
            this.rankerFileDataGridView.AllowRowDragDrop = true;
            this.rankerFileDataGridView.AllowUserToAddRows = false;
            this.rankerFileDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.rankerFileDataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.rankerFileDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.rankerFileDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.filenameColumn});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.rankerFileDataGridView.DefaultCellStyle = dataGridViewCellStyle2;
            this.rankerFileDataGridView.Location = new System.Drawing.Point(19, 46);
            this.rankerFileDataGridView.Name = "rankerFileDataGridView";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.rankerFileDataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.rankerFileDataGridView.ShowRowNumbers = true;
            this.rankerFileDataGridView.Size = new System.Drawing.Size(610, 134);
            this.rankerFileDataGridView.TabIndex = 2;
            //
            // filenameColumn
            //
            this.filenameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.filenameColumn.HeaderText = "Files";
            this.filenameColumn.Name = "filenameColumn";
            //
            // CombineRankerForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(698, 656);
            this.Controls.Add(this.outputFileButton);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.duplicateRemovalGroupBox);
            this.Controls.Add(this.rankerFilesGroupBox);
            this.Controls.Add(this.outputFileTextBox);
            this.Controls.Add(this.outputFileLabel);
            this.Controls.Add(this.combineButton);
            this.Name = "CombineRankerForm";
            this.Text = "Combine Ranker Input";
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.rankerFilesGroupBox.ResumeLayout(false);
            this.rankerFilesGroupBox.PerformLayout();
            this.duplicateRemovalGroupBox.ResumeLayout(false);
            this.duplicateRemovalGroupBox.PerformLayout();
            this.methodGroupBox.ResumeLayout(false);
            this.methodGroupBox.PerformLayout();
            this.byAreaGroupBox.ResumeLayout(false);
            this.byAreaGroupBox.PerformLayout();
            this.areaTypeGroupBox.ResumeLayout(false);
            this.areaTypeGroupBox.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rankerFileDataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
