/*
 * TDZ copies the traced outline onto JJM, FK cuts it into labelled strip regions on DZHGXL, and DZ
 * reads those strips and the JJM coefficients to tabulate, plot and label the inertia forces.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace DamStability.Loads.Tests
{
    /// <summary>Seismic inertia forces: the traced outline, the strips and the force table.</summary>
    public class SeismicTests
    {
        /// <summary>
        /// A closed right triangle with legs 20 and 30, area 300.
        /// </summary>
        const string Section = "PLINE\n0,0\n20,0\n0,30\nC\n";
        /// <summary>
        /// Adds the JJM text 0.2,1, the k and N of the force sum below.
        /// </summary>
        const string Strips = Section + "TDZ\n2,2\nFK\n10,0\nLAYER\nJJM\nTEXT\n15,25\n1\n0.2,1\n";

        [Fact]
        public void TDZ_copies_the_outline_around_the_point_onto_JJM()
        {
            string transcript = Host.Run(Section + "TDZ\n2,2\n");
            Assert.Contains("Polyline layer=JJM color=256 closed (0.000,0.000) (20.000,0.000) (0.000,30.000)", transcript);
            Assert.Contains("Current layer: 0", transcript);
        }

        [Fact]
        public void FK_cuts_the_section_into_15_strips_whose_labelled_areas_add_up_to_its_area()
        {
            string transcript = Host.Run(Section + "FK\n10,0\n");
            var labels = Regex.Matches(transcript, "DBText layer=DZHGXL .* \"([0-9.]+)\"").Select(m => double.Parse(m.Groups[1].Value)).ToList();
            Assert.Equal(15, labels.Count);
            Assert.Equal(300, labels.Sum(), 3);
            Assert.Equal(15, Regex.Matches(transcript, "Region layer=DZHGXL").Count);
            // Bottom strip, 2 high: its sides are 20 and 20·28/30 = 18.667, giving area 38.667 and
            // centroid height 2·(20 + 2·18.667)/(3·38.667) = 0.989.
            Assert.Contains("(9.670,0.989) height=0.300 \"38.66667\"", transcript);
        }

        [Fact]
        public void FK_draws_nothing_for_an_open_polyline()
        {
            // An empty line ends the outline open.
            string transcript = Host.Run("PLINE\n0,0\n20,0\n0,30\n\nFK\n10,0\n");
            Assert.DoesNotContain("DZHGXL color", transcript);
        }

        // Strip forces sum to 1.4·A·k·0.25·N·10 = 1.4·300·0.2·0.25·1·10 = 210; the base moment, from
        // the strips' centroid heights, is 2601.046.
        [Fact]
        public void DZ_tabulates_and_plots_the_inertia_forces_and_labels_both_directions()
        {
            string transcript = Host.Run(Strips + "DZ\n-1,-1 21,31\n40,0\n0,-80\n40,-40\n");
            Assert.Contains("根部弯矩为：2601.04", transcript);
            Assert.Contains("(105.000,-1.500) height=1.000 \"惯性力Fi/kN\"", transcript);
            Assert.Contains("(105.000,-49.500) height=1.000 \"210.000\"", transcript);
            Assert.Contains("DBText layer=0 color=256 (2.500,-81.000) height=0.300 \"动态分布系数αi\"", transcript);
            Assert.Matches("Polyline layer=0 color=256 \\(1\\.107,-79\\.011\\)( \\([0-9.]+,-[0-9.]+\\)){14}\n", transcript);
            // The two direction labels sit 3 apart and carry opposite signs.
            Assert.Contains("DBText layer=DZHGXL color=256 (40.000,-40.000) height=1.000 \"地震惯性力(←),210.000,-2601.046,-2601.046\"", transcript);
            Assert.Contains("DBText layer=DZHGXL color=256 (40.000,-43.000) height=1.000 \"地震惯性力(→),-210.000,2601.046,2601.046\"", transcript);

            // Run again over its own force labels, which are on DZHGXL too but not strip areas.
            string again = Host.Run(Strips + "DZ\n-1,-1 21,31\n40,0\n0,-80\n10,20\nDZ\n-1,-1 21,31\n60,0\n0,-120\n10,10\n");
            Assert.Equal(2, Regex.Matches(again, "根部弯矩为：2601.04").Count);
        }
    }
}
