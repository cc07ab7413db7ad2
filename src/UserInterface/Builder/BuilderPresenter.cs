/*
 * Acts as the go-between for the builder window (or the command line view) and BuilderService.
 * OpeningProject copies a project file's values into the view, SavingProject copies them back, and
 * RunBuilder copies them into the service's parameters before starting a run thread. Service
 * events then drive the progress display until EndRun unlocks the interface. Two flags are shared
 * state: _isProjectChanged decides whether closing asks to save, and _isRunning blocks closing and
 * cancels instead of running. The setup file holds window geometry, recent projects, handler
 * values and options. Only SetViewProperties loads it, so it must run before any method that reads
 * _setup.
 */
using BenchmarkBuilder.Builder;
using BenchmarkBuilder.Configuration.Project;
using BenchmarkBuilder.Configuration.Setup;
using BenchmarkBuilder.EventArguments;
using BenchmarkBuilder.Handler;
using BenchmarkBuilder.UserInterface.CombineRanker;
using BenchmarkBuilder.UserInterface.Handler;
using BenchmarkBuilder.UserInterface.Options;
using BenchmarkBuilder.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace BenchmarkBuilder.UserInterface.Builder
{
  /// <summary>
  /// Moves values between the builder view and BuilderService.BuilderParameters, runs the builder
  /// on its own thread, and keeps the project file and the setup file of the main window.
  /// </summary>
  public class BuilderPresenter
  {
    /// <summary>
    /// Joined to the executable's directory in SetViewProperties, so each installation keeps one
    /// setup file.
    /// </summary>
    private const string SetupFilename = "setup.xml";

    /// <summary>
    /// The view also serves as the way to ask the user, through its dialog methods, so the
    /// presenter shows no message boxes itself.
    /// </summary>
    private IBuilderView _builderViewObj;
    private BuilderService _builderService;
    private Setup _setup;
    /// <summary>
    /// Null until SetViewProperties runs; every SaveSetup call writes to this path.
    /// </summary>
    private string _setupPath;
    /// <summary>
    /// Null when no project is open; SavingProject and CanProjectClose test this before touching
    /// the project.
    /// </summary>
    private Project _project;
    /// <summary>
    /// Set by ValueHasChanged and cleared after a new project, a successful open or save, and
    /// CloseProject.
    /// </summary>
    private bool _isProjectChanged;
    /// <summary>
    /// True from RunBuilder until EndRun; while it is set the Run button cancels, the view cannot
    /// close and the options open locked.
    /// </summary>
    private bool _isRunning;
    private FileDialogFilter _projectFilters;

    #region Constructor

    /// <summary>
    /// Only subscribes to the service events, so it is safe for the command line view; the window
    /// reads its setup later, in SetViewProperties.
    /// </summary>
    public BuilderPresenter(IBuilderView buildViewObj, BuilderService buildService)
    {
      _builderViewObj = buildViewObj;
      _builderService = buildService;

      // Shared by the open dialog and the save-filename request, so both list project XML files
      // first and all files second.
      _projectFilters = new FileDialogFilter();
      _projectFilters.AddFilter("Project files (*.xml)", "*.xml");
      _projectFilters.AddFilter("All files (*.*)", "*.*");

      InitializeEvents();
    }

    /// <summary>
    /// Service events are raised on worker threads, so the view methods they call must marshal
    /// themselves.
    /// </summary>
    private void InitializeEvents()
    {
      // Each handler just forwards to one view call; the three error events share
      // BuilderService_Error, so every error reaches the user the same way.
      _builderService.ProcessorStatusChanged += new EventHandler<StatusEventArgs>(this.BuilderService_ProcessorStatusChanged);
      _builderService.ProcessorProgressChanged += new EventHandler<ProgressEventArgs>(this.BuilderService_ProcessorProgressChanged);
      _builderService.ProcessorSavingOutput += new EventHandler<StatusEventArgs>(this.BuilderService_ProcessorSavingOutput);
      _builderService.SeedFileLoaded += new EventHandler<FileLoadedEventArgs>(this.BuilderService_SeedFileLoaded);
      _builderService.ProcessorFinished += new EventHandler<EventArgs>(this.BuilderService_ProcessorFinished);
      _builderService.ProcessorCancelled += new EventHandler<EventArgs>(this.BuilderService_ProcessorCancelled);
      _builderService.ProcessorError += new EventHandler<StatusEventArgs>(this.BuilderService_Error);
      _builderService.ParameterError += new EventHandler<StatusEventArgs>(this.BuilderService_Error);
      _builderService.LoadDataError += new EventHandler<StatusEventArgs>(this.BuilderService_Error);
    }

    #endregion

    #region View

    /// <summary>
    /// Window only: reads the setup file beside the executable (writing the defaults when it is
    /// missing) and sets the window place, size, title, recent projects and options from it.
    /// </summary>
    public void SetViewProperties()
    {
      _setupPath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), SetupFilename);
      _setup = new Setup(_setupPath);

      _builderViewObj.ViewLeft = _setup.Root.Left;
      _builderViewObj.ViewTop = _setup.Root.Top;
      _builderViewObj.ViewWidth = _setup.Root.Width;
      _builderViewObj.ViewHeight = _setup.Root.Height;
      // No project is open yet at this point, so the title is the product name alone.
      UpdateViewTitle();
      _builderViewObj.UpdateRecentProjectsList(_setup.Root.RecentProjects.Files);

      // The view keeps the worker count, and RunBuilder reads it back when a run starts.
      _builderViewObj.NumberOfBackgroundWorkers = _setup.Root.Options.Performance.NumberOfBackgroundWorkers;
      _builderService.IsLogging = _setup.Root.Options.Debug.EnableLogging;
    }

    /// <summary>
    /// The view may not close during a run, nor when the user cancels the offer to save; otherwise
    /// the window geometry is stored and the setup saved.
    /// </summary>
    public bool CanViewClose()
    {
      // The run check comes first, so a running build never triggers the save prompt.
      if (_isRunning || !CanProjectClose())
      {
        return false;
      }

      // Geometry is stored only once closing is certain, so a refused close leaves the setup file
      // untouched.
      _setup.Root.Left = _builderViewObj.ViewLeft;
      _setup.Root.Top = _builderViewObj.ViewTop;
      _setup.Root.Width = _builderViewObj.ViewWidth;
      _setup.Root.Height = _builderViewObj.ViewHeight;
      _setup.SaveSetup(_setupPath);
      return true;
    }

    /// <summary>
    /// Called by the view when the user edits a value. The flag is ignored while _project is null,
    /// because CanProjectClose returns true before reading it.
    /// </summary>
    public void ValueHasChanged()
    {
      _isProjectChanged = true;
    }

    private void UpdateViewTitle()
    {
      // For example, with project path C:\work\lakes.xml the title becomes the product name, " - "
      // and lakes.xml.
      string title = Application.ProductName;
      if (!String.IsNullOrEmpty(_builderViewObj.ProjectFilename))
      {
        title += " - " + Path.GetFileName(_builderViewObj.ProjectFilename);
      }
      _builderViewObj.ViewTitle = title;
    }

    #endregion

    #region Project

    public void CreatingNewProject()
    {
      // If the user cancels the save prompt, the current project stays open and no new one is
      // made.
      if (!CanProjectClose())
      {
        return;
      }

      // CloseProject clears the panels and the filename, so the new project has no file and its
      // first save asks for one.
      CloseProject();
      _project = new Project();
      EnableProjectControls(true);
      _isProjectChanged = false;
    }

    /// <summary>
    /// Asks for a project file with an open-file dialog of its own, then opens it.
    /// </summary>
    public void ChoosingProject()
    {
      // Cancelling the dialog changes nothing; the save prompt for the current project only comes
      // after a file is chosen, in OpeningProject.
      OpenFileDialog dialog = new OpenFileDialog();
      dialog.Filter = _projectFilters.FilterString;
      if (dialog.ShowDialog() == DialogResult.OK)
      {
        OpeningProject(dialog.FileName);
      }
    }

    /// <summary>
    /// Each file is set before its table and headers, because setting a file clears the lists
    /// that depend on it.
    /// </summary>
    public void OpeningProject(string filename)
    {
      if (!CanProjectClose())
      {
        return;
      }

      Project project;
      // The file is loaded before the current project is closed, so a file that fails to load
      // leaves the open project as it was.
      try
      {
        project = new Project(filename);
      }
      catch (Exception e)
      {
        _builderViewObj.ShowErrorMessage(e.Message + "\n" + filename, "Error");
        return;
      }

      CloseProject();
      _project = project;
      // Set before AddRecentProject, whose UpdateViewTitle reads it to show the new file name.
      _builderViewObj.ProjectFilename = filename;
      EnableProjectControls(true);

      ProjectSeed seed = _project.Root.ProjectSeed;
      _builderViewObj.SeedFilename = seed.SeedFilename;
      _builderViewObj.SeedTable = seed.SeedTable;
      _builderViewObj.SeedType = seed.SeedType;
      _builderViewObj.SeedCatchnumHeader = seed.SeedHeader.CatchnumHeader;
      _builderViewObj.SeedReserveNameHeader = seed.SeedHeader.ReserveNameHeader;
      _builderViewObj.SeedAreaTargetHeader = seed.SeedHeader.AreaTargetHeader;
      _builderViewObj.SeedAreaTargetType = seed.AreaTargetType;

      // Run parameters come from the project too, so reopening a project restores the last run
      // settings along with the data files.
      ProjectRunParameter run = _project.Root.ProjectRunParameter;
      _builderViewObj.RunConstructBenchmarks = run.ConstructBenchmarks;
      _builderViewObj.RunIntactnessThreshold = run.IntactnessThreshold;
      _builderViewObj.RunAreaTargetMultiplier = run.AreaTargetMultiplier;
      _builderViewObj.RunHandleIsolatedCatchments = run.HandleIsolatedCatchments;
      _builderViewObj.RunOutputUpstreamCatchments = run.OutputUpstreamCatchments;
      _builderViewObj.RunOutputDownstreamCatchments = run.OutputDownstreamCatchments;
      _builderViewObj.RunOutputHydrologyMetrics = run.OutputHydrologyMetrics;
      _builderViewObj.OutputDirectory = run.OutputDirectory;

      ProjectPAT pat = _project.Root.ProjectPAT;
      _builderViewObj.PATFilename = pat.PATFilename;
      _builderViewObj.PATTable = pat.PATTable;
      _builderViewObj.PATAreaLandHeader = pat.PATHeader.AreaLandHeader;
      _builderViewObj.PATAreaWaterHeader = pat.PATHeader.AreaWaterHeader;
      _builderViewObj.PATUIdHeader = pat.PATHeader.UIdHeader;
      _builderViewObj.PATCatchnumHeader = pat.PATHeader.CatchnumHeader;
      _builderViewObj.PATSubSubCodeHeader = pat.PATHeader.SubSubCodeHeader;
      _builderViewObj.PATBasinHeader = pat.PATHeader.BasinHeader;
      _builderViewObj.PATOrder1Header = pat.PATHeader.Order1Header;
      _builderViewObj.PATOrder2Header = pat.PATHeader.Order2Header;
      _builderViewObj.PATOrder3Header = pat.PATHeader.Order3Header;
      _builderViewObj.PATStreamLengthHeader = pat.PATHeader.StreamLengthHeader;
      _builderViewObj.PATIntactnessHeader = pat.PATHeader.IntactnessHeader;
      _builderViewObj.PATZoneHeader = pat.PATHeader.ZoneHeader;
      _builderViewObj.PATIsolatedHeader = pat.PATHeader.IsolatedHeader;

      ProjectNeighbour nbr = _project.Root.ProjectNbr;
      _builderViewObj.NbrFilename = nbr.NbrFilename;
      _builderViewObj.NbrTable = nbr.NbrTable;
      _builderViewObj.NbrCatchnumHeader = nbr.NbrHeader.CatchnumHeader;
      _builderViewObj.NbrNeighbourHeader = nbr.NbrHeader.NeighbourHeader;

      // Filling the view may raise ValueHasChanged, so the flag is reset only after all values are
      // set; a freshly opened project then counts as unchanged.
      _isProjectChanged = false;
      // Also saves the setup, so the recent list is kept even if the window is not closed
      // normally.
      AddRecentProject(filename);
    }

    public void ClosingProject()
    {
      if (CanProjectClose())
      {
        CloseProject();
      }
    }

    /// <summary>
    /// A null or empty filename (Save As, or a project never saved) asks for one; cancelling that
    /// saves nothing.
    /// </summary>
    public void SavingProject(string filename)
    {
      if (_project == null)
      {
        return;
      }
      if (String.IsNullOrEmpty(filename))
      {
        // The dialog starts in the current project's folder; for example, C:\work\lakes.xml gives
        // C:\work. A project never saved starts with an empty directory.
        string initdir = String.IsNullOrEmpty(_builderViewObj.ProjectFilename) ? "" : Path.GetDirectoryName(_builderViewObj.ProjectFilename);
        filename = _builderViewObj.GetSaveFilename(initdir, _projectFilters.FilterString);
        if (String.IsNullOrEmpty(filename))
        {
          return;
        }
      }

      // Mirrors OpeningProject field for field, so a value added to one must be added to the
      // other, or it will not survive a save and reopen.
      ProjectSeed seed = _project.Root.ProjectSeed;
      seed.SeedFilename = _builderViewObj.SeedFilename;
      seed.SeedTable = _builderViewObj.SeedTable;
      seed.SeedType = _builderViewObj.SeedType;
      seed.SeedHeader.CatchnumHeader = _builderViewObj.SeedCatchnumHeader;
      seed.SeedHeader.ReserveNameHeader = _builderViewObj.SeedReserveNameHeader;
      seed.SeedHeader.AreaTargetHeader = _builderViewObj.SeedAreaTargetHeader;
      seed.AreaTargetType = _builderViewObj.SeedAreaTargetType;

      ProjectRunParameter run = _project.Root.ProjectRunParameter;
      run.ConstructBenchmarks = _builderViewObj.RunConstructBenchmarks;
      run.IntactnessThreshold = _builderViewObj.RunIntactnessThreshold;
      run.AreaTargetMultiplier = _builderViewObj.RunAreaTargetMultiplier;
      run.HandleIsolatedCatchments = _builderViewObj.RunHandleIsolatedCatchments;
      run.OutputUpstreamCatchments = _builderViewObj.RunOutputUpstreamCatchments;
      run.OutputDownstreamCatchments = _builderViewObj.RunOutputDownstreamCatchments;
      run.OutputHydrologyMetrics = _builderViewObj.RunOutputHydrologyMetrics;
      run.OutputDirectory = _builderViewObj.OutputDirectory;

      ProjectPAT pat = _project.Root.ProjectPAT;
      pat.PATFilename = _builderViewObj.PATFilename;
      pat.PATTable = _builderViewObj.PATTable;
      pat.PATHeader.AreaLandHeader = _builderViewObj.PATAreaLandHeader;
      pat.PATHeader.AreaWaterHeader = _builderViewObj.PATAreaWaterHeader;
      pat.PATHeader.UIdHeader = _builderViewObj.PATUIdHeader;
      pat.PATHeader.CatchnumHeader = _builderViewObj.PATCatchnumHeader;
      pat.PATHeader.SubSubCodeHeader = _builderViewObj.PATSubSubCodeHeader;
      pat.PATHeader.BasinHeader = _builderViewObj.PATBasinHeader;
      pat.PATHeader.Order1Header = _builderViewObj.PATOrder1Header;
      pat.PATHeader.Order2Header = _builderViewObj.PATOrder2Header;
      pat.PATHeader.Order3Header = _builderViewObj.PATOrder3Header;
      pat.PATHeader.StreamLengthHeader = _builderViewObj.PATStreamLengthHeader;
      pat.PATHeader.IntactnessHeader = _builderViewObj.PATIntactnessHeader;
      pat.PATHeader.ZoneHeader = _builderViewObj.PATZoneHeader;
      pat.PATHeader.IsolatedHeader = _builderViewObj.PATIsolatedHeader;

      ProjectNeighbour nbr = _project.Root.ProjectNbr;
      nbr.NbrFilename = _builderViewObj.NbrFilename;
      nbr.NbrTable = _builderViewObj.NbrTable;
      nbr.NbrHeader.CatchnumHeader = _builderViewObj.NbrCatchnumHeader;
      nbr.NbrHeader.NeighbourHeader = _builderViewObj.NbrNeighbourHeader;

      // On failure both the filename and the changed flag stay as they were. CanProjectClose then
      // reports that the project cannot close, so no edits are lost.
      try
      {
        _project.SaveProject(filename);
      }
      catch (Exception e)
      {
        _builderViewObj.ShowErrorMessage(e.Message + "\n" + filename, "Error");
        return;
      }

      // After Save As the project belongs to the new file, and later plain saves go there.
      _builderViewObj.ProjectFilename = filename;
      _isProjectChanged = false;
      AddRecentProject(filename);
    }

    /// <summary>
    /// True when no project is open or its changes may be dropped; unsaved changes are offered for
    /// saving first (Yes, No or Cancel).
    /// </summary>
    private bool CanProjectClose()
    {
      if (_project == null || !_isProjectChanged)
      {
        return true;
      }

      // The prompt has three outcomes: Yes saves, No drops the changes and Cancel keeps the
      // project open.
      DialogResult result = _builderViewObj.AskUserYesNoCancel("Save changes to the project?", "Save Project");
      if (result == DialogResult.Yes)
      {
        // If the user cancels the filename request or the save fails, the flag is still set and
        // this returns false, which stops the close.
        SavingProject(_builderViewObj.ProjectFilename);
        return !_isProjectChanged;
      }
      return (result == DialogResult.No);
    }

    private void CloseProject()
    {
      // The panels are cleared before their controls are disabled and the project is dropped, so
      // no stale file or header values carry into the next project.
      _builderViewObj.ClearRunPanel();
      _builderViewObj.ClearDataPanel();
      EnableProjectControls(false);
      _project = null;
      _builderViewObj.ProjectFilename = null;
      _isProjectChanged = false;
      UpdateViewTitle();
    }

    /// <summary>
    /// With a project open only the file pickers, run parameters and run controls are enabled; the
    /// table and header controls follow from the files chosen.
    /// </summary>
    private void EnableProjectControls(bool enable)
    {
      // EnableProjectControls(false) after CloseProject leaves the view with only the menus and
      // tools that need no project.
      _builderViewObj.EnableRunPanelControls(false, enable);
      _builderViewObj.EnableDataPanelControls(false, enable);
      _builderViewObj.EnableFileMenus(enable);
      _builderViewObj.EnableToolButtons(enable);
    }

    /// <summary>
    /// Puts the project first in the setup's recent projects, saves the setup and refreshes the
    /// menu and title.
    /// </summary>
    private void AddRecentProject(string filename)
    {
      // The setup may hold no recent list yet, for example when the setup file has just been
      // written with defaults.
      if (_setup.Root.RecentProjects.Files == null)
      {
        _setup.Root.RecentProjects.Files = new List<string>();
      }
      List<string> files = _setup.Root.RecentProjects.Files;
      // Removing before inserting moves a listed project to the top without duplicating it; for
      // example, opening a from [b, a, c] gives [a, b, c]. The list is not trimmed here.
      files.Remove(filename);
      files.Insert(0, filename);
      _setup.SaveSetup(_setupPath);

      _builderViewObj.UpdateRecentProjectsList(files);
      UpdateViewTitle();
    }

    #endregion

    #region Tools

    /// <summary>
    /// Shows the Handler window as a dialog with the setup's handler values and keeps what the user
    /// leaves in it.
    /// </summary>
    public void OpenHandler()
    {
      // This is the setup's own handler section, so the values copied back after the dialog land
      // in the setup that SaveSetup writes.
      SetupHandler setupHandler = _setup.Root.Handler;
      HandlerParameter handlerParams = new HandlerParameter();
      handlerParams.BenchmarkLevelIntactness = setupHandler.BenchmarkLevelIntactness;
      handlerParams.AreaTargetProportion = setupHandler.AreaTargetProportion;
      handlerParams.BenchmarkIdentifier = setupHandler.BenchmarkIdentifier;
      handlerParams.UniquenessEnabled = setupHandler.UniquenessEnabled;
      handlerParams.UniquenessComparisonType = setupHandler.UniquenessComparisonType;
      handlerParams.UniquenessByType = setupHandler.UniquenessByType;
      handlerParams.UniquePercentages = setupHandler.UniquePercentages;
      handlerParams.SummaryEnabled = setupHandler.SummaryEnabled;
      handlerParams.SummaryIntactnessValues = setupHandler.SummaryIntactnessValues;
      handlerParams.SummaryAreaTargetProportions = setupHandler.SummaryAreaTargetProportions;

      HandlerService handlerService = new HandlerService(handlerParams);
      // A form shown with ShowDialog is not disposed on close, so the using block disposes it once
      // the dialog returns.
      using (HandlerForm form = new HandlerForm())
      {
        HandlerPresenter presenter = new HandlerPresenter(form, handlerService);
        form.Initialize(presenter);
        presenter.Initialize();
        form.StartPosition = FormStartPosition.CenterParent;
        form.ShowDialog();
      }

      // The values are copied back however the dialog was closed.
      setupHandler.BenchmarkLevelIntactness = handlerParams.BenchmarkLevelIntactness;
      setupHandler.AreaTargetProportion = handlerParams.AreaTargetProportion;
      setupHandler.BenchmarkIdentifier = handlerParams.BenchmarkIdentifier;
      setupHandler.UniquenessEnabled = handlerParams.UniquenessEnabled;
      setupHandler.UniquenessComparisonType = handlerParams.UniquenessComparisonType;
      setupHandler.UniquenessByType = handlerParams.UniquenessByType;
      setupHandler.UniquePercentages = handlerParams.UniquePercentages;
      setupHandler.SummaryEnabled = handlerParams.SummaryEnabled;
      setupHandler.SummaryIntactnessValues = handlerParams.SummaryIntactnessValues;
      setupHandler.SummaryAreaTargetProportions = handlerParams.SummaryAreaTargetProportions;
      _setup.SaveSetup(_setupPath);
    }

    public void OpenCombineRanker()
    {
      // Shown modelessly, so it runs beside the builder window and this method returns at once.
      CombineRankerForm form = new CombineRankerForm();
      form.Show();
    }

    /// <summary>
    /// The options are locked while a run is going; afterwards the setup is saved and the worker
    /// count and logging flag passed on.
    /// </summary>
    public void OpenOptions()
    {
      OptionsForm form = new OptionsForm();
      OptionsPresenter presenter = new OptionsPresenter(form, _setup.Root.Options, _isRunning);
      form.Initialize(presenter);
      form.StartPosition = FormStartPosition.CenterParent;
      form.ShowDialog();

      // Saved however the dialog was closed, and the new worker count and logging flag take effect
      // from the next run.
      _setup.SaveSetup(_setupPath);
      _builderViewObj.NumberOfBackgroundWorkers = _setup.Root.Options.Performance.NumberOfBackgroundWorkers;
      _builderService.IsLogging = _setup.Root.Options.Debug.EnableLogging;
    }

    #endregion

    #region Actual processor methods

    /// <summary>
    /// Starts a run on its own thread and returns at once; while a run is going the Run button is
    /// a Cancel button, and a click asks before cancelling. The interface stays disabled until the
    /// run ends in ProcessorFinished or ProcessorCancelled.
    /// </summary>
    public void RunBuilder()
    {
      // A click while running is a cancel request; no parameters are read and no new thread
      // starts.
      if (_isRunning)
      {
        // The run may have ended while the question was open; then there is nothing to cancel.
        if (_builderViewObj.AskUserYesNo("Cancel the run?", "Cancel") == DialogResult.Yes && _isRunning)
        {
          // The Cancel button is disabled at once, so a second click cannot send another cancel
          // while the service winds down.
          _builderViewObj.EnableRunPanelCancel(false);
          _builderService.Cancel();
        }
        return;
      }

      // One parameter object is created once and reused; each run overwrites every field from the
      // view, so no value from an earlier run survives.
      if (_builderService.BuilderParameters == null)
      {
        _builderService.BuilderParameters = new BuilderParameter();
      }
      BuilderParameter p = _builderService.BuilderParameters;
      p.SeedFilename = _builderViewObj.SeedFilename;
      p.SeedTable = _builderViewObj.SeedTable;
      p.SeedType = _builderViewObj.SeedType;
      p.SeedCatchnumHeader = _builderViewObj.SeedCatchnumHeader;
      p.SeedAreaTargetHeader = _builderViewObj.SeedAreaTargetHeader;
      p.SeedReserveNameHeader = _builderViewObj.SeedReserveNameHeader;
      p.ConstructBenchmarks = _builderViewObj.RunConstructBenchmarks;
      p.RunIntactnessThreshold = _builderViewObj.RunIntactnessThreshold;
      p.RunAreaTargetMultiplier = _builderViewObj.RunAreaTargetMultiplier;
      // The area target type is chosen on the seed panel but passed as a run parameter.
      p.RunAreaTargetType = _builderViewObj.SeedAreaTargetType;
      p.RunHandleIsolatedCatchments = _builderViewObj.RunHandleIsolatedCatchments;
      p.RunOutputUpstreamCatchments = _builderViewObj.RunOutputUpstreamCatchments;
      p.RunOutputDownstreamCatchments = _builderViewObj.RunOutputDownstreamCatchments;
      p.RunOutputHydrologyMetrics = _builderViewObj.RunOutputHydrologyMetrics;
      p.OutputDirectory = _builderViewObj.OutputDirectory;
      p.PATFilename = _builderViewObj.PATFilename;
      p.PATTable = _builderViewObj.PATTable;
      p.PATAreaLandHeader = _builderViewObj.PATAreaLandHeader;
      p.PATAreaWaterHeader = _builderViewObj.PATAreaWaterHeader;
      p.PATUIdHeader = _builderViewObj.PATUIdHeader;
      p.PATCatchnumHeader = _builderViewObj.PATCatchnumHeader;
      p.PATSubSubCodeHeader = _builderViewObj.PATSubSubCodeHeader;
      p.PATBasinHeader = _builderViewObj.PATBasinHeader;
      p.PATOrder1Header = _builderViewObj.PATOrder1Header;
      p.PATOrder2Header = _builderViewObj.PATOrder2Header;
      p.PATOrder3Header = _builderViewObj.PATOrder3Header;
      p.PATStreamLengthHeader = _builderViewObj.PATStreamLengthHeader;
      p.PATIntactnessHeader = _builderViewObj.PATIntactnessHeader;
      p.PATZoneHeader = _builderViewObj.PATZoneHeader;
      p.PATIsolatedHeader = _builderViewObj.PATIsolatedHeader;
      p.NbrFilename = _builderViewObj.NbrFilename;
      p.NbrTable = _builderViewObj.NbrTable;
      p.NbrCatchnumHeader = _builderViewObj.NbrCatchnumHeader;
      p.NbrNeighbourHeader = _builderViewObj.NbrNeighbourHeader;
      // 0 lets the service use one worker per processor core.
      _builderService.NumberOfBackgroundWorkers = _builderViewObj.NumberOfBackgroundWorkers;

      // The flag is set before the thread starts. A run that ends very quickly calls EndRun after
      // this point, so the flag cannot be left set with the interface locked.
      _isRunning = true;
      _builderViewObj.EnableInterface(false);
      _builderViewObj.ShowRunPanelCancel(true);

      // Loading is synchronous, so the run gets its own thread and the window stays responsive.
      Thread workerThread = new Thread(_builderService.RunBuilderProcessor);
      // A thread created this way is a foreground thread, so the process stays alive until the run
      // ends, even if the window goes away.
      workerThread.Start();
    }

    #endregion

    #region EventHandlers

    private void BuilderService_ProcessorStatusChanged(object sender, StatusEventArgs e)
    {
      _builderViewObj.ShowProgressStatus(e.Status);
    }

    private void BuilderService_SeedFileLoaded(object sender, FileLoadedEventArgs e)
    {
      // The progress range is the seed file's line count, so each progress value reported
      // afterwards is a position within that file.
      _builderViewObj.SetMinProgressValue(0);
      _builderViewObj.SetMaxProgressValue(e.NumberOfLines);
      _builderViewObj.SetProgressValue(0);
    }

    private void BuilderService_ProcessorProgressChanged(object sender, ProgressEventArgs e)
    {
      _builderViewObj.SetProgressValue(e.Progress);
    }

    private void BuilderService_ProcessorSavingOutput(object sender, StatusEventArgs e)
    {
      _builderViewObj.ShowSavingOutputStatus(e.Status);
    }

    /// <summary>
    /// A parameter or load error also reaches this handler. The interface stays locked until the
    /// service raises ProcessorFinished or ProcessorCancelled.
    /// </summary>
    private void BuilderService_Error(object sender, StatusEventArgs e)
    {
      _builderViewObj.ShowErrorMessage(e.Status, "Error");
    }

    private void BuilderService_ProcessorFinished(object sender, EventArgs e)
    {
      // The hours come from TotalHours, so they do not wrap at a day; for example, 1 day 2 h 3 min
      // 4 s shows as 26:03:04.
      TimeSpan t = _builderService.FinishTime.Subtract(_builderService.StartTime);
      _builderViewObj.ShowProgressStatus("Finished: " + ((int)t.TotalHours).ToString("00") + ":" + t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00"));
      EndRun();
    }

    private void BuilderService_ProcessorCancelled(object sender, EventArgs e)
    {
      _builderViewObj.ShowProgressStatus("Cancelled.");
      EndRun();
    }

    /// <summary>
    /// The interface is enabled last: the command line waits for that before it exits.
    /// </summary>
    private void EndRun()
    {
      // The running flag is cleared first, so closing and unlocked options are allowed again by
      // the time the interface returns.
      _isRunning = false;
      _builderViewObj.ShowRunPanelCancel(false);
      _builderViewObj.EnableInterface(true);
    }

    #endregion
  }
}
