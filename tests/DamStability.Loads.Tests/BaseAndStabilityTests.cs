using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DamStability.Loads.Tests
{
    /// <summary>Legends, labelled load regions, the base plane and the stability and base-stress table.</summary>
    public class BaseAndStabilityTests
    {
        [Fact]
        public void JM_draws_the_base_line_on_JJM_and_makes_layer_0_current_again()
        {
            string transcript = Host.Run("JM\n0,0\n10,1\n");
            Assert.Contains("Polyline layer=JJM color=256 width=0.500 (0.000,0.000) (10.000,1.000)", transcript);
            Assert.Contains("Current layer: 0", transcript);
        }

        [Fact]
        public void BQWDYL_draws_a_one_by_four_legend_on_layer_0()
        {
            string transcript = Host.Run("BQWDYL\n0,0\n");
            // The legend box is 20 wide and 12 deep below the picked corner.
            Assert.Contains("Line layer=0 color=256 (0.000,-12.000) (20.000,-12.000)", transcript);
            Assert.Contains("Line layer=0 color=256 (20.000,0.000) (20.000,-12.000)", transcript);
            Assert.Contains("DBText layer=0 color=256 (10.000,-4.500) height=1.000 \"竖向荷载,VL,21.0,2.5\"", transcript);
            Assert.Contains("DBText layer=0 color=256 (10.000,-10.500) height=1.000 \"扬压力,U,21.0,1.0\"", transcript);
        }

        [Fact]
        public void QQ_labels_the_region_inside_a_closed_outline_with_its_area_on_the_legend_layer()
        {
            // QQ picks the vertical-load legend row at (10,-4.5), then a point inside the 10 by 5
            // rectangle: area 50, centroid (35,2.5), and the label puts the area in place of the
            // legend's layer field.
            string transcript = Host.Run("BQWDYL\n0,0\nPLINE\n30,0\n40,0\n40,5\n30,5\nC\nQQ\n10,-4.5\n35,2\n");
            Assert.Contains("Region layer=VL color=256 area=50.000 centroid=(35.000,2.500)", transcript);
            Assert.Contains("DBText layer=VL color=256 (35.000,2.500) height=1.000 \"竖向荷载,50.000,21.0,2.5\"", transcript);
            // QQ adds a region but no outline polyline of its own.
            Assert.Single(transcript.Split('\n'), l => l.Contains("Polyline"));
        }

        [Fact]
        public void QQ_alerts_on_a_text_with_fewer_than_four_fields_and_draws_nothing()
        {
            string transcript = Host.Run("PLINE\n30,0\n40,0\n40,5\nC\nTEXT\n50,50\n1\nbad,VL\nQQ\n50,50\n35,1\n");
            Assert.Contains("[Alert] 选取的文本格式错误！", transcript);
            Assert.DoesNotContain("Region", transcript);
            // The field count is checked before the point prompt, so the trailing 35,1 is never
            // read.
            Assert.DoesNotContain("Select internal point", transcript);
        }

        // Base (0,0)-(10,0), b = 1, c = 100, f = 0.6. Worked by hand:
        // VL 20·1·2.5·10 = 500 at x 4.5 (arms 4.5, -0.5); U -50 at x 6 (arms 6, 1);
        // HL 80 right of the midpoint at y 2 (moments -160); DZ label 30, -40, -40.
        // N = 500 - 50 = 450, T = 80 + 30 = 110, M = -250 - 50 - 160 - 40 = -500.
        // K = (450·0.6 + 100·10)/110 = 11.545; overturning 2250/500 = 4.5; uplift 500/50 = 10.
        // σ = 450/10 ∓ (-500)·5/(10³/12) = 75 and 15; ratio 5.
        [Fact]
        public void WW_tabulates_loads_and_gives_forces_factors_and_base_stresses()
        {
            // The JJM text gives b, c and f; WW then takes a window around all labels and the
            // table's insertion point.
            string transcript = Host.Run(
                "JM\n0,0\n10,0\nLAYER\nJJM\nTEXT\n1,1\n0.5\n1,100,0.6\n" +
                "LAYER\nVL\nTEXT\n4.5,5\n1\nw,20,1,2.5\nLAYER\nU\nTEXT\n6,-1\n1\nu,5,1,1\nLAYER\nHL\nTEXT\n8,2\n1\nh,8,1,1\n" +
                "LAYER\nDZHGXL\nTEXT\n12,3\n1\n地震惯性力(←),30.000,-40.000,-40.000\n" +
                "WW\n-5,-5 25,10\n0,-20\n");
            string[] results = { "450.000", "110.000", "-500.000", "11.545", "4.500", "10.000", "75.000", "15.000", "5.000" };
            // Result cells sit 10 apart on y -51.5: j = 3 puts K = 11.545 at x 35.
            for (int j = 0; j < 9; j++)
                Assert.Contains("(" + (5 + 10 * j) + ".000,-51.500) height=1.000 \"" + results[j] + "\"", transcript);
            // Cell (85,-24.5) holds VL's moment about the midpoint, 500·(-0.5); cell (75,-30.5),
            // one row lower, holds the uplift's moment on arm 6, -50·6.
            Assert.Contains("(85.000,-24.500) height=1.000 \"-250.000\"", transcript);
            Assert.Contains("(75.000,-30.500) height=1.000 \"-300.000\"", transcript);
        }

        [Fact]
        public void AddRibbon_adds_four_tabs_whose_buttons_carry_their_command_strings()
        {
            string transcript = Host.Run("AddRibbon\n");
            int seep = transcript.IndexOf("tab 堤防渗流"), sliding = transcript.IndexOf("tab 深层抗滑");
            int stability = transcript.IndexOf("tab 稳定应力"), seismic = transcript.IndexOf("tab 地震惯性力");
            Assert.True(0 < seep && seep < sliding && sliding < stability && stability < seismic);
            // The \\n matches a backslash and n, the line end of each command string as the
            // transcript prints it.
            Assert.Contains("button DXMY -> QQ\\n", transcript);
            Assert.Contains("button WDYL -> WW\\n", transcript);
            Assert.Contains("button SPFK -> FK\\n", transcript);
            Assert.Contains("button WALL -> 123WALL\\n", transcript);
        }
    }
}
