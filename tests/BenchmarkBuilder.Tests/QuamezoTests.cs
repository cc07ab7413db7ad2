/*
 * Tests the Quamezo file helpers, number-list parsing and two Quamezo controls, each test standing
 * alone. The file tests write into Dir, which comes from the TempDirectoryTest base class. The
 * culture test puts the original culture back in a finally block, so later tests still see it. The
 * control tests dispose their controls through using blocks, and tests in the same xUnit
 * collection never run in parallel.
 */
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Quamezo.UI;
using Quamezo.Utilities;
using Xunit;

namespace BenchmarkBuilder.Tests
{
    /// <summary>
    /// The Quamezo library's file and number helpers and its controls; the controls need a display
    /// (xvfb-run here).
    /// </summary>
    [Collection("Windows Forms")]
    public class QuamezoTests : TempDirectoryTest
    {
        /// <summary>
        /// Subclass that exposes the protected OnMouseDown, so a test can raise a press at a chosen
        /// point without real mouse input.
        /// </summary>
        private sealed class PressableGrid : ExtendedDataGridView
        {
            public void Press(MouseButtons button, Point location)
            {
                // One click at the given point, with zero wheel delta.
                OnMouseDown(new MouseEventArgs(button, 1, location.X, location.Y, 0));
            }
        }

        /// <summary>
        /// An empty first part gives a leading separator, so PathOf("", "data") is "/data" on Unix,
        /// a rooted path.
        /// </summary>
        private static string PathOf(params string[] parts)
        {
            return string.Join(Path.DirectorySeparatorChar.ToString(), parts);
        }

        [Fact]
        public void RelativePathStepsUpOutOfTheInputDirectory()
        {
            // For input "/data/in", a file directly inside it comes back as "./x.csv".
            Assert.Equal(PathOf(".", "x.csv"), FileUtils.RelativePath(PathOf("", "data", "in"), PathOf("", "data", "in", "x.csv")));
            // A sibling folder as deep as the input, or deeper, is still reached through "..".
            Assert.Equal(PathOf("..", "out", "x.csv"), FileUtils.RelativePath(PathOf("", "data", "in"), PathOf("", "data", "out", "x.csv")));
        }

        [Fact]
        public void FileDifferenceGivesTheFirstDifferingByte()
        {
            string first = Path.Combine(Dir, "first.txt");
            string second = Path.Combine(Dir, "second.txt");
            File.WriteAllText(first, "abcdefghij");

            // Identical contents give -1, meaning no difference.
            File.WriteAllText(second, "abcdefghij");
            Assert.Equal(-1, FileUtils.FileDifference(first, second));
            File.WriteAllText(second, "abcXefghij");
            // The index is zero-based: 'X' replaces 'd' at position 3.
            Assert.Equal(3, FileUtils.FileDifference(first, second));
            // With lengths that differ, the shared bytes are compared before the shorter end.
            File.WriteAllText(second, "abXd");
            Assert.Equal(2, FileUtils.FileDifference(first, second));
            File.WriteAllText(second, "abcd");
            // "abcd" is a prefix of the first file, so the first difference is at the shorter
            // length, 4.
            Assert.Equal(4, FileUtils.FileDifference(first, second));
        }

        [Fact]
        public void DoubleListReadsPointDecimalsUnderACommaDecimalCulture()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // de-DE uses a comma as its decimal mark, while here commas only separate the list
                // items.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal(new[] { 0.5, 0.75 }, Numeric.GetDoubleList("0.5,0.75"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void UncheckedGroupBoxKeepsItsContentsEnabledWhenItMayNotDisableThem()
        {
            using (CheckGroupBox box = new CheckGroupBox())
            using (TextBox first = new TextBox())
            using (TextBox later = new TextBox())
            {
                // The designer adds the contents before it sets the box's properties.
                box.Controls.Add(first);
                // Turning this off after a child already exists must leave that child enabled, and
                // children added later must stay enabled too.
                box.CanDisableContents = false;
                Assert.True(first.Enabled);
                box.Controls.Add(later);
                Assert.True(later.Enabled);
            }
        }

        [Fact]
        public void RightPressOnACellOfADraggableGridIsHandledOnce()
        {
            using (Form form = new Form())
            using (PressableGrid grid = new PressableGrid { AllowRowDragDrop = true, Dock = DockStyle.Fill })
            {
                form.Controls.Add(grid);
                grid.Columns.Add("Files", "Files");
                grid.Rows.Add("a.csv");
                grid.Rows.Add("b.csv");
                // Shown so the grid is laid out and the cell rectangle below has a real position.
                form.Show();
                int presses = 0;
                grid.CellMouseDown += (s, e) => presses++;

                // Column 0, row 1 ("b.csv"); the press lands at the centre of that cell.
                Rectangle cell = grid.GetCellDisplayRectangle(0, 1, false);
                grid.Press(MouseButtons.Right, new Point(cell.X + cell.Width / 2, cell.Y + cell.Height / 2));

                // Even with row dragging on, the press raises CellMouseDown exactly once.
                Assert.Equal(1, presses);
                form.Close();
            }
        }
    }
}
