/*
 * Implements the builder view for console use, so a run can be driven without any window. The
 * presenter is handed in through Initialize. Progress and error output go to standard output.
 * Setting or reading window geometry, or calling dialogs and panel refreshes, throws
 * NotSupportedException. The seed, run, output and table properties are plain stored values with
 * no side effects, so whatever is assigned to them is what is read back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace BenchmarkBuilder.UserInterface.Builder
{
    class BuilderCommandLine : IBuilderView
    {
        #region Private Fields

        /// <summary>
        /// Set only by Initialize, and each call replaces the previous reference.
        /// </summary>
        private BuilderPresenter _buildPresenter;
        /// <summary>
        /// Remembers the last status text so GetProgressStatus can return it; it is null until
        /// ShowProgressStatus or ShowSavingOutputStatus runs.
        /// </summary>
        private string _progressStatusText;

        #endregion // Private Fields

        #region Public Properties

        /// <summary>
        /// Changed through EnableInterface or set directly; nothing is printed when it changes.
        /// </summary>
        public bool InterfaceEnabled { get; set; }

        #endregion // Public Properties

        #region Public Methods

        public BuilderCommandLine()
        {
        }

        /// <summary>
        /// Pass the presenter to the view as we do from the view to the presenter.
        /// </summary>
        /// <param name="buildPresenter"></param>
        public void Initialize(BuilderPresenter buildPresenter)
        {
            // Pairs the view and presenter in both directions, so Initialize must run before
            // anything here relies on the presenter.
            _buildPresenter = buildPresenter;
        }

        #endregion // Public Methods

        #region Properties

        /// <summary>
        /// Window members throw on both get and set, so any caller that touches them in console
        /// mode gets an exception instead of a default value.
        /// </summary>
        public string ProjectFilename { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public Icon ViewIcon { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public string ViewTitle { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public int ViewLeft { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public int ViewTop { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public int ViewWidth { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public int ViewHeight { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public IntPtr ViewHandle { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        /// <summary>
        /// Does nothing, because a console run keeps no recent-projects menu.
        /// </summary>
        public void UpdateRecentProjectsList(List<string> recentProjects) { }
        /// <summary>
        /// Stored only; this class does not use it to start or limit any workers.
        /// </summary>
        public int NumberOfBackgroundWorkers { get; set; }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// No interactive prompts are possible, so the save and question dialogs throw rather than
        /// return a default answer.
        /// </summary>
        public string GetSaveFilename(string initdir, string filter) { throw new NotSupportedException(); }
        public DialogResult AskUserYesNo(string question, string caption) { throw new NotSupportedException(); }
        public DialogResult AskUserYesNoCancel(string question, string caption) { throw new NotSupportedException(); }
        /// <summary>
        /// The caption is dropped and only the text is written, as one line.
        /// </summary>
        public void ShowErrorMessage(string text, string caption) { Console.WriteLine(text); }
        /// <summary>
        /// Each call with a positive value writes one '#' without a newline, whatever its size.
        /// Calls with 5, 10 and 15 print "###", and zero or negative values print nothing.
        /// </summary>
        public void SetProgressValue(int value) { if (value > 0) { Console.Write("#"); } }
        /// <summary>
        /// The minimum and maximum are ignored, so the '#' marks are never scaled to a range.
        /// </summary>
        public void SetMinProgressValue(int value) { }
        public void SetMaxProgressValue(int value) { }
        /// <summary>
        /// Records the text before printing it, so GetProgressStatus sees it even if the write
        /// fails.
        /// </summary>
        public void ShowProgressStatus(string text) { _progressStatusText = text; Console.WriteLine(text); }
        /// <summary>
        /// The leading newline ends the line of '#' marks written by SetProgressValue, so the
        /// saving message starts on a fresh line.
        /// </summary>
        public void ShowSavingOutputStatus(string text) { ShowProgressStatus("\n" + text); }
        public string GetProgressStatus() { return _progressStatusText; }

        /// <summary>
        /// Panel refresh, clear and enable calls throw, unlike the run-panel cancel calls below,
        /// which silently do nothing.
        /// </summary>
        public void RefreshView() { throw new NotSupportedException(); }
        public void RefreshRunPanel() { throw new NotSupportedException(); }
        public void RefreshDataPanel() { throw new NotSupportedException(); }
        public void ClearRunPanel() { throw new NotSupportedException(); }
        public void ClearDataPanel() { throw new NotSupportedException(); }
        public void EnableRunPanelControls(bool enableSeedTableControls, bool enableFileAndRunControls) { throw new NotSupportedException(); }
        public void EnableDataPanelControls(bool enableTableControls, bool enableFileControls) { throw new NotSupportedException(); }
        public void EnableRunParameterControls(bool enable) { throw new NotSupportedException(); }

        public void EnableRunControls(bool enable) { throw new NotSupportedException(); }
        public void EnableFileMenus(bool enable) { throw new NotSupportedException(); }
        public void EnableToolButtons(bool enable) { throw new NotSupportedException(); }

        public void EnableMenusDuringRun(bool enable) { throw new NotSupportedException(); }
        public void EnableToolButtonsDuringRun(bool enable) { throw new NotSupportedException(); }
        /// <summary>
        /// Only records the flag; no console output changes.
        /// </summary>
        public void EnableInterface(bool enable) { InterfaceEnabled = enable; }
        /// <summary>
        /// No-op, so cancel controls can be toggled during a run without raising an exception.
        /// </summary>
        public void EnableRunPanelCancel(bool enable) { }
        public void ShowRunPanelCancel(bool enable) { }

        #endregion // Methods

        #region Seed Catchment Points

        public string SeedFilename { get; set; }
        public string SeedTable { get; set; }
        public SeedTypes SeedType { get; set; }
        public string SeedCatchnumHeader { get; set; }
        public string SeedReserveNameHeader { get; set; }
        public string SeedAreaTargetHeader { get; set; }
        public AreaTargetType SeedAreaTargetType { get; set; }
        #endregion // Seed Catchment Points

        #region Run Parameters

        public bool RunConstructBenchmarks { get; set; }
        /// <summary>
        /// The threshold and multiplier are kept as raw strings; no parsing or range check happens
        /// in this class.
        /// </summary>
        public string RunIntactnessThreshold { get; set; }
        public string RunAreaTargetMultiplier { get; set; }
        public bool RunHandleIsolatedCatchments { get; set; }
        public bool RunOutputUpstreamCatchments { get; set; }
        public bool RunOutputDownstreamCatchments { get; set; }
        public bool RunOutputHydrologyMetrics { get; set; }

        #endregion // Run Parameters

        #region Output

        public string OutputDirectory { get; set; }
        #endregion // Output

        #region Point Attribute Table

        /// <summary>
        /// Point attribute table file, table and column header names are held exactly as assigned.
        /// </summary>
        public string PATFilename { get; set; }
        public string PATTable { get; set; }
        public string PATAreaLandHeader { get; set; }
        public string PATAreaWaterHeader { get; set; }
        public string PATUIdHeader { get; set; }
        public string PATCatchnumHeader { get; set; }
        public string PATSubSubCodeHeader { get; set; }
        public string PATBasinHeader { get; set; }
        public string PATOrder1Header { get; set; }
        public string PATOrder2Header { get; set; }
        public string PATOrder3Header { get; set; }
        public string PATStreamLengthHeader { get; set; }
        public string PATIntactnessHeader { get; set; }
        public string PATZoneHeader { get; set; }
        public string PATIsolatedHeader { get; set; }

        #endregion // Point Attribute Table

        #region Neighbour Catchment Points

        /// <summary>
        /// Neighbour table settings are held exactly as assigned, with no check on whether the file
        /// exists.
        /// </summary>
        public string NbrFilename { get; set; }
        public string NbrTable { get; set; }
        public string NbrCatchnumHeader { get; set; }
        public string NbrNeighbourHeader { get; set; }

        #endregion // Neighbour Catchment Points
    }
}
