/*
 * Adapts the handler view interface to a console with no controls. The presenter fills the
 * auto-properties from the handler parameters and reads them back. Error and progress text is
 * written to standard output. Every control-related call does nothing, and the file chooser always
 * returns null.
 */
using BenchmarkBuilder.Handler;
using BenchmarkBuilder.Utils;
using System;
using System.Windows.Forms;

namespace BenchmarkBuilder.UserInterface.Handler
{
  class HandlerCommandline : IHandlerView
  {
    private HandlerPresenter _handPresenter;

    #region Constructor

    public HandlerCommandline()
    {
    }

    /// <summary>
    /// Keeps the presenter that drives this view. The presenter's constructor takes the view, so
    /// this call comes after the presenter exists.
    /// </summary>
    public void Initialize(HandlerPresenter handPresenter)
    {
      _handPresenter = handPresenter;
    }

    #endregion

    #region Interface members

    public String BuilderOutputFile { get; set; }

    public String BuilderOutputAreaLandFile { get; set; }

    public String BuilderOutputAreaWaterFile { get; set; }

    public String BuilderUpstreamFile { get; set; }

    public String BuilderDownstreamFile { get; set; }

    public String BenchmarkIntactness { get; set; }

    public String AreaTargetProportion { get; set; }

    public String BenchmarkIdentifier { get; set; }

    public bool UniquenessEnabled { get; set; }

    public UniquenessComparisonTypes UniquenessComparisonType { get; set; }

    public UniquenessByTypes UniquenessByType { get; set; }

    public String UniquePercentages { get; set; }

    public bool SummaryEnabled { get; set; }

    public String SummaryIntactnessValues { get; set; }

    public String SummaryAreaTargetProportions { get; set; }
    

    /// <summary>
    /// Only the text is printed; the caption is dropped.
    /// </summary>
    public void ShowErrorMessage(String text, String caption)
    {
      Console.WriteLine(text);
    }

    /// <summary>
    /// Progress lines from the service's status events go straight to the console.
    /// </summary>
    public void ShowProgressStatus(String text)
    {
      Console.WriteLine(text);
    }

    public void UpdateViewResultsStatus(String text)
    {
    }

    public void EnableControls(Boolean enable)
    {
    }

    public void EnableProcessButton(Boolean enable)
    {
    }

    public void EnableViewResultsStatusLabel(Boolean enable)
    {
    }

    public void SetControlToolTip(Control ctrl, String caption)
    {
    }

    /// <summary>
    /// Returning null makes each presenter browse method leave the current filename unchanged,
    /// because those methods ignore a null or empty result.
    /// </summary>
    public String GetFilename(String currentFilename, FileDialogFilter fileFilters)
    {
      return null;
    }

    #endregion
  }
}
