/*
 * Runs each sliding command through Host.Run, which takes one newline-separated script of commands
 * and prompt answers and returns a text transcript of what was drawn. Each test checks that
 * transcript for exact entity lines with layer, colour and coordinates to three decimals. The slip
 * line and the water levels set up by the shared script feed the uplift test. The factor tests
 * label loads with text on named layers, then window-select them and pick a point where the result
 * table is placed.
 */
using Xunit;

namespace DamStability.Loads.Tests
{
    /// <summary>Single- and two-plane deep sliding: slip line, water levels, uplift and the factors.</summary>
    public class SlidingTests
    {
        /// <summary>
        /// Shared script: a two-plane slip line from (0,0) down to the corner (10,-10) and up to
        /// (20,-5), then an upstream and a downstream water level, each given by its two end
        /// points.
        /// </summary>
        const string SlipAndWater = "HDM\n0,0\n10,-10\n20,-5\nSYSW\n-10,10\n-2,10\nXYSW\n25,2\n35,2\n";

        [Fact]
        public void HDM_draws_the_three_vertex_slip_line_on_HDM()
        {
            // Three vertices give one polyline of width 0.5 on layer HDM, and the current layer
            // must be back to 0 once the command ends.
            string transcript = Host.Run("HDM\n0,0\n10,-10\n20,-5\n");
            Assert.Contains("Polyline layer=HDM color=256 width=0.500 (0.000,0.000) (10.000,-10.000) (20.000,-5.000)", transcript);
            Assert.Contains("Current layer: 0", transcript);
        }

        [Fact]
        public void SYSW_and_XYSW_draw_line_text_and_arrow_on_their_layers()
        {
            // Each level's label sits at the midpoint of its line, e.g. (-10+-2)/2 = -6. The
            // closed arrow is a unit-wide triangle whose tip touches the line's second point from
            // 0.866 above.
            string transcript = Host.Run(SlipAndWater);
            Assert.Contains("Line layer=SYSW color=256 (-10.000,10.000) (-2.000,10.000)", transcript);
            Assert.Contains("DBText layer=SYSW color=256 (-6.000,10.000) height=1.000 \"上游水位\"", transcript);
            Assert.Contains("Polyline layer=SYSW color=256 closed (-2.000,10.000) (-1.500,10.866) (-2.500,10.866)", transcript);
            Assert.Contains("Line layer=XYSW color=256 (25.000,2.000) (35.000,2.000)", transcript);
            Assert.Contains("DBText layer=XYSW color=256 (30.000,2.000) height=1.000 \"下游水位\"", transcript);
            Assert.Contains("Polyline layer=XYSW color=256 closed (35.000,2.000) (35.500,2.866) (34.500,2.866)", transcript);
        }

        // Heads: upstream 10 - 0 = 10 at the first point; downstream 2 + 10 = 12 at the corner and
        // 2 + 5 = 7 at the third point, each laid off perpendicular to its plane (below it).
        [Fact]
        public void YYL_draws_uplift_polygons_offset_by_the_heads_and_the_three_water_triangles()
        {
            string transcript = Host.Run(SlipAndWater + "YYL\nALL\n");
            // The first point (0,0) is moved 10 along the downward normal (-0.7071,-0.7071) of the
            // 45° plane, giving (-7.071,-7.071).
            Assert.Contains("closed (-7.071,-7.071) (1.515,-18.485) (10.000,-10.000) (0.000,0.000)", transcript);
            Assert.Contains("closed (15.367,-20.733) (23.130,-11.261) (20.000,-5.000) (10.000,-10.000)", transcript);
            // Each water triangle is right-angled with both legs equal to the head, e.g. 10 at
            // (0,0) spans (-10,0) to (0,10).
            Assert.Contains("closed (-10.000,0.000) (0.000,10.000) (0.000,0.000)", transcript);
            Assert.Contains("closed (10.000,-10.000) (22.000,-10.000) (10.000,2.000)", transcript);
            Assert.Contains("closed (20.000,-5.000) (27.000,-5.000) (20.000,2.000)", transcript);

            // An empty answer at the selection prompt must draw nothing on layer 0.
            string cancelled = Host.Run(SlipAndWater + "YYL\n\n");
            Assert.DoesNotContain("layer=0", cancelled);
        }

