using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BenchmarkBuilder.Builder;
using BenchmarkBuilder.Configuration.Setup;
using BenchmarkBuilder.Controls;
using BenchmarkBuilder.UserInterface.Builder;
using Xunit;

namespace BenchmarkBuilder.Tests
{
    /// <summary>
    /// The main window's project jobs, through its presenter; needs a display (xvfb-run here).
    /// </summary>
    [Collection("Windows Forms")]
    public class MainFormProjectTests
    {
        /// <summary>
        /// Every project value the view shows: the Seed*, Run*, OutputDirectory, PAT* and Nbr* properties.
        /// </summary>
        private static string[] ProjectValues(IBuilderView view)
        {
            return typeof(IBuilderView).GetProperties().Where(p => Regex.IsMatch(p.Name, "^(Seed|Run|Output|PAT|Nbr)"))
                .Select(p => p.Name + "=" + p.GetValue(view)).ToArray();
        }

        [Fact]
        public void SavedProjectOpensWithTheSameValuesAndIsFirstInRecentProjects()
        {
            // The setup file sits beside the executable; whatever was there is put back afterwards.
            string setupPath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "setup.xml");
            byte[] oldSetup = File.Exists(setupPath) ? File.ReadAllBytes(setupPath) : null;
            using (TestCatchments data = new TestCatchments())
            using (MainForm form = new MainForm())
            {
                try
                {
                    BuilderPresenter presenter = new BuilderPresenter(form, new BuilderService());
                    form.Initialize(presenter);
                    form.Show();
                    presenter.CreatingNewProject();
                    form.SeedFilename = data.Write("seeds.csv", "Name,AreaTarget,Catchnum\nR1,400,30,10\n");
                    form.SeedType = SeedTypes.Reserve;
                    form.SeedReserveNameHeader = "Name";
                    form.SeedAreaTargetType = AreaTargetType.Water;
                    form.RunConstructBenchmarks = true;
                    form.RunIntactnessThreshold = "0.5,0.7";
                    form.RunAreaTargetMultiplier = "2";
                    form.RunOutputDownstreamCatchments = true;
                    form.OutputDirectory = Path.Combine(data.Dir, "out");
                    form.PATFilename = Path.Combine(data.Dir, "pat.csv");
                    form.PATAreaLandHeader = "AreaLand";
                    form.PATUIdHeader = "UId";
                    form.NbrFilename = Path.Combine(data.Dir, "nbr.csv");
                    form.NbrNeighbourHeader = "Neighbour";
                    string[] saved = ProjectValues(form);
                    string project = Path.Combine(data.Dir, "project.xml");

                    presenter.SavingProject(project);
                    presenter.ClosingProject();
                    Assert.Equal("", form.SeedFilename);
                    presenter.OpeningProject(project);

                    Assert.Equal(saved, ProjectValues(form));
                    Assert.Equal(project, new Setup(setupPath).Root.RecentProjects.Files.First());
                }
                finally
                {
                    form.Close();
                    File.Delete(setupPath);
                    if (oldSetup != null)
                    {
                        File.WriteAllBytes(setupPath, oldSetup);
                    }
                }
            }
        }

        /// <summary>
        /// The data panel as the window uses it: files set in code, as opening a project does, keep
        /// their table chosen, and a user's pick of the Isolated column is reported as a change.
        /// </summary>
        [Fact]
        public void DataPanelKeepsTheTablesOfFilesSetInCodeAndReportsAnIsolatedColumnPick()
        {
            using (TestCatchments data = new TestCatchments())
            using (Form form = new Form())
            {
                DataPanel panel = new DataPanel();
                form.Controls.Add(panel);
                form.Show();
                panel.PATFilename = Path.Combine(data.Dir, "pat.csv");
                panel.NbrFilename = Path.Combine(data.Dir, "nbr.csv");
                Assert.Equal("pat", panel.PATTable);
                Assert.Equal("nbr", panel.NbrTable);

                int changes = 0;
                panel.ValueChanged += delegate { changes++; };
                ComboBox isolated = (ComboBox)typeof(DataPanel)
                    .GetField("_patIsolatedHeaderComboBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
                isolated.SelectedItem = "Zone";
                // What a pick in the list raises, and a choice made in code does not.
                typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(isolated, new object[] { EventArgs.Empty });
                Assert.Equal("Zone", panel.PATIsolatedHeader);
                Assert.Equal(1, changes);
            }
        }
    }
}
