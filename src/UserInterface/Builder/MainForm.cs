/*
 * MainForm builds the builder's main window in code and serves as the view behind IBuilderView: it
 * forwards menu, toolbar, panel, drag-drop and closing events to a BuilderPresenter, and exposes
 * getters, setters and enable switches that the presenter drives. The constructor lays out the tab
 * control with the Run and Data panels and adds the three strips. The menu items, toolbar buttons
 * and status strip contents are built later, in the Load handler, after the presenter has set the
 * view's properties. Initialize must therefore supply a presenter before the form loads, because
 * Load and every handler dereference _presenter. The Run and Data properties read and write
 * straight through to RunPanel and DataPanel, so the panels hold those values. The progress
 * setters, ShowProgressStatus, ShowErrorMessage and EnableInterface move themselves onto the UI
 * thread, so background work can report through them.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Management;
using System.Reflection;
using System.Windows.Forms;

using BenchmarkBuilder.Controls;
using BenchmarkBuilder.Utils;

using Quamezo.UI;

#endregion

namespace BenchmarkBuilder.UserInterface.Builder
{
	public partial class MainForm : Form, IBuilderView
	{
		#region Variables

		/// <summary>
		/// These are created in InitializeControls because their sizes are computed from the form's
		/// Width and Height, which are only set once InitializeComponent has run.
		/// </summary>
		private TabControl _tabControl;
		private TabPage _dataTabPage;
		private TabPage _runTabPage;
		private RunPanel _runPanel;
		private DataPanel _dataPanel;

		/// <summary>
		/// The menu items are created with the form, but they are added to their strips and wired
		/// to handlers only in InitializeMenu, which runs from the Load handler.
		/// </summary>
		private MenuStrip _mainMenuStrip = new MenuStrip();
		private ToolStripMenuItem _fileToolStripMenuItem = new ToolStripMenuItem("File");
		private ToolStripMenuItem _newProjectToolStripMenuItem = new ToolStripMenuItem("New Project");
		private ToolStripMenuItem _openProjectToolStripMenuItem = new ToolStripMenuItem("Open Project");
		private ToolStripMenuItem _closeProjectToolStripMenuItem = new ToolStripMenuItem("Close Project");
		private ToolStripMenuItem _saveProjectToolStripMenuItem = new ToolStripMenuItem("Save");
		private ToolStripMenuItem _saveAsProjectToolStripMenuItem = new ToolStripMenuItem("Save As");
		/// <summary>
		/// UpdateRecentProjectsList rebuilds this drop-down from scratch, and each child's Text is
		/// the project path that RecentProjects_Click opens.
		/// </summary>
		private ToolStripMenuItem _fileRecentProjectsToolStripMenuItem = new ToolStripMenuItem("Recent Projects");
		private ToolStripMenuItem _exitToolStripMenuItem = new ToolStripMenuItem("Exit");
		private ToolStripMenuItem _toolsToolStripMenuItem = new ToolStripMenuItem("Tools");
		private ToolStripMenuItem _handlerToolStripMenuItem = new ToolStripMenuItem("Handler");
		private ToolStripMenuItem _combineRankerToolStripMenuItem = new ToolStripMenuItem("Combine Ranker Input");
		private ToolStripMenuItem _optionsToolStripMenuItem = new ToolStripMenuItem("Options");
		private ToolStripMenuItem _helpToolStripMenuItem = new ToolStripMenuItem("Help");
		private ToolStripMenuItem _aboutToolStripMenuItem = new ToolStripMenuItem("About");

		private ToolStrip _mainToolStrip = new ToolStrip();

		private ToolStripButton _openProjectToolStripButton = new ToolStripButton();

		private ToolStripButton _saveProjectToolStripButton = new ToolStripButton();

		private ToolStripButton _handlerToolStripButton = new ToolStripButton();

		private StatusStrip _mainStatusStrip = new StatusStrip();

		/// <summary>
		/// Its range and value are set from outside through SetMinProgressValue,
		/// SetMaxProgressValue and SetProgressValue; the label beside it shows either the "Seed n
		/// of max" text or any status text.
		/// </summary>
		private ToolStripProgressBar _mainProgressBar = new ToolStripProgressBar();
		private ToolStripStatusLabel _mainProgressBarStatusLabel = new ToolStripStatusLabel();

		private ToolStripStatusLabel _mainStatusStripWorkersCountStatusLabel = new ToolStripStatusLabel();
		private ToolStripStatusLabel _mainStatusStripWorkersImageStatusLabel = new ToolStripStatusLabel();

		private ToolTip _toolTip = new ToolTip();

		/// <summary>
		/// These are loaded once in InitializeControls and shared, so one Bitmap instance can back
		/// both a menu item and a toolbar button.
		/// </summary>
		private Bitmap _newProjectFileImage;
		private Bitmap _openProjectImage;
		private Bitmap _closeProjectImage;
		private Bitmap _openFileImage;
		private Bitmap _saveFileImage;
		private Bitmap _workersImage;
		private Bitmap _handlerImage;
		private Bitmap _optionsImage;
		/// <summary>
		/// Every embedded icon is looked up through this assembly; a resource name that matches
		/// nothing yields a null stream, and building the Bitmap then throws.
		/// </summary>
		private Assembly _assembly = Assembly.GetExecutingAssembly();

		/// <summary>
		/// This is set only through Initialize and stays null until then, yet MainForm_Load and
		/// every forwarding handler use it.
		/// </summary>
		private BuilderPresenter _presenter;

		#endregion

		#region Constructor(s)

		public MainForm()
		{
			// Designer setup must run first because it fixes ClientSize, and InitializeControls
			// reads the resulting Width and Height when it sizes the tab control.
			InitializeComponent();

			InitializeControls();
		}

		/// <summary>
		/// Call this before the form is shown, because MainForm_Load immediately calls
		/// _presenter.SetViewProperties.
		/// </summary>
		public void Initialize(BuilderPresenter buildPresenter)
		{
			_presenter = buildPresenter;
		}

		#endregion

		#region Event hanlders

		/// <summary>
		/// Builds everything that does not need the presenter: the icons, the three strips, the tab
		/// pages with their panels, the status strip layout, and the event wiring. The tool strip
		/// and menu strip both dock to the top by default, so the order in which they are added to
		/// Controls decides which one sits above the other.
		/// </summary>
		private void InitializeControls()
		{
			// Bitmaps
			_newProjectFileImage = new Bitmap(_assembly.GetManifestResourceStream("BenchmarkBuilder.Images.NewProject.ico"));
			_openProjectImage = new Bitmap(_assembly.GetManifestResourceStream("BenchmarkBuilder.Images.OpenProject.ico"));
			_closeProjectImage = new Bitmap(_assembly.GetManifestResourceStream("BenchmarkBuilder.Images.CloseProject.ico"));
			_openFileImage = new Bitmap(_assembly.GetManifestResourceStream("BenchmarkBuilder.Images.OpenFile.ico"));
			_saveFileImage = new Bitmap(_assembly.GetManifestResourceStream("BenchmarkBuilder.Images.Save.ico"));
			_workersImage = new Bitmap(_assembly.GetManifestResourceStream("BenchmarkBuilder.Images.Workers.ico"));
			_handlerImage = new Bitmap(_assembly.GetManifestResourceStream("BenchmarkBuilder.Images.Handler.ico"));
			_optionsImage = new Bitmap(_assembly.GetManifestResourceStream("BenchmarkBuilder.Images.Options.ico"));

			// Tool strip
			this.Controls.Add(_mainToolStrip);

			// Main menu
			this.Controls.Add(_mainMenuStrip);

			// Status strip
			this.Controls.Add(_mainStatusStrip);

			// File open/save dialog filters
			FileDialogFilter fileDialogFilter = new FileDialogFilter();
			// One filter object is built here and the same instance is handed to both panels, so
			// the Run and Data tabs offer identical CSV, dBASE and all-files choices.
			fileDialogFilter.AddFilter("CSV delimited files (*.csv;*.txt)", "*.csv;*.txt");
			fileDialogFilter.AddFilter("dBASE files (*.dbf)", "*.dbf");
			fileDialogFilter.AddFilter("All files (*.*)", "*.*");

			// Tab control
			_tabControl = new TabControl();
			// A Top of 55 leaves room for the menu strip and toolbar docked above, and a Left of 8
			// sets a margin that the width formula mirrors on the right.
			_tabControl.Top = 55;
			_tabControl.Left = 8;
			// The width is the form width minus both side margins minus both frame borders; for
			// example, a 586-pixel form with a 4-pixel border gives 586 - 16 - 8 = 562.
			_tabControl.Width = this.Width - (_tabControl.Left * 2) - SystemInformation.FrameBorderSize.Width * 2;
			// The height takes the space below Top and subtracts two frame borders, the menu strip
			// and toolbar heights, and 5 more pixels. It is computed only once; the four-way
			// anchor then keeps these gaps when the form is resized later, including through
			// ViewWidth and ViewHeight.
			_tabControl.Height = (this.Height - _tabControl.Top) - (SystemInformation.FrameBorderSize.Width * 2) - _mainMenuStrip.Height - _mainToolStrip.Height - 5;
			_tabControl.Anchor = (AnchorStyles.Right | AnchorStyles.Bottom | AnchorStyles.Top | AnchorStyles.Left);
			this.Controls.Add(_tabControl);

			// Run panel
			_runTabPage = new TabPage();
			// Run is added before Data, so it is the first tab and the one selected when the form
			// opens.
			_runTabPage.Text = "Run";
			_tabControl.Controls.Add(_runTabPage);

			_runPanel = new RunPanel();
			_runPanel.Left = 10;
			_runPanel.Top = 10;
			// The panel is sized from the tab page's current size with a 10-pixel margin on every
			// side, and its anchor keeps that margin as the page resizes.
			_runPanel.Width = _runTabPage.Width - (_runPanel.Left * 2);
			_runPanel.Height = _runTabPage.Height - (_runPanel.Top * 2);
			_runPanel.BorderStyle = BorderStyle.None;
			_runPanel.Anchor = (AnchorStyles.Right | AnchorStyles.Bottom | AnchorStyles.Top | AnchorStyles.Left);
			_runPanel.FileFilters = fileDialogFilter;
			_runTabPage.Controls.Add(_runPanel);

			// Data panel
			_dataTabPage = new TabPage();
			_dataTabPage.Text = "Data";
			_tabControl.Controls.Add(_dataTabPage);

			_dataPanel = new DataPanel();
			_dataPanel.Left = 10;
			_dataPanel.Top = 10;
			// The Data panel uses the same 10-pixel margin and anchoring as the Run panel.
			_dataPanel.Width = _dataTabPage.Width - (_dataPanel.Left * 2);
			_dataPanel.Height = _dataTabPage.Height - (_dataPanel.Top * 2);
			_dataPanel.BorderStyle = BorderStyle.None;
			_dataPanel.Anchor = (AnchorStyles.Right | AnchorStyles.Bottom | AnchorStyles.Top | AnchorStyles.Left);
			_dataPanel.FileFilters = fileDialogFilter;
			_dataTabPage.Controls.Add(_dataPanel);

			// Progress bar on status strip
			_mainProgressBar.Size = new Size(150, 16);
			// Items go in as progress bar, progress label, worker count and worker icon. Because
			// the progress label springs to fill the free width, the two worker labels are pushed
			// to the right end of the strip.
			_mainStatusStrip.Items.Add(_mainProgressBar);
			_mainStatusStrip.Items.Add(_mainProgressBarStatusLabel);
			_mainProgressBarStatusLabel.TextAlign = ContentAlignment.MiddleLeft;
			_mainProgressBarStatusLabel.Spring = true;

			// Worker count label on status strip
			_mainStatusStrip.Items.Add(_mainStatusStripWorkersCountStatusLabel);
			_mainStatusStripWorkersCountStatusLabel.TextAlign = ContentAlignment.MiddleLeft;

			// Background workers label on status strip
			_mainStatusStrip.Items.Add(_mainStatusStripWorkersImageStatusLabel);
			_mainStatusStripWorkersImageStatusLabel.TextAlign = ContentAlignment.MiddleLeft;

			// Send events to presenter
			_dataPanel.ValueChanged += new EventHandler(DataPanel_ValueChanged);
			// Panel events only forward to the presenter, and this form does no validation of its
			// own. ValueChanged from either panel reaches the same ValueHasChanged call, so the
			// presenter is not told which panel changed.
			_runPanel.RunButtonClick += new EventHandler(RunPanel_RunButtonClick);
			_runPanel.ValueChanged += new EventHandler(RunPanel_ValueChanged);

			// Form load, close
			this.Load += new EventHandler(MainForm_Load);
			// Both the window's close box and the Exit menu item (which calls Close) pass through
			// this FormClosing check.
			this.FormClosing += new FormClosingEventHandler(MainForm_FormClosing);

			// Enable form to accept dropped files
			this.AllowDrop = true;
			// DragEnter decides whether a drop is allowed, and DragDrop then hands the dropped
			// path to the presenter.
			this.DragEnter += new DragEventHandler(MainForm_DragEnter);
			this.DragDrop += new DragEventHandler(MainForm_DragDrop);
		}

		/// <summary>
		/// Runs once from MainForm_Load. It attaches the bitmaps, builds the File, Tools and Help
		/// menus in that order, and wires their clicks. It leaves New, Open, Recent Projects, Exit
		/// and all Tools entries enabled, while Close, Save and Save As and the Save button start
		/// disabled.
		/// </summary>
		private void InitializeMenu()
		{
			// Set icons
			_newProjectToolStripMenuItem.Image = _newProjectFileImage;
			_openProjectToolStripMenuItem.Image = _openProjectImage;
			_closeProjectToolStripMenuItem.Image = _closeProjectImage;
			_saveProjectToolStripMenuItem.Image = _saveFileImage;
			_handlerToolStripMenuItem.Image = _handlerImage;
			// Combine Ranker has no icon, so its Image is cleared explicitly.
			_combineRankerToolStripMenuItem.Image = null;

			// Add item to menu
			_mainMenuStrip.Items.Add(_fileToolStripMenuItem);

			// Add items to File menu
			_fileToolStripMenuItem.DropDownItems.Add(_newProjectToolStripMenuItem);
			// Adding the string "-" makes the ToolStrip item collection create a separator instead
			// of a menu item.
			_fileToolStripMenuItem.DropDownItems.Add("-");
			_fileToolStripMenuItem.DropDownItems.Add(_openProjectToolStripMenuItem);
			_fileToolStripMenuItem.DropDownItems.Add(_closeProjectToolStripMenuItem);
			_fileToolStripMenuItem.DropDownItems.Add("-");
			_fileToolStripMenuItem.DropDownItems.Add(_saveProjectToolStripMenuItem);
			_fileToolStripMenuItem.DropDownItems.Add(_saveAsProjectToolStripMenuItem);
			_fileToolStripMenuItem.DropDownItems.Add("-");
			// Recent Projects stays empty until the presenter calls UpdateRecentProjectsList.
			_fileToolStripMenuItem.DropDownItems.Add(_fileRecentProjectsToolStripMenuItem);
			_fileToolStripMenuItem.DropDownItems.Add("-");
			_fileToolStripMenuItem.DropDownItems.Add(_exitToolStripMenuItem);

			// Add items to Tools menu
			_mainMenuStrip.Items.Add(_toolsToolStripMenuItem);
			_toolsToolStripMenuItem.DropDownItems.Add(_handlerToolStripMenuItem);
			_toolsToolStripMenuItem.DropDownItems.Add(_combineRankerToolStripMenuItem);
			_toolsToolStripMenuItem.DropDownItems.Add("-");
			_toolsToolStripMenuItem.DropDownItems.Add(_optionsToolStripMenuItem);

			// Add items to Help menu
			_mainMenuStrip.Items.Add(_helpToolStripMenuItem);
			_helpToolStripMenuItem.DropDownItems.Add(_aboutToolStripMenuItem);

			// Add event handlers to menu items
			_newProjectToolStripMenuItem.Click += new EventHandler(NewProjectToolStripMenuItem_Click);
			_openProjectToolStripMenuItem.Click += new EventHandler(OpenProjectToolStripMenuItem_Click);
			_closeProjectToolStripMenuItem.Click += new EventHandler(CloseProjectToolStripMenuItem_Click);
			_saveProjectToolStripMenuItem.Click += new EventHandler(SaveProjectToolStripMenuItem_Click);
			_saveAsProjectToolStripMenuItem.Click += new EventHandler(SaveAsProjectToolStripMenuItem_Click);
			_exitToolStripMenuItem.Click += new EventHandler(ExitToolStripMenuItem_Click);
			_handlerToolStripMenuItem.Click += new EventHandler(HandlerToolStripMenuItem_Click);
			_combineRankerToolStripMenuItem.Click += new EventHandler(CombineRankerToolStripMenuItem_Click);
			_optionsToolStripMenuItem.Click += new EventHandler(OptionsToolStripMenuItem_Click);
			_aboutToolStripMenuItem.Click += new EventHandler(AboutToolStripMenuItem_Click);

			// File menus are initialized disabled
			EnableFileMenus(false);

			// Tools button are initially disabled
			EnableToolButtons(false);
		}

		/// <summary>
		/// The toolbar reuses the menu bitmaps and calls the same presenter methods as the matching
		/// menu items, so Open, Save and Handler act the same from either place.
		/// </summary>
		private void InitializeToolBar()
		{
			// Add buttons to toolbar
			_mainToolStrip.Items.Add(_openProjectToolStripButton);
			_mainToolStrip.Items.Add(_saveProjectToolStripButton);
			// The string "-" again yields a separator, here between the project buttons and
			// Handler.
			_mainToolStrip.Items.Add("-");
			_mainToolStrip.Items.Add(_handlerToolStripButton);

			_openProjectToolStripButton.Image = _openProjectImage;
			_openProjectToolStripButton.ToolTipText = "Open Project";
			_openProjectToolStripButton.Click += new EventHandler(OpenProjectToolStripButton_Click);

			_saveProjectToolStripButton.Image = _saveFileImage;
			_saveProjectToolStripButton.ToolTipText = "Save Project";
			_saveProjectToolStripButton.Click += new EventHandler(SaveProjectToolStripButton_Click);

			_handlerToolStripButton.Image = _handlerImage;
			_handlerToolStripButton.ToolTipText = "Handler";
			_handlerToolStripButton.Click += new EventHandler(HandlerToolStripButton_Click);
		}

		/// <summary>
		/// Also called after Options closes, so the worker count shown picks up a changed
		/// NumberOfBackgroundWorkers.
		/// </summary>
		private void InitializeStatusStrip()
		{
			// ShowItemToolTips must be on for the ToolTipText set below to appear when hovering
			// over either label.
			_mainStatusStrip.ShowItemToolTips = true;

			// Worker count label
			_mainStatusStripWorkersCountStatusLabel.Text = NumberOfBackgroundWorkers.ToString();
			// Both labels share this tooltip text; with 4 workers, the count label shows 4 and the
			// tooltip reads "[Background workers: 4]".
			string message = "[Background workers: " + NumberOfBackgroundWorkers + "]";
			_mainStatusStripWorkersCountStatusLabel.ToolTipText = message;
			_mainStatusStripWorkersCountStatusLabel.AutoToolTip = true;

			// Background workers label
			_mainStatusStripWorkersImageStatusLabel.Image = _workersImage;
			_mainStatusStripWorkersImageStatusLabel.ToolTipText = message;
			_mainStatusStripWorkersImageStatusLabel.AutoToolTip = true;
		}

		/// <summary>
		/// Order matters here. SetViewProperties runs before the menus, toolbar and status strip
		/// are built, so any NumberOfBackgroundWorkers value it assigns is the one
		/// InitializeStatusStrip displays. Any icon it sets through ViewIcon also replaces the one
		/// loaded just before it.
		/// </summary>
		private void MainForm_Load(object sender, EventArgs e)
		{
			// Icon 
			this.Icon = new Icon(_assembly.GetManifestResourceStream("BenchmarkBuilder.Images.QuameZo_logo.ico"));

			// Set form properties
			_presenter.SetViewProperties();

			// Initialize menu, toolbar items
			InitializeMenu();
			InitializeToolBar();

			// Status strip
			InitializeStatusStrip();
		}

		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Setting e.Cancel keeps the form open whenever the presenter reports that the view
			// cannot close; otherwise closing proceeds normally.
			if (!_presenter.CanViewClose())
			{
				e.Cancel = true;
			}
		}

		private void DataPanel_ValueChanged(object sender, EventArgs e)
		{
			_presenter.ValueHasChanged();
		}

		/// <summary>
		/// The form passes nothing from the Run panel when starting a run; the presenter reads the
		/// inputs through this view's properties.
		/// </summary>
		private void RunPanel_RunButtonClick(object sender, EventArgs e)
		{
			_presenter.RunBuilder();
		}

		private void RunPanel_ValueChanged(object sender, EventArgs e)
		{
			_presenter.ValueHasChanged();
		}

		#endregion Event handlers

		#region IBuilderView Members

		#region File, Open, Save methods

		private void NewProjectToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_presenter.CreatingNewProject();
		}

		/// <summary>
		/// The Open menu item and the Open toolbar button both call ChoosingProject. Dropped files
		/// and recent-project items instead call OpeningProject with a path that is already known.
		/// </summary>
		private void OpenProjectToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_presenter.ChoosingProject();
		}

		private void CloseProjectToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_presenter.ClosingProject();
		}

		private void OpenProjectToolStripButton_Click(object sender, EventArgs e)
		{
			_presenter.ChoosingProject();
		}

		private void SaveProjectToolStripButton_Click(object sender, EventArgs e)
		{
			// Save sends the current ProjectFilename, which stays null unless something has set
			// it.
			_presenter.SavingProject(this.ProjectFilename);
		}

		private void HandlerToolStripButton_Click(object sender, EventArgs e)
		{
			_presenter.OpenHandler();
		}

		private void SaveProjectToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_presenter.SavingProject(this.ProjectFilename);
		}

		private void SaveAsProjectToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Passing null instead of ProjectFilename is the only difference from Save.
			_presenter.SavingProject(null);
		}

		private void RecentProjects_Click(object sender, EventArgs e)
		{
			// This handler is attached only to items built in UpdateRecentProjectsList, whose Text
			// is the project path, so the cast and the Text lookup hold.
			ToolStripMenuItem item = (ToolStripMenuItem)sender;
			_presenter.OpeningProject(item.Text);
		}

		private void ExitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Close raises FormClosing, so the presenter can still cancel the exit.
			this.Close();
		}

		private void HandlerToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_presenter.OpenHandler();
		}

		private void CombineRankerToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_presenter.OpenCombineRanker();
		}

		private void OptionsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_presenter.OpenOptions();
			// The status strip is refreshed only here and in Load, so a worker count changed any
			// other way appears only the next time one of them runs.
			InitializeStatusStrip();
		}

		private void AboutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The using block disposes the About form as soon as the modal dialog returns.
			using (AboutForm form = new AboutForm())
			{
				form.StartPosition = FormStartPosition.CenterParent;
				form.ShowDialog();
			}
		}

		private void MainForm_DragEnter(object sender, DragEventArgs e)
		{
			// Only file drops are accepted; any other data shows the no-drop cursor and never
			// reaches MainForm_DragDrop.
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				e.Effect = DragDropEffects.All;
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		private void MainForm_DragDrop(object sender, DragEventArgs e)
		{
			// With autoConvert set to false, only data stored as FileDrop is returned; DragEnter
			// has already made sure it is present.
			string[] filenames = (string[])e.Data.GetData(DataFormats.FileDrop, false);
			// When several files are dropped, only the first one is opened and the rest are
			// ignored.
			_presenter.OpeningProject(filenames[0]);
		}

		/// <summary>
		/// Save reads this value, but nothing in this class assigns it, so it changes only through
		/// its setter from outside.
		/// </summary>
		public string ProjectFilename { get; set; }

		#endregion File, Open, Save methods

		#region MainForm properties

		/// <summary>
		/// The View* properties let the presenter read and restore the window's icon, title,
		/// position and size through IBuilderView.
		/// </summary>
		public Icon ViewIcon
		{
			get
			{
				return this.Icon;
			}
			set
			{
				this.Icon = value;
			}
		}

		public string ViewTitle
		{
			get
			{
				return this.Text;
			}
			set
			{
				this.Text = value;
			}
		}

		public int ViewLeft
		{
			get
			{
				return this.Left;
			}
			set
			{
				this.Left = value;
			}
		}

		public int ViewTop
		{
			get
			{
				return this.Top;
			}
			set
			{
				this.Top = value;
			}
		}

		public int ViewWidth
		{
			get
			{
				return this.Width;
			}
			set
			{
				this.Width = value;
			}
		}

		public int ViewHeight
		{
			get
			{
				return this.Height;
			}
			set
			{
				this.Height = value;
			}
		}

		/// <summary>
		/// Reading Handle creates the window handle if it does not exist yet.
		/// </summary>
		public IntPtr ViewHandle
		{
			get
			{
				return this.Handle;
			}
		}

		#endregion MainForm properties

		#region File menu

		/// <summary>
		/// Clears and rebuilds the whole submenu on each call, so it always matches the latest list
		/// passed in. A null list leaves it empty, duplicate paths become separate items, and items
		/// appear in list order.
		/// </summary>
		public void UpdateRecentProjectsList(List<string> recentProjects)
		{
			// Remove all submenu items for File/Recent Projects
			_fileRecentProjectsToolStripMenuItem.DropDownItems.Clear();

			// Add recent projects to toolstrip
			if (recentProjects != null)
			{
				foreach (string recentProject in recentProjects)
				{
					ToolStripMenuItem item = new ToolStripMenuItem(recentProject);
					// Each new item gets its own Click subscription, and all of them point to
					// RecentProjects_Click.
					_fileRecentProjectsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { item });
					item.Click += new EventHandler(RecentProjects_Click);
				}
			}
		}

		#endregion File menu

		#region Status strip

		/// <summary>
		/// Number of background workers shown on the status strip
		/// </summary>
		public int NumberOfBackgroundWorkers { get; set; }

		#endregion Status strip

		/// <summary>
		/// Returns the chosen path, or null if the dialog is cancelled or closed. The filter string
		/// goes straight to the dialog, so it must use "description|pattern" pairs or setting
		/// Filter throws.
		/// </summary>
		public string GetSaveFilename(string initdir, string filter)
		{
			FileDialog dialog = new SaveFileDialog();
			dialog.InitialDirectory = initdir;
			dialog.Filter = filter;

			if (dialog.ShowDialog() == DialogResult.OK)
			{
				return dialog.FileName;
			}

			return null;
		}

		public DialogResult AskUserYesNo(string question, string caption)
		{
			// Returns the DialogResult from MessageBoxEx.Show unchanged; this version offers Yes
			// and No.
			return MessageBoxEx.Show(this, question, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
		}

		public DialogResult AskUserYesNoCancel(string question, string caption)
		{
			// Same as AskUserYesNo, but Cancel is offered as a third answer.
			return MessageBoxEx.Show(this, question, caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
		}

		public void SetProgressValue(int value)
		{
			// When called off the UI thread, the method calls itself again through Invoke, which
			// blocks until the UI thread has run it.
			if (_mainStatusStrip.InvokeRequired)
			{
				_mainStatusStrip.Invoke(new MethodInvoker(delegate { SetProgressValue(value); }));
				return;
			}
			// The value must lie between Minimum and Maximum or the progress bar throws, so set
			// the range first.
			this._mainProgressBar.Value = value;

			// For example, a value of 3 with a Maximum of 10 shows "Seed 3 of 10".
			this._mainProgressBarStatusLabel.Text = "Seed " + value + " of " + _mainProgressBar.Maximum;
		}

		public void SetMinProgressValue(int value)
		{
			if (_mainStatusStrip.InvokeRequired)
			{
				// Uses the same marshalling as SetProgressValue.
				_mainStatusStrip.Invoke(new MethodInvoker(delegate { SetMinProgressValue(value); }));
				return;
			}
			this._mainProgressBar.Minimum = value;
		}

		public void SetMaxProgressValue(int value)
		{
			if (_mainStatusStrip.InvokeRequired)
			{
				_mainStatusStrip.Invoke(new MethodInvoker(delegate { SetMaxProgressValue(value); }));
				return;
			}
			// The label keeps its old "of max" text until the next SetProgressValue call, because
			// only that method writes it.
			this._mainProgressBar.Maximum = value;
		}

		public void ShowProgressStatus(string text)
		{
			if (_mainStatusStrip.InvokeRequired)
			{
				_mainMenuStrip.Invoke(new MethodInvoker(delegate { ShowProgressStatus(text); }));
				return;
			}
			// This overwrites the same label that SetProgressValue writes, so whichever call comes
			// last wins.
			this._mainProgressBarStatusLabel.Text = text;
		}

		public void ShowSavingOutputStatus(string text)
		{
			// Saving-output messages share the progress label; there is no separate status area.
			this.ShowProgressStatus(text);
		}

		public string GetProgressStatus()
		{
			// Returns whatever text the last SetProgressValue or ShowProgressStatus call left in
			// the label.
			return this._mainProgressBarStatusLabel.Text;
		}

		public void RefreshView()
		{
			this.Refresh();
		}

		public void RefreshRunPanel()
		{
			this._runPanel.Refresh();
		}

		public void RefreshDataPanel()
		{
			this._dataPanel.Refresh();
		}

		public void ClearRunPanel()
		{
			// Clears every group of run inputs and then repaints, leaving the controls' enabled
			// state unchanged.
			this._runPanel.ClearSeedTableTextBoxes();
			this._runPanel.ClearSeedTableComboBox();
			this._runPanel.ClearSeedHeaderComboBoxes();
			this._runPanel.ClearRunParametersTextBoxes();
			this._runPanel.ClearOutputDirectoryTextBoxes();
			this._runPanel.Refresh();
		}

		public void ClearDataPanel()
		{
			// Clears the PAT and Nbr text boxes, header combo boxes and table combo boxes, then
			// repaints.
			this._dataPanel.ClearPATTextBoxes();
			this._dataPanel.ClearPATComboBoxes();
			this._dataPanel.ClearPATTableComboBox();
			this._dataPanel.ClearNbrTextBoxes();
			this._dataPanel.ClearNbrComboBoxes();
			this._dataPanel.ClearNbrTableComboBox();
			this._dataPanel.Refresh();
		}

		public void ShowErrorMessage(string text, string caption)
		{
			if (this.InvokeRequired)
			{
				// Invoke is synchronous, so a worker thread that calls this waits until the user
				// dismisses the error box.
				this.Invoke(new MethodInvoker(delegate
				{
					MessageBoxEx.Show(this, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}));
				return;
			}
			MessageBoxEx.Show(this, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
			return;
		}

		public void EnableRunParameterControls(bool enable)
		{
			this._runPanel.EnableRunParameterControls(enable);
		}

		public void EnableRunControls(bool enable)
		{
			this._runPanel.EnableRunControls(enable);
		}

		public void EnableRunPanelControls(bool enableSeedTableControls, bool enableFileAndRunControls)
		{
			// The second flag controls the seed file picker, the run parameters and the run
			// buttons. The first controls the seed table, seed type, header combo boxes and target
			// area type.
			this._runPanel.EnableSeedFilenameControls(enableFileAndRunControls);
			this._runPanel.EnableSeedTableControls(enableSeedTableControls);
			this._runPanel.EnableSeedTypeRadioButtons(enableSeedTableControls);
			this._runPanel.EnableSeedHeaderComboBoxes(enableSeedTableControls);
			this._runPanel.EnableSeedTargetAreaTypeRadioButtons(enableSeedTableControls);
			this._runPanel.EnableRunParameterControls(enableFileAndRunControls);
			this._runPanel.EnableRunControls(enableFileAndRunControls);
		}

		public void EnableDataPanelControls(bool enableTableControls, bool enableFileControls)
		{
			// enableFileControls drives both file pickers. enableTableControls drives both table
			// choices and the PAT header combo boxes; the Nbr header combo boxes are toggled only
			// by EnableInterface.
			this._dataPanel.EnableNbrFilenameControls(enableFileControls);
			this._dataPanel.EnableNbrTableControls(enableTableControls);
			this._dataPanel.EnablePATFilenameControls(enableFileControls);
			this._dataPanel.EnablePATTableControls(enableTableControls);
			this._dataPanel.EnablePATHeaderComboBoxes(enableTableControls);
		}

		public void EnableFileMenus(bool enable)
		{
			// Only Close, Save and Save As change here; New, Open and Recent Projects keep their
			// state.
			this._closeProjectToolStripMenuItem.Enabled = enable;
			this._saveProjectToolStripMenuItem.Enabled = enable;
			this._saveAsProjectToolStripMenuItem.Enabled = enable;
		}

		public void EnableToolButtons(bool enable)
		{
			// Only the Save button changes; the Open and Handler buttons keep their state.
			this._saveProjectToolStripButton.Enabled = enable;
		}

		public void EnableMenusDuringRun(bool enable)
		{
			// Switches every File entry except Exit, while the Tools and Help menus keep their
			// state.
			this._closeProjectToolStripMenuItem.Enabled = enable;
			this._saveProjectToolStripMenuItem.Enabled = enable;
			this._saveAsProjectToolStripMenuItem.Enabled = enable;

			this._newProjectToolStripMenuItem.Enabled = enable;
			this._openProjectToolStripMenuItem.Enabled = enable;
			this._saveProjectToolStripMenuItem.Enabled = enable;
			this._saveAsProjectToolStripMenuItem.Enabled = enable;

			this._fileRecentProjectsToolStripMenuItem.Enabled = enable;
		}

		public void EnableToolButtonsDuringRun(bool enable)
		{
			// Only the Open and Save buttons change; the Handler button keeps its state.
			this._openProjectToolStripButton.Enabled = enable;
			this._saveProjectToolStripButton.Enabled = enable;
		}

		public void EnableInterface(bool enable)
		{
			// This single switch covers the whole interface. It marshals like the progress
			// methods, then toggles every panel group, the File entries and the Open and Save
			// buttons. The Cancel control is handled separately by EnableRunPanelCancel and
			// ShowRunPanelCancel.
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(delegate { EnableInterface(enable); }));
				return;
			}

			this._runPanel.EnableSeedFilenameControls(enable);
			this._runPanel.EnableSeedTableControls(enable);
			this._runPanel.EnableSeedTypeRadioButtons(enable);
			this._runPanel.EnableSeedHeaderComboBoxes(enable);
			this._runPanel.EnableSeedTargetAreaTypeRadioButtons(enable);

			this._runPanel.EnableRunParameterControls(enable);
			this._runPanel.EnableRunControls(enable);
			this._dataPanel.EnablePATFilenameControls(enable);
			this._dataPanel.EnablePATTableControls(enable);
			this._dataPanel.EnablePATHeaderComboBoxes(enable);
			this._dataPanel.EnableNbrFilenameControls(enable);
			this._dataPanel.EnableNbrTableControls(enable);
			this._dataPanel.EnableNbrHeaderComboBoxes(enable);

			this.EnableMenusDuringRun(enable);
			this.EnableToolButtonsDuringRun(enable);
		}

		public void EnableRunPanelCancel(bool enable)
		{
			// Enabling and showing are separate: EnableCancel decides whether Cancel can be
			// clicked, and ShowCancel is driven from ShowRunPanelCancel.
			this._runPanel.EnableCancel(enable);
		}

		public void ShowRunPanelCancel(bool enable)
		{
			this._runPanel.ShowCancel(enable);
		}

		#endregion IBuilderView Members

		#region Run - properties

		/// <summary>
		/// The form keeps no copy of any run value; each get and set goes straight to the RunPanel.
		/// </summary>
		public string SeedFilename
		{
			get { return _runPanel.SeedFilename; }
			set { this._runPanel.SeedFilename = value; }
		}

		public string SeedTable
		{
			get { return _runPanel.SeedTable; }
			set { this._runPanel.SeedTable = value; }
		}

		public SeedTypes SeedType
		{
			get
			{
				return _runPanel.SeedType;
			}
			set
			{
				_runPanel.SeedType = value;
			}
		}

		public string SeedCatchnumHeader
		{
			get { return _runPanel.SeedCatchnumHeader; }
			set { this._runPanel.SeedCatchnumHeader = value; }
		}

		public string SeedReserveNameHeader
		{
			get { return _runPanel.SeedReserveNameHeader; }
			set { this._runPanel.SeedReserveNameHeader = value; }
		}

		public string SeedAreaTargetHeader
		{
			get { return _runPanel.SeedAreaTargetHeader; }
			set { this._runPanel.SeedAreaTargetHeader = value; }
		}

		/// <summary>
		/// This property is named for the seed but is backed by the panel's RunAreaTargetType.
		/// </summary>
		public AreaTargetType SeedAreaTargetType
		{
			get
			{
				return _runPanel.RunAreaTargetType;
			}
			set
			{
				_runPanel.RunAreaTargetType = value;
			}
		}

		public bool RunConstructBenchmarks
		{
			get
			{
				return _runPanel.RunConstructBenchmarks;
			}
			set
			{
				_runPanel.RunConstructBenchmarks = value;
			}
		}

		/// <summary>
		/// The threshold and the multiplier travel as raw strings, and no parsing happens in this
		/// class.
		/// </summary>
		public string RunIntactnessThreshold
		{
			get { return _runPanel.RunIntactnessThreshold; }
			set { this._runPanel.RunIntactnessThreshold = value; }
		}

		public string RunAreaTargetMultiplier
		{
			get { return _runPanel.RunAreaTargetMultiplier; }
			set { this._runPanel.RunAreaTargetMultiplier = value; }
		}

		public bool RunHandleIsolatedCatchments
		{
			get
			{
				return _runPanel.RunHandleIsolatedCatchments;
			}
			set
			{
				_runPanel.RunHandleIsolatedCatchments = value;
			}
		}

		public bool RunOutputUpstreamCatchments
		{
			get
			{
				return _runPanel.RunOutputUpstreamCatchments;
			}
			set
			{
				_runPanel.RunOutputUpstreamCatchments = value;
			}
		}

		public bool RunOutputDownstreamCatchments
		{
			get
			{
				return _runPanel.RunOutputDownstreamCatchments;
			}
			set
			{
				_runPanel.RunOutputDownstreamCatchments = value;
			}
		}

		public bool RunOutputHydrologyMetrics
		{
			get
			{
				return _runPanel.RunOutputHydrologyMetrics;
			}
			set
			{
				_runPanel.RunOutputHydrologyMetrics = value;
			}
		}

		public string OutputDirectory
		{
			get { return this._runPanel.OutputDirectory; }
			set { this._runPanel.OutputDirectory = value; }
		}

		#endregion Run panel - properties

		#region Data - properties

		/// <summary>
		/// The Data properties forward to the DataPanel in the same way. PAT* members cover one
		/// file, its table and its header columns, and Nbr* members a second file, table and
		/// headers.
		/// </summary>
		public string PATFilename
		{
			get { return _dataPanel.PATFilename; }
			set { this._dataPanel.PATFilename = value; }
		}

		public string PATTable
		{
			get { return _dataPanel.PATTable; }
			set { this._dataPanel.PATTable = value; }
		}

		public string PATAreaLandHeader
		{
			get { return _dataPanel.PATAreaLandHeader; }
			set { this._dataPanel.PATAreaLandHeader = value; }
		}

		public string PATAreaWaterHeader
		{
			get { return _dataPanel.PATAreaWaterHeader; }
			set { this._dataPanel.PATAreaWaterHeader = value; }
		}

		public string PATUIdHeader
		{
			get { return _dataPanel.PATUIdHeader; }
			set { this._dataPanel.PATUIdHeader = value; }
		}

		public string PATCatchnumHeader
		{
			get { return _dataPanel.PATCatchnumHeader; }
			set { this._dataPanel.PATCatchnumHeader = value; }
		}

		public string PATSubSubCodeHeader
		{
			get { return _dataPanel.PATSubSubCodeHeader; }
			set { this._dataPanel.PATSubSubCodeHeader = value; }
		}

		public string PATBasinHeader
		{
			get { return _dataPanel.PATBasinHeader; }
			set { this._dataPanel.PATBasinHeader = value; }
		}

		public string PATOrder1Header
		{
			get { return _dataPanel.PATOrder1Header; }
			set { this._dataPanel.PATOrder1Header = value; }
		}

		public string PATOrder2Header
		{
			get { return _dataPanel.PATOrder2Header; }
			set { this._dataPanel.PATOrder2Header = value; }
		}

		public string PATOrder3Header
		{
			get { return _dataPanel.PATOrder3Header; }
			set { this._dataPanel.PATOrder3Header = value; }
		}

		public string PATStreamLengthHeader
		{
			get { return _dataPanel.PATStreamLengthHeader; }
			set { this._dataPanel.PATStreamLengthHeader = value; }
		}

		public string PATIntactnessHeader
		{
			get { return _dataPanel.PATIntactnessHeader; }
			set { this._dataPanel.PATIntactnessHeader = value; }
		}

		public string PATZoneHeader
		{
			get { return _dataPanel.PATZoneHeader; }
			set { this._dataPanel.PATZoneHeader = value; }
		}

		public string PATIsolatedHeader
		{
			get { return _dataPanel.PATIsolatedHeader; }
			set { this._dataPanel.PATIsolatedHeader = value; }
		}

		/// <summary>
		/// ClearDataPanel empties the Nbr text boxes and combo boxes together with the PAT ones.
		/// </summary>
		public string NbrFilename
		{
			get { return _dataPanel.NbrFilename; }
			set { this._dataPanel.NbrFilename = value; }
		}

		public string NbrTable
		{
			get { return _dataPanel.NbrTable; }
			set { this._dataPanel.NbrTable = value; }
		}

		public string NbrCatchnumHeader
		{
			get { return _dataPanel.NbrCatchnumHeader; }
			set { this._dataPanel.NbrCatchnumHeader = value; }
		}

		public string NbrNeighbourHeader
		{
			get { return _dataPanel.NbrNeighbourHeader; }
			set { this._dataPanel.NbrNeighbourHeader = value; }
		}

		#endregion Data panel - properties
	}
}
