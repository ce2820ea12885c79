/*
 * These tests script tracing, material labels, meshing and the mesh file exports, then check the
 * transcript or the files written into a temporary working directory. Node counts are checked
 * against shared edges that must be merged.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace DamStability.Loads.Tests
{
    /// <summary>Boundary tracing, polygon echoes, materials, meshing and the mesh exports.</summary>
    public class BoundaryMeshExportTests
    {
        /// <summary>
        /// A closed 10 by 10 square and a closed right triangle (20,0), (30,0), (30,10).
        /// </summary>
        const string TwoOutlines = "PLINE\n0,0\n10,0\n10,10\n0,10\nC\nPLINE\n20,0\n30,0\n30,10\nC\n";
        const string TwoQuads = "PLINE\n0,0\n1,0\n1,1\n0,1\nC\nPLINE\n1,0\n2,0\n2,1\n1,1\nC\n";

        /// <summary>
        /// Finds the traced outline with the given vertices and returns its colour; with no match
        /// the empty group makes int.Parse throw, failing the test.
        /// </summary>
        static int ColorOf(string transcript, string geometry) =>
            int.Parse(Regex.Match(transcript, "Polyline layer=0 color=(\\d+) LineWeight050 closed " + Regex.Escape(geometry)).Groups[1].Value);

        [Fact]
        public void Wsw_traces_the_outline_around_each_selected_text_with_the_next_colour()
        {
            string transcript = Host.Run(TwoOutlines + "TEXT\n5,5\n1\na\nTEXT\n27,3\n1\nb\nwsw\nALL\n");
            // Both outlines are echoed on one transcript line as _polygon lists, the square first.
            Assert.Contains("_polygon (0.000 0.000) (10.000 0.000) (10.000 10.000) (0.000 10.000) _polygon (20.000 0.000) (30.000 0.000) (30.000 10.000)", transcript);
            int first = ColorOf(transcript, "(0.000,0.000) (10.000,0.000) (10.000,10.000) (0.000,10.000)");
            // Each traced outline takes the colour after the previous one.
            Assert.Equal(first + 1, ColorOf(transcript, "(20.000,0.000) (30.000,0.000) (30.000,10.000)"));
        }

        [Fact]
        public void PTB_traces_from_a_point_and_PPA_and_PPC_echo_a_picked_polyline()
        {
            string transcript = Host.Run(TwoOutlines + "PTB\n22,2\nPPA\n0,5\nPPC\n25,0\n");
            Assert.Contains("_polygon (20.000 0.000) (30.000 0.000) (30.000 10.000) \n", transcript);
            Assert.Matches("Polyline layer=0 color=\\d+ LineWeight050 closed \\(20.000,0.000\\)", transcript);
            Assert.Contains("_polygon (0.000 0.000) (10.000 0.000) (10.000 10.000) (0.000 10.000) \n", transcript);
            Assert.Contains("_cutpoly (20.000 0.000) (30.000 0.000) (30.000 10.000) \n", transcript);

            // Cancelled picks, given as empty lines, must end the commands without an exception.
            Assert.DoesNotContain("Exception", Host.Run("PPA\n\nPPC\n\n"));
        }

        [Fact]
        public void MA_writes_the_header_and_that_many_default_rows_and_one_row_for_a_non_number()
        {
            // Count 2, then the position: the header goes on layer 0 at the point, and the rows go
            // 5 apart below it on Materials.
            string transcript = Host.Run("MA\n2\n0,100\n");
            Assert.Contains("DBText layer=0 color=256 (0.000,100.000) height=3.000 \"n-φ-c(kPa)-gama-E(kPa)-μ\"", transcript);
            Assert.Contains("DBText layer=Materials color=256 (0.000,95.000) height=3.000 \"1-20.0-20.0-23.0-1.0e6-0.2\"", transcript);
            Assert.Contains("DBText layer=Materials color=256 (0.000,90.000) height=3.000 \"2-20.0-20.0-23.0-1.0e6-0.2\"", transcript);
            Assert.Contains("Current layer: 0", transcript);

            string wrong = Host.Run("MA\nabc\n0,100\n");
            Assert.Contains("[Alert] 输入错误！", wrong);
            // A non-number count still yields exactly one row.
            Assert.Single(Regex.Matches(wrong, "layer=Materials"));
        }

        [Fact]
        public void Inp_writes_counts_materials_merged_eight_node_elements_and_labels_the_nodes()
        {
            using var dir = new WorkingDirectory();
            string transcript = Host.Run(TwoQuads + "MA\n1\n0,10\ninp\nALL\n");
            string[] lines = dir.Read("C:\\CYDAREL\\ctinput.txt").Split('\n');
            // 13 nodes, 2 elements, 1 material: each eight-node quad has 4 corners and 4
            // mid-sides, and the shared edge's 2 corners and mid-side are merged, 16 - 3 = 13.
            Assert.Equal("13 , 2 , 1", lines[0].TrimEnd());
            Assert.Equal("20.0 , 20.0 , 0.0 , 23.0 , 1.0e6 , 0.2", lines[1].TrimEnd());
            Assert.Equal("4 , 1 , 0.5", lines[5].TrimEnd());
            Assert.Equal("13 , 1.5 , 1", lines[14].TrimEnd());
            // Element 2 lists its number, eight nodes and 256; nodes 3, 4 and 5 are the shared
            // edge taken from element 1.
            Assert.Equal("2 , 3 , 9 , 10 , 11 , 12 , 13 , 5 , 4 , 256", lines[16].TrimEnd());
            Assert.Equal("1 , 1 , 0", lines[17].TrimEnd());
            Assert.Equal(13, Regex.Matches(transcript, "DBText layer=node_label").Count);
        }

        [Fact]
        public void Ty_writes_four_node_elements_with_shared_corners_merged()
        {
            using var dir = new WorkingDirectory();
            Host.Run(TwoQuads + "ty\nALL\n");
            // 4 + 4 - 2 shared corners = 6 nodes; element 2 reuses nodes 2 and 3, (1,0) and (1,1).
            Assert.Equal("6\n0 , 0\n1 , 0\n1 , 1\n0 , 1\n2 , 0\n2 , 1\n2\n1 , 2 , 3 , 4 , 256\n2 , 5 , 6 , 3 , 256\n",
                dir.Read("C:\\CYDAREL\\ctinput_ele.txt").Replace("\r", ""));
        }

        [Fact]
        public void Lld_meshes_between_two_polylines_into_100_graded_quads()
        {
            string transcript = Host.Run("PLINE\n0,0\n0,10\n\nPLINE\n10,0\n10,10\n\nlld\n0,5\n10,5\n");
            // Rows are 1 high, so there are 10 rows of 10 quads; widths grow from 0.245 at x = 0
            // to 2.447 at x = 10.
            Assert.Equal(100, Regex.Matches(transcript, "Polyline layer=0 color=256 closed").Count);
            Assert.Contains("closed (0.000,0.000) (0.245,0.000) (0.245,1.000) (0.000,1.000)", transcript);
            Assert.Contains("closed (7.553,9.000) (10.000,9.000) (10.000,10.000) (7.553,10.000)", transcript);

            Assert.DoesNotContain("Exception", Host.Run("PLINE\n0,0\n0,10\n\nlld\n0,5\n\n"));
        }

        [Fact]
        public void Mesh_draws_each_element_of_the_file_coloured_by_its_last_field()
        {
            using var dir = new WorkingDirectory();
            // 4 nodes, then 2 elements, each as three node numbers and a colour.
            dir.Write("C:\\CYDAREL\\mesh.txt", "4\n0,0\n10,0\n10,10\n0,10\n2\n1,2,3,5\n1,3,4,6\n");
            string transcript = Host.Run("mesh\n");
            Assert.Contains("Polyline layer=0 color=5 closed (0.000,0.000) (10.000,0.000) (10.000,10.000)", transcript);
            Assert.Contains("Polyline layer=0 color=6 closed (0.000,0.000) (10.000,10.000) (0.000,10.000)", transcript);
        }

        [Fact]
        public void Plpoint_draws_a_numbered_point_for_each_coordinate()
        {
            using var dir = new WorkingDirectory();
            // A count, then x,y rows; each point is labelled with its 1-based index.
            dir.Write("C:\\Users\\cydarel\\Desktop\\1202\\EB2D\\coordinate.txt", "2\n1.5,2.5\n3,4\n");
            string transcript = Host.Run("plpoint\n");
            Assert.Contains("DBPoint layer=0 color=256 (1.500,2.500)", transcript);
            Assert.Contains("DBText layer=0 color=256 (3.000,4.000) height=1.000 \"2\"", transcript);
        }
    }
}
