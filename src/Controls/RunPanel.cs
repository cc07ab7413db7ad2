/*
 * Builds a WinForms panel that gathers the inputs for a benchmark run: a seed data file with its
 * table, seed type and column headers, then the run parameters, then an output directory. The
 * constructor places the child controls in two group boxes and on the panel itself, lays them out,
 * wires their events and leaves every input disabled until the host enables groups or supplies a
 * seed file. A change to the seed filename, whether typed, browsed, dropped or set in code, runs a
 * validation chain. That chain re-reads the file's tables and headers through TableInfo, chooses
 * default columns and re-enables the seed groups. Edits raise ValueChanged, and the Run button is
 * forwarded as RunButtonClick, so the host reads results back through the properties, several of
 * which marshal their reads onto the control's thread.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Windows.Forms;
using BenchmarkBuilder.UserInterface.TableViewer;
using BenchmarkBuilder.Utils;
using BenchmarkBuilder.Table;
using Quamezo.UI;
namespace BenchmarkBuilder.Controls
{
    /// <summary>
    /// A class to handle Benchmark building.
    /// </summary>
    internal class RunPanel : Panel
    {
        #region Fields
        
        // Assembly
        private Assembly _assembly = Assembly.GetExecutingAssembly();
        // Tool tip control
        private ToolTip _toolTip = new System.Windows.Forms.ToolTip();
        // Seed panel
        private ExtendedGroupBox _seedPanel = new ExtendedGroupBox();
        // Seed panel filename controls
        private PictureBox _seedFilenameStatusPictBox = new PictureBox();
        /// <summary>
        /// Of the status picture boxes in this block, only the filename one is ever made visible,
        /// by CheckSeedFilenameTextBoxTextChanged when the path is non-empty but no file exists.
        /// The others are created hidden and stay hidden.
        /// </summary>
        private Label _seedFilenameLabel = new Label();
        private Button _seedOpenFilenameButton = new Button();
        private TextBox _seedFilenameTextBox = new TextBox();
        private PictureBox _seedTableStatusPictBox = new PictureBox();
        /// <summary>
        /// The table label is a LinkLabel because clicking it opens a modal TableViewerForm on the
        /// selected table, as its tooltip says.
        /// </summary>
        private LinkLabel _seedTableLabel = new LinkLabel();
        /// <summary>
        /// The table combo stays hidden unless the seed file exists and TableInfo reports a file
        /// type that holds tables. ShowSeedTableCombobox and the Resize handler size the filename
        /// box around it.
        /// </summary>
        private ComboBox _seedTableComboBox = new ComboBox();
        // Seed panel seed type radiobuttons
        private RadioButton _seedCatchmentTypeRadioButton = new RadioButton();
        /// <summary>
        /// Both seed type radio buttons have _seedPanel as their parent, so checking one unchecks
        /// the other. The SeedType property and its setter rely on that.
        /// </summary>
        private RadioButton _seedReserveTypeRadioButton = new RadioButton();
        // Seed panel header comboboxs
        private PictureBox _seedCatchnumHeaderStatusPictBox = new PictureBox();
        /// <summary>
        /// Each header row is a label, a status box and a combo placed side by side.
        /// InitSeedTableComboBoxes fills all three header combos with the same list of column
        /// names.
        /// </summary>
        private Label _seedCatchnumHeaderLabel = new Label();
        private ComboBox _seedCatchnumHeaderComboBox = new ComboBox();
        /// <summary>
        /// The reserve name row is shown and enabled only while the Reserve seed type is checked.
        /// The catchment layout hides it, disables it and blanks its text.
        /// </summary>
        private PictureBox _seedReserveNameHeaderStatusPictBox = new PictureBox();
        private Label _seedReserveNameHeaderLabel = new Label();
        private ComboBox _seedReserveNameHeaderComboBox = new ComboBox();
        private PictureBox _seedAreaTargetHeaderStatusPictBox = new PictureBox();
        private Label _seedAreaTargetHeaderLabel = new Label();
        private ComboBox _seedAreaTargetHeaderComboBox = new ComboBox();
        // Seed panel target area type radiobuttons
        private Panel _areaTargetTypePanel = new Panel();
        /// <summary>
        /// The area target radios live in their own inner panel, so they form a separate exclusive
        /// group rather than sharing one with the seed type pair that also sits in _seedPanel.
        /// </summary>
        private Label _areaTargetTypeLabel = new Label();
        private RadioButton _landAreaTargetTypeRadioButton = new RadioButton();
        private RadioButton _waterAreaTargetTypeRadioButton = new RadioButton();
        private RadioButton _landWaterAreaTargetTypeRadioButton = new RadioButton();

        // Run parameters panel
        private ExtendedGroupBox _runParameterPanel = new ExtendedGroupBox();
        // Run panel
        // checkbox to define if benchmark construction will be run
        private CheckBox _runConstructBenchmarksCheckBox = new CheckBox();
        // textbox to enter intactness value
        private Label _runIntactnessThresholdLabel = new Label();
        /// <summary>
        /// Both run parameter boxes are exposed as raw strings. The ranges printed on their labels
        /// are not checked anywhere in this class.
        /// </summary>
        private TextBox _runIntactnessThresholdTextBox = new TextBox();
        // textbox to define the area target multiplier
        private Label _runAreaTargetMultiplierLabel = new Label();
        private TextBox _runAreaTargetMultiplierTextBox = new TextBox();
        // checkbox to define if isolated catchments will be handled
        private CheckBox _runHandleIsolatedCatchmentsCheckBox = new CheckBox();
        // checkbox to define if catchments upstream will be output
        private CheckBox _runOutputUpstreamCatchmentsCheckBox = new CheckBox();
        // checkbox to define if catchments downstream will be output
        private CheckBox _runOutputDownstreamCatchmentsCheckBox = new CheckBox();
        // checkbox to define if catchment metrics will be output
        private CheckBox _runOutputHydrologyMetricsCheckBox = new CheckBox();

        // Run controls
        private Label _outputDirectoryLabel = new Label();
        /// <summary>
        /// The button opens a folder browser. A path typed into the box is only echoed to the
        /// tooltip and raises ValueChanged; it is not checked for existence here.
        /// </summary>
        private Button _outputDirectoryButton = new Button();
        private TextBox _outputDirectoryTextBox = new TextBox();
        // Run button
        public Button _runButton = new Button();
        #endregion

        #region Images
        /// <summary>
        /// These bitmaps are loaded from embedded resources in InitializeControls. The two status
        /// images get their top-left pixel colour made transparent.
        /// </summary>
        private Bitmap _openFileImage;
        private Bitmap _outputDirectoryImage;
        private Bitmap _inputImage;
        private Bitmap _invalidImage;
        #endregion

        #region Properties
        /// <summary>
        /// Supplies the open dialog's filter string, filter count and extension-to-index lookup. It
        /// must be assigned before the seed open button is clicked, because GetFilename reads it
        /// without a null check.
        /// </summary>
        public FileDialogFilter FileFilters { get; set; }
        /// <summary>
        /// Gets or sets seedfile path.
        /// </summary>
        public string SeedFilename
        {
            // Assigning a different path raises the text box's TextChanged. That runs the full
            // seed validation chain and fires ValueChanged, just as typing would.
            get { return _seedFilenameTextBox.Text; }
            set { _seedFilenameTextBox.Text = value; }
        }
        /// <summary>
        /// Gets or sets seed table name.
        /// </summary>
        public string SeedTable
        {
            get 
            { 
                string tableName = "";
                // Control.Invoke runs the delegate synchronously on the thread that owns the combo
                // and waits for it, so a worker thread can read the text. The captured local is
                // filled in before the getter returns.
                _seedTableComboBox.Invoke(new MethodInvoker(delegate()
                {
                    tableName = _seedTableComboBox.Text;
                }));
                return tableName;
            }
            set 
            {
                // A null value is ignored. Otherwise SetComboboxValue selects the first item that
                // matches ignoring case, and leaves the selection alone when nothing matches.
                if (value != null)
                    SetComboboxValue(_seedTableComboBox, value);
            }
        }
        /// <summary>
        /// Gets or sets seed type.
        /// </summary>
        public SeedTypes SeedType
        {
            get
            {
                SeedTypes seedType = SeedTypes.Catchment;
                // Both radios are read on the UI thread. Anything other than a checked Reserve
                // button, including neither button being checked, yields Catchment.
                _seedCatchmentTypeRadioButton.Invoke(new MethodInvoker(delegate()
                {
                    if (_seedReserveTypeRadioButton.Checked)
                        seedType = SeedTypes.Reserve;
                    else
                        seedType = SeedTypes.Catchment;
                }));
                return seedType;
            }
            set
            {
                // Checking one button clears its sibling, so a single assignment flips the pair.
                // When the state really changes, the CheckedChanged handlers relay out the header
                // rows and raise ValueChanged.
                if (value == SeedTypes.Reserve)
                    _seedReserveTypeRadioButton.Checked = true;
                else
                    _seedCatchmentTypeRadioButton.Checked = true;
            }
        }

        /// <summary>
        /// Gets or sets seed catchnum header.
        /// </summary>
        public string SeedCatchnumHeader
        {
            get 
            {
                string headerName = "";
                // Same marshalled read as SeedTable. The combo is a DropDownList, so the text is a
                // header name or empty when nothing is selected.
                _seedCatchnumHeaderComboBox.Invoke(new MethodInvoker(delegate()
                {
                    headerName = _seedCatchnumHeaderComboBox.Text;
                }));
                return headerName;
            }
            set 
            {
                if (value != null)
                    SetComboboxValue(_seedCatchnumHeaderComboBox, value);
            }
        }
        /// <summary>
        /// Gets or sets seed area target header.
        /// </summary>
        public string SeedAreaTargetHeader
        {
            get 
            {
                 string headerName = "";
                // After InitSeedTableComboBoxes, this returns the header named "areatarget" (any
                // case) if the file has one. Otherwise it is empty until the user picks a column.
                _seedAreaTargetHeaderComboBox.Invoke(new MethodInvoker(delegate()
                {
                    headerName = _seedAreaTargetHeaderComboBox.Text;
                }));
                return headerName;
            }
            set
            {
                if (value != null)
                    SetComboboxValue(_seedAreaTargetHeaderComboBox, value);
            }
        }
        /// <summary>
        /// Gets or sets seed reserve name header.
        /// </summary>
        public string SeedReserveNameHeader
        {
            get 
            {
                 string headerName = "";
                // This is read whether or not the combo is visible. With the Catchment seed type
                // checked, the combo is hidden and has been assigned an empty text.
                _seedReserveNameHeaderComboBox.Invoke(new MethodInvoker(delegate()
                {
                    headerName = _seedReserveNameHeaderComboBox.Text;
                }));
                return headerName;
            }
            set
            {
                if (value != null)
                    SetComboboxValue(_seedReserveNameHeaderComboBox, value);
            }
        }
        /// <summary>
        /// Gets or sets if construct benchmarks is to be run.
        /// </summary>
        public bool RunConstructBenchmarks
        {
            get
            {
                // CheckBox.Checked is true for both the Checked and Indeterminate states. The
                // setter below only ever produces Checked or Unchecked.
                if (_runConstructBenchmarksCheckBox.Checked)
                    return true;
                else
                    return false;
            }
            set
            {
                // Assigning CheckState raises CheckStateChanged only when the state actually
                // changes, and that handler raises ValueChanged. The other checkbox properties
                // below follow the same pattern.
                if (value)
                    _runConstructBenchmarksCheckBox.CheckState = CheckState.Checked;
                else
                    _runConstructBenchmarksCheckBox.CheckState = CheckState.Unchecked;
            }
        }
        /// <summary>
        /// Gets or sets intactness threshold.
        /// </summary>
        public string RunIntactnessThreshold
        {
            // Returned as typed, so an empty or non-numeric value passes through unchanged.
            get { return _runIntactnessThresholdTextBox.Text; }
            set { _runIntactnessThresholdTextBox.Text  = value; }
        }
        /// <summary>
        /// Gets or sets the area target type (land or water or land+water).
        /// </summary>
        public AreaTargetType RunAreaTargetType
        {
            get 
            {
                AreaTargetType areaTargetType = AreaTargetType.Land;
                // Land is tested first, then Water, and anything else falls back to LandWater. So
                // if no button in the group were checked, the result would be LandWater;
                // InitializeSeedPanel checks Land by default.
                _landAreaTargetTypeRadioButton.Invoke(new MethodInvoker(delegate()
                {
                    if (_landAreaTargetTypeRadioButton.Checked)
                        areaTargetType = AreaTargetType.Land;
                    else if (_waterAreaTargetTypeRadioButton.Checked)
                        areaTargetType = AreaTargetType.Water;
                    else
                        areaTargetType = AreaTargetType.LandWater;
                }));
                return areaTargetType;
            }
            set 
            {
                // Any value other than Land or Water selects the Land+Water button.
                if (value == AreaTargetType.Land)
                    _landAreaTargetTypeRadioButton.Checked = true;
                else if (value == AreaTargetType.Water)
                    _waterAreaTargetTypeRadioButton.Checked = true;
                else
                    _landWaterAreaTargetTypeRadioButton.Checked = true;
            }
        }
        /// <summary>
        /// Gets or sets run area target multiplier.
        /// </summary>
        public string RunAreaTargetMultiplier
        {
            get { return _runAreaTargetMultiplierTextBox.Text; }
            set { _runAreaTargetMultiplierTextBox.Text = value; }
        }
        /// <summary>
        /// Gets or sets if handle isolated catchments is to run.
        /// </summary>
        public bool RunHandleIsolatedCatchments
        {
            get
            {
                if (_runHandleIsolatedCatchmentsCheckBox.Checked)
                    return true;
                else
                    return false;
            }
            set
            {
                if (value)
                    _runHandleIsolatedCatchmentsCheckBox.CheckState = CheckState.Checked;
                else
                    _runHandleIsolatedCatchmentsCheckBox.CheckState = CheckState.Unchecked;
            }
        }
        /// <summary>
        /// Gets or sets if output catchments upstream catchments is to run.
        /// </summary>
        public bool RunOutputUpstreamCatchments
        {
            get
            {
                if (_runOutputUpstreamCatchmentsCheckBox.Checked)
                    return true;
                else
                    return false;
            }
            set
            {
                if (value)
                    _runOutputUpstreamCatchmentsCheckBox.CheckState = CheckState.Checked;
                else
                    _runOutputUpstreamCatchmentsCheckBox.CheckState = CheckState.Unchecked;
            }
        }
        /// <summary>
        /// Gets or sets if output catchments downstream catchments is to run.
        /// </summary>
        public bool RunOutputDownstreamCatchments
        {
            get
            {
                if (_runOutputDownstreamCatchmentsCheckBox.Checked)
                    return true;
                else
                    return false;
            }
            set
            {
                if (value)
                    _runOutputDownstreamCatchmentsCheckBox.CheckState = CheckState.Checked;
                else
                    _runOutputDownstreamCatchmentsCheckBox.CheckState = CheckState.Unchecked;
            }
        }
        /// <summary>
        /// Gets or sets if output hydrology metrics is to run.
        /// </summary>
        public bool RunOutputHydrologyMetrics
        {
            get
            {
                if (_runOutputHydrologyMetricsCheckBox.Checked)
                    return true;
                else
                    return false;
            }
            set
            {
                if (value)
                    _runOutputHydrologyMetricsCheckBox.CheckState = CheckState.Checked;
                else
                    _runOutputHydrologyMetricsCheckBox.CheckState = CheckState.Unchecked;
            }
        }
        /// <summary>
        /// Gets or sets ouput directory path.
        /// </summary>
        public string OutputDirectory
        {
            // Read straight from the text box, like the other text box properties, without the
            // Invoke used by the combo and radio getters.
            get { return _outputDirectoryTextBox.Text; }
            set { _outputDirectoryTextBox.Text = value; }
        }
        #endregion

        #region Events
        /// <summary>
        /// Both events start with an empty delegate, so raising them needs no null check even when
        /// nothing has subscribed.
        /// </summary>
        public event EventHandler ValueChanged = delegate { };
        public event EventHandler RunButtonClick = delegate { };
        #endregion

        #region Constructor
        public RunPanel()
        {
            // Resize is hooked before anything else. Controls are parented before layout and event
            // wiring, and InitializeControls finishes by disabling all inputs.
            this.Resize += new EventHandler(RunPanel_Resize);
            AddControls();
            InitializeControls();
        }
        #endregion
        #region Form Control Methods
        #region Private Methods
        #region Form Create Control Methods        
        /// <summary>
        /// Add control to form.
        /// </summary>
        private void AddControls()
        {
            // The seed group box goes first, then the run parameter group box, then the loose
            // output directory and Run controls directly on this panel. Tooltip timing is
            // configured last.
            AddSeedControls();
            AddRunParameterControls();
            AddRunControls();
            SetToolTips();
        }
        /// <summary>
        /// Add seed controls.
        /// </summary>
        private void AddSeedControls()
        {
            this.Controls.Add(_seedPanel);
            _seedPanel.Controls.Add(_seedFilenameStatusPictBox);
            _seedPanel.Controls.Add(_seedFilenameLabel);
            _seedPanel.Controls.Add(_seedOpenFilenameButton);
            _seedPanel.Controls.Add(_seedFilenameTextBox);
            _seedPanel.Controls.Add(_seedTableStatusPictBox);
            _seedPanel.Controls.Add(_seedTableLabel);
            _seedPanel.Controls.Add(_seedTableComboBox);
            _seedPanel.Controls.Add(_seedCatchmentTypeRadioButton);
            _seedPanel.Controls.Add(_seedReserveTypeRadioButton);
            _seedPanel.Controls.Add(_seedCatchnumHeaderStatusPictBox);
            _seedPanel.Controls.Add(_seedCatchnumHeaderLabel);
            _seedPanel.Controls.Add(_seedCatchnumHeaderComboBox);
            _seedPanel.Controls.Add(_seedAreaTargetHeaderStatusPictBox);
            _seedPanel.Controls.Add(_seedAreaTargetHeaderLabel);
            _seedPanel.Controls.Add(_seedAreaTargetHeaderComboBox);
            _seedPanel.Controls.Add(_seedReserveNameHeaderStatusPictBox);
            _seedPanel.Controls.Add(_seedReserveNameHeaderLabel);
            _seedPanel.Controls.Add(_seedReserveNameHeaderComboBox);
            _seedPanel.Controls.Add(_areaTargetTypeLabel);
            // The three area target radios are added to the inner panel, and that panel is then
            // added to _seedPanel. This nesting is what gives them their own radio group.
            _areaTargetTypePanel.Controls.Add(_landAreaTargetTypeRadioButton);
            _areaTargetTypePanel.Controls.Add(_waterAreaTargetTypeRadioButton);
            _areaTargetTypePanel.Controls.Add(_landWaterAreaTargetTypeRadioButton);
            _seedPanel.Controls.Add(_areaTargetTypePanel);
        }
        /// <summary>
        /// Add run parameter controls.
        /// </summary>
        private void AddRunParameterControls()
        {
            this.Controls.Add(_runParameterPanel);
            _runParameterPanel.Controls.Add(_runConstructBenchmarksCheckBox);
            _runParameterPanel.Controls.Add(_runIntactnessThresholdLabel);
            _runParameterPanel.Controls.Add(_runIntactnessThresholdTextBox);
            _runParameterPanel.Controls.Add(_runAreaTargetMultiplierLabel);
            _runParameterPanel.Controls.Add(_runAreaTargetMultiplierTextBox);
            _runParameterPanel.Controls.Add(_runHandleIsolatedCatchmentsCheckBox);
            _runParameterPanel.Controls.Add(_runOutputUpstreamCatchmentsCheckBox);
            _runParameterPanel.Controls.Add(_runOutputDownstreamCatchmentsCheckBox);
            _runParameterPanel.Controls.Add(_runOutputHydrologyMetricsCheckBox);
        }
        /// <summary>
        /// Add general controls.
        /// </summary>
        private void AddRunControls()
        {
            this.Controls.Add(_outputDirectoryLabel);
            this.Controls.Add(_outputDirectoryButton);
            this.Controls.Add(_outputDirectoryTextBox);
            this.Controls.Add(_runButton);
        }
        /// <summary>
        /// Set tool tips.
        /// </summary>
        private void SetToolTips()
        {
            // Tooltips appear after 750 ms and stay up to 32 seconds. The filename and output
            // directory boxes get their tooltips later, reset to the full path each time their
            // text changes.
            _toolTip.InitialDelay = 750;
            _toolTip.AutoPopDelay = 32000;
            _toolTip.SetToolTip(_seedTableLabel,
                "Click to view table");
        }
        #endregion
        #region Initialize Method
        /// <summary>
        /// Initialize controls.
        /// </summary>
        private void InitializeControls()
        {
            // Images are loaded before the Initialize calls below because those assign them to
            // buttons and status boxes. Each resource is found by its embedded resource name.
            _openFileImage = new Bitmap(_assembly.GetManifestResourceStream("BenchmarkBuilder.Images.OpenFile.ico"));
            _outputDirectoryImage = new Bitmap(_assembly.GetManifestResourceStream("BenchmarkBuilder.Images.RunDirectory.ico"));
            _inputImage = new Bitmap(_assembly.GetManifestResourceStream("BenchmarkBuilder.Images.Input.bmp"));
            // MakeTransparent treats the colour of the top-left pixel as background, so this
            // depends on that corner holding the background colour.
            _inputImage.MakeTransparent(_inputImage.GetPixel(0, 0));
            _invalidImage = new Bitmap(_assembly.GetManifestResourceStream("BenchmarkBuilder.Images.Invalid.bmp"));
            _invalidImage.MakeTransparent(_invalidImage.GetPixel(0, 0));
            // Sections are laid out top to bottom, and each Top is computed from the bottom of the
            // section above. For example, the run parameter box starts at 10 + 180 + 10 = 200.
            InitializeSeedPanel();
            InitializeRunPanel();
            InitializeRunControls();
            // Every group starts disabled. A valid seed filename re-enables the seed groups, while
            // the run parameters and run controls stay disabled until the host calls their Enable
            // methods.
            EnableSeedFilenameControls(false);
            EnableSeedTypeRadioButtons(false);
            EnableSeedHeaderComboBoxes(false);
            EnableSeedTableControls(false);
            EnableSeedTargetAreaTypeRadioButtons(false);
            EnableRunParameterControls(false); 
            EnableRunControls(false);
        }
        /// <summary>
        /// Initialize seed panel
        /// </summary>
        private void InitializeSeedPanel()
        {
            _seedPanel.Left = 10;
            _seedPanel.Top = 10;
            // Width is taken from the panel's width at this moment. The left and right anchors
            // then keep the 10 px margins as the panel resizes.
            _seedPanel.Width = this.Width - 20;
            _seedPanel.Height = 180;
            _seedPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _seedPanel.BorderStyle = ButtonBorderStyle.Inset;
            _seedPanel.Text = "Seed List";
            int left = 20;

            _seedFilenameLabel.Text = "Data source";
            _seedFilenameLabel.Left = left;
            _seedFilenameLabel.Top = 20;
            _seedFilenameLabel.AutoSize = true;

            _seedFilenameStatusPictBox.Width = 10;
            _seedFilenameStatusPictBox.Height = 10;
            // Each status box is 10 by 10, sits 12 px left of its label and aligns with the
            // label's top; a label at Left 20 gives the box Left 8.
            _seedFilenameStatusPictBox.Left = _seedFilenameLabel.Left - 12;
            _seedFilenameStatusPictBox.Image = _inputImage;
            _seedFilenameStatusPictBox.Top = _seedFilenameLabel.Top;
            _seedFilenameStatusPictBox.Visible = false;

            _seedOpenFilenameButton.Left = left;
            _seedOpenFilenameButton.Top = _seedFilenameLabel.Top + _seedFilenameLabel.Height + 8;
            _seedOpenFilenameButton.Width = 25;
            _seedOpenFilenameButton.Height = 25;
            _seedOpenFilenameButton.Image = _openFileImage;

            _seedFilenameTextBox.Left = _seedOpenFilenameButton.Left + _seedOpenFilenameButton.Width + 5;
            _seedFilenameTextBox.Top = _seedFilenameLabel.Top + _seedFilenameLabel.Height + 10;
            _seedFilenameTextBox.Height = 20;

            _seedTableLabel.Text = "Table";
            // The table label, its status box and the table combo are anchored to the right, so
            // they stay at the group box's right edge when it widens.
            _seedTableLabel.Left = _seedPanel.Width - 45;
            _seedTableLabel.Top = _seedFilenameLabel.Top;
            _seedTableLabel.AutoSize = true;
            _seedTableLabel.Anchor = AnchorStyles.Right;

            _seedTableStatusPictBox.Width = 10;
            _seedTableStatusPictBox.Height = 10;
            _seedTableStatusPictBox.Left = _seedTableLabel.Left - 12;
            _seedTableStatusPictBox.Image = _inputImage;
            _seedTableStatusPictBox.Top = _seedTableLabel.Top;
            _seedTableStatusPictBox.Anchor = AnchorStyles.Right;
            _seedTableStatusPictBox.Visible = false;

            _seedTableComboBox.Left = _seedPanel.Width - _seedTableComboBox.Width - 10 ;
            _seedTableComboBox.Top = _seedFilenameTextBox.Top;
            _seedTableComboBox.Size = new Size(125, 21);
            _seedTableComboBox.Anchor = AnchorStyles.Right;
            // DropDownList makes the combo select-only, so its text is either one of its items or
            // empty. All the header combos use the same style.
            _seedTableComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _seedTableComboBox.Visible = false;

            _seedCatchmentTypeRadioButton.Text = "Catchment Type";
            _seedCatchmentTypeRadioButton.Top = _seedFilenameLabel.Top - 5;
            _seedCatchmentTypeRadioButton.Left = _seedFilenameLabel.Left + _seedFilenameLabel.Width + 20;
            // Checked is set here, before the CheckedChanged handlers are attached further down,
            // so these defaults raise no ValueChanged.
            _seedCatchmentTypeRadioButton.Checked = true;

            _seedReserveTypeRadioButton.Text = "Reserve Type";
            _seedReserveTypeRadioButton.Top = _seedFilenameLabel.Top - 5 ;
            _seedReserveTypeRadioButton.Left = _seedCatchmentTypeRadioButton.Left + _seedCatchmentTypeRadioButton.Width + 10;
            
            _seedCatchnumHeaderLabel.Text = "Catchnum";
            _seedCatchnumHeaderLabel.Left = left;
            _seedCatchnumHeaderLabel.Top = _seedFilenameTextBox.Top + _seedFilenameTextBox.Height + 15;
            _seedCatchnumHeaderLabel.AutoSize = true;

            // In the catchment layout, header combos start at x = 100. The reserve layout moves
            // the catchnum combo to 320 and puts the reserve name combo at 100.
            _seedCatchnumHeaderComboBox.Left = 100;
            _seedCatchnumHeaderComboBox.Top = _seedCatchnumHeaderLabel.Top ;
            _seedCatchnumHeaderComboBox.Size = new Size(125, 21);
            _seedCatchnumHeaderComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

            _seedCatchnumHeaderStatusPictBox.Width = 10;
            _seedCatchnumHeaderStatusPictBox.Height = 10;
            _seedCatchnumHeaderStatusPictBox.Left = _seedCatchnumHeaderLabel.Left - 12;
            _seedCatchnumHeaderStatusPictBox.Image = _inputImage;
            _seedCatchnumHeaderStatusPictBox.Top = _seedCatchnumHeaderLabel.Top;
            _seedCatchnumHeaderStatusPictBox.Visible = false;

            // The second column of the header row starts at x = 250. The reserve name row is
            // placed here at first, but CheckSeedReserveTypeRadioButtonClicked moves it into the
            // first column.
            left = 250;
            _seedReserveNameHeaderLabel.Text = "Reserve Name";
            _seedReserveNameHeaderLabel.Left = left;
            _seedReserveNameHeaderLabel.Top = _seedCatchnumHeaderLabel.Top;
            _seedReserveNameHeaderLabel.AutoSize = true;

            _seedReserveNameHeaderComboBox.Left = _seedReserveNameHeaderLabel.Left + 90;
            _seedReserveNameHeaderComboBox.Top = _seedReserveNameHeaderLabel.Top;
            _seedReserveNameHeaderComboBox.Size = new Size(125, 21);
            _seedReserveNameHeaderComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

            _seedReserveNameHeaderStatusPictBox.Width = 10;
            _seedReserveNameHeaderStatusPictBox.Height = 10;
            _seedReserveNameHeaderStatusPictBox.Left = _seedReserveNameHeaderLabel.Left - 12 ;
            _seedReserveNameHeaderStatusPictBox.Image = _inputImage;
            _seedReserveNameHeaderStatusPictBox.Top = _seedReserveNameHeaderLabel.Top;
            _seedReserveNameHeaderStatusPictBox.Visible = false;

            _seedAreaTargetHeaderStatusPictBox.Width = 10;
            _seedAreaTargetHeaderStatusPictBox.Height = 10;
            _seedAreaTargetHeaderStatusPictBox.Left = _seedAreaTargetHeaderLabel.Left - 12 ;
            _seedAreaTargetHeaderStatusPictBox.Image = _inputImage;
            _seedAreaTargetHeaderStatusPictBox.Top = _seedAreaTargetHeaderLabel.Top;
            _seedAreaTargetHeaderStatusPictBox.Visible = false;

            left = 20;
            _seedAreaTargetHeaderLabel.Text = "Area Target";
            _seedAreaTargetHeaderLabel.Left = left;
            _seedAreaTargetHeaderLabel.Top = _seedCatchnumHeaderLabel.Top + _seedCatchnumHeaderLabel.Height + 15;
            _seedAreaTargetHeaderLabel.AutoSize = true;

            _seedAreaTargetHeaderComboBox.Left = 100;
            _seedAreaTargetHeaderComboBox.Top = _seedAreaTargetHeaderLabel.Top ;
            _seedAreaTargetHeaderComboBox.Size = new Size(125, 21);
            _seedAreaTargetHeaderComboBox.DropDownStyle = ComboBoxStyle.DropDownList;

            _areaTargetTypeLabel.Text = "Area Target Type";
            _areaTargetTypeLabel.Left = left;
            _areaTargetTypeLabel.Top = _seedAreaTargetHeaderComboBox.Top + _seedAreaTargetHeaderComboBox.Height + 15;
            _areaTargetTypeLabel.AutoSize = true;


            // The inner panel is sized from its radios: its height is the Land button's height
            // plus 5. Its width is set further down, after the buttons are laid out, as their
            // three widths plus 20.
            _areaTargetTypePanel.Height = _landAreaTargetTypeRadioButton.Height + 5;
            _areaTargetTypePanel.Left = _areaTargetTypeLabel.Left + _areaTargetTypeLabel.Width;
            _areaTargetTypePanel.Top = _areaTargetTypeLabel.Top - 5;

            _landAreaTargetTypeRadioButton.Text = "Land";
            _landAreaTargetTypeRadioButton.Left = 5;
            _landAreaTargetTypeRadioButton.Top = 5;
            _landAreaTargetTypeRadioButton.AutoSize = true;
            _landAreaTargetTypeRadioButton.Checked = true;

            _waterAreaTargetTypeRadioButton.Text = "Water";
            // The buttons are chained left to right with 5 px gaps, each starting where the
            // previous one's auto-sized width ends.
            _waterAreaTargetTypeRadioButton.Left = _landAreaTargetTypeRadioButton.Left + 5 + _landAreaTargetTypeRadioButton.Width;
            _waterAreaTargetTypeRadioButton.Top = _landAreaTargetTypeRadioButton.Top;
            _waterAreaTargetTypeRadioButton.AutoSize = true;

            _landWaterAreaTargetTypeRadioButton.Text = "Land+Water";
            _landWaterAreaTargetTypeRadioButton.Left = _waterAreaTargetTypeRadioButton.Left + 5 + _waterAreaTargetTypeRadioButton.Width;
            _landWaterAreaTargetTypeRadioButton.Top = _landAreaTargetTypeRadioButton.Top;
            _landWaterAreaTargetTypeRadioButton.AutoSize = true;

            _areaTargetTypePanel.Width = _landAreaTargetTypeRadioButton.Width + _waterAreaTargetTypeRadioButton.Width + _landWaterAreaTargetTypeRadioButton.Width + 20;


            // Applies the catchment layout for the default seed type before any handler is
            // attached, so the reserve name row starts hidden.
            CheckSeedCatchmentTypeRadioButtonClicked();

            // Handlers are attached only after all defaults are set. Every input ends up in
            // OnValueChanged, either directly or through the filename validation.
            _seedOpenFilenameButton.Click += new EventHandler(SeedOpenFilenameButton_Click);
            _seedFilenameTextBox.TextChanged += new EventHandler(SeedFilenameTextBox_TextChanged);
            _seedTableLabel.Click += new EventHandler(SeedTableLabel_Click);
            _seedTableComboBox.SelectionChangeCommitted += new EventHandler(SeedTableComboBox_SelectionChangeCommitted);
            // The three header combos share one handler. SelectionChangeCommitted fires only for
            // user picks, so the defaults chosen in code by SetComboBoxDefault raise nothing.
            _seedCatchnumHeaderComboBox.SelectionChangeCommitted += new EventHandler(SeedHeaderComboBox_SelectionChangeCommitted);
            _seedAreaTargetHeaderComboBox.SelectionChangeCommitted += new EventHandler(SeedHeaderComboBox_SelectionChangeCommitted);
            _seedReserveNameHeaderComboBox.SelectionChangeCommitted += new EventHandler(SeedHeaderComboBox_SelectionChangeCommitted);
            _seedCatchmentTypeRadioButton.CheckedChanged += new EventHandler(SeedCatchmentTypeRadioButton_CheckedChanged);
            _seedReserveTypeRadioButton.CheckedChanged += new EventHandler(SeedReserveTypeRadioButton_CheckedChanged);

            _runConstructBenchmarksCheckBox.CheckStateChanged += new EventHandler(RunConstructBenchmarksCheckBox_CheckStateChanged);
            _runIntactnessThresholdTextBox.TextChanged += new EventHandler(RunIntactnessThresholdTextBox_TextChanged);
            _runAreaTargetMultiplierTextBox.TextChanged += new EventHandler(RunAreaTargetMultiplierTextBox_TextChanged);
            _landAreaTargetTypeRadioButton.CheckedChanged += new EventHandler(LandAreaTargetTypeRadioButton_CheckedChanged);
            _waterAreaTargetTypeRadioButton.CheckedChanged += new EventHandler(WaterAreaTargetTypeRadioButton_CheckedChanged);
            _landWaterAreaTargetTypeRadioButton.CheckedChanged += new EventHandler(LandWaterAreaTargetTypeRadioButton_CheckedChanged);
            _runHandleIsolatedCatchmentsCheckBox.CheckStateChanged += new EventHandler(RunHandleIsolatedCatchmentsCheckBox_CheckStateChanged);
            _runOutputUpstreamCatchmentsCheckBox.CheckStateChanged += new EventHandler(RunOutputUpstreamCatchmentsCheckBox_CheckStateChanged);
            _runOutputDownstreamCatchmentsCheckBox.CheckStateChanged += new EventHandler(RunOutputDownstreamCatchmentsCheckBox_CheckStateChanged);
            _runOutputHydrologyMetricsCheckBox.CheckStateChanged += new EventHandler(RunOutputHydrologyMetricsCheckBox_CheckStateChanged);
            
            _outputDirectoryTextBox.TextChanged += new EventHandler(OutputDirectoryTextBox_TextChanged);

            // Dropping files onto the filename box writes the first file's path into it. That path
            // then goes through the same TextChanged validation as a typed one.
            _seedFilenameTextBox.AllowDrop = true;
            _seedFilenameTextBox.DragEnter += new DragEventHandler(SeedFilenameTextBox_DragEnter);
            _seedFilenameTextBox.DragDrop += new DragEventHandler(SeedFilenameTextBox_DragDrop);
        }
        /// <summary>
        /// Initialize run panel
        /// </summary>
        private void InitializeRunPanel()
        {
            _runParameterPanel.Left = 10;
            // Stacked under the seed group box at 10 + 180 + 10 = 200 from the top, and 215 px
            // tall.
            _runParameterPanel.Top = _seedPanel.Top + _seedPanel.Height + 10;
            _runParameterPanel.Width = this.Width - 20;
            _runParameterPanel.Height = 215;
            _runParameterPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _runParameterPanel.BorderStyle = ButtonBorderStyle.Inset;
            _runParameterPanel.Text = "Run Parameters";

            int left = 20;
            _runConstructBenchmarksCheckBox.Text = "Construct Benchmarks";
            _runConstructBenchmarksCheckBox.Left = left;
            _runConstructBenchmarksCheckBox.Top = 25;
            _runConstructBenchmarksCheckBox.AutoSize = true;


            _runIntactnessThresholdLabel.Text = "Catchment-Level Intactness (0 to 1)";
            _runIntactnessThresholdLabel.Left = left;
            _runIntactnessThresholdLabel.Top = _runConstructBenchmarksCheckBox.Top + _runConstructBenchmarksCheckBox.Height + 15;
            _runIntactnessThresholdLabel.AutoSize = true;


            // Each text box starts 10 px right of its auto-sized label, so the two boxes need not
            // line up with each other.
            _runIntactnessThresholdTextBox.Left = _runIntactnessThresholdLabel.Left + _runIntactnessThresholdLabel.Width + 10;
            _runIntactnessThresholdTextBox.Top = _runIntactnessThresholdLabel.Top;
            _runIntactnessThresholdTextBox.Size = new Size(100, 20);

            _runAreaTargetMultiplierLabel.Text = "Area Target Multiplier (> 0)";
            _runAreaTargetMultiplierLabel.Left = left;
            _runAreaTargetMultiplierLabel.Top = _runIntactnessThresholdTextBox.Top + _runIntactnessThresholdTextBox.Height + 10;
            _runAreaTargetMultiplierLabel.AutoSize = true;

            _runAreaTargetMultiplierTextBox.Left = _runAreaTargetMultiplierLabel.Left + _runAreaTargetMultiplierLabel.Width + 10;
            _runAreaTargetMultiplierTextBox.Top = _runAreaTargetMultiplierLabel.Top;
            _runAreaTargetMultiplierTextBox.Size = new Size(100, 20);

            _runHandleIsolatedCatchmentsCheckBox.Text = "Handle isolated catchments";
            // The checkboxes align with the intactness label's left edge. The first sits 15 px
            // below the multiplier box and the rest follow 5 px apart.
            _runHandleIsolatedCatchmentsCheckBox.Left = _runIntactnessThresholdLabel.Left;
            _runHandleIsolatedCatchmentsCheckBox.Top = _runAreaTargetMultiplierTextBox.Top + _runAreaTargetMultiplierTextBox.Height + 15;
            _runHandleIsolatedCatchmentsCheckBox.AutoSize = true;


            _runOutputUpstreamCatchmentsCheckBox.Text = "Output catchments upstream";
            _runOutputUpstreamCatchmentsCheckBox.Left = _runIntactnessThresholdLabel.Left;
            _runOutputUpstreamCatchmentsCheckBox.Top = _runHandleIsolatedCatchmentsCheckBox.Top + _runHandleIsolatedCatchmentsCheckBox.Height + 5;
            _runOutputUpstreamCatchmentsCheckBox.AutoSize = true;

            _runOutputDownstreamCatchmentsCheckBox.Text = "Output catchments downstream";
            _runOutputDownstreamCatchmentsCheckBox.Left = _runIntactnessThresholdLabel.Left;
            _runOutputDownstreamCatchmentsCheckBox.Top = _runOutputUpstreamCatchmentsCheckBox.Top + _runOutputUpstreamCatchmentsCheckBox.Height + 5;
            _runOutputDownstreamCatchmentsCheckBox.AutoSize = true;

            _runOutputHydrologyMetricsCheckBox.Text = "Output hydrology metrics";
            _runOutputHydrologyMetricsCheckBox.Left = _runIntactnessThresholdLabel.Left;
            _runOutputHydrologyMetricsCheckBox.Top = _runOutputDownstreamCatchmentsCheckBox.Top + _runOutputDownstreamCatchmentsCheckBox.Height + 5;
            _runOutputHydrologyMetricsCheckBox.AutoSize = true;
        }      
        /// <summary>
        /// Initialize run controls
        /// </summary>
        private void InitializeRunControls()
        {
            int left = 20;

            _outputDirectoryLabel.Left = left;
            _outputDirectoryLabel.Text = "Output directory";
            _outputDirectoryLabel.Left = left;
            // Starts 20 px under the run parameter group box: 200 + 215 + 20 = 435.
            _outputDirectoryLabel.Top = _runParameterPanel.Top + _runParameterPanel.Height + 20;
            _outputDirectoryLabel.AutoSize = true;

            _outputDirectoryButton.Image = _outputDirectoryImage;
            _outputDirectoryButton.Width = 25;
            _outputDirectoryButton.Height = 25;
            _outputDirectoryButton.Left = left;
            _outputDirectoryButton.Top = _outputDirectoryLabel.Top + _outputDirectoryLabel.Height + 10;

            _outputDirectoryTextBox.Left = _outputDirectoryButton.Left + _outputDirectoryButton.Width + 5;
            _outputDirectoryTextBox.Top = _outputDirectoryButton.Top + 2;
            _outputDirectoryTextBox.Height = 20;

            _runButton.Text = "Run";
            _runButton.Width = 80;
            _runButton.Height = 35;
            // Only the Run button's vertical position is set here. Its Left is computed in the
            // Resize handler, which centres it.
            _runButton.Top = _outputDirectoryTextBox.Top + _outputDirectoryTextBox.Height + 15;
         

            _outputDirectoryButton.Click += new EventHandler(OutputDirectoryButton_Click);
            _runButton.Click += new EventHandler(RunButton_Click);
        }
        #endregion
        #endregion
        #region Public Methods
        /// <summary>
        /// Enable/disable seed filename panel controls
        /// </summary>
        /// <param name="enable">True is controls are to be enabled.</param>
        public void EnableSeedFilenameControls(bool enable)
        {
            // The open button and text box are toggled together. The validation keeps them enabled
            // even for an invalid path, so the user can correct it.
            _seedOpenFilenameButton.Enabled = enable;
            _seedFilenameTextBox.Enabled = enable;
        }
        /// <summary>
        /// Enable/disable seed types panel controls
        /// </summary>
        /// <param name="enable">True is controls are to be enabled.</param>
        public void EnableSeedTypeRadioButtons(bool enable)
        {
            _seedCatchmentTypeRadioButton.Enabled = enable;
            _seedReserveTypeRadioButton.Enabled = enable;
        }
        /// <summary>
        /// Enable/disable seed type headers comboboxes.
        /// </summary>
        /// <param name="enable">True is controls are to be enabled.</param>
        public void EnableSeedHeaderComboBoxes(bool enable)
        {
            _seedCatchnumHeaderComboBox.Enabled = enable;
            _seedAreaTargetHeaderComboBox.Enabled = enable;
            // The reserve name combo is enabled only when enable is true and the Catchment type is
            // not checked. For example, enable true with Catchment checked leaves it disabled, and
            // enable false disables all three combos.
            if (_seedCatchmentTypeRadioButton.Checked && enable)
            {
                _seedReserveNameHeaderComboBox.Enabled = false;
            }
            else
            {
                _seedReserveNameHeaderComboBox.Enabled = enable;
            }
        }
        /// <summary>
        /// Enable/disable seed table panel controls
        /// </summary>
        /// <param name="enable">True is controls are to be enabled.</param>
        public void EnableSeedTableControls(bool enable)
        {
            _seedTableLabel.Enabled = enable;
            _seedTableComboBox.Enabled = enable;
        }
        /// <summary>
        /// Enable/disable seed target area type radio buttons.
        /// </summary>
        /// <param name="enable">True is controls are to be enabled.</param>
        public void EnableSeedTargetAreaTypeRadioButtons(bool enable)
        {
            // Disabling the container disables all three area target radios at once.
            // EnableRunParameterControls also toggles the same radios one by one, so a radio is
            // usable only while both it and this panel are enabled.
            _areaTargetTypePanel.Enabled = enable;
        }
        /// <summary>
        /// Enable/disable run panel controls
        /// </summary>
        /// <param name="enable">True is controls are to be enabled.</param>
        public void EnableRunParameterControls(bool enable)
        {
            _runConstructBenchmarksCheckBox.Enabled = enable;
            _runIntactnessThresholdTextBox.Enabled = enable;
            _runAreaTargetMultiplierTextBox.Enabled = enable;
            _landAreaTargetTypeRadioButton.Enabled = enable;
            _waterAreaTargetTypeRadioButton.Enabled = enable;
            _landWaterAreaTargetTypeRadioButton.Enabled = enable;
            _runHandleIsolatedCatchmentsCheckBox.Enabled = enable;
            _runOutputUpstreamCatchmentsCheckBox.Enabled = enable;
            _runOutputDownstreamCatchmentsCheckBox.Enabled = enable;
            _runOutputHydrologyMetricsCheckBox.Enabled = enable;
        }
        /// <summary>
        /// Enable/disable run panel controls
        /// </summary>
        /// <param name="enable">True is controls are to be enabled.</param>
        public void EnableRunControls(bool enable)
        {
            // EnableCancel below toggles only the Run/Cancel button and leaves the output
            // directory controls as they are.
            _outputDirectoryButton.Enabled = enable;
            _outputDirectoryTextBox.Enabled = enable;
            _runButton.Enabled = enable;
        }       
        /// <summary>
        /// Enable/disable cancel
        /// </summary>
        /// <param name="enable">True is controls are to be enabled.</param>
        public void EnableCancel(bool enable)
        {
            _runButton.Enabled = enable;
        }
        /// <summary>
        /// Change between run and cancel type
        /// </summary>
        /// <param name="enable">True is controls are to be enabled.</param>
        public void ShowCancel(bool enable)
        {
            // The button is re-enabled in both cases. Switching to Cancel sets the text on the
            // calling thread. Switching back tests InvokeRequired; from another thread it
            // re-enters ShowCancel(false) on the button's thread, which then takes the direct
            // branch.
            _runButton.Enabled = true;
            if (enable)
            {
                _runButton.Text = "Cancel";
            }
            else
            {
                if (_runButton.InvokeRequired)
                {
                    _runButton.Invoke(new MethodInvoker(delegate()
                    {
                        ShowCancel(enable);
                    }));
                }
                else
                {
                    _runButton.Text = "Run";
                }
            }
        }
        /// <summary>
        /// Clear seed panel text boxes
        /// </summary>
        public void ClearSeedTableTextBoxes()
        {
            // Clearing the text raises TextChanged when the box held a path. Validation then runs
            // on an empty path: the status icon is hidden and every seed group except the filename
            // controls is disabled.
            _seedFilenameTextBox.Text = "";           
        }
        /// <summary>
        /// Clear seed panel comboboxes
        /// </summary>
        public void ClearSeedTableComboBox()
        {
            // Items are cleared before ResetText, so the select-only combo ends with no selection
            // and empty text.
            _seedTableComboBox.Items.Clear();
            _seedTableComboBox.ResetText();
        }
        /// <summary>
        /// Clear seed panel header comboboxes
        /// </summary>
        public void ClearSeedHeaderComboBoxes()
        {
             // Leaves all three header combos empty with no selection. No event follows, because
             // SelectionChangeCommitted only reports user picks.
             _seedCatchnumHeaderComboBox.Items.Clear();
              _seedAreaTargetHeaderComboBox.Items.Clear();
               _seedReserveNameHeaderComboBox.Items.Clear();
              _seedCatchnumHeaderComboBox.ResetText();
             _seedAreaTargetHeaderComboBox.ResetText();
            _seedReserveNameHeaderComboBox.ResetText();
        }
        /// <summary>
        /// Clear run control's text boxes
        /// </summary>
        public void ClearRunParametersTextBoxes()
        {
            // Each checkbox that is unchecked and each text box that is cleared raises its own
            // change event. ValueChanged may therefore fire once per control that actually
            // changes.
            _runConstructBenchmarksCheckBox.CheckState = CheckState.Unchecked;
            _runIntactnessThresholdTextBox.Text = "";
            _runAreaTargetMultiplierTextBox.Text = "";
            _runHandleIsolatedCatchmentsCheckBox.CheckState = CheckState.Unchecked;
            _runOutputUpstreamCatchmentsCheckBox.CheckState = CheckState.Unchecked;
            _runOutputDownstreamCatchmentsCheckBox.CheckState = CheckState.Unchecked;
            _runOutputHydrologyMetricsCheckBox.CheckState = CheckState.Unchecked;
        }
        /// <summary>
        /// Clear output directory's text box
        /// </summary>
        public void ClearOutputDirectoryTextBoxes()
        {
             // Raises TextChanged when the box held a path, which resets the tooltip to the empty
             // text and fires ValueChanged.
             _outputDirectoryTextBox.Text = "";
        }
        #endregion
        #endregion

        #region Events
        #region Seed
        /// <summary>
        /// Event which deals with opening seed file name dialog.
        /// </summary>
        private void SeedOpenFilenameButton_Click(object sender, EventArgs e)
        {
            // GetFilename returns null when the dialog is cancelled. The text, and so the
            // validation state, is then left untouched.
            string filename = GetFilename(_seedFilenameTextBox.Text);
            if(filename != null)
                _seedFilenameTextBox.Text = filename;
        }
        /// <summary>
        /// Initializes seed table comboboxes.
        /// </summary>
        /// <param name="filename">The filename to use.</param>
        public void InitSeedTableComboBoxes(string filename)
        {
            //Check whether the file exists.
            if (File.Exists(filename))
            {
                // Tables and headers are read separately from the file. A null from TableInfo
                // leaves that set of combos as it was.
                List<string> tables = TableInfo.GetTables(filename);
                if (tables != null)
                {
                    //Clear combobox
                    ClearSeedTableComboBox();
                    _seedTableComboBox.Items.Clear();
                    //Update table comboxes and set default to first one.
                    foreach (string table in tables)
                        _seedTableComboBox.Items.Add(table);
                    // The first table becomes the selection. This is set in code, so it raises no
                    // SelectionChangeCommitted.
                    _seedTableComboBox.SelectedIndex = 0;
                }

                List<TableHeaderInfo> headers = TableInfo.GetHeaders(filename);
                if (headers != null)
                {
                    //Clear combobox
                    ClearSeedHeaderComboBoxes();
                    //Update header comboxes and set default to first one.
                    foreach (TableHeaderInfo header in headers)
                    {
                        // Every header name goes into all three combos, so any column can be
                        // chosen for any role.
                        _seedCatchnumHeaderComboBox.Items.Add(header.Name);
                        _seedAreaTargetHeaderComboBox.Items.Add(header.Name);
                        _seedReserveNameHeaderComboBox.Items.Add(header.Name);
                    }
                    //Reserves do not have a catchnum, rather a list or ranges.
                    if (_seedReserveTypeRadioButton.Checked)
                        SetComboBoxDefault(_seedCatchnumHeaderComboBox, "catchnums");
                    else
                        SetComboBoxDefault(_seedCatchnumHeaderComboBox, "catchnum");

                    // Defaults are matched ignoring case. A file without an "areatarget" or
                    // "reservename" column leaves that combo with no selection. The catchnum
                    // default above depends on the seed type radio, which
                    // CheckSeedFilenameTextBoxTextChanged sets just before calling here.
                    SetComboBoxDefault(_seedAreaTargetHeaderComboBox, "areatarget");
                    SetComboBoxDefault(_seedReserveNameHeaderComboBox, "reservename");
                }
            }
            else
            {
                // A missing file only re-enables the filename controls. The table and header
                // combos keep whatever they held.
                EnableSeedFilenameControls(true);
            }          
        }
        /// <summary>
        /// Event handles change in seed filename textbox text.
        /// </summary>
        private void SeedFilenameTextBox_TextChanged(object sender, EventArgs e)
        {
            // The tooltip shows the full path, which helps when it is wider than the box.
            // Validation runs before ValueChanged, so listeners see the controls already updated.
            _toolTip.SetToolTip(_seedFilenameTextBox, _seedFilenameTextBox.Text);
            CheckSeedFilenameTextBoxTextChanged();
            OnValueChanged();
        }
        /// <summary>
        /// Handles click on seed panel table label.
        /// </summary>
        private void SeedTableLabel_Click(object sender, EventArgs e)
        {
            //Create table viewer form, then show it as a dialog
            using (TableViewerForm tableViewerForm = new TableViewerForm())
            {
                // Shown modally and centred on the parent, with this panel, the seed path and the
                // selected table name. The using block disposes the form once the dialog closes.
                tableViewerForm.StartPosition = FormStartPosition.CenterParent;
                tableViewerForm.Initialize(this, _seedFilenameTextBox.Text, _seedTableComboBox.Text);
                tableViewerForm.ShowDialog();
            }
        }
        /// <summary>
        /// Event handles change in seed types catchment checked.
        /// </summary>
        private void SeedCatchmentTypeRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Switching seed type raises CheckedChanged on both the button being checked and the
            // one being cleared. Both handlers run and ValueChanged fires twice; each layout
            // helper acts only when its own button is checked.
            CheckSeedCatchmentTypeRadioButtonClicked();
            OnValueChanged();
        }
        /// <summary>
        /// Event handles change in seed types reserve checked.
        /// </summary>
        private void SeedReserveTypeRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            CheckSeedReserveTypeRadioButtonClicked();
            OnValueChanged();
        }
        /// <summary>
        /// Event handles change in seed table combobox slection.
        /// </summary>
        private void SeedTableComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            OnValueChanged();
        }
        /// <summary>
        /// Event handles change in seed header combobox's selections.
        /// </summary>
        private void SeedHeaderComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            OnValueChanged();
        }
        /// <summary>
        /// Check if a seed type of catchment has been selected and update controls.
        /// </summary>
        private void CheckSeedCatchmentTypeRadioButtonClicked()
        {
            if (_seedCatchmentTypeRadioButton.Checked)
            {
                // Catchment layout: the reserve name row is hidden, disabled and blanked. The
                // catchnum label and combo go back to the first column at x = 20 and 100, the same
                // spots InitializeSeedPanel gives them.
                _seedReserveNameHeaderLabel.Visible = false;
                _seedReserveNameHeaderComboBox.Visible = false;
                _seedReserveNameHeaderComboBox.Enabled = false;
                _seedReserveNameHeaderComboBox.Text = "";

                _seedCatchnumHeaderLabel.Left = 20;
                _seedCatchnumHeaderLabel.Top = _seedFilenameTextBox.Top + _seedFilenameTextBox.Height + 15;
                _seedCatchnumHeaderComboBox.Left = 100;
                _seedCatchnumHeaderComboBox.Top = _seedCatchnumHeaderLabel.Top ;
            }          
        }
        /// <summary>
        /// Check if a seed type of reserve has been selected and update controls.
        /// </summary>
        private void CheckSeedReserveTypeRadioButtonClicked()
        {
            if (_seedReserveTypeRadioButton.Checked)
            {
                // Reserve layout: the reserve name row takes the first column (20 and 100) under
                // the filename box. The catchnum row moves to the second column, with its label at
                // 250 and its combo at 250 + 70 = 320, keeping its current Top.
                _seedReserveNameHeaderLabel.Visible = true;
                _seedReserveNameHeaderComboBox.Visible = true;
                _seedReserveNameHeaderComboBox.Enabled = true;

                _seedReserveNameHeaderLabel.Left = 20;
                _seedReserveNameHeaderLabel.Top = _seedFilenameTextBox.Top + _seedFilenameTextBox.Height + 15;
                _seedReserveNameHeaderComboBox.Left = 100;
                _seedReserveNameHeaderComboBox.Top = _seedReserveNameHeaderLabel.Top;

                _seedCatchnumHeaderLabel.Left = 250;
                _seedCatchnumHeaderLabel.Top = _seedCatchnumHeaderLabel.Top;
                _seedCatchnumHeaderComboBox.Left = _seedCatchnumHeaderLabel.Left + 70;
                _seedCatchnumHeaderComboBox.Top  = _seedCatchnumHeaderLabel.Top;
            }
        }
        /// <summary>
        /// Check if seed name is valid and update controls.
        /// </summary>
        private void CheckSeedFilenameTextBoxTextChanged()
        {
            //Check whether the file exists.
            if (System.IO.File.Exists(_seedFilenameTextBox.Text))
            {
                // The radio is set before the combos are refilled, so InitSeedTableComboBoxes
                // picks the catchnum default for the checked seed type. Changing it also fires the
                // radio handlers.
                if (GetSeedFileType(_seedFilenameTextBox.Text) == SeedTypes.Catchment)
                    _seedCatchmentTypeRadioButton.Checked = true;
                else
                    _seedReserveTypeRadioButton.Checked = true;

                // For an existing file: the status icon is hidden, the combos are refilled from
                // the file, every seed group is enabled, and the table combo is shown or hidden
                // according to the file type.
                _seedFilenameStatusPictBox.Visible = false;
                ClearSeedHeaderComboBoxes();
                InitSeedTableComboBoxes(_seedFilenameTextBox.Text);
                EnableSeedFilenameControls(true);
                EnableSeedTypeRadioButtons(true);
                EnableSeedHeaderComboBoxes(true);
                EnableSeedTableControls(true);
                EnableSeedTargetAreaTypeRadioButtons(true);
                ShowSeedTableCombobox();
            }
            else
            {
                // For a missing file: a non-empty path shows the invalid icon and an empty one
                // hides it. In both cases only the filename controls stay enabled.
                if (_seedFilenameTextBox.Text != "")
                {
                    _seedFilenameStatusPictBox.Image = _invalidImage;
                    _seedFilenameStatusPictBox.Visible = true;
                }
                else
                {
                    _seedFilenameStatusPictBox.Image = null;
                    _seedFilenameStatusPictBox.Visible = false;
                }

                EnableSeedFilenameControls(true);
                EnableSeedTypeRadioButtons(false);
                EnableSeedHeaderComboBoxes(false);
                EnableSeedTableControls(false);
                EnableSeedTargetAreaTypeRadioButtons(false);
                ShowSeedTableCombobox();
            }
        }
        /// <summary>
        /// Checks if a file is being dragged and sets the drop effect.
        /// </summary>
        private void SeedFilenameTextBox_DragEnter(object sender, DragEventArgs e)
        {
            // The drag is accepted only when the data carries a file list. Anything else gets no
            // drop effect.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.All;
            else
                e.Effect = DragDropEffects.None;
        }
        /// <summary>
        /// Sets seed file to the first dropped file.
        /// </summary>
        private void SeedFilenameTextBox_DragDrop(object sender, DragEventArgs e)
        {
            string[] filenames = (System.String[])e.Data.GetData(DataFormats.FileDrop, false);
            _seedFilenameTextBox.Text = filenames[0];
        }
        #endregion
        #region Run parameters
        /// <summary>
        /// Event handles change construct benchmarks that determines if benchmarks construction is to be run.
        /// </summary>
        private void RunConstructBenchmarksCheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            OnValueChanged();
        }
        /// <summary>
        /// Event handles change in intactness selection threshold.
        /// </summary>
        private void RunIntactnessThresholdTextBox_TextChanged(object sender, EventArgs e)
        {
            OnValueChanged();
        }
        /// <summary>
        /// Event handles change in area target multiplier.
        /// </summary>
        private void RunAreaTargetMultiplierTextBox_TextChanged(object sender, EventArgs e)
        {
            OnValueChanged();
        }
        /// <summary>
        /// Event handles change in area target type radio button.
        /// </summary>
        private void LandAreaTargetTypeRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Each area target radio has its own handler. A switch fires two of them, one for the
            // cleared button and one for the checked one.
            OnValueChanged();
        }
        /// <summary>
        /// Event handles change in area target type radio button.
        /// </summary>
        private void WaterAreaTargetTypeRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            OnValueChanged();
        }
        /// <summary>
        /// Event handles change in area target type radio button.
        /// </summary>
        private void LandWaterAreaTargetTypeRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            OnValueChanged();
        }
        /// <summary>
        /// Event handles change in benchmarking handle isolated catchment checkbox.
        /// </summary>
        private void RunHandleIsolatedCatchmentsCheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            OnValueChanged();
        }
        /// <summary>
        /// Event handles change in benchmarking output upstream catchments checkbox.
        /// </summary>
        private void RunOutputUpstreamCatchmentsCheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            OnValueChanged();
        }
        /// <summary>
        /// Event handles change in benchmarking output downstream catchments checkbox.
        /// </summary>
        private void RunOutputDownstreamCatchmentsCheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            OnValueChanged();
        }
        /// <summary>
        /// Event handles change in hydrology metrics checkbox.
        /// </summary>
        private void RunOutputHydrologyMetricsCheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            OnValueChanged();
        }
        #endregion
        #region Output
        /// <summary>
        /// Event handles click on output directory button.
        /// </summary>
        private void OutputDirectoryButton_Click(object sender, EventArgs e)
        {
            // The dialog opens at the current output directory when that exists. After it closes,
            // the text box takes SelectedPath whenever that names an existing directory.
            using (FolderBrowserDialog folderDlg = new FolderBrowserDialog())
            {
                // Set initial directory if one is currently set
                if (Directory.Exists(_outputDirectoryTextBox.Text))
                    folderDlg.SelectedPath = _outputDirectoryTextBox.Text;
                //Show the FolderBrowserDialog.
                folderDlg.ShowDialog();
                string folderName = folderDlg.SelectedPath;
                if (Directory.Exists(folderName))
                {
                   _outputDirectoryTextBox.Text = folderName;
                }
            }
        }
        /// <summary>
        /// Event handles change in output directory textbox and updates tool tip.
        /// </summary>
        private void OutputDirectoryTextBox_TextChanged(object sender, EventArgs e)
        {
            _toolTip.SetToolTip(_outputDirectoryTextBox, _outputDirectoryTextBox.Text);
            OnValueChanged();
        }
        /// <summary>
        /// Event handles click in run button.
        /// </summary>
        private void RunButton_Click(object sender, EventArgs e)
        {
            // The same click is forwarded whether the button currently reads Run or Cancel (see
            // ShowCancel), with the button as sender.
            RunButtonClick(sender, e);
        }
        #endregion
        #region General
        /// <summary>
        /// Event to handle form resizing th controls.
        /// </summary>
        private void RunPanel_Resize(object sender, EventArgs e)
        {
            try
            {
                // The filename box ends 5 px before the table combo when the combo is visible,
                // else 35 px from the right edge. For example, with a panel width of 600 and the
                // box at Left 50, it gets width 515. The output box ends 15 px from the right
                // edge, and the Run button is centred at 600 / 2 - 80 / 2 = 260.
                if (_seedTableComboBox.Visible)
                {
                    _seedFilenameTextBox.Width = _seedTableComboBox.Left - _seedFilenameTextBox.Left - 5;
                }
                else
                {
                    _seedFilenameTextBox.Width = this.Width - _seedFilenameTextBox.Left - 35;
                }
                _outputDirectoryTextBox.Width = this.Width - _outputDirectoryButton.Left - _outputDirectoryButton.Width - 20;
                _runButton.Left = this.Width / 2 - _runButton.Width / 2;
            }
            catch
            {
                // Any exception during this relayout is swallowed, and the sizes not yet set keep
                // their previous values.
                return;
            }
        }
        /// <summary>
        /// Draws a 3D border over the panel's bounds, shifted down and shortened by half the
        /// measured height of this panel's Text in its Font.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Size stringSize = TextRenderer.MeasureText(this.Text, this.Font);
            Rectangle rect = new Rectangle(0, 0, this.Bounds.Width, this.Bounds.Height);
            rect.Y += stringSize.Height / 2;
            rect.Height -= stringSize.Height / 2;
            ControlPaint.DrawBorder3D(e.Graphics, rect);
        }
        #endregion
        private void OnValueChanged()
        {
            // Raises ValueChanged with this panel as sender. The empty default handler lets this
            // run with no subscribers.
            ValueChanged(this, new EventArgs());
        }
        #endregion

        #region Form Utility Methods
        /// <summary>
        /// Gets a filename using the open file dialog.
        /// </summary>
        /// <param name="currentFilename">The current filename of the file.</param>
        private string GetFilename(string currentFilename)
        {
            using (FileDialog dlg = new OpenFileDialog())
            {
                // FilterIndex is one-based, so Count selects the last filter by default. When the
                // current file exists, its folder becomes the starting directory and the index is
                // looked up from its extension through GetIndex.
                dlg.Filter = this.FileFilters.FilterString;
                dlg.FilterIndex = this.FileFilters.Count;

                // Check if the filename exists if so set the initial directory
                if(File.Exists(currentFilename) && Directory.Exists(Path.GetDirectoryName(currentFilename)))
                {
                    dlg.InitialDirectory = Path.GetDirectoryName(currentFilename);
                    string extension = Path.GetExtension(currentFilename);
                    dlg.FilterIndex = this.FileFilters.GetIndex(extension);
                }
                // Returns the chosen path on OK, and null for any other dialog result.
                if (dlg.ShowDialog() == DialogResult.OK)
                { return dlg.FileName; }
                return null;
            }
        }
        /// <summary>
        /// Gets the type of seed filename
        /// </summary>
        /// <param name="filename">The filename of the file.</param>
        private SeedTypes GetSeedFileType(string filename)
        {
            if (File.Exists(filename))
            {
                List<TableHeaderInfo> headers = TableInfo.GetHeaders(filename);

                if (headers != null)
                {
                    return SeedTypes.Catchment;
                }
            }
            return SeedTypes.Catchment;
                       
        }
        /// <summary>
        /// Looks for a value in combobox list and if found sets combobox to that value.
        /// </summary>
        /// <param name="comboBox">The combobox to query.</param>
        private void SetComboboxValue(ComboBox comboBox, string value)
        {
            // Compares lower-cased strings and stops at the first match. Items are cast to string,
            // and with no match the current selection stays. Setting SelectedIndex in code raises
            // no SelectionChangeCommitted.
            for (int i = 0; i < comboBox.Items.Count; i++)
            {
                string item = (string)comboBox.Items[i];

                if (item.ToLower() == value.ToLower())
                {
                    comboBox.SelectedIndex = i;
                    break;
                }
            }
        }
        /// <summary>
        /// Sets combobox to a value.
        /// </summary>
        /// <param name="cb">The combobox.</param>
        /// <param name="value">The value.</param>
        private void SetComboBoxDefault(ComboBox cb, string value)
        {
            // Uses a culture-aware comparison that ignores case and keeps scanning after a match,
            // so if two items differ only in case the last one wins. No match leaves the selection
            // unchanged.
            for (int i = 0; i < cb.Items.Count; i++)
            {
                if (String.Equals(cb.Items[i].ToString(), value, StringComparison.CurrentCultureIgnoreCase))
                {
                    cb.SelectedIndex = i;
                }
            }
        }
        /// <summary>
        /// Shows the seed table part of seed panel if the filename has a table defined.
        /// </summary>
        private void ShowSeedTableCombobox()
        {
            // The table combo is shown only when the path exists and TableInfo says its file type
            // holds tables. The filename box width is then recomputed with the same rules as the
            // Resize handler.
            if ((System.IO.File.Exists(_seedFilenameTextBox.Text)) &&
                (TableInfo.IsTablesFileType(_seedFilenameTextBox.Text)))
            {
                _seedTableComboBox.Visible = true;
                _seedFilenameTextBox.Width = _seedTableComboBox.Left - _seedFilenameTextBox.Left - 5;
            }
            else
            {
                _seedTableComboBox.Visible = false;
                _seedFilenameTextBox.Width = this.Width - _seedFilenameTextBox.Left - 35;
            }
        }
        #endregion
        /// <summary>
        /// A null FileInfo is ignored. Otherwise the full path is written into the filename box,
        /// whose TextChanged handler validates it and fills the seed combos even while the box is
        /// disabled.
        /// </summary>
        public void InitSeedFile(FileInfo fi)
        {
            if (fi != null)
            {
                _seedFilenameTextBox.Text = fi.FullName;
            }
        }
    }
}
