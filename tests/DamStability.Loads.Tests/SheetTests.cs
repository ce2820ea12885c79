/*
 * These tests check the Fs chart drawn from a file, the title block and its two replaceable
 * titles, window plotting of each frame, and the perpendicular segments drawn by Y1 and Y2.
 */
using System;
using Xunit;

namespace DamStability.Loads.Tests
{
    /// <summary>Charts, the title block and its texts, plotting and the perpendicular segments.</summary>
    public class SheetTests
    {
        /// <summary>
        /// A title block at the origin and a height-2 text outside it at (200,0), the text that
        /// XGBT picks.
        /// </summary>
        const string Sheet = "CRTK\n0,0\nTEXT\n200,0\n2\n新工程\n";

        [Fact]
        public void PFS_draws_the_frame_and_the_curve_scaled_from_its_first_to_its_last_row()
        {
            using var dir = new WorkingDirectory();
            // A count, then rows; the first two fields are plotted.
            dir.Write("C:\\CYDAREL\\Fs.txt", "3\n1.0,0.01,1\n1.2,0.05,2\n1.4,0.21,3\n");
            string transcript = Host.Run("PFS\n0,0\n");
            Assert.Contains("Line layer=0 color=256 (0.000,6.000) (10.000,6.000)", transcript);
            Assert.Contains("(-0.400,3.000) height=0.300 rotation=1.571 \"Max_dis(m)\"", transcript);
            // x 1.0 to 1.4 maps to 0.5 to 9.5, and y 0.01 to 0.21 maps to 0.5 to 5.5: row 2 gives
            // (0.5 + 0.5·9, 0.5 + 0.2·5) = (5,1.5).
            Assert.Contains("Polyline layer=0 color=256 (0.500,0.500) (5.000,1.500) (9.500,5.500)", transcript);
            Assert.Contains("(5.000,1.500) height=0.200 \"(1.2,0.05)\"", transcript);
        }

        [Fact]
        public void CRTK_draws_the_title_block_with_its_texts_and_the_plot_frame_on_their_layers()
        {
            string transcript = Host.Run("CRTK\n0,0\n");
            Assert.Contains("Line layer=JSSTK color=256 (5.000,10.000) (100.000,10.000)", transcript);
            Assert.Contains("DBText layer=JSSTK color=256 (54.746,139.856) height=2.000 \"计算项目\"", transcript);
            // The date text shows the run day's date in yyyy-MM-dd.
            Assert.Contains("DBText layer=JSSTK color=256 (36.250,7.500) height=2.000 \"" + DateTime.Now.ToString("yyyy-MM-dd") + "\"", transcript);
            Assert.Contains("DBText layer=TKBT1 color=256 (36.250,141.000) height=2.000 \"XXXXXX工程\"", transcript);
            Assert.Contains("DBText layer=TKBT2 color=256 (83.750,141.000) height=2.000 \"XXXXXX分析\"", transcript);
            // The plot frame is 105 by 148.5, half of A4's 210 by 297, the media that SPLOT names.
            Assert.Contains("Polyline layer=PLDYWK color=256 closed (0.000,0.000) (105.000,0.000) (105.000,148.500) (0.000,148.500)", transcript);
            Assert.Contains("Current layer: 0", transcript);
        }

        [Fact]
        public void XGBT1_and_XGBT2_give_their_layer_the_picked_text_and_a_cancelled_pick_changes_nothing()
        {
            // Pick the text, then a window around the frame; only the title on the command's layer
            // changes.
            string first = Host.Run(Sheet + "XGBT1\n200,0\n0,0 105,148.5\n");
            Assert.Contains("DBText layer=TKBT1 color=256 (36.250,141.000) height=2.000 \"新工程\"", first);
            Assert.Contains("DBText layer=TKBT2 color=256 (83.750,141.000) height=2.000 \"XXXXXX分析\"", first);

            string second = Host.Run(Sheet + "XGBT2\n200,0\n0,0 105,148.5\n");
            Assert.Contains("DBText layer=TKBT1 color=256 (36.250,141.000) height=2.000 \"XXXXXX工程\"", second);
            Assert.Contains("DBText layer=TKBT2 color=256 (83.750,141.000) height=2.000 \"新工程\"", second);

            // An empty pick leaves the default title.
            string cancelled = Host.Run(Sheet + "XGBT1\n\n0,0 105,148.5\n");
            Assert.Contains("DBText layer=TKBT1 color=256 (36.250,141.000) height=2.000 \"XXXXXX工程\"", cancelled);
        }

        [Fact]
        public void SPLOT_plots_each_frame_window_to_its_own_file()
        {
            using var dir = new WorkingDirectory();
            // A second frame at (0,200); the window covers both.
            Host.Run(Sheet + "CRTK\n0,200\nSPLOT\n-1,-1 106,350\n");
            // Each file is named from its frame's lower-left corner and holds only the entities
            // inside that frame.
            string plot = dir.Read("c:\\test-output-0-0");
            Assert.StartsWith("device: pdfFactory Pro (3.x)\nmedia: A4\nwindow: (0.000,0.000) (105.000,148.500)\n", plot);
            Assert.Contains("DBText layer=TKBT1 color=256 (36.250,141.000) height=2.000 \"XXXXXX工程\"", plot);
            Assert.DoesNotContain("新工程", plot);
            Assert.DoesNotContain("(36.250,341.000)", plot);
            Assert.StartsWith("device: pdfFactory Pro (3.x)\nmedia: A4\nwindow: (0.000,200.000) (105.000,348.500)\n", dir.Read("c:\\test-output-0-200"));
        }

        [Fact]
        public void Y1_turns_clockwise_and_Y2_counterclockwise_at_the_second_point()
        {
            string transcript = Host.Run("Y1\n0,0\n1,0\nY2\n0,0\n1,0\n");
            // From (0,0) to (1,0), Y1 turns down and Y2 turns up at the second point.
            Assert.Contains("Polyline layer=0 color=256 (1.000,0.000) (1.000,-1.000)", transcript);
            Assert.Contains("Polyline layer=0 color=256 (1.000,0.000) (1.000,1.000)", transcript);
        }
    }
}
