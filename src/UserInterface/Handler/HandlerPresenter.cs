/*
 * Sits between a handler view and a handler service. At initialization, values from the service's
 * HandlerParameters are copied into the view, and the view's edit notifications then write changes
 * back into those parameters. Initialize must be called once after construction: it builds the
 * file filters used by the browse methods, subscribes to the service's status, finish and error
 * events, and fills the view. Starting a run disables the view's controls. The finished event
 * re-enables them and shows the stats link only when the service reports no error.
 */
using BenchmarkBuilder.EventArguments;
using BenchmarkBuilder.Handler;
using BenchmarkBuilder.Properties;
using BenchmarkBuilder.Utils;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace BenchmarkBuilder.UserInterface.Handler
{
  public class HandlerPresenter
  {
    private IHandlerView _handlerViewObj;
    private HandlerService _handlerService;
    /// <summary>
    /// Created in Initialize and null until then, so the browse methods depend on Initialize having
    /// run.
    /// </summary>
    private FileDialogFilter _fileFilters;

    #region Constructor

    public HandlerPresenter(IHandlerView handViewObj, BenchmarkBuilder.Handler.HandlerService handService)
    {
      _handlerViewObj = handViewObj;
      _handlerService = handService;
    }

    /// <summary>
    /// Calling this more than once would attach each event handler again, so every service event
    /// would then be handled twice.
    /// </summary>
    public void Initialize()
    {
      // Initialize file dialog filters.
      _fileFilters = new FileDialogFilter();
      // One dialog entry lists both extensions, separated by a semicolon, so it matches .csv and
      // .txt files together.
      _fileFilters.AddFilter("CSV delimited files (*.csv;*.txt)", "*.csv;*.txt");
      _fileFilters.AddFilter("All Files (*.*)", "*.*");

      // Initialize the event handlers.
      InitializeEvents();

      // Initialize the view.
      InitializeView();
    }

    private void InitializeEvents()
    {
      // Add handler to the Processor delegate and events.
      // Service
      _handlerService.ProcessorStatusChanged += new EventHandler<StatusEventArgs>(this.HandlerService_ProcessorStatusChanged);
      _handlerService.ProcessorFinished += new EventHandler<EventArgs>(this.HandlerService_ProcessorFinished);
      _handlerService.ProcessorError += new EventHandler<StatusEventArgs>(this.HandlerService_ProcessorError);
      _handlerService.ParameterError += new EventHandler<StatusEventArgs>(this.HandlerService_ParameterError);
    }

    /// <summary>
    /// Copies every stored parameter into the view so it starts from the service's current values.
    /// Numeric settings are passed as strings exactly as stored.
    /// </summary>
    private void InitializeView()
    {
      // Initialize the text boxes
      _handlerViewObj.BuilderOutputFile = _handlerService.HandlerParameters.BuilderOutputFilename;
      _handlerViewObj.BuilderOutputAreaLandFile = _handlerService.HandlerParameters.BuilderOutputAreaLandFilename;
      _handlerViewObj.BuilderOutputAreaWaterFile = _handlerService.HandlerParameters.BuilderOutputAreaWaterFilename;
      _handlerViewObj.BuilderUpstreamFile = _handlerService.HandlerParameters.BuilderUpstreamFilename;
      _handlerViewObj.BuilderDownstreamFile = _handlerService.HandlerParameters.BuilderDownstreamFilename;

      // Initialize the numeric up/downs
      _handlerViewObj.BenchmarkIntactness = _handlerService.HandlerParameters.BenchmarkLevelIntactness;
      _handlerViewObj.AreaTargetProportion = _handlerService.HandlerParameters.AreaTargetProportion;
      _handlerViewObj.BenchmarkIdentifier = _handlerService.HandlerParameters.BenchmarkIdentifier;

      // Initialize the uniqueness controls
      _handlerViewObj.UniquenessEnabled = _handlerService.HandlerParameters.UniquenessEnabled;
      _handlerViewObj.UniquenessComparisonType = _handlerService.HandlerParameters.UniquenessComparisonType;
      _handlerViewObj.UniquenessByType = _handlerService.HandlerParameters.UniquenessByType;
      _handlerViewObj.UniquePercentages = _handlerService.HandlerParameters.UniquePercentages;

      // Initialize the summary controls
      _handlerViewObj.SummaryEnabled = _handlerService.HandlerParameters.SummaryEnabled;
      _handlerViewObj.SummaryIntactnessValues = _handlerService.HandlerParameters.SummaryIntactnessValues;
      _handlerViewObj.SummaryAreaTargetProportions = _handlerService.HandlerParameters.SummaryAreaTargetProportions;
    }

    #endregion

    #region User interface handling methods

    /// <summary>
    /// Stores the typed name, refreshes the control's tooltip with the given caption, and rechecks
    /// whether the stats link should be shown. The three output-file handlers do this recheck; the
    /// upstream and downstream handlers below do not.
    /// </summary>
    public void BuilderOutputFilenameChanged(TextBox txtbox, String caption)
    {
      _handlerService.HandlerParameters.BuilderOutputFilename = txtbox.Text;
      _handlerViewObj.SetControlToolTip(txtbox, caption);
      ShowStatsStatusLabel();
    }

    public void BuilderOutputAreaLandFilenameChanged(TextBox txtbox, String caption)
    {
      _handlerService.HandlerParameters.BuilderOutputAreaLandFilename = txtbox.Text;
      _handlerViewObj.SetControlToolTip(txtbox, caption);
      ShowStatsStatusLabel();
    }

    public void BuilderOutputAreaWaterFilenameChanged(TextBox txtbox, String caption)
    {
      _handlerService.HandlerParameters.BuilderOutputAreaWaterFilename = txtbox.Text;
      _handlerViewObj.SetControlToolTip(txtbox, caption);
      ShowStatsStatusLabel();
    }

    public void BuilderUpstreamFilenameChanged(TextBox txtbox, String caption)
    {
      _handlerService.HandlerParameters.BuilderUpstreamFilename = txtbox.Text;
      _handlerViewObj.SetControlToolTip(txtbox, caption);
    }

    public void BuilderDownstreamFilenameChanged(TextBox txtbox, String caption)
    {
      _handlerService.HandlerParameters.BuilderDownstreamFilename = txtbox.Text;
      _handlerViewObj.SetControlToolTip(txtbox, caption);
    }

    /// <summary>
    /// Values are stored as the strings received from the view, with no parsing or range check at
    /// this point.
    /// </summary>
    public void BenchmarkIntactnessChanged(String intactness)
    {
      _handlerService.HandlerParameters.BenchmarkLevelIntactness = intactness;
    }

    public void AreaTargetProportionChanged(String percent)
    {
      _handlerService.HandlerParameters.AreaTargetProportion = percent;
    }

    public void BenchmarkIdentifierChanged(String id)
    {
      _handlerService.HandlerParameters.BenchmarkIdentifier = id;
    }

    public void UniquePercentagesChanged(String percentages)
    {
      _handlerService.HandlerParameters.UniquePercentages = percentages;
    }

    public void SummaryIntactnessValuesChanged(String intactnessValues)
    {
      _handlerService.HandlerParameters.SummaryIntactnessValues = intactnessValues;
    }

    public void SummaryAreaTargetProportionsChanged(String areaTargetProportions)
    {
      _handlerService.HandlerParameters.SummaryAreaTargetProportions = areaTargetProportions;
    }


    /// <summary>
    /// Opens the view's file chooser at the current name. A null or empty result, such as from a
    /// cancelled dialog, leaves the field unchanged. Only the view is updated here; the parameter
    /// changes only if the view then reports the new text through the matching Changed method.
    /// </summary>
    public void GetBuilderOutputFile()
    {
      String filename = _handlerViewObj.GetFilename(_handlerViewObj.BuilderOutputFile, _fileFilters);
      if (!String.IsNullOrEmpty(filename))
      {
        _handlerViewObj.BuilderOutputFile = filename;
      }
    }

    public void GetBuilderOutputAreaLandFile()
    {
      String filename = _handlerViewObj.GetFilename(_handlerViewObj.BuilderOutputAreaLandFile, _fileFilters);
      if (!String.IsNullOrEmpty(filename))
      {
        _handlerViewObj.BuilderOutputAreaLandFile = filename;
      }
    }

    public void GetBuilderOutputAreaWaterFile()
    {
      String filename = _handlerViewObj.GetFilename(_handlerViewObj.BuilderOutputAreaWaterFile, _fileFilters);
      if (!String.IsNullOrEmpty(filename))
      {
        _handlerViewObj.BuilderOutputAreaWaterFile = filename;
      }
    }

    public void GetBuilderUpstreamFilename()
    {
      String filename = _handlerViewObj.GetFilename(_handlerViewObj.BuilderUpstreamFile, _fileFilters);
      if (!String.IsNullOrEmpty(filename))
      {
        _handlerViewObj.BuilderUpstreamFile = filename;
      }
    }

    public void GetBuilderDownstreamFilename()
    {
      String filename = _handlerViewObj.GetFilename(_handlerViewObj.BuilderDownstreamFile, _fileFilters);
      if (!String.IsNullOrEmpty(filename))
      {
        _handlerViewObj.BuilderDownstreamFile = filename;
      }
    }

    /// <summary>
    /// Unlike the text handlers, these handlers also push the value back into the view, so the
    /// stored parameter and the view stay in step.
    /// </summary>
    public void UniquenessEnableChanged(Boolean enable)
    {
      _handlerService.HandlerParameters.UniquenessEnabled = enable;
      _handlerViewObj.UniquenessEnabled = enable;
    }

    public void UniquenessComparisonTypeChanged(UniquenessComparisonTypes type)
    {
      _handlerService.HandlerParameters.UniquenessComparisonType = type;
      _handlerViewObj.UniquenessComparisonType = type;
    }

    public void UniquenessByTypeChanged(UniquenessByTypes type)
    {
      _handlerService.HandlerParameters.UniquenessByType = type;
      _handlerViewObj.UniquenessByType = type;
    }

    public void SummaryEnableChanged(Boolean enable)
    {
      _handlerService.HandlerParameters.SummaryEnabled = enable;
      _handlerViewObj.SummaryEnabled = enable;
    }

    #endregion

    #region Application processing

    /// <summary>
    /// The view may close only while the service is not running.
    /// </summary>
    public Boolean CanViewClose()
    {
      return (!_handlerService.IsRunning);
    }

    /// <summary>
    /// Shows the link labelled "View Stats" only when the stats file named by the service exists on
    /// disk; otherwise the link is disabled.
    /// </summary>
    public void ShowStatsStatusLabel()
    {
      if (File.Exists(_handlerService.GetStatsFilename()))
      {
        _handlerViewObj.EnableViewResultsStatusLabel(true);
        _handlerViewObj.UpdateViewResultsStatus("View Stats");
      }
      else
      {
        _handlerViewObj.EnableViewResultsStatusLabel(false);
      }
    }

    /// <summary>
    /// Opens the stats file in notepad. Nothing happens if the file is missing. If the process
    /// fails to start, the exception message and the program name are shown as an error.
    /// </summary>
    public void ViewResults()
    {
      String applicationName = "notepad";
      String pathToFile = _handlerService.GetStatsFilename();
      if (File.Exists(pathToFile))
      {
        try
        {
          Process.Start(applicationName, pathToFile);
        }
        catch (Exception e)
        {
          _handlerViewObj.ShowErrorMessage(e.Message + "\n" + applicationName, "Error");
        }
      }
    }

    #endregion

    #region Actual processor methods

    /// <summary>
    /// Disables the controls first, then runs the processor on a new thread so the caller returns
    /// at once. The controls are enabled again only when the service raises ProcessorFinished.
    /// </summary>
    public void RunHandlerThreaded()
    {
      // Disable the button and other controls.
      _handlerViewObj.EnableProcessButton(false);
      _handlerViewObj.EnableControls(false);
      _handlerViewObj.EnableViewResultsStatusLabel(false);

      // Create a worker thread.
      Thread workerThread = new Thread(_handlerService.RunHandlerProcessor);
      // Start the worker thread.
      workerThread.Start();
    }

    /// <summary>
    /// Same steps as RunHandlerThreaded, except the processor runs on the calling thread, which
    /// blocks until it returns.
    /// </summary>
    public void RunHandler()
    {
      // Disable the button and other controls.
      _handlerViewObj.EnableProcessButton(false);
      _handlerViewObj.EnableControls(false);
      _handlerViewObj.EnableViewResultsStatusLabel(false);

      _handlerService.RunHandlerProcessor();
    }
    #endregion

    #region EventHandlers

    /// <summary>
    /// Controls are re-enabled whether or not the run failed; the stats link is enabled only after
    /// a run without error.
    /// </summary>
    private void HandlerService_ProcessorFinished(object sender, EventArgs e)
    {
      if (!_handlerService.ProcessorHasError)
      {
        _handlerViewObj.EnableViewResultsStatusLabel(true);
        _handlerViewObj.UpdateViewResultsStatus("View Stats");
      }
      _handlerViewObj.EnableProcessButton(true);
      _handlerViewObj.EnableControls(true);
    }

    /// <summary>
    /// Processor errors and parameter errors are reported in the same way, with the caption
    /// "Error".
    /// </summary>
    private void HandlerService_ProcessorError(object sender, StatusEventArgs e)
    {
      _handlerViewObj.ShowErrorMessage(e.Status, "Error");
    }

    private void HandlerService_ParameterError(object sender, StatusEventArgs e)
    {
      _handlerViewObj.ShowErrorMessage(e.Status, "Error");
    }

    private void HandlerService_ProcessorStatusChanged(object sender, StatusEventArgs e)
    {
      _handlerViewObj.ShowProgressStatus(e.Status);
    }

    #endregion
  }
}
