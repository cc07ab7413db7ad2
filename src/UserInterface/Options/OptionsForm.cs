/*
 * Builds the options dialog in code. A tab control holds a performance page with a worker-count
 * spinner, an explanatory label and a core-count label, and a logging check box sits on a separate
 * debug panel. Initialize must run before the form is shown: it applies the designer settings,
 * attaches the controls, lays them out from the form's size at that moment, then sets the icon,
 * the final size and the event handlers. Spinner and check box changes go straight to the
 * presenter. The core-count label setter marshals itself onto the UI thread.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace BenchmarkBuilder.UserInterface.Options
{
  public class OptionsForm : Form, IOptionsView
  {
    // private member variables.
    private const int maxLabelHeight = 115;
    private OptionsPresenter _presenter;
    private System.ComponentModel.IContainer components = null;
    private TabControl _tabControl = new TabControl();
    private TabPage _performanceTabPage = new TabPage();
    private Panel _perfPanel = new Panel();
    private Label _backgroundWorkersLabel = new Label();
    private NumericUpDown _backgroundWorkersNumericUpDown = new NumericUpDown();
    private Label _coreCountLabel = new Label();
    private TabPage _debugTabPage = new TabPage();
    private Panel _debugPanel = new Panel();
    private CheckBox _enableLoggingCheckBox = new CheckBox();

    #region Constructors

    public OptionsForm()
    {
    }

    #endregion

    /// <summary>
    /// Order matters: the designer step sets the 292x273 client size used for layout, and
    /// InitializeForm enlarges the form afterwards so the anchored controls stretch to fit.
    /// </summary>
    public void Initialize(OptionsPresenter optPresenter)
    {
      _presenter = optPresenter;

      InitializeComponent();
      AddControls();
      InitializeControls();
      InitializeForm();
    }

    private void AddControls()
    {
      // Form
      this.Controls.Add(_tabControl);

      // Tab control
      _tabControl.Controls.Add(_performanceTabPage);

      // Performance tab page
      _performanceTabPage.Controls.Add(_perfPanel);

      // Perform Panel
      _perfPanel.Controls.Add(_backgroundWorkersLabel);
      _perfPanel.Controls.Add(_backgroundWorkersNumericUpDown);
      _perfPanel.Controls.Add(_coreCountLabel);

      // Debug tab page
      _debugTabPage.Controls.Add(_debugPanel);

      // Add the debug panel and its controls.
      _debugPanel.Controls.Add(_enableLoggingCheckBox);
    }

    /// <summary>
    /// The icon is loaded from the embedded resource with this exact name.
    /// </summary>
    private void InitializeForm()
    {
      // Icon
      Assembly dataAssembly = Assembly.GetExecutingAssembly();
      this.Icon = new System.Drawing.Icon(dataAssembly.GetManifestResourceStream("BenchmarkBuilder.Images.Options.ico"));

      this.MinimizeBox = false;
      this.MaximizeBox = false;

      // Delegates
      this.Resize += new EventHandler(OptionsForm_Resize);
      this.FormClosing += new FormClosingEventHandler(OptionsForm_FormClosing);
      this.Shown += new EventHandler(OptionsForm_Shown);
      // Resizing here, after layout, widens and heightens the tab control and panels, because they
      // are anchored on all four sides.
      this.Width = 450;
      this.Height = 340;
    }

    private void InitializeControls()
    {
      // TabControl
      _tabControl.Left = 10;
      _tabControl.Top = 10;
      // _perfPanel.Top is still 0 here because it is set further down. For example, a 300-pixel
      // form with a 23-pixel caption and 4-pixel frame borders gives 300 - 0 - 23 - 8 - 30 = 239.
      _tabControl.Height = this.Height - _perfPanel.Top - SystemInformation.CaptionHeight - SystemInformation.FrameBorderSize.Width * 2 - 30;
      _tabControl.Width = this.Width - SystemInformation.FrameBorderSize.Width * 2 - 20;
      _tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

      // Performance TabPage
      _performanceTabPage.Text = "Performance";

      // Performance Panel
      _perfPanel.Left = 10;
      _perfPanel.Top = 10;
      // The panel is sized from the tab page's size before the page has been laid out; anchoring
      // then keeps the 10-pixel margins as the page grows.
      _perfPanel.Width = _performanceTabPage.Width - 20;
      _perfPanel.Height = _performanceTabPage.Height - _performanceTabPage.Top - 20;
      _perfPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      _perfPanel.BorderStyle = BorderStyle.FixedSingle;

      // Background Workers controls
      int workerControlsLeftValue = 10;
      _backgroundWorkersLabel.Left = workerControlsLeftValue;
      _backgroundWorkersLabel.Top = 10;
      _backgroundWorkersLabel.AutoSize = true;
      _backgroundWorkersLabel.Text = "Choosing more than one background worker will allow multiple builder processes to run concurrently." +
                                     " For optimal performance, this value should be the same as the number of physical CPU cores." +
                                     " Selecting a value higher than the number of cores can degrade performance!" +
                                     "\n\nSetting a value of 0 will automatically determine the optimal number of workers. This works only for Windows XP SP3 or newer OS." +
                                     " Otherwise, only 1 worker will be utilized.";
      // With AutoSize on, this cap makes the long text wrap within the panel width less 20 and
      // stop at 115 pixels tall.
      _backgroundWorkersLabel.MaximumSize = new System.Drawing.Size(_perfPanel.Width - 20, maxLabelHeight);
      _backgroundWorkersLabel.Width = _perfPanel.Width - 20;
      _backgroundWorkersLabel.Height = maxLabelHeight;


      _backgroundWorkersNumericUpDown.Left = workerControlsLeftValue;
      // Places the spinner directly below the label, using the label's height.
      _backgroundWorkersNumericUpDown.Top = _backgroundWorkersLabel.Top + _backgroundWorkersLabel.Height;
      _backgroundWorkersNumericUpDown.Width = 50;
      _backgroundWorkersNumericUpDown.Height = 70;
      _backgroundWorkersNumericUpDown.ValueChanged += new EventHandler(BackgroundWorkersNumericUpDown_ValueChanged);

      _coreCountLabel.Left = workerControlsLeftValue;
      _coreCountLabel.Top = _backgroundWorkersNumericUpDown.Top + _backgroundWorkersNumericUpDown.Height + 20;
      // Placeholder text, replaced when the presenter's core count arrives through
      // SetCoreCountLabel.
      _coreCountLabel.Text = "This system has ? cores.";
      _coreCountLabel.AutoSize = true;

      // Debug Tab Page
      _debugTabPage.Text = "Debug";

      // Debug Panel
      _debugPanel.Left = 10;
      _debugPanel.Top = 10;
      _debugPanel.Width = _debugTabPage.Width - 20;
      _debugPanel.Height = _debugTabPage.Height - _debugTabPage.Top - 20;
      _debugPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      _debugPanel.BorderStyle = BorderStyle.FixedSingle;

      // Debug check box
      int labelLeftValue = 10;
      _enableLoggingCheckBox.Left = labelLeftValue;
      _enableLoggingCheckBox.Top = 10;
      _enableLoggingCheckBox.Text = "Enable logging";
      _enableLoggingCheckBox.CheckStateChanged += new EventHandler(EnableLoggingCheckBox_CheckStateChanged);
    }

    #region EventHandlers

    private void BackgroundWorkersNumericUpDown_ValueChanged(object sender, EventArgs e)
    {
      // The spinner's decimal Value is cast to int, and the presenter writes it into the setup at
      // once.
      _presenter.BackgroundWorkersChanged((int)_backgroundWorkersNumericUpDown.Value);
    }

    private void EnableLoggingCheckBox_CheckStateChanged(object sender, EventArgs e)
    {
      _presenter.EnableLoggingChanged(_enableLoggingCheckBox.Checked);
    }

    /// <summary>
    /// Once the form is shown the panel has its real width, so the label's wrap width is
    /// recomputed.
    /// </summary>
    private void OptionsForm_Shown(object sender, EventArgs e)
    {
      _backgroundWorkersLabel.MaximumSize = new System.Drawing.Size(_perfPanel.Width - 20, maxLabelHeight);
    }

    /// <summary>
    /// Widens the tab control to the form width less 20 and recomputes the label's cap. Any
    /// exception raised here is ignored.
    /// </summary>
    private void OptionsForm_Resize(object sender, EventArgs e)
    {
      try
      {
        _tabControl.Width = this.Width - 20;
        _backgroundWorkersLabel.MaximumSize = new System.Drawing.Size(_perfPanel.Width - 20, maxLabelHeight);
      }
      catch
      {
      }
    }

    private void OptionsForm_FormClosing(object sender, FormClosingEventArgs e)
    {
    }

    #endregion

    #region Interface members
    public int NumberOfBackgroundWorkers
    {
      get
      {
        return (int)_backgroundWorkersNumericUpDown.Value;
      }
      set
      {
        // No range is set on the spinner, so the NumericUpDown default of 0 to 100 applies, and a
        // value outside that range throws ArgumentOutOfRangeException. A changed value raises
        // ValueChanged, which reports it to the presenter.
        _backgroundWorkersNumericUpDown.Value = value;
      }
    }

    /// <summary>
    /// May be called from a worker thread. In that case it re-runs itself on the label's UI thread
    /// through Invoke, which waits until the text has been set.
    /// </summary>
    public void SetCoreCountLabel(string text)
    {
      if (_coreCountLabel.InvokeRequired)
      {
        _coreCountLabel.Invoke(new MethodInvoker(() => { this.SetCoreCountLabel(text); }));
      }
      else
      {
        _coreCountLabel.Text = text;
      }
    }

    public bool EnableLogging
    {
      get
      {
        return _enableLoggingCheckBox.Checked;
      }
      set
      {
        _enableLoggingCheckBox.Checked = value;
      }
    }

    /// <summary>
    /// Write-only: true disables both editable controls, and false enables them.
    /// </summary>
    public bool IsDisabled
    {
      set
      {
        _backgroundWorkersNumericUpDown.Enabled = !value;
        _enableLoggingCheckBox.Enabled = !value;
      }
    }
    #endregion

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // OptionsForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(292, 273);
      this.Name = "OptionsForm";
      this.Text = "Options";
      this.ResumeLayout(false);

    }
    #endregion
  }
}
