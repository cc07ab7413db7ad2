/*
 * A hand-built WinForms window that implements IHandlerView for a HandlerPresenter: it collects
 * five builder file paths, benchmark intactness, area target proportion, an identifier, and
 * optional uniqueness and summary settings, then asks the presenter to process them. Each edit,
 * button click, drop or radio change is forwarded at once to the presenter. The presenter writes
 * back through the public properties and through view methods that marshal onto the UI thread with
 * Invoke, so they can be called from a worker. The constructor builds and lays out every control.
 * Initialize must supply the presenter before the form is shown or touched, because Load and every
 * handler call through it.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using BenchmarkBuilder;
using BenchmarkBuilder.Handler;
using BenchmarkBuilder.Utils;
using Quamezo.UI;

namespace BenchmarkBuilder.UserInterface.Handler
{
    /// <summary>
    /// The form lays out its controls in code, not in the designer. It exposes their values as
    /// plain strings, bools or enums, so the presenter never reads the controls directly.
    /// </summary>
    public class HandlerForm : System.Windows.Forms.Form, IHandlerView
    {
        // controls
        private ExtendedGroupBox _panel = new ExtendedGroupBox();
        
        private Label _builderOutputFilenameLabel = new Label();
        /// <summary>
        /// Status marker shown 12 pixels left of the file label. It starts hidden and carries
        /// _inputImage.
        /// </summary>
        private PictureBox _builderOutputFilenameStatusPictBox = new PictureBox();
        private Button _openBuilderOutputFileButton = new Button();
        private TextBox _builderOutputFilenameTextBox = new TextBox();
        /// <summary>
        /// Loaded from embedded resources in InitializeControls and released in Dispose after the
        /// controls that show them are gone.
        /// </summary>
        private Bitmap _openFileImage;
        /// <summary>
        /// Both marker bitmaps get the colour of their top-left pixel made transparent when loaded.
        /// </summary>
        private Bitmap _inputImage;
        private Bitmap _invalidImage;
        
        /// <summary>
        /// The land, water, upstream and downstream inputs repeat the first file input's pattern: a
        /// label, a hidden marker, an open button and a drop-enabled text box.
        /// </summary>
        private Label _builderOutputAreaLandFilenameLabel = new Label();
        private PictureBox _builderOutputAreaLandFilenameStatusPictBox = new PictureBox();
        private Button _openBuilderOutputAreaLandFileButton = new Button();
        private TextBox _builderOutputAreaLandFilenameTextBox = new TextBox();
        private Label _builderOutputAreaWaterFilenameLabel = new Label();
        private PictureBox _builderOutputAreaWaterFilenameStatusPictBox = new PictureBox();
        private Button _openBuilderOutputAreaWaterFileButton = new Button();
        private TextBox _builderOutputAreaWaterFilenameTextBox = new TextBox();
        private Label _builderUpstreamFilenameLabel = new Label();
        private PictureBox _builderUpstreamFilenameStatusPictBox = new PictureBox();
        private Button _openBuilderUpstreamFileButton = new Button();
        private TextBox _builderUpstreamFilenameTextBox = new TextBox();
        private Label _builderDownstreamFilenameLabel = new Label();
        private PictureBox _builderDownstreamFilenameStatusPictBox = new PictureBox();
        private Button _openBuilderDownstreamFileButton = new Button();
        private TextBox _builderDownstreamFilenameTextBox = new TextBox();

        /// <summary>
        /// Benchmark intactness and area target proportion are entered as free text. The presenter
        /// receives the raw string on each change and does any parsing.
        /// </summary>
        private Label _benchmarkIntactnessLabel = new Label();
        private TextBox _benchmarkIntactnessTextBox = new TextBox();

        private Label _areaTargetProportionLabel = new Label();
        private TextBox _areaTargetProportionTextBox = new TextBox();

        private Label _benchmarkIdentifierLabel = new Label();
        private TextBox _benchmarkIdentifierTextBox = new TextBox();

        /// <summary>
        /// Checkable group holding the two radio groups and the percentages box. Its Checked state
        /// is what UniquenessEnabled reads and writes.
        /// </summary>
        private CheckGroupBox _uniquenessGroupBox = new CheckGroupBox();
        /// <summary>
        /// Holds only radio buttons. The UniquenessComparisonType accessors cast every child to
        /// RadioButton, so adding any other control here would make that cast throw.
        /// </summary>
        private GroupBox _comparisonTypeGroupBox = new GroupBox();
        private GroupBox _uniquenessByTypeGroupBox = new GroupBox();
        /// <summary>
        /// Radio button texts are set from enum names in InitializeControls. That is what lets the
        /// handlers and getters turn a button back into an enum with Enum.Parse.
        /// </summary>
        private RadioButton _cumulativeComparisonOption = new RadioButton();
        private RadioButton _pairedComparisonOption = new RadioButton();
        private RadioButton _byAreaUniquenessOption = new RadioButton();
        private RadioButton _byCountUniquenessOption = new RadioButton();
        private Label _uniquePercentagesLabel = new Label();
        private TextBox _uniquePercentagesTextBox = new TextBox();
        /// <summary>
        /// Second checkable group, for the comma-separated summary lists. Its toggles go to the
        /// presenter through SummaryGroupBox_CheckChanged.
        /// </summary>
        private CheckGroupBox _summaryGroupBox = new CheckGroupBox();
        private Label _summaryIntactnessValuesLabel = new Label();
        private TextBox _summaryIntactnessValuesTextBox = new TextBox();
        private Label _summaryAreaTargetProportionsLabel = new Label();
        private TextBox _summaryAreaTargetProportionsTextBox = new TextBox();

        private Button _processButton = new Button();

        private StatusStrip _statusStrip = new StatusStrip();
        /// <summary>
        /// Created, but AddControls places only _statusLabel and _viewResultsStatusLabel in the
        /// status strip.
        /// </summary>
        private ToolStripProgressBar _progressBar = new ToolStripProgressBar();
        private ToolStripStatusLabel _statusLabel = new ToolStripStatusLabel();
        /// <summary>
        /// Clickable link in the status strip that asks the presenter to show results.
        /// EnableViewResultsStatusLabel changes its visibility and enabled state together.
        /// </summary>
        private ToolStripStatusLabel _viewResultsStatusLabel = new ToolStripStatusLabel();

        private ToolTip _toolTip = new ToolTip();

        /// <summary>
        /// Source of the embedded images that InitializeControls loads by manifest resource name.
        /// </summary>
        private System.Reflection.Assembly _assembly = System.Reflection.Assembly.GetExecutingAssembly();
        /// <summary>
        /// Null until Initialize runs. Every event handler and the Unknown branch of the two enum
        /// setters dereference it.
        /// </summary>
        private HandlerPresenter _presenter;
        /// <summary>
        /// InitializeComponent never assigns this, so the first branch of Dispose only matters if
        /// something else fills it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region PublicProperties
        /// <summary>
        /// Each string property reads or writes one text box's Text. Setting it raises that box's
        /// TextChanged when the text changes, and the handler passes the new value straight back to
        /// the presenter. A presenter write therefore produces a matching change notification.
        /// </summary>
        public string BuilderOutputFile
        {
            set { this._builderOutputFilenameTextBox.Text = value; }
            get { return this._builderOutputFilenameTextBox.Text; }
        }
        public string BuilderOutputAreaLandFile
        {
            set { this._builderOutputAreaLandFilenameTextBox.Text = value; }
            get { return this._builderOutputAreaLandFilenameTextBox.Text; }
        }
        public string BuilderOutputAreaWaterFile
        {
            set { this._builderOutputAreaWaterFilenameTextBox.Text = value; }
            get { return this._builderOutputAreaWaterFilenameTextBox.Text; }
        }
        public string BuilderUpstreamFile
        {
            set { this._builderUpstreamFilenameTextBox.Text = value; }
            get { return this._builderUpstreamFilenameTextBox.Text; }
        }
        public string BuilderDownstreamFile
        {
            set { this._builderDownstreamFilenameTextBox.Text = value; }
            get { return this._builderDownstreamFilenameTextBox.Text; }
        }
        public string BenchmarkIntactness
        {
            set { this._benchmarkIntactnessTextBox.Text = value; }
            get { return this._benchmarkIntactnessTextBox.Text; }
        }

        public string AreaTargetProportion
        {
            set { this._areaTargetProportionTextBox.Text = value; }
            get { return this._areaTargetProportionTextBox.Text; }
        }
        public string BenchmarkIdentifier
        {
            set { this._benchmarkIdentifierTextBox.Text = value; }
            get { return this._benchmarkIdentifierTextBox.Text; }
        }
        /// <summary>
        /// Maps directly onto the checkable group's Checked flag. What toggling it raises depends
        /// on CheckGroupBox.
        /// </summary>
        public bool UniquenessEnabled
        {
            set { this._uniquenessGroupBox.Checked = value; }
            get { return this._uniquenessGroupBox.Checked; }
        }
        public string UniquePercentages
        {
            set { this._uniquePercentagesTextBox.Text = value; }
            get { return this._uniquePercentagesTextBox.Text; }
        }
        /// <summary>
        /// The setter selects a radio button for a known type. For Unknown it selects nothing and
        /// tells the presenter about the default type instead.
        /// </summary>
        public UniquenessComparisonTypes UniquenessComparisonType
        {
            set
            {
                if (value != UniquenessComparisonTypes.Unknown)
                {

                    // The enum name, for example "Cumulative", is matched against button captions.
                    string uct = Enum.GetName(typeof(UniquenessComparisonTypes), value);

                    // The match is a case-insensitive substring search, and the first match in
                    // Controls order wins. With captions "Paired" and "Cumulative", Cumulative
                    // selects only the second button.
                    foreach (RadioButton rad in this._comparisonTypeGroupBox.Controls)
                    {
                        if (rad.Text.IndexOf(uct, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            // The handler is detached from the matching button while it is checked
                            // programmatically, so selecting it does not report the value back to
                            // the presenter, which set it. The handler is then reattached for
                            // later user clicks.
                            rad.CheckedChanged -= new EventHandler(UniquenessComparisonType_CheckedChanged);
                            rad.Checked = true;
                            rad.CheckedChanged += new EventHandler(UniquenessComparisonType_CheckedChanged);
                            break;
                        }
                    } // end foreach: Control
                }
                else
                {
                    // Controls[0] is the first button added in AddControls, Paired here. Its
                    // caption is parsed and sent to the presenter without checking the button, so
                    // the screen can still show no selection.
                    RadioButton rad = (RadioButton)this._comparisonTypeGroupBox.Controls[0];
                    // Enum.Parse works only because the caption was set from the enum's own
                    // ToString. Changing a caption to other text would make this throw.
                    UniquenessComparisonTypes type = (UniquenessComparisonTypes)Enum.Parse(typeof(UniquenessComparisonTypes), rad.Text);
                    this._presenter.UniquenessComparisonTypeChanged(type);
                } // end if value != Unknown
            } // end: set
            get
            {
                // Scans the buttons in Controls order and returns the first one checked, parsed
                // from its caption.
                foreach (RadioButton rdo in this._comparisonTypeGroupBox.Controls)
                {
                    if (rdo.Checked)
                    {
                        return (UniquenessComparisonTypes)Enum.Parse(typeof(UniquenessComparisonTypes), rdo.Text);
                    }
                }
                // No button is checked in code at startup, so this is what the getter returns
                // until the user or the setter picks one.
                return UniquenessComparisonTypes.Unknown;
            } // end: get
        }
        /// <summary>
        /// Same scheme as UniquenessComparisonType, over the Count and Area buttons. For Unknown it
        /// reports Controls[0], which is Count, the first button added.
        /// </summary>
        public UniquenessByTypes UniquenessByType
        {
            set
            {
                if (value != UniquenessByTypes.Unknown)
                {

                    string ubt = Enum.GetName(typeof(UniquenessByTypes), value);

                    // Case-insensitive substring match against the captions "Count" and "Area".
                    // The loop stops at the first hit.
                    foreach (RadioButton rad in this._uniquenessByTypeGroupBox.Controls)
                    {
                        if (rad.Text.IndexOf(ubt, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            // Detached during the programmatic check so the presenter does not get
                            // its own value echoed back.
                            rad.CheckedChanged -= new EventHandler(UniquenessByType_CheckedChanged);
                            rad.Checked = true;
                            rad.CheckedChanged += new EventHandler(UniquenessByType_CheckedChanged);
                            break;
                        }
                    } // end foreach: Control
                }
                else
                {
                    // Reports the first button's type to the presenter without changing which
                    // button is checked.
                    RadioButton rad = (RadioButton)this._uniquenessByTypeGroupBox.Controls[0];
                    UniquenessByTypes type = (UniquenessByTypes)Enum.Parse(typeof(UniquenessByTypes), rad.Text);
                    this._presenter.UniquenessByTypeChanged(type);
                } // end if value != Unknown
            } // end: set
            get
            {
                // Returns the checked button's type, or Unknown when neither is checked.
                foreach (RadioButton rdo in this._uniquenessByTypeGroupBox.Controls)
                {
                    if (rdo.Checked)
                    {
                        return (UniquenessByTypes)Enum.Parse(typeof(UniquenessByTypes), rdo.Text);
                    }
                }
                return UniquenessByTypes.Unknown;
            } // end: get
        }
        /// <summary>
        /// Direct pass-through to the summary group's Checked flag.
        /// </summary>
        public bool SummaryEnabled
        {
            set { this._summaryGroupBox.Checked = value; }
            get { return this._summaryGroupBox.Checked; }
        }
        public string SummaryIntactnessValues
        {
            set { this._summaryIntactnessValuesTextBox.Text = value; }
            get { return this._summaryIntactnessValuesTextBox.Text; }
        }
        public string SummaryAreaTargetProportions
        {
            set { this._summaryAreaTargetProportionsTextBox.Text = value; }
            get { return this._summaryAreaTargetProportionsTextBox.Text; }
        }
        #endregion

        // initialization routines
        public HandlerForm()
        {
            // InitializeForm sets the form to 650 by 585 before InitializeControls derives the
            // panel size from Width and Height, so these calls must stay in this order.
            // AddControls also has to run first, because the panel height reads the status strip's
            // Height after the strip is on the form.
            this.InitializeComponent();
            this.AddControls();
            this.InitializeForm();
            this.InitializeControls();
        }

        /// <summary>
        /// Call this before the form is shown or any input changes. Load calls
        /// ShowStatsStatusLabel, and every TextChanged and click handler calls the presenter
        /// without a null check.
        /// </summary>
        public void Initialize(HandlerPresenter handPresenter)
        {
            this._presenter = handPresenter;
        }

        /// <summary>
        /// Builds the parent tree: the form holds the panel and status strip, and the panel holds
        /// the inputs and two checkable groups. The uniqueness group holds two radio group boxes
        /// plus the percentages label and box. Radio buttons are added Paired before Cumulative and
        /// Count before Area, and the Unknown branches of the enum setters rely on that order
        /// through Controls[0].
        /// </summary>
        private void AddControls()
        {
            this.Controls.Add(this._panel);
            this._panel.Controls.Add(this._builderOutputFilenameLabel);
            this._panel.Controls.Add(this._openBuilderOutputFileButton);
            this._panel.Controls.Add(this._builderOutputFilenameStatusPictBox);
            this._panel.Controls.Add(this._openBuilderOutputFileButton);
            this._panel.Controls.Add(this._builderOutputFilenameTextBox);
            this._panel.Controls.Add(this._builderOutputAreaLandFilenameLabel);
            this._panel.Controls.Add(this._openBuilderOutputAreaLandFileButton);
            this._panel.Controls.Add(this._builderOutputAreaLandFilenameStatusPictBox);
            this._panel.Controls.Add(this._openBuilderOutputAreaLandFileButton);
            this._panel.Controls.Add(this._builderOutputAreaLandFilenameTextBox);
            this._panel.Controls.Add(this._builderOutputAreaWaterFilenameLabel);
            this._panel.Controls.Add(this._openBuilderOutputAreaWaterFileButton);
            this._panel.Controls.Add(this._builderOutputAreaWaterFilenameStatusPictBox);
            this._panel.Controls.Add(this._openBuilderOutputAreaWaterFileButton);
            this._panel.Controls.Add(this._builderOutputAreaWaterFilenameTextBox);
            this._panel.Controls.Add(this._builderUpstreamFilenameLabel);
            this._panel.Controls.Add(this._openBuilderUpstreamFileButton);
            this._panel.Controls.Add(this._builderUpstreamFilenameStatusPictBox);
            this._panel.Controls.Add(this._openBuilderUpstreamFileButton);
            this._panel.Controls.Add(this._builderUpstreamFilenameTextBox);
            this._panel.Controls.Add(this._builderDownstreamFilenameLabel);
            this._panel.Controls.Add(this._openBuilderDownstreamFileButton);
            this._panel.Controls.Add(this._builderDownstreamFilenameStatusPictBox);
            this._panel.Controls.Add(this._openBuilderDownstreamFileButton);
            this._panel.Controls.Add(this._builderDownstreamFilenameTextBox);
            this._panel.Controls.Add(this._benchmarkIntactnessLabel);
            this._panel.Controls.Add(this._benchmarkIntactnessTextBox);
            this._panel.Controls.Add(this._areaTargetProportionLabel);
            this._panel.Controls.Add(this._areaTargetProportionTextBox);
            this._panel.Controls.Add(this._benchmarkIdentifierLabel);
            this._panel.Controls.Add(this._benchmarkIdentifierTextBox);
            this._panel.Controls.Add(this._uniquenessGroupBox);
            // Nested group boxes make each pair of radio buttons an independent exclusive set, so
            // choosing Area does not clear Paired.
            this._uniquenessGroupBox.Controls.Add(this._comparisonTypeGroupBox);
            this._uniquenessGroupBox.Controls.Add(this._uniquenessByTypeGroupBox);
            this._comparisonTypeGroupBox.Controls.Add(this._pairedComparisonOption);
            this._comparisonTypeGroupBox.Controls.Add(this._cumulativeComparisonOption);
            this._uniquenessByTypeGroupBox.Controls.Add(this._byCountUniquenessOption);
            this._uniquenessByTypeGroupBox.Controls.Add(this._byAreaUniquenessOption);
            this._uniquenessGroupBox.Controls.Add(this._uniquePercentagesLabel);
            this._uniquenessGroupBox.Controls.Add(this._uniquePercentagesTextBox);
            this._panel.Controls.Add(this._summaryGroupBox);
            this._summaryGroupBox.Controls.Add(this._summaryIntactnessValuesLabel);
            this._summaryGroupBox.Controls.Add(this._summaryIntactnessValuesTextBox);
            this._summaryGroupBox.Controls.Add(this._summaryAreaTargetProportionsLabel);
            this._summaryGroupBox.Controls.Add(this._summaryAreaTargetProportionsTextBox);
            this._panel.Controls.Add(this._processButton);
            // The status strip is a direct child of the form, not the panel, so it stays along the
            // form's bottom edge under the panel.
            this.Controls.Add(this._statusStrip);
            this._statusStrip.Items.Add(this._statusLabel);
            this._statusStrip.Items.Add(this._viewResultsStatusLabel);
        }

        /// <summary>
        /// Form-level setup only: icon, fixed minimize and maximize boxes, event wiring and outer
        /// size. Child layout happens in InitializeControls.
        /// </summary>
        private void InitializeForm()
        {
            // initialize form icon
            this.Icon = new Icon(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("BenchmarkBuilder.Images.Handler.ico"));
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            // Resize is wired here, so it can fire when Width and Height are set below, before
            // InitializeControls has positioned anything. The try in HandlerForm_Resize absorbs
            // any failure then.
            this.Resize += new EventHandler(HandlerForm_Resize);
            this.Load += new EventHandler(HandlerForm_Load);
            this.FormClosing += new FormClosingEventHandler(this.HandlerForm_FormClosing);
            //
            this.Width = 650;
            this.Height = 585;
        }

        private void InitializeControls()
        {
            // Tooltip delays are in milliseconds: 0.75 seconds before showing, 32 seconds before
            // hiding.
            this._toolTip.InitialDelay = 750;
            this._toolTip.AutoPopDelay = 32000;

            // The names must match the embedded resource names exactly. GetManifestResourceStream
            // returns null for an unknown name, and building a Bitmap from that fails.
            this._openFileImage = new Bitmap(this._assembly.GetManifestResourceStream("BenchmarkBuilder.Images.OpenFile.ico"));
            this._inputImage = new Bitmap(this._assembly.GetManifestResourceStream("BenchmarkBuilder.Images.Input.bmp"));
            // Every pixel with the same colour as the top-left corner becomes transparent, so the
            // image's background colour must not appear inside the symbol.
            this._inputImage.MakeTransparent(this._inputImage.GetPixel(0, 0));
            this._invalidImage = new Bitmap(this._assembly.GetManifestResourceStream("BenchmarkBuilder.Images.Invalid.bmp"));
            this._invalidImage.MakeTransparent(this._invalidImage.GetPixel(0, 0));

            this._panel.Left = 10;
            this._panel.Top = 10;
            // The panel width is the form width minus both frame borders and a 10 pixel margin on
            // each side. For example, with 4 pixel borders: 650 - 8 - 20 = 622.
            this._panel.Width = this.Width - (SystemInformation.FrameBorderSize.Width * 2) - 20;
            // The panel height is the form height minus the panel's top offset, caption bar, frame
            // borders, status strip height and a 10 pixel bottom margin, which leaves the strip
            // uncovered.
            this._panel.Height = this.Height - this._panel.Top - SystemInformation.CaptionHeight - (SystemInformation.FrameBorderSize.Width * 2) - this._statusStrip.Height - 10;
            this._panel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            // Shared left margin. It is reused inside the nested group boxes, where coordinates
            // are relative to the group rather than the panel.
            int x = 20;

            // builder output file label
            this._builderOutputFilenameLabel.Text = "Builder output file (*_ROW.csv)";
            this._builderOutputFilenameLabel.Left = x;
            this._builderOutputFilenameLabel.Top = 15;
            this._builderOutputFilenameLabel.AutoSize = true;

            // builder output file status icon
            this._builderOutputFilenameStatusPictBox.Width = 10;
            this._builderOutputFilenameStatusPictBox.Height = 10;
            // The 10 pixel marker sits at Left 8 when the label is at 20, leaving a 2 pixel gap
            // before the label text.
            this._builderOutputFilenameStatusPictBox.Left = this._builderOutputFilenameLabel.Left - 12;
            this._builderOutputFilenameStatusPictBox.Image = this._inputImage;
            this._builderOutputFilenameStatusPictBox.Top = this._builderOutputFilenameLabel.Top;
            this._builderOutputFilenameStatusPictBox.Visible = false;

            // builder output file open button
            this._openBuilderOutputFileButton.Left = x;
            // The 25 pixel button sits 8 pixels below the label. The text box sits 10 pixels
            // below, so the two line up beside each other.
            this._openBuilderOutputFileButton.Top = this._builderOutputFilenameLabel.Top + this._builderOutputFilenameLabel.Height + 8;
            this._openBuilderOutputFileButton.Width = 25;
            this._openBuilderOutputFileButton.Height = 25;
            this._openBuilderOutputFileButton.Image = _openFileImage;
            this._openBuilderOutputFileButton.Click += new EventHandler(OpenBuilderOutputFileButton_Click);

            // builder output file text box
            this._builderOutputFilenameTextBox.Left = this._openBuilderOutputFileButton.Left + this._openBuilderOutputFileButton.Width + 5;
            this._builderOutputFilenameTextBox.Top = this._builderOutputFilenameLabel.Top + this._builderOutputFilenameLabel.Height + 10;
            // It stretches to 20 pixels short of the panel's right edge. HandlerForm_Resize later
            // recomputes this with a 30 pixel margin.
            this._builderOutputFilenameTextBox.Width = this._panel.Width - this._builderOutputFilenameTextBox.Left - 20;
            this._builderOutputFilenameTextBox.Height = 20;
            // Each keystroke, drop or presenter write reaches the presenter through this handler.
            this._builderOutputFilenameTextBox.TextChanged += new EventHandler(BuilderOutputFilenameTextBox_TextChanged);
            // Dropping a file from Explorer fills the box through the DragEnter and DragDrop
            // handlers wired next.
            this._builderOutputFilenameTextBox.AllowDrop = true;
            this._builderOutputFilenameTextBox.DragEnter += new DragEventHandler(this.OutputFilenameTextBox_DragEnter);
            this._builderOutputFilenameTextBox.DragDrop += new DragEventHandler(this.OutputFilenameTextBox_DragDrop);

            // builder output area land file label
            this._builderOutputAreaLandFilenameLabel.Text = "Builder output area land file (*_ROW_AREALAND.csv)";
            this._builderOutputAreaLandFilenameLabel.Left = x;
            // Each block starts 10 pixels below the previous text box, so the file inputs stack in
            // a fixed vertical order.
            this._builderOutputAreaLandFilenameLabel.Top = this._builderOutputFilenameTextBox.Top + this._builderOutputFilenameTextBox.Height + 10;
            this._builderOutputAreaLandFilenameLabel.AutoSize = true;

            // builder output area file status icon
            this._builderOutputAreaLandFilenameStatusPictBox.Width = 10;
            this._builderOutputAreaLandFilenameStatusPictBox.Height = 10;
            this._builderOutputAreaLandFilenameStatusPictBox.Left = this._builderOutputAreaLandFilenameLabel.Left - 12;
            this._builderOutputAreaLandFilenameStatusPictBox.Image = this._inputImage;
            this._builderOutputAreaLandFilenameStatusPictBox.Top = this._builderOutputAreaLandFilenameLabel.Top;
            this._builderOutputAreaLandFilenameStatusPictBox.Visible = false;

            // builder output area land file open button
            this._openBuilderOutputAreaLandFileButton.Left = x;
            this._openBuilderOutputAreaLandFileButton.Top = this._builderOutputAreaLandFilenameLabel.Top + this._builderOutputAreaLandFilenameLabel.Height + 8;
            this._openBuilderOutputAreaLandFileButton.Width = 25;
            this._openBuilderOutputAreaLandFileButton.Height = 25;
            this._openBuilderOutputAreaLandFileButton.Image = _openFileImage;
            this._openBuilderOutputAreaLandFileButton.Click += new EventHandler(OpenBuilderOutputAreaLandFileButton_Click);

            // builder output area  file text box
            this._builderOutputAreaLandFilenameTextBox.Left = this._openBuilderOutputFileButton.Left + this._openBuilderOutputFileButton.Width + 5;
            this._builderOutputAreaLandFilenameTextBox.Top = this._builderOutputAreaLandFilenameLabel.Top + this._builderOutputAreaLandFilenameLabel.Height + 10;
            this._builderOutputAreaLandFilenameTextBox.Width = this._panel.Width - this._builderOutputAreaLandFilenameTextBox.Left - 20;
            this._builderOutputAreaLandFilenameTextBox.Height = 20;
            this._builderOutputAreaLandFilenameTextBox.TextChanged += new EventHandler(BuilderOutputAreaLandFilenameTextBox_TextChanged);
            this._builderOutputAreaLandFilenameTextBox.AllowDrop = true;
            // The land and water boxes share one pair of drag handlers. The drop handler uses
            // sender to decide which box receives the path.
            this._builderOutputAreaLandFilenameTextBox.DragEnter += new DragEventHandler(this.OutputAreaFilenameTextBox_DragEnter);
            this._builderOutputAreaLandFilenameTextBox.DragDrop += new DragEventHandler(this.OutputAreaFilenameTextBox_DragDrop);

            // builder output area water file label
            this._builderOutputAreaWaterFilenameLabel.Text = "Builder output area water file (*_ROW_AREAWATER.csv)";
            this._builderOutputAreaWaterFilenameLabel.Left = x;
            this._builderOutputAreaWaterFilenameLabel.Top = this._builderOutputAreaLandFilenameTextBox.Top + this._builderOutputAreaLandFilenameTextBox.Height + 10;
            this._builderOutputAreaWaterFilenameLabel.AutoSize = true;

            // builder output area file status icon
            this._builderOutputAreaWaterFilenameStatusPictBox.Width = 10;
            this._builderOutputAreaWaterFilenameStatusPictBox.Height = 10;
            this._builderOutputAreaWaterFilenameStatusPictBox.Left = this._builderOutputAreaWaterFilenameLabel.Left - 12;
            this._builderOutputAreaWaterFilenameStatusPictBox.Image = this._inputImage;
            this._builderOutputAreaWaterFilenameStatusPictBox.Top = this._builderOutputAreaWaterFilenameLabel.Top;
            this._builderOutputAreaWaterFilenameStatusPictBox.Visible = false;

            // builder output area file open buttoN
            this._openBuilderOutputAreaWaterFileButton.Left = x;
            this._openBuilderOutputAreaWaterFileButton.Top = this._builderOutputAreaWaterFilenameLabel.Top + this._builderOutputAreaWaterFilenameLabel.Height + 8;
            this._openBuilderOutputAreaWaterFileButton.Width = 25;
            this._openBuilderOutputAreaWaterFileButton.Height = 25;
            this._openBuilderOutputAreaWaterFileButton.Image = _openFileImage;
            this._openBuilderOutputAreaWaterFileButton.Click += new EventHandler(OpenBuilderOutputAreaWaterFileButton_Click);

            // builder output area file text box
            this._builderOutputAreaWaterFilenameTextBox.Left = this._openBuilderOutputFileButton.Left + this._openBuilderOutputFileButton.Width + 5;
            this._builderOutputAreaWaterFilenameTextBox.Top = this._builderOutputAreaWaterFilenameLabel.Top + this._builderOutputAreaWaterFilenameLabel.Height + 10;
            this._builderOutputAreaWaterFilenameTextBox.Width = this._panel.Width - this._builderOutputAreaWaterFilenameTextBox.Left - 20;
            this._builderOutputAreaWaterFilenameTextBox.Height = 20;
            this._builderOutputAreaWaterFilenameTextBox.TextChanged += new EventHandler(BuilderOutputAreaWaterFilenameTextBox_TextChanged);
            this._builderOutputAreaWaterFilenameTextBox.AllowDrop = true;
            // Same shared handlers as the land box, so a drop here fills the water box.
            this._builderOutputAreaWaterFilenameTextBox.DragEnter += new DragEventHandler(this.OutputAreaFilenameTextBox_DragEnter);
            this._builderOutputAreaWaterFilenameTextBox.DragDrop += new DragEventHandler(this.OutputAreaFilenameTextBox_DragDrop);

            // builder upstream file label
            this._builderUpstreamFilenameLabel.Text = "Builder upstream output file (opt *_ROW_UPSTREAM_CATCHMENTS.csv)";
            this._builderUpstreamFilenameLabel.Left = x;
            this._builderUpstreamFilenameLabel.Top = this._builderOutputAreaWaterFilenameTextBox.Top + this._builderOutputAreaWaterFilenameTextBox.Height + 10;
            this._builderUpstreamFilenameLabel.AutoSize = true;

            // builder upstream file status icon
            this._builderUpstreamFilenameStatusPictBox.Width = 10;
            this._builderUpstreamFilenameStatusPictBox.Height = 10;
            this._builderUpstreamFilenameStatusPictBox.Left = this._builderUpstreamFilenameLabel.Left - 12;
            this._builderUpstreamFilenameStatusPictBox.Image = this._inputImage;
            this._builderUpstreamFilenameStatusPictBox.Top = this._builderUpstreamFilenameLabel.Top;
            this._builderUpstreamFilenameStatusPictBox.Visible = false;

            // builder upstream file open button
            this._openBuilderUpstreamFileButton.Left = x;
            this._openBuilderUpstreamFileButton.Top = this._builderUpstreamFilenameLabel.Top + this._builderUpstreamFilenameLabel.Height + 8;
            this._openBuilderUpstreamFileButton.Width = 25;
            this._openBuilderUpstreamFileButton.Height = 25;
            this._openBuilderUpstreamFileButton.Image = _openFileImage;
            this._openBuilderUpstreamFileButton.Click += new EventHandler(OpenBuilderUpstreamFileButton_Click);

            // builder upstream file text box
            this._builderUpstreamFilenameTextBox.Left = this._openBuilderUpstreamFileButton.Left + this._openBuilderUpstreamFileButton.Width + 5;
            this._builderUpstreamFilenameTextBox.Top = this._builderUpstreamFilenameLabel.Top + this._builderUpstreamFilenameLabel.Height + 10;
            this._builderUpstreamFilenameTextBox.Width = this._panel.Width - this._builderUpstreamFilenameTextBox.Left - 20;
            this._builderUpstreamFilenameTextBox.Height = 20;
            this._builderUpstreamFilenameTextBox.TextChanged += new EventHandler(BuilderUpstreamFilenameTextBox_TextChanged);
            this._builderUpstreamFilenameTextBox.AllowDrop = true;
            // The upstream and downstream boxes have their own drag handlers, each bound to its
            // own text box.
            this._builderUpstreamFilenameTextBox.DragEnter += new DragEventHandler(this.UpstreamFilenameTextBox_DragEnter);
            this._builderUpstreamFilenameTextBox.DragDrop += new DragEventHandler(this.UpstreamFilenameTextBox_DragDrop);

            // build downstream file label
            this._builderDownstreamFilenameLabel.Text = "Builder downstream output file (opt *_ROW_DOWNSTREAM_CATCHMENTS.csv)";
            this._builderDownstreamFilenameLabel.Left = x;
            this._builderDownstreamFilenameLabel.Top = this._builderUpstreamFilenameTextBox.Top + this._builderUpstreamFilenameTextBox.Height + 10;
            this._builderDownstreamFilenameLabel.AutoSize = true;

            // builder downstream file status icon
            this._builderDownstreamFilenameStatusPictBox.Width = 10;
            this._builderDownstreamFilenameStatusPictBox.Height = 10;
            this._builderDownstreamFilenameStatusPictBox.Left = this._builderDownstreamFilenameLabel.Left - 12;
            this._builderDownstreamFilenameStatusPictBox.Image = this._inputImage;
            this._builderDownstreamFilenameStatusPictBox.Top = this._builderDownstreamFilenameLabel.Top;
            this._builderDownstreamFilenameStatusPictBox.Visible = false;

            // builder downstream file open button
            this._openBuilderDownstreamFileButton.Left = x;
            this._openBuilderDownstreamFileButton.Top = this._builderDownstreamFilenameLabel.Top + this._builderDownstreamFilenameLabel.Height + 8;
            this._openBuilderDownstreamFileButton.Width = 25;
            this._openBuilderDownstreamFileButton.Height = 25;
            this._openBuilderDownstreamFileButton.Image = _openFileImage;
            this._openBuilderDownstreamFileButton.Click += new EventHandler(OpenBuilderDownstreamFileButton_Click);

            // builder downstream file text box
            this._builderDownstreamFilenameTextBox.Left = this._openBuilderDownstreamFileButton.Left + this._openBuilderDownstreamFileButton.Width + 5;
            this._builderDownstreamFilenameTextBox.Top = this._builderDownstreamFilenameLabel.Top + this._builderDownstreamFilenameLabel.Height + 10;
            this._builderDownstreamFilenameTextBox.Width = this._panel.Width - this._builderDownstreamFilenameTextBox.Left - 20;
            this._builderDownstreamFilenameTextBox.Height = 20;
            this._builderDownstreamFilenameTextBox.TextChanged += new EventHandler(BuilderDownstreamFilenameTextBox_TextChanged);
            this._builderDownstreamFilenameTextBox.AllowDrop = true;
            this._builderDownstreamFilenameTextBox.DragEnter += new DragEventHandler(this.DownstreamFilenameTextBox_DragEnter);
            this._builderDownstreamFilenameTextBox.DragDrop += new DragEventHandler(this.DownstreamFilenameTextBox_DragDrop);

            // intactness label
            this._benchmarkIntactnessLabel.Text = "Benchmark-Level Intactness (0 to 1)";
            this._benchmarkIntactnessLabel.Left = x;
            // The numeric fields continue the stack under the downstream file box.
            this._benchmarkIntactnessLabel.Top = this._builderDownstreamFilenameTextBox.Top + this._builderDownstreamFilenameTextBox.Height + 10;
            this._benchmarkIntactnessLabel.AutoSize = true;

            // intactness text box
            this._benchmarkIntactnessTextBox.Left = this._benchmarkIntactnessLabel.Left + this._benchmarkIntactnessLabel.Width + 10;
            this._benchmarkIntactnessTextBox.Top = this._benchmarkIntactnessLabel.Top;
            this._benchmarkIntactnessTextBox.Size = new Size(100, 20);
            this._benchmarkIntactnessTextBox.TextChanged += new EventHandler(BenchmarkIntactnessTextBox_TextChanged);

            // area target proportion label
            this._areaTargetProportionLabel.Text = "Area Target Proportion (0 to 1)";
            this._areaTargetProportionLabel.Left = x;
            this._areaTargetProportionLabel.Top = this._benchmarkIntactnessTextBox.Top + this._benchmarkIntactnessTextBox.Height + 10;
            this._areaTargetProportionLabel.AutoSize = true;

            // area target proportion text box
            this._areaTargetProportionTextBox.Left = this._areaTargetProportionLabel.Left + this._areaTargetProportionLabel.Width + 10;
            this._areaTargetProportionTextBox.Top = this._areaTargetProportionLabel.Top;
            this._areaTargetProportionTextBox.Size = new Size(100, 20);
            this._areaTargetProportionTextBox.TextChanged += new EventHandler(AreaTargetProportionTextBox_TextChanged);

            // benchmark identifier label
            this._benchmarkIdentifierLabel.Text = "Benchmark Identifier";
            this._benchmarkIdentifierLabel.Left = x;
            // The identifier row is placed 16 pixels below the area target label.
            this._benchmarkIdentifierLabel.Top = this._areaTargetProportionLabel.Top + this._areaTargetProportionLabel.Height + 16;
            this._benchmarkIdentifierLabel.AutoSize = true;

            // benchmark identifier text box
            this._benchmarkIdentifierTextBox.Left = this._benchmarkIdentifierLabel.Left + this._benchmarkIdentifierLabel.Width + 10;
            this._benchmarkIdentifierTextBox.Top = this._benchmarkIdentifierLabel.Top;
            this._benchmarkIdentifierTextBox.Size = new Size(100, 20);
            this._benchmarkIdentifierTextBox.TextChanged += new EventHandler(BenchmarkIdentifierTextBox_TextChanged);

            // uniqueness group
            this._uniquenessGroupBox.Visible = false;
            this._uniquenessGroupBox.Enabled = false;
            this._uniquenessGroupBox.Text = "Uniqueness";
            this._uniquenessGroupBox.Left = x;
            // Its position is measured from the area target proportion box.
            this._uniquenessGroupBox.Top = this._areaTargetProportionTextBox.Top + this._areaTargetProportionTextBox.Height + 16;
            this._uniquenessGroupBox.Width = this._panel.Width - this._uniquenessGroupBox.Left - 20;
            this._uniquenessGroupBox.Height = 180;
            // Checkbox toggles go to the presenter as UniquenessEnableChanged.
            this._uniquenessGroupBox.CheckChanged += new EventHandler<EventArgs>(UniquenessGroupBox_CheckChanged);
            this._uniquenessGroupBox.Checked = false;

            // comparison type group
            this._comparisonTypeGroupBox.Text = "Comparison Type";
            this._comparisonTypeGroupBox.Left = x;
            // Top 20 inside the uniqueness group leaves room for the group's own caption row.
            this._comparisonTypeGroupBox.Top = 20;
            this._comparisonTypeGroupBox.Width = this._uniquenessGroupBox.Width - this._comparisonTypeGroupBox.Left - 20;
            this._comparisonTypeGroupBox.Height = 45;
            this._comparisonTypeGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            // The caption is the enum name itself. Enum.Parse in the handlers, getters and setters
            // depends on this, so a translated or reworded caption would break parsing.
            this._pairedComparisonOption.Text = UniquenessComparisonTypes.Paired.ToString();
            this._pairedComparisonOption.Left = x;
            this._pairedComparisonOption.Top = 14;
            this._pairedComparisonOption.CheckedChanged += new EventHandler(UniquenessComparisonType_CheckedChanged);

            this._cumulativeComparisonOption.Text = UniquenessComparisonTypes.Cumulative.ToString();
            // The second button is placed directly after the first button's current width, on the
            // same row.
            this._cumulativeComparisonOption.Left = this._pairedComparisonOption.Left + this._pairedComparisonOption.Width;
            this._cumulativeComparisonOption.Top = this._pairedComparisonOption.Top;
            this._cumulativeComparisonOption.CheckedChanged += new EventHandler(UniquenessComparisonType_CheckedChanged);

            // uniqueness by type group
            this._uniquenessByTypeGroupBox.Text = "Uniqueness by";
            this._uniquenessByTypeGroupBox.Left = x;
            // The second radio group sits below the first. Its top is the radio row's top (14)
            // plus the button height and 30 pixels, measured inside the uniqueness group.
            this._uniquenessByTypeGroupBox.Top = this._cumulativeComparisonOption.Top + this._cumulativeComparisonOption.Height + 30;
            this._uniquenessByTypeGroupBox.Width = this._uniquenessGroupBox.Width - this._uniquenessByTypeGroupBox.Left - 20;
            this._uniquenessByTypeGroupBox.Height = 45;
            this._uniquenessByTypeGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            // Count and Area captions come from UniquenessByTypes the same way, for the same
            // parsing reason.
            this._byCountUniquenessOption.Text = UniquenessByTypes.Count.ToString();
            this._byCountUniquenessOption.Left = x;
            this._byCountUniquenessOption.Top = 14;
            this._byCountUniquenessOption.CheckedChanged += new EventHandler(this.UniquenessByType_CheckedChanged);

            this._byAreaUniquenessOption.Text = UniquenessByTypes.Area.ToString();
            this._byAreaUniquenessOption.Left = this._byCountUniquenessOption.Left + this._byCountUniquenessOption.Width;
            this._byAreaUniquenessOption.Top = this._byCountUniquenessOption.Top;
            this._byAreaUniquenessOption.CheckedChanged += new EventHandler(this.UniquenessByType_CheckedChanged);

            // uniqueness percentages label
            this._uniquePercentagesLabel.Text = "Percentage Unique Values (comma separated list)";
            this._uniquePercentagesLabel.Left = x;
            // The percentages label and box are stacked under the by-type group, still inside the
            // uniqueness group.
            this._uniquePercentagesLabel.Top = this._uniquenessByTypeGroupBox.Top + this._uniquenessByTypeGroupBox.Height + 10;
            this._uniquePercentagesLabel.AutoSize = true;

            // uniqueness percentages text box
            this._uniquePercentagesTextBox.Left = x;
            this._uniquePercentagesTextBox.Top = this._uniquePercentagesLabel.Top + this._uniquePercentagesLabel.Height + 8;
            this._uniquePercentagesTextBox.Width = this._uniquenessGroupBox.Width - this._uniquePercentagesTextBox.Left - 20;
            this._uniquePercentagesTextBox.Height = 20;
            this._uniquePercentagesTextBox.TextChanged += new EventHandler(UniquePercentagesTextBox_TextChanged);
            // Anchored left and right, so the box widens with the uniqueness group when
            // HandlerForm_Resize changes that group's width.
            this._uniquePercentagesTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            // summary group
            this._summaryGroupBox.Text = "Summary";
            this._summaryGroupBox.Left = x;
            // The summary group is positioned from the identifier label, 16 pixels below it.
            this._summaryGroupBox.Top = this._benchmarkIdentifierLabel.Top + this._benchmarkIdentifierLabel.Height + 16;
            this._summaryGroupBox.Width = this._panel.Width - this._summaryGroupBox.Left - 20;
            this._summaryGroupBox.Height = 85;
            this._summaryGroupBox.CheckChanged += new EventHandler<EventArgs>(SummaryGroupBox_CheckChanged);

            // summary intactness label
            this._summaryIntactnessValuesLabel.Text = "Benchmark-Level Intactness Values (comma seperated list)";
            this._summaryIntactnessValuesLabel.Left = x;
            // The label's own height is used as its top offset, which keeps it clear of the group
            // caption.
            this._summaryIntactnessValuesLabel.Top = this._summaryIntactnessValuesLabel.Height;
            this._summaryIntactnessValuesLabel.AutoSize = true;

            // summary intactness text box
            this._summaryIntactnessValuesTextBox.Left = this._summaryIntactnessValuesLabel.Left + this._summaryIntactnessValuesLabel.Width + 5;
            this._summaryIntactnessValuesTextBox.Top = this._summaryIntactnessValuesLabel.Top;
            this._summaryIntactnessValuesTextBox.Width = this._summaryGroupBox.Width - this._summaryIntactnessValuesTextBox.Left - 20;
            this._summaryIntactnessValuesTextBox.Height = 20;
            this._summaryIntactnessValuesTextBox.TextChanged += new EventHandler(SummaryIntactnessValuesTextBox_TextChanged);
            this._summaryIntactnessValuesTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            // summary area target proportions label
            this._summaryAreaTargetProportionsLabel.Text = "Area Target Proportions (comma seperated list)";
            this._summaryAreaTargetProportionsLabel.Left = x;
            // The second summary row sits 15 pixels below the first label.
            this._summaryAreaTargetProportionsLabel.Top = this._summaryIntactnessValuesLabel.Top + this._summaryIntactnessValuesLabel.Height + 15;
            this._summaryAreaTargetProportionsLabel.AutoSize = true;

            // summary area target proportions text box
            this._summaryAreaTargetProportionsTextBox.Left = this._summaryAreaTargetProportionsLabel.Left + this._summaryAreaTargetProportionsLabel.Width + 5;
            this._summaryAreaTargetProportionsTextBox.Top = this._summaryAreaTargetProportionsLabel.Top;
            this._summaryAreaTargetProportionsTextBox.Width = this._summaryGroupBox.Width - this._summaryAreaTargetProportionsTextBox.Left - 20;
            this._summaryAreaTargetProportionsTextBox.Height = 20;
            this._summaryAreaTargetProportionsTextBox.TextChanged += new EventHandler(SummaryAreaTargetProportionsTextBox_TextChanged);
            this._summaryAreaTargetProportionsTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            // process button
            this._processButton.Text = "Process";
            this._processButton.Width = 70;
            this._processButton.Height = 35;
            // Centered in the panel. With a 622 pixel panel: 311 - 35 = 276. HandlerForm_Resize
            // repeats this on each resize.
            this._processButton.Left = this._panel.Width / 2 - this._processButton.Width / 2;
            // The button sits 8 pixels under the summary group.
            this._processButton.Top = this._summaryGroupBox.Top + this._summaryGroupBox.Height + 8;
            this._processButton.Click += new EventHandler(this.ProcessButton_Click);

            // view results status label
            this._viewResultsStatusLabel.IsLink = true;
            this._viewResultsStatusLabel.LinkBehavior = LinkBehavior.AlwaysUnderline;
            this._viewResultsStatusLabel.Click += new EventHandler(ViewResultsStatusLabel_Click);
        }

        /// <summary>
        /// Accepts the drag only when it carries file paths from the shell. Any other data, such as
        /// plain text, is refused with no effect.
        /// </summary>
        private void OutputFilenameTextBox_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.All;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        private void OutputFilenameTextBox_DragDrop(object sender, DragEventArgs e)
        {
            // FileDrop data is an array of full paths. Only the first is used, so when several
            // files are dropped the rest are ignored. Setting Text raises TextChanged, which
            // notifies the presenter exactly as typing would.
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop, false);
            this._builderOutputFilenameTextBox.Text = files[0];
        }

        /// <summary>
        /// Same acceptance rule as the other drop targets, shared by the land and water boxes.
        /// </summary>
        private void OutputAreaFilenameTextBox_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.All;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        private void OutputAreaFilenameTextBox_DragDrop(object sender, DragEventArgs e)
        {
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop, false);
            // The box that received the drop is the target. If sender is not a TextBox, the land
            // box is used.
            TextBox target = sender as TextBox ?? this._builderOutputAreaLandFilenameTextBox;
            target.Text = files[0];
        }

        private void UpstreamFilenameTextBox_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.All;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Puts the first dropped path into the upstream box. The presenter hears of it through
        /// TextChanged.
        /// </summary>
        private void UpstreamFilenameTextBox_DragDrop(object sender, DragEventArgs e)
        {
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop, false);
            this._builderUpstreamFilenameTextBox.Text = files[0];
        }

        private void DownstreamFilenameTextBox_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.All;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Puts the first dropped path into the downstream box. The presenter hears of it through
        /// TextChanged.
        /// </summary>
        private void DownstreamFilenameTextBox_DragDrop(object sender, DragEventArgs e)
        {
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop, false);
            this._builderDownstreamFilenameTextBox.Text = files[0];
        }

        #region Events
        private void BuilderOutputFilenameTextBox_TextChanged(object sender, EventArgs e)
        {
            // The file handlers pass the text box itself along with its text. The numeric and list
            // handlers below pass only the text.
            this._presenter.BuilderOutputFilenameChanged(this._builderOutputFilenameTextBox, this._builderOutputFilenameTextBox.Text);
        }
        private void BuilderOutputAreaLandFilenameTextBox_TextChanged(object sender, EventArgs e)
        {
            this._presenter.BuilderOutputAreaLandFilenameChanged(this._builderOutputAreaLandFilenameTextBox, this._builderOutputAreaLandFilenameTextBox.Text);
        }
        private void BuilderOutputAreaWaterFilenameTextBox_TextChanged(object sender, EventArgs e)
        {
            this._presenter.BuilderOutputAreaWaterFilenameChanged(this._builderOutputAreaWaterFilenameTextBox, this._builderOutputAreaWaterFilenameTextBox.Text);
        }
        private void BuilderUpstreamFilenameTextBox_TextChanged(object sender, EventArgs e)
        {
            this._presenter.BuilderUpstreamFilenameChanged(this._builderUpstreamFilenameTextBox, this._builderUpstreamFilenameTextBox.Text);
        }
        private void BuilderDownstreamFilenameTextBox_TextChanged(object sender, EventArgs e)
        {
            this._presenter.BuilderDownstreamFilenameChanged(this._builderDownstreamFilenameTextBox, this._builderDownstreamFilenameTextBox.Text);
        }

        private void BenchmarkIntactnessTextBox_TextChanged(object sender, EventArgs e)
        {
            // Forwards the raw text on every change, including partial input such as "0." while
            // the user is typing.
            this._presenter.BenchmarkIntactnessChanged(this._benchmarkIntactnessTextBox.Text);
        }

        private void AreaTargetProportionTextBox_TextChanged(object sender, EventArgs e)
        {
            this._presenter.AreaTargetProportionChanged(this._areaTargetProportionTextBox.Text);
        }
        private void BenchmarkIdentifierTextBox_TextChanged(object sender, EventArgs e)
        {
            this._presenter.BenchmarkIdentifierChanged(this._benchmarkIdentifierTextBox.Text);
        }

        private void UniquePercentagesTextBox_TextChanged(object sender, EventArgs e)
        {
            // The comma-separated percentage list is forwarded unparsed.
            this._presenter.UniquePercentagesChanged(this._uniquePercentagesTextBox.Text);
        }

        private void SummaryIntactnessValuesTextBox_TextChanged(object sender, EventArgs e)
        {
            this._presenter.SummaryIntactnessValuesChanged(this._summaryIntactnessValuesTextBox.Text);
        }
        private void SummaryAreaTargetProportionsTextBox_TextChanged(object sender, EventArgs e)
        {
            this._presenter.SummaryAreaTargetProportionsChanged(this._summaryAreaTargetProportionsTextBox.Text);
        }

        private void OpenBuilderOutputFileButton_Click(object sender, EventArgs e)
        {
            // The presenter chooses the file, typically through GetFilename, and writes it back
            // through BuilderOutputFile.
            this._presenter.GetBuilderOutputFile();
        }
        private void OpenBuilderOutputAreaLandFileButton_Click(object sender, EventArgs e)
        {
            this._presenter.GetBuilderOutputAreaLandFile();
        }
        private void OpenBuilderOutputAreaWaterFileButton_Click(object sender, EventArgs e)
        {
            this._presenter.GetBuilderOutputAreaWaterFile();
        }
        private void OpenBuilderUpstreamFileButton_Click(object sender, EventArgs e)
        {
            // The upstream and downstream buttons call presenter methods named ...Filename, unlike
            // the three above.
            this._presenter.GetBuilderUpstreamFilename();
        }
        private void OpenBuilderDownstreamFileButton_Click(object sender, EventArgs e)
        {
            this._presenter.GetBuilderDownstreamFilename();
        }

        private void UniquenessGroupBox_CheckChanged(object sender, EventArgs e)
        {
            // The cast assumes this handler is attached only to a CheckGroupBox, as done for the
            // uniqueness group.
            CheckGroupBox checkGroupBox = (CheckGroupBox)sender;
            this._presenter.UniquenessEnableChanged(checkGroupBox.Checked);
        }

        private void UniquenessComparisonType_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton sender_rb = (RadioButton)sender;
            // This runs both for the button that becomes checked and for the one that becomes
            // unchecked. One click therefore reports two types, the unchecked button first or
            // second depending on event order. The caption must be an exact enum name or
            // Enum.Parse throws.
            UniquenessComparisonTypes comparisonType = (UniquenessComparisonTypes)Enum.Parse(typeof(UniquenessComparisonTypes), sender_rb.Text);
            this._presenter.UniquenessComparisonTypeChanged(comparisonType);
        }

        /// <summary>
        /// Both buttons share this handler. It also runs for the button being unchecked.
        /// </summary>
        private void UniquenessByType_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton sender_rb = (RadioButton)sender;
            // The caption is parsed back into the enum. This works only while captions are set
            // from UniquenessByTypes names.
            UniquenessByTypes byType = (UniquenessByTypes)Enum.Parse(typeof(UniquenessByTypes), sender_rb.Text);
            this._presenter.UniquenessByTypeChanged(byType);
        }

        private void SummaryGroupBox_CheckChanged(object sender, EventArgs e)
        {
            // Forwards the summary group's new checked state.
            CheckGroupBox checkGroupBox = (CheckGroupBox)sender;
            this._presenter.SummaryEnableChanged(checkGroupBox.Checked);
        }

        private void ProcessButton_Click(object sender, EventArgs e)
        {
            // Processing is started by the presenter. The view methods below marshal with Invoke
            // so a background run can update the form.
            this._presenter.RunHandlerThreaded();
        }

        private void ViewResultsStatusLabel_Click(object sender, EventArgs e)
        {
            this._presenter.ViewResults();
        }
        private void HandlerForm_Load(object sender, EventArgs e)
        {
            // Runs when the form first loads, so the presenter must already be set by Initialize.
            this._presenter.ShowStatsStatusLabel();
        }

        /// <summary>
        /// Most children are not anchored, so the file boxes, both groups and the process button
        /// are resized or re-centred by hand here. Any exception is swallowed so a layout failure
        /// never stops the resize.
        /// </summary>
        private void HandlerForm_Resize(object sender, EventArgs e)
        {
            try
            {
                // Builder output file
                this._builderOutputFilenameTextBox.Width = this._panel.Width - this._builderOutputFilenameTextBox.Left - 30;
                // Builder output area land file
                this._builderOutputAreaLandFilenameTextBox.Width = this._panel.Width - this._builderOutputAreaLandFilenameTextBox.Left - 30;
                // Builder output area water file
                this._builderOutputAreaWaterFilenameTextBox.Width = this._panel.Width - this._builderOutputAreaWaterFilenameTextBox.Left - 30;
                // Builder upstream file
                this._builderUpstreamFilenameTextBox.Width = this._panel.Width - this._builderUpstreamFilenameTextBox.Left - 30;
                // Builder downstream file
                this._builderDownstreamFilenameTextBox.Width = this._panel.Width - this._builderDownstreamFilenameTextBox.Left - 30;
                // _uniquenessGroupBox
                this._uniquenessGroupBox.Width = this._panel.Width - this._uniquenessGroupBox.Left - 30;
                // _summaryGroupBox
                this._summaryGroupBox.Width = this._panel.Width - this._summaryGroupBox.Left - 30;
                // process button
                this._processButton.Left = (this._panel.Width / 2) - (this._processButton.Width / 2);
            }
            catch { }
        }

        private void HandlerForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The presenter decides whether the form may close. If it returns false the close is
            // cancelled and the window stays open.
            if (!this._presenter.CanViewClose())
            {
                e.Cancel = true;
            }
        }
        #endregion

        // IHandlerView Methods
        public void ShowErrorMessage(string text, string caption)
        {
            // Invoke is synchronous, so a worker thread that reports an error waits here until the
            // user dismisses the box.
            if (this.InvokeRequired == true)
            {
                this.Invoke((MethodInvoker)delegate
                {
                    // The form is passed as the owner, so the message box is modal to this window.
                    MessageBoxEx.Show(this, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                });
            }
            else
            {
                MessageBoxEx.Show(this, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        public void SetControlToolTip(Control ctrl, string caption)
        {
            // Unlike the other view methods, this does no InvokeRequired check before touching the
            // tooltip.
            this._toolTip.SetToolTip(ctrl, caption);
        }
        public void ShowProgressStatus(string text)
        {
            // When called off the UI thread, it re-enters itself through the status strip's
            // Invoke. The second call sees InvokeRequired false and sets the label, so the
            // recursion is only one level deep.
            if (this._statusStrip.InvokeRequired == true)
            {
                this._statusStrip.Invoke((MethodInvoker)delegate { this.ShowProgressStatus(text); });
            }
            else
            {
                this._statusLabel.Text = text;
            }
        }
        public void UpdateViewResultsStatus(string text)
        {
            // Same one-level marshalling as ShowProgressStatus, applied to the view-results link
            // text.
            if (this._statusStrip.InvokeRequired == true)
            {
                this._statusStrip.Invoke((MethodInvoker)delegate { this.UpdateViewResultsStatus(text); });
            }
            else
            {
                this._viewResultsStatusLabel.Text = text;
            }
        }

        /// <summary>
        /// Opens a modal file dialog with the given filters. If the current path names an existing
        /// file, the dialog starts in that file's folder with the filter matching its extension
        /// selected. It returns the chosen path, or null when the user cancels.
        /// </summary>
        public string GetFilename(string currentFilename, FileDialogFilter fileFilters)
        {
            using (FileDialog oDlg = new OpenFileDialog())
            {
                oDlg.Filter = fileFilters.FilterString;
                oDlg.FilterIndex = 0;

                // current filename if it exists
                if ((System.IO.File.Exists(currentFilename) == true) && (System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(currentFilename)) == true))
                {
                    oDlg.InitialDirectory = System.IO.Path.GetDirectoryName(currentFilename);
                    string filenameExt = System.IO.Path.GetExtension(currentFilename);
                    // The filter is chosen by extension. For example, a current ".csv" file
                    // preselects whatever index GetIndex returns for ".csv".
                    oDlg.FilterIndex = fileFilters.GetIndex(filenameExt);
                }

                if (oDlg.ShowDialog() == DialogResult.OK)
                {
                    return oDlg.FileName;
                }
            }
            // Reached only when the dialog is not confirmed with OK.
            return null;
        }
        /// <summary>
        /// Toggles every input while processing runs. It covers all five open buttons and text
        /// boxes, the numeric and identifier boxes, and both groups; the group boxes take their
        /// nested controls with them. The process button and results link are handled by their own
        /// methods.
        /// </summary>
        public void EnableControls(bool enable)
        {
            if (this.InvokeRequired == true)
            {
                this.Invoke((MethodInvoker)delegate
                {
                    this.EnableControls(enable);
                });
            }
            else
            {
                this._openBuilderOutputFileButton.Enabled = enable;
                this._builderOutputFilenameTextBox.Enabled = enable;
                this._openBuilderOutputAreaLandFileButton.Enabled = enable;
                this._openBuilderOutputAreaWaterFileButton.Enabled = enable;
                this._builderOutputAreaLandFilenameTextBox.Enabled = enable;
                this._builderOutputAreaWaterFilenameTextBox.Enabled = enable;
                this._openBuilderUpstreamFileButton.Enabled = enable;
                this._openBuilderDownstreamFileButton.Enabled = enable;
                this._builderUpstreamFilenameTextBox.Enabled = enable;
                this._builderDownstreamFilenameTextBox.Enabled = enable;
                this._benchmarkIntactnessTextBox.Enabled = enable;
                this._areaTargetProportionTextBox.Enabled = enable;
                this._benchmarkIdentifierTextBox.Enabled = enable;
                this._uniquenessGroupBox.Enabled = enable;
                this._summaryGroupBox.Enabled = enable;
            }
        }
        public void EnableProcessButton(bool enable)
        {
            // The process button is enabled separately, so the presenter can control it apart from
            // the inputs.
            if (this._processButton.InvokeRequired == true)
            {
                this._processButton.Invoke((MethodInvoker)delegate { this.EnableProcessButton(enable); });
            }
            else
            {
                this._processButton.Enabled = enable;
            }
        }
        public void EnableViewResultsStatusLabel(bool enable)
        {
            // Marshals through the status strip like the other status methods.
            if (this._statusStrip.InvokeRequired == true)
            {
                this._statusStrip.Invoke((MethodInvoker)delegate { this.EnableViewResultsStatusLabel(enable); });
            }
            else
            {
                // Visible and Enabled are set together, so a hidden link is never clickable.
                this._viewResultsStatusLabel.Visible = enable;
                this._viewResultsStatusLabel.Enabled = enable;
            }
        }

        /// <summary>
        /// The bitmaps, icon and tooltip created in code are not added to components, so they are
        /// disposed here after the controls that show them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The icon reference is taken before base.Dispose so it can still be released
            // afterwards.
            Icon icon = this.Icon;
            base.Dispose(disposing);
            // Images and the tooltip are released only on an explicit Dispose, not on a finalizer
            // pass, where other managed objects may already be gone.
            if (disposing)
            {
                icon.Dispose();
                this._toolTip.Dispose();
                this._openFileImage.Dispose();
                this._inputImage.Dispose();
                this._invalidImage.Dispose();
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // HandlerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Name = "HandlerForm";
            this.Text = "Handler";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