        // Planes 45° over 14.142 and 26.565° over 11.180; W 2500, G1 400, G2 600, U1 100, U2 80,
        // U3 50, H 500. Solving the quadratic by hand for the Q that makes both planes' factors
        // equal gives Q = 1030.593 and K = 1.583 on both.
        [Fact]
        public void SCKH_finds_the_force_between_the_blocks_that_gives_both_planes_one_factor()
        {
            // Each load value is ten times the product of the three numbers after its label, e.g.
            // 100·1·2.5·10 = 2500 for W. The window 0,-100 places the result table.
            string transcript = Host.Run(
                "HDM\n0,0\n10,-10\n20,-5\nLAYER\nHDM\nTEXT\n5,-20\n1\n1,50,0.8,1,40,0.7\n" +
                "LAYER\nW\nTEXT\n1,1\n1\nw,100,1,2.5\nLAYER\nG1\nTEXT\n2,1\n1\ng1,20,1,2\nLAYER\nG2\nTEXT\n3,1\n1\ng2,30,1,2\n" +
                "LAYER\nU1\nTEXT\n4,1\n1\nu1,10,1,1\nLAYER\nU2\nTEXT\n5,1\n1\nu2,8,1,1\nLAYER\nU3\nTEXT\n6,1\n1\nu3,5,1,1\n" +
                "LAYER\nH\nTEXT\n7,1\n1\nh,50,1,1\nSCKH\nALL\n0,-100\n");
            Assert.Contains("(15.000,-104.500) height=1.000 \"14.142\"", transcript);
            Assert.Contains("(35.000,-107.500) height=1.000 \"26.565\"", transcript);
            Assert.Contains("(45.000,-113.500) height=1.000 \"2500.000\"", transcript);
            Assert.Contains("(35.000,-155.500) height=1.000 \"1030.593\"", transcript);
            Assert.Contains("(45.000,-155.500) height=1.000 \"K1=K2\"", transcript);
            Assert.Contains("(55.000,-155.500) height=1.000 \"1.583\"", transcript);
        }

        /// <summary>
        /// Only the thrust label's position changes. The base runs from (0,0) to (10,0), the window
        /// -5,-5 25,10 takes every label, and 0,-20 places the table.
        /// </summary>
        static string DeepSliding(string thrustAt) =>
            "JM\n0,0\n10,0\nLAYER\nJJM\nTEXT\n1,1\n1\n1,100,0.6\nLAYER\nVL\nTEXT\n4,5\n1\nv,20,1,2.5\n" +
            "LAYER\nU\nTEXT\n6,-1\n1\nu,5,1,1\nLAYER\nHL\nTEXT\n" + thrustAt + "\n1\nh,8,1,1\nDSCKH\n-5,-5 25,10\n0,-20\n";

        // Resisting (500 - 50)·0.6 + 100·10 = 1270; a thrust left of the midpoint slides at -80,
        // so K = 1270/80 = 15.875; on the right it slides at +80 and K is shown as infinite.
        [Fact]
        public void DSCKH_gives_K_for_a_negative_sliding_force_and_infinity_otherwise()
        {
            // Thrust at x = 2 lies left of the base midpoint 5, so the sliding force comes out
            // negative.
            string upstream = Host.Run(DeepSliding("2,2"));
            Assert.Contains("(15.000,-45.500) height=1.000 \"1270.000\"", upstream);
            Assert.Contains("(35.000,-45.500) height=1.000 \"-80.000\"", upstream);
            Assert.Contains("(55.000,-45.500) height=1.000 \"15.875\"", upstream);

            string downstream = Host.Run(DeepSliding("8,2"));
            Assert.Contains("(35.000,-45.500) height=1.000 \"80.000\"", downstream);
            Assert.Contains("(55.000,-45.500) height=1.000 \"无穷大∞\"", downstream);
        }

        [Fact]
        public void BQSCKH_draws_the_one_by_eight_legend_of_the_sliding_loads()
        {
            // The legend is 20 wide and its bottom rule sits at y = -24. Row text is centred at x
            // = 10 from -4.5 down to -22.5.
            string transcript = Host.Run("BQSCKH\n0,0\n");
            Assert.Contains("Line layer=0 color=256 (0.000,-24.000) (20.000,-24.000)", transcript);
            Assert.Contains("(10.000,-4.500) height=1.000 \"备注,W,21.0,2.5\"", transcript);
            Assert.Contains("(10.000,-22.500) height=1.000 \"水推力,H,21.0,1.0\"", transcript);
        }

        [Fact]
        public void ARB_SCKH_inserts_a_reference_to_the_overlaid_drawing_at_the_point()
        {
            string transcript = Host.Run("ARB_SCKH\n50,50\n");
            // The reference goes on layer 0 at exactly the picked point.
            Assert.Contains("BlockReference layer=0 color=256 (50.000,50.000) block=name path=C:\\CYDAREL\\SCKH_JSYL.dwg", transcript);
        }
    }
}
