/*
 * ST places the control labels; ws reads them, and the design-level text, from a picked window,
 * takes materials from a text file and writes the transient .sli file checked here.
 */
using Xunit;

namespace DamStability.Loads.Tests
{
    /// <summary>The transient seepage input file: the control labels and the file written from them.</summary>
    public class SeepageInputTests
    {
        /// <summary>
        /// A header row, then one row of six values per material.
        /// </summary>
        const string Materials = "2,6\n1,40,20,1e-6,0.3,0.0001\n5,30,19,1e-5,0.35,0.0003\n";

        [Fact]
        public void ST_places_the_four_control_labels_on_slide_control()
        {
            string transcript = Host.Run("ST\n0,0\n");
            // Labels run 5 apart down from the point: Duration 30, Steps 20, Time 20, EL 30.00.
            Assert.Contains("DBText layer=slide_control color=256 (0.000,0.000) height=3.000 \"Duration=30\"", transcript);
            Assert.Contains("DBText layer=slide_control color=256 (0.000,-5.000) height=3.000 \"Steps=20\"", transcript);
            Assert.Contains("DBText layer=slide_control color=256 (0.000,-10.000) height=3.000 \"Time=20\"", transcript);
            Assert.Contains("DBText layer=slide_control color=256 (0.000,-15.000) height=3.000 \"EL=30.00\"", transcript);
            Assert.Contains("Current layer: 0", transcript);
        }

        [Fact]
        public void Ws_writes_stages_from_the_labels_materials_from_the_file_and_the_level_at_each_time()
        {
            using var dir = new WorkingDirectory();
            dir.Write("C:\\CYDAREL\\SLIDE_MAT_UTF8.txt", Materials);
            // Adds an extra Steps=4 label and a design level 45 on SHEJISHUIWEI, both inside the
            // ws window.
            Host.Run("ST\n0,0\nLAYER\nslide_control\nTEXT\n0,-20\n3\nSteps=4\nLAYER\nSHEJISHUIWEI\nTEXT\n0,-25\n3\n45\nws\n-5,-30 5,5\n");
            string sli = dir.Read("C:\\CYDAREL\\transient11+111.sli").Replace("\r", "");
            Assert.Contains("  stage_names: 4\n", sli);
            // Stage times split Duration 30 into Steps 4, 7.5 apart.
            Assert.Contains("   Stage_time1: 7.5\n   Stage_time2: 15\n   Stage_time3: 22.5\n   Stage_time4: 30\n", sli);
            Assert.Contains("  soil2 = type: 0 water: 1 wtable: 0 c: 5 phi: 30 uw: 19 ", sli);
            Assert.Contains("  soil3 = type: 0 water: 1 wtable: 0 c: 1 phi: 35 uw: 20 ", sli);
            // The level starts at the design level 45, reaches EL 30 at Time 20 and holds it to
            // Duration 30.
            Assert.Contains("num: 3  name: User Defined 1 \n    val: 45 time: 0\n    val: 30 time: 20\n    val: 30 time: 30\n", sli);
        }

        [Fact]
        public void Ws_with_the_selection_cancelled_writes_the_defaults()
        {
            using var dir = new WorkingDirectory();
            dir.Write("C:\\CYDAREL\\SLIDE_MAT_UTF8.txt", Materials);
            // An empty selection leaves Steps 20 and a starting level of 40.
            Host.Run("ws\n\n");
            string sli = dir.Read("C:\\CYDAREL\\transient11+111.sli").Replace("\r", "");
            Assert.Contains("  stage_names: 20\n", sli);
            Assert.Contains("    val: 40 time: 0\n    val: 30 time: 20\n    val: 30 time: 30\n", sli);
        }
    }
}
