/*
 * Connects an options view to a SetupOptions object. Construction copies the worker count and
 * logging flag into the view and applies the disabled state. After that, edits reported by the
 * view are written straight into the setup. It also counts CPU cores on a separate thread and
 * sends the resulting label text to the view.
 */
using BenchmarkBuilder.Utils;
using Quamezo.Utilities;
using System.Threading;
using BenchmarkBuilder.Configuration.Setup;
using System.Windows.Forms;

namespace BenchmarkBuilder.UserInterface.Options
{
  public class OptionsPresenter
  {
    private IOptionsView _optionsViewObj;
    private SetupOptions _setup;

    #region Constructor
    public OptionsPresenter(IOptionsView optViewObj, SetupOptions setup, bool isDisabled)
    {
      _optionsViewObj = optViewObj;
      _setup = setup;
      InitializeView(isDisabled);
    }
    #endregion

    private void InitializeView(bool isDisabled)
    {
      _optionsViewObj.NumberOfBackgroundWorkers = _setup.Performance.NumberOfBackgroundWorkers;
      _optionsViewObj.EnableLogging = _setup.Debug.EnableLogging;
      _optionsViewObj.IsDisabled = isDisabled;

      this.GetCPUCount();
    }

    #region User interface handling methods
    public void BackgroundWorkersChanged(int value)
    {
      _setup.Performance.NumberOfBackgroundWorkers = value;
    }

    public void EnableLoggingChanged(bool value)
    {
      _setup.Debug.EnableLogging = value;
    }

    /// <summary>
    /// The count runs on a new thread so the view is not held up, which is why the view's label
    /// setter must marshal. Four cores gives "This system has 4 cores.", one gives "1 core.", and a
    /// count of 0 gives "? cores.".
    /// </summary>
    public void GetCPUCount()
    {
      CPUInformation cpuInfo = new CPUInformation();
      Thread t = new Thread(delegate()
      {
        cpuInfo.GetCPUCount();
        string labelText = "This system has ";
        if (cpuInfo.ProcessorCoreCount != 0)
        {
          labelText += cpuInfo.ProcessorCoreCount;
          if (cpuInfo.ProcessorCoreCount == 1)
          {
            labelText += " core.";
          }
          else
          {
            labelText += " cores.";
          }
        }
        else
        {
          labelText += "? cores.";
        }

        _optionsViewObj.SetCoreCountLabel(labelText);
      });
      t.Start();
    }
    #endregion
  }
}
