/*
 * Abstracts the main builder window, so other code can set its title, icon, bounds and input
 * fields. It can also drive progress, dialogs and the enabling of controls through this contract
 * instead of through WinForms controls. The data-source settings come in seed, run-parameter, PAT
 * and neighbour groups, and most of them are column header names held as strings. The numeric run
 * parameters are also exposed as text, so whoever reads them must parse and validate them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace BenchmarkBuilder.UserInterface.Builder
{
    public interface IBuilderView
    {
        string ProjectFilename { get; set; }
        Icon ViewIcon { get; set; }
        String ViewTitle { get; set; }
        int ViewLeft { get; set; }
        int ViewTop { get; set; }
        int ViewWidth { get; set; }
        int ViewHeight { get; set; }
        /// <summary>
        /// The native window handle has only a getter, so callers can read it but never assign it.
        /// </summary>
        IntPtr ViewHandle { get; }
        void UpdateRecentProjectsList(List<string> recentProjects);

        /// <summary>
        /// The same int property also appears on IOptionsView, so the worker count can be set from
        /// either view.
        /// </summary>
        int NumberOfBackgroundWorkers { get; set; }

        /// <summary>
        /// Takes a starting directory and a file-dialog filter string, and returns the chosen
        /// filename as a string.
        /// </summary>
        string GetSaveFilename(string initdir, string filter);
        /// <summary>
        /// Both questions return a WinForms DialogResult, so callers compare it against the Yes, No
        /// and Cancel values.
        /// </summary>
        DialogResult AskUserYesNo(string question, string caption);
        DialogResult AskUserYesNoCancel(string question, string caption);
        void ShowErrorMessage(string text, string caption);
        /// <summary>
        /// The value is an integer, and its bounds come from SetMinProgressValue and
        /// SetMaxProgressValue.
        /// </summary>
        void SetProgressValue(int value);
        void SetMinProgressValue(int value);
        void SetMaxProgressValue(int value);
        void ShowProgressStatus(string text);
        void ShowSavingOutputStatus(string text);
        /// <summary>
        /// Reads the current status text back from the view.
        /// </summary>
        string GetProgressStatus();
        void RefreshView();
        void RefreshRunPanel();
        void RefreshDataPanel();
        void ClearRunPanel();
        void ClearDataPanel();
        /// <summary>
        /// The first flag covers the seed table controls and the second covers the file and run
        /// controls, so each group can be toggled on its own.
        /// </summary>
        void EnableRunPanelControls(bool enableSeedTableControls, bool enableFileAndRunControls);
        /// <summary>
        /// The table controls and the file controls are toggled separately, in the same way as the
        /// run panel.
        /// </summary>
        void EnableDataPanelControls(bool enableTableControls, bool enableFileControls);
        void EnableRunParameterControls(bool enable);
        void EnableRunControls(bool enable);
        void EnableFileMenus(bool enable);
        void EnableToolButtons(bool enable);
        void EnableMenusDuringRun(bool enable);
        void EnableToolButtonsDuringRun(bool enable);
        void EnableInterface(bool enable);
        /// <summary>
        /// Cancel has separate enable and show calls, so the button's visibility and its enabled
        /// state are set independently.
        /// </summary>
        void EnableRunPanelCancel(bool enable);
        void ShowRunPanelCancel(bool enable);

        //Seed data source panel
        string SeedFilename { get; set; }
        string SeedTable { get; set; }
        SeedTypes SeedType { get; set; }
        string SeedCatchnumHeader { get; set; }
        string SeedAreaTargetHeader { get; set; }
        string SeedReserveNameHeader { get; set; }
        AreaTargetType SeedAreaTargetType { get; set; }

        //Run benchmark parameters panel
        bool RunConstructBenchmarks { get; set; }
        /// <summary>
        /// The threshold and the multiplier are strings, not numbers, so conversion and range
        /// checks happen outside the view.
        /// </summary>
        string RunIntactnessThreshold { get; set; }
        string RunAreaTargetMultiplier { get; set; }
        bool RunHandleIsolatedCatchments { get; set; }
        bool RunOutputUpstreamCatchments { get; set; }
        bool RunOutputDownstreamCatchments { get; set; }
        bool RunOutputHydrologyMetrics { get; set; }
        string OutputDirectory { get; set; }

        //PAT panel
        string PATFilename { get; set; }
        string PATTable { get; set; }
        /// <summary>
        /// Each PAT property names a column header in the PAT table as a string, not the column's
        /// data.
        /// </summary>
        string PATAreaLandHeader { get; set; }
        string PATAreaWaterHeader { get; set; }
        string PATUIdHeader { get; set; }
        string PATCatchnumHeader { get; set; }
        string PATSubSubCodeHeader { get; set; }
        string PATBasinHeader { get; set; }
        string PATOrder1Header { get; set; }
        string PATOrder2Header { get; set; }
        string PATOrder3Header { get; set; }
        string PATStreamLengthHeader { get; set; }
        string PATIntactnessHeader { get; set; }
        string PATZoneHeader { get; set; }
        string PATIsolatedHeader { get; set; }

        //Neighbor table panel
        string NbrFilename { get; set; }
        string NbrTable { get; set; }
        string NbrCatchnumHeader { get; set; }
        string NbrNeighbourHeader { get; set; }
    }
}
