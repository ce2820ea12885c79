/*
 * Turns a dam cross-section drawn in AutoCAD into a load table, then computes stability factors
 * and base stresses from it. The JM command draws the base segment on layer JJM, and WW reads a
 * selection of DBText loads on layers JJM, VL, U, HL and DZHGXL. WW fills a string grid and two
 * running arrays, JJM and sums, over several passes of the selection. It then hands all three to
 * DrawStabilityTable, which draws the grid and a final row of results at a point the user picks.
 * BQWDYL draws a separate legend table through common.table_bq.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;
namespace DamStability.Loads
{
    /// <summary>
    /// The class keeps no fields, so every value moves between the commands through locals and
    /// method arguments.
    /// </summary>
    public class DamLoadCalculator
    {
        /// <summary>
        /// Walks the selection four times: once for the base data, then once each for vertical
        /// loads, uplift and horizontal loads. Rows are therefore grouped by layer whatever order
        /// the entities were selected in. Within a group, rows follow the order of the selection
        /// set.
        /// </summary>
        [CommandMethod("WW")]
        public void ComputeStabilityAndStress()
        {
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.
            Application.DocumentManager.MdiActiveDocument.Database;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.
            Application.DocumentManager.MdiActiveDocument.Editor;
            Entity ent = null;
            PromptSelectionResult res = ed.GetSelection();
            // text and baseLine start as empty instances so that GetType() can be compared with
            // each selected entity. The match is exact, so types derived from DBText or Polyline
            // are not picked up.
            DBText text = new DBText();
            Polyline baseLine = new Polyline();
            // JJM slots: 0 to 2 hold the three numbers of the base text, 3 and 4 the base
            // midpoint, 5 the base angle in degrees and 6 its length. Slots 7 to 10 hold the first
            // and second end points, 11 and 12 the positive and non-positive vertical forces, and
            // 13 and 14 the positive and non-positive overturning moments. A new double array
            // starts at zero.
            double[] JJM = new double[15];
            // cells is indexed column then row, with nine columns and 100 rows. A selection that
            // needs more than 100 rows, counting header and total rows, throws
            // IndexOutOfRangeException.
            string[,] cells = new string[9, 100];
            double[] sums = new double[9];
            sums[0] = 0;
            sums[1] = 0;
            sums[2] = 0;
            sums[3] = 0;
            sums[4] = 0;
            sums[5] = 0;
            sums[6] = 0;
            sums[7] = 0;
            sums[8] = 0;
            int row = 0;
            if (res.Status == PromptStatus.OK)
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    SelectionSet selection = res.Value;
                    foreach (ObjectId id in selection.GetObjectIds())
                    {
                        ent = trans.GetObject(id, OpenMode.ForRead, true) as Entity;
                        if (ent.GetType() == text.GetType())
                        {
                            // If several texts sit on layer JJM, the last one in selection order
                            // wins. Each needs at least three comma-separated numbers, read with
                            // double.Parse in the current culture, or the call throws.
                            if (ent.Layer == "JJM")
                            {
                                text = trans.GetObject(id, OpenMode.ForRead, true) as DBText;
                                var fields = text.TextString.Split(',');
                                JJM[0] = double.Parse(fields[0]);
                                JJM[1] = double.Parse(fields[1]);
                                JJM[2] = double.Parse(fields[2]);
                            }
                        }
                        if (ent.GetType() == baseLine.GetType())
                        {
                            if (ent.Layer == "JJM")
                            {
                                // Only the first two vertices are read, so vertex 0 becomes the
                                // reference end for every overturning arm.
                                baseLine = trans.GetObject(id, OpenMode.ForRead, true) as Polyline;
                                var pt1 = baseLine.GetPoint3dAt(0);
                                var pt2 = baseLine.GetPoint3dAt(1);
                                var length = (pt1.X - pt2.X) * (pt1.X - pt2.X) + (pt1.Y - pt2.Y) * (pt1.Y - pt2.Y);
                                length = Math.Sqrt(length);
                                // The sine of the slope is dy over length, so Asin gives an angle
                                // from -90 to 90 degrees, positive when the second end is higher.
                                // For example, ends (0,0) and (8,6) give length 10 and asin(0.6),
                                // about 36.87 degrees.
                                var angle = (pt2.Y - pt1.Y) / length;
                                angle = Math.Asin(angle) / Math.PI * 180;
                                JJM[3] = (pt1.X + pt2.X) / 2.0;
                                JJM[4] = (pt1.Y + pt2.Y) / 2.0;
                                JJM[5] = angle;
                                JJM[6] = length;
                                JJM[7] = pt1.X;
                                JJM[8] = pt1.Y;
                                JJM[9] = pt2.X;
                                JJM[10] = pt2.Y;
                            }
                        }
                    }
                    // This header row is row 0 of the table and opens the vertical load group.
                    cells[0, row] = "竖向荷载";
                    cells[1, row] = "面积/m2";
                    cells[2, row] = "厚度/m";
                    cells[3, row] = "密度/t/m3";
                    cells[4, row] = "倾覆力臂/m";
                    cells[5, row] = "弯矩力臂/m";
                    cells[6, row] = "重量/kN↓";
                    cells[7, row] = "倾矩/kN·m";
                    cells[8, row] = "弯矩/kN·m";
                    row = row + 1;

                    // Second pass: each DBText on layer VL becomes one vertical load row. Its text
                    // needs a label and three numbers, and their product times 10 gives the
                    // weight; for example "a,2,3,2.5" gives 150.000.
                    foreach (ObjectId id1 in selection.GetObjectIds())
                    {
                        ent = trans.GetObject(id1, OpenMode.ForRead, true) as Entity;
                        if (ent.GetType() == text.GetType())
                        {
                            text = trans.GetObject(id1, OpenMode.ForRead, true) as DBText;
                            if (text.Layer == "VL")
                            {
                                var fields = text.TextString.Split(',');
                                cells[0, row] = fields[0];
                                cells[1, row] = fields[1];
                                cells[2, row] = fields[2];
                                cells[3, row] = fields[3];
                                // Both arms are horizontal offsets of the text insertion point,
                                // measured from the first base end and from the base midpoint, so
                                // a load to the left of either point gets a negative arm. With the
                                // end at x=0, the midpoint at x=5 and the text at x=3, they are
                                // 3.000 and -2.000.
                                cells[4, row] = (text.Position.X - JJM[7]).ToString("F3");
                                cells[5, row] = (text.Position.X - JJM[3]).ToString("F3");
                                // Values are stored as F3 strings and parsed again below, so the
                                // moments and totals are built from weights rounded to three
                                // decimals.
                                cells[6, row] = (double.Parse(cells[1, row]) * double.Parse(cells[2, row]) * double.Parse(cells[3, row]) * 10).ToString("F3");
                                cells[7, row] = ((text.Position.X - JJM[7]) * double.Parse(cells[6, row])).ToString("F3");
                                cells[8, row] = ((text.Position.X - JJM[3]) * double.Parse(cells[6, row])).ToString("F3");
                                var force = double.Parse(cells[6, row]);
                                // A zero weight goes to JJM[12], the same slot that collects
                                // uplift.
                                if (force > 0)
                                {
                                    JJM[11] = JJM[11] + double.Parse(cells[6, row]);
                                }
                                else
                                {
                                    JJM[12] = JJM[12] + double.Parse(cells[6, row]);
                                }
                                var moment = double.Parse(cells[7, row]);
                                if (moment > 0)
                                {
                                    JJM[13] = JJM[13] + double.Parse(cells[7, row]);
                                }
                                else
                                {
                                    JJM[14] = JJM[14] + double.Parse(cells[7, row]);
                                }
                                // The group totals add signed values, whereas JJM[11] to JJM[14]
                                // split the same values by sign.
                                sums[0] = sums[0] + double.Parse(cells[6, row]);
                                // sums slots: 0 to 2 hold the vertical force, overturning moment and
                                // bending moment totals, 3 to 5 the same for uplift, and 6 to 8
                                // for horizontal loads.
                                sums[1] = sums[1] + double.Parse(cells[7, row]);
                                sums[2] = sums[2] + double.Parse(cells[8, row]);
                                row = row + 1;
                            }

                        }

                    }
                    // This total row closes the vertical group. Uplift rows follow it directly
                    // with no header or total row of their own, so sums[3] to sums[5] never appear
                    // in cells even though DrawStabilityTable uses them.
                    cells[0, row] = "Σ";
                    cells[1, row] = "/";
                    cells[2, row] = "/";
                    cells[3, row] = "/";
                    cells[4, row] = "/";
                    cells[5, row] = "/";
                    cells[6, row] = sums[0].ToString("F3");
                    cells[7, row] = sums[1].ToString("F3");
                    cells[8, row] = sums[2].ToString("F3");
                    row = row + 1;
                    // Third pass: each DBText on layer U gives an uplift row. The same
                    // three-number product is multiplied by -10, so positive fields give a
                    // negative force.
                    foreach (ObjectId id1 in selection.GetObjectIds())
                    {
                        ent = trans.GetObject(id1, OpenMode.ForRead, true) as Entity;
                        if (ent.GetType() == text.GetType())
                        {
                            text = trans.GetObject(id1, OpenMode.ForRead, true) as DBText;
                            if (text.Layer == "U")
                            {
                                var fields = text.TextString.Split(',');
                                cells[0, row] = fields[0];
                                cells[1, row] = fields[1];
                                cells[2, row] = fields[2];
                                cells[3, row] = fields[3];
                                cells[6, row] = (double.Parse(cells[1, row]) * double.Parse(cells[2, row]) * double.Parse(cells[3, row]) * -10).ToString("F3");
                                // Projects the text position onto the base line, where a is the
                                // fraction along the segment from the first end: the dot product
                                // divided by length squared. For ends (0,0) and (10,0) and text at
                                // (3,5), a = 30/100 = 0.3, the foot is (3,0), endArm is 3, and
                                // midArm is 2, turned to -2 because 3 < 5. With no base polyline,
                                // JJM[6] is zero and a is NaN.
                                var a = (JJM[9] - JJM[7]) * (text.Position.X - JJM[7]) + (JJM[10] - JJM[8]) * (text.Position.Y - JJM[8]);
                                a = a / JJM[6] / JJM[6];
                                var x1 = JJM[7] + (JJM[9] - JJM[7]) * a;
                                var y1 = JJM[8] + (JJM[10] - JJM[8]) * a;
                                var endArm = (x1 - JJM[7]) * (x1 - JJM[7]) + (y1 - JJM[8]) * (y1 - JJM[8]);
                                endArm = Math.Sqrt(endArm);
                                // This moment is recomputed from the raw fields instead of the
                                // rounded cells[6]. endArm is never negative, so with positive
                                // fields every uplift overturning moment goes to JJM[14].
                                cells[7, row] = (double.Parse(cells[1, row]) * double.Parse(cells[2, row]) * double.Parse(cells[3, row]) * -10 * endArm).ToString("F3");
                                var midArm = (x1 - JJM[3]) * (x1 - JJM[3]) + (y1 - JJM[4]) * (y1 - JJM[4]);
                                midArm = Math.Sqrt(midArm);
                                // endArm is a distance from the first end point and never negative.
                                // midArm takes a sign only from x, turning negative left of the
                                // midpoint, which matches the sign of the vertical-load arms.
                                if (x1 < JJM[3])
                                {
                                    midArm = -midArm;
                                }
                                cells[8, row] = (double.Parse(cells[1, row]) * double.Parse(cells[2, row]) * double.Parse(cells[3, row]) * -10 * midArm).ToString("F3");
                                // The arm columns are filled after the moments and hold projected
                                // distances along the base, not the raw coordinate offsets used
                                // for vertical loads.
                                cells[4, row] = endArm.ToString("F3");
                                cells[5, row] = midArm.ToString("F3");
                                var force = double.Parse(cells[6, row]);
                                if (force > 0)
                                {
                                    JJM[11] = JJM[11] + double.Parse(cells[6, row]);
                                }
                                else
                                {
                                    JJM[12] = JJM[12] + double.Parse(cells[6, row]);
                                }
                                var moment = double.Parse(cells[7, row]);
                                if (moment > 0)
                                {
                                    JJM[13] = JJM[13] + double.Parse(cells[7, row]);
                                }
                                else
                                {
                                    JJM[14] = JJM[14] + double.Parse(cells[7, row]);
                                }
                                sums[3] = sums[3] + double.Parse(cells[6, row]);
                                sums[4] = sums[4] + double.Parse(cells[7, row]);
                                sums[5] = sums[5] + double.Parse(cells[8, row]);
                                row = row + 1;
                            }

                        }

                    }
                    cells[0, row] = "水平荷载";
                    cells[1, row] = "面积/m2";
                    cells[2, row] = "厚度/m";
                    cells[3, row] = "密度/t/m3";
                    cells[4, row] = "倾覆力臂/m";
                    cells[5, row] = "弯矩力臂/m";
                    cells[6, row] = "推力/kN←";
                    cells[7, row] = "倾矩/kN·m";
                    cells[8, row] = "弯矩/kN·m";
                    row = row + 1;
                    // Fourth pass: texts on layer HL or DZHGXL make up the horizontal group.
                    foreach (ObjectId id1 in selection.GetObjectIds())
                    {
                        ent = trans.GetObject(id1, OpenMode.ForRead, true) as Entity;
                        if (ent.GetType() == text.GetType())
                        {
                            text = trans.GetObject(id1, OpenMode.ForRead, true) as DBText;
                            if (text.Layer == "HL")
                            {
                                var fields = text.TextString.Split(',');
                                cells[0, row] = fields[0];
                                cells[1, row] = fields[1];
                                cells[2, row] = fields[2];
                                cells[3, row] = fields[3];
                                // These arms are vertical offsets of the text from the first base
                                // end and from the base midpoint.
                                cells[4, row] = (text.Position.Y - JJM[8]).ToString("F3");
                                cells[5, row] = (text.Position.Y - JJM[4]).ToString("F3");
                                cells[6, row] = (double.Parse(cells[1, row]) * double.Parse(cells[2, row]) * double.Parse(cells[3, row]) * 10).ToString("F3");
                                // The thrust sign depends on which side of the base midpoint the
                                // text stands: positive on the right, negative on the left. The
                                // moment is minus arm times thrust, so a thrust of 100 placed 4
                                // above the first end gives -400 on the right and +400 on the
                                // left.
                                if (text.Position.X < JJM[3])
                                {
                                    cells[6, row] = (double.Parse(cells[1, row]) * double.Parse(cells[2, row]) * double.Parse(cells[3, row]) * -10).ToString("F3");
                                }
                                cells[7, row] = (-(text.Position.Y - JJM[8]) * double.Parse(cells[6, row])).ToString("F3");
                                cells[8, row] = (-(text.Position.Y - JJM[4]) * double.Parse(cells[6, row])).ToString("F3");
                                // Horizontal loads add only their moments to JJM[13] or JJM[14];
                                // their forces are not split by sign.
                                var moment = double.Parse(cells[7, row]);
                                if (moment > 0)
                                {
                                    JJM[13] = JJM[13] + double.Parse(cells[7, row]);
                                }
                                else
                                {
                                    JJM[14] = JJM[14] + double.Parse(cells[7, row]);
                                }
                                sums[6] = sums[6] + double.Parse(cells[6, row]);
                                sums[7] = sums[7] + double.Parse(cells[7, row]);
                                sums[8] = sums[8] + double.Parse(cells[8, row]);
                                row = row + 1;
                            }
                            // DZHGXL texts skip the product formula. Fields 1 to 3 are taken as
                            // force, overturning moment and bending moment as written, and each
                            // must parse as a number.
                            if (text.Layer == "DZHGXL")
                            {
                                var fields = text.TextString.Split(',');
                                cells[0, row] = fields[0];
                                cells[1, row] = "/";
                                cells[2, row] = "/";
                                cells[3, row] = "/";
                                cells[4, row] = "/";
                                cells[5, row] = "/";
                                cells[6, row] = fields[1];
                                cells[7, row] = fields[2];
                                cells[8, row] = fields[3];
                                var moment = double.Parse(cells[7, row]);
                                if (moment > 0)
                                {
                                    JJM[13] = JJM[13] + double.Parse(cells[7, row]);
                                }
                                else
                                {
                                    JJM[14] = JJM[14] + double.Parse(cells[7, row]);
                                }
                                sums[6] = sums[6] + double.Parse(cells[6, row]);
                                sums[7] = sums[7] + double.Parse(cells[7, row]);
                                sums[8] = sums[8] + double.Parse(cells[8, row]);
                                row = row + 1;
                            }
                        }

                    }
                    cells[0, row] = "Σ";
                    cells[1, row] = "/";
                    cells[2, row] = "/";
                    cells[3, row] = "/";
                    cells[4, row] = "/";
                    cells[5, row] = "/";
                    cells[6, row] = sums[6].ToString("F3");
                    cells[7, row] = sums[7].ToString("F3");
                    cells[8, row] = sums[8].ToString("F3");
                    row = row + 1;

                    // The base area is the base length JJM[6] times the first base number JJM[0].
                    // The other two base numbers and the angle are copied unchanged.
                    cells[0, row] = "建基面信息";
                    cells[1, row] = "建基面面积/m2";
                    cells[2, row] = (JJM[6] * JJM[0]).ToString("F3");
                    cells[3, row] = "c/kPa";
                    cells[4, row] = JJM[1].ToString("F3");
                    cells[5, row] = "f";
                    cells[6, row] = JJM[2].ToString("F3");
                    cells[7, row] = "建基面倾角/°";
                    cells[8, row] = JJM[5].ToString("F3");
                    row = row + 1;
                    // The column order of this header must match the order in which
                    // DrawStabilityTable writes its nine results.
                    cells[0, row] = "法向力/kN↓";
                    cells[1, row] = "切向力/kN←";
                    cells[2, row] = "弯矩/kN·m";
                    cells[3, row] = "抗滑";
                    cells[4, row] = "抗倾覆";
                    cells[5, row] = "抗浮";
                    cells[6, row] = "σ上/kPa";
                    cells[7, row] = "σ下/kPa";
                    cells[8, row] = "应力比";
                    row = row + 1;
                    // The closing heading row is written here, and its values are filled in by
                    // DrawStabilityTable at row index row.
                    trans.Commit();
                }



            }
            // A cancelled selection draws no table.
            else
                return;
            // Runs after the transaction is disposed; DrawStabilityTable reads its own insertion
            // point.
            DrawStabilityTable(row, JJM, cells, sums);
        }


        /// <summary>
        /// Draws the grid and the stored text, then derives the results from sums and JJM. rowCount
        /// is the number of filled rows in cells.
        /// </summary>
        public void DrawStabilityTable(int rowCount, double[] JJM, string[,] cells, double[] sums)
        {
            Database db = HostApplicationServices.WorkingDatabase;
            LayerTableRecord layer = common.GetLayer("0", db);
            common.SetCurrentLayer(layer, db);
            var origin = common.ReadPoint2d();
            var x0 = origin.X;
            var y0 = origin.Y;
            // N includes one more row than rowCount to hold the computed results. That row is
            // written at index rowCount below.
            var N = rowCount + 1;
            // The grid uses fixed sizes: rows 3 units high and nine columns 10 wide, 90 in all.
            // With origin (0,0) and rowCount 8, N is 9, so ten horizontal lines run from y 0 to
            // -27 and ten vertical lines from x 0 to 90.
            double[,] rowLines = new double[N + 1, 4];
            double[,] columnLines = new double[10, 4];
            double[,,] cellCenters = new double[N, 9, 2];
            for (int i = 0; i < N + 1; i++)
            {
                rowLines[i, 0] = x0;
                rowLines[i, 1] = y0 + i * -3;
                rowLines[i, 2] = x0 + 90;
                rowLines[i, 3] = y0 + i * -3;
                Point3d pt1 = new Point3d(rowLines[i, 0], rowLines[i, 1], 0);
                Point3d pt2 = new Point3d(rowLines[i, 2], rowLines[i, 3], 0);
                Line line = new Line(pt1, pt2);
                common.ToModelSpace(line);
            }

            for (int i = 0; i < 10; i++)
            {
                columnLines[i, 0] = x0 + i * 10;
                columnLines[i, 1] = y0;
                columnLines[i, 2] = x0 + i * 10;
                columnLines[i, 3] = y0 - N * 3;
                Point3d pt1 = new Point3d(columnLines[i, 0], columnLines[i, 1], 0);
                Point3d pt2 = new Point3d(columnLines[i, 2], columnLines[i, 3], 0);
                Line line = new Line(pt1, pt2);
                common.ToModelSpace(line);

            }
            for (int i = 0; i < N; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    // Each text is centred half a cell in, at x0+5+10j and y0-1.5-3i.
                    cellCenters[i, j, 0] = x0 + 5 + 10 * j;
                    cellCenters[i, j, 1] = y0 - 1.5 - i * 3;
                }
            }
            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    Point3d pt3 = new Point3d(cellCenters[i, j, 0], cellCenters[i, j, 1], 0);
                    // cells is indexed column first, so j picks the column and i the row.
                    string text = cells[j, i];
                    common.ToModelSpace(common.DBTextMid(pt3, text, 1.0));
                }
            }
            // sums[3] is negative for uplift, so adding it lowers the normal force. moment adds
            // the bending-moment totals of all three groups, not the overturning totals.
            var uplift = sums[3];
            var vertical = sums[0];
            var horizontal = sums[6];
            var moment = sums[2] + sums[5] + sums[8];
            var width = JJM[0];
            var length = JJM[6];
            var area = JJM[6] * JJM[0];
            var c = JJM[1];
            var f1 = JJM[2];
            var cosA = Math.Cos(JJM[5] / 180 * Math.PI);
            var sinA = Math.Sin(JJM[5] / 180 * Math.PI);
            // The normal force on the inclined base is V cosA − H sinA + U. Multiplied by f and
            // added to c times area, it is divided by the tangential force H cosA + V sinA. A zero
            // tangential force gives infinity or NaN.
            var Ksliding = ((vertical * cosA - horizontal * sinA + uplift) * f1 + c * area) / (horizontal * cosA + vertical * sinA);
            // Stress is N/area ∓ M·(L/2)/I with I = width·L³/12. For example, N 1000, width 1, L
            // 10 and M 500 give 100 ∓ 2500/83.333 = 100 ∓ 30, so stressUp is 70 and stressDown is
            // 130.
            var stressUp = (vertical * cosA - horizontal * sinA + uplift) / area - moment * length / 2 / (width * length * length * length / 12);
            var stressDown = (vertical * cosA - horizontal * sinA + uplift) / area + moment * length / 2 / (width * length * length * length / 12);
            // The larger stress is divided by the smaller, so the example gives 130/70 = 1.857. A
            // zero or negative smaller stress makes the ratio infinite or negative.
            var stressRatio = Math.Max(stressUp, stressDown) / Math.Min(stressUp, stressDown);
            double Koverturning = 0;
            // A denominator smaller than 0.0001 in magnitude reports 0 instead of dividing.
            // Otherwise JJM[13]=3000 and JJM[14]=-1500 give 2.000.
            if (Math.Abs(JJM[14]) < 0.0001)
            {
                Koverturning = 0;
            }
            else
            {
                Koverturning = Math.Abs(JJM[13] / JJM[14]);
            }
            double Kuplift = 0;
            // Positive vertical weights are divided by the magnitude of the non-positive forces,
            // uplift plus any negative vertical loads, with the same 0 fallback.
            if (Math.Abs(JJM[12]) < 0.0001)
            {
                Kuplift = 0;
            }
            else
            {
                Kuplift = Math.Abs(JJM[11] / JJM[12]);
            }

            // These repeat the expressions used inside Ksliding so they can be shown in the table.
            var normal = vertical * cosA - horizontal * sinA + uplift;
            var tangential = horizontal * cosA + vertical * sinA;
            // Results go into the row at index rowCount, left to right, in the same order as the
            // last header row.
            common.ToModelSpace(common.DBTextMid(new Point3d(cellCenters[rowCount, 0, 0], cellCenters[rowCount, 0, 1], 0), normal.ToString("F3"), 1.0));
            common.ToModelSpace(common.DBTextMid(new Point3d(cellCenters[rowCount, 1, 0], cellCenters[rowCount, 1, 1], 0), tangential.ToString("F3"), 1.0));
            common.ToModelSpace(common.DBTextMid(new Point3d(cellCenters[rowCount, 2, 0], cellCenters[rowCount, 2, 1], 0), moment.ToString("F3"), 1.0));
            common.ToModelSpace(common.DBTextMid(new Point3d(cellCenters[rowCount, 3, 0], cellCenters[rowCount, 3, 1], 0), Ksliding.ToString("F3"), 1.0));
            common.ToModelSpace(common.DBTextMid(new Point3d(cellCenters[rowCount, 4, 0], cellCenters[rowCount, 4, 1], 0), Koverturning.ToString("F3"), 1.0));
            common.ToModelSpace(common.DBTextMid(new Point3d(cellCenters[rowCount, 5, 0], cellCenters[rowCount, 5, 1], 0), Kuplift.ToString("F3"), 1.0));
            common.ToModelSpace(common.DBTextMid(new Point3d(cellCenters[rowCount, 6, 0], cellCenters[rowCount, 6, 1], 0), stressUp.ToString("F3"), 1.0));
            common.ToModelSpace(common.DBTextMid(new Point3d(cellCenters[rowCount, 7, 0], cellCenters[rowCount, 7, 1], 0), stressDown.ToString("F3"), 1.0));
            common.ToModelSpace(common.DBTextMid(new Point3d(cellCenters[rowCount, 8, 0], cellCenters[rowCount, 8, 1], 0), stressRatio.ToString("F3"), 1.0));



        }

        /// <summary>
        /// Gets a layer id for JJM from common.AddLayer and makes it current, then reads two
        /// points. The first point becomes vertex 0, which WW uses as the reference end for
        /// overturning arms and as the start for the base angle.
        /// </summary>
        [CommandMethod("JM")]
        public void DrawBaseSegment()
        {
            Database db = HostApplicationServices.WorkingDatabase;
            var layerId = common.AddLayer("JJM", 6, db);
            common.SetCurrentLayerById(layerId, db);
            var P1 = common.ReadPoint2d();
            var P2 = common.ReadPoint2d();
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable table = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(table[BlockTableRecord.ModelSpace],
                OpenMode.ForWrite) as BlockTableRecord;
                Polyline polyline = new Polyline();
                polyline.AddVertexAt(0, P1, 0, 0, 0);
                polyline.AddVertexAt(1, P2, 0, 0, 0);
                // WW reads only the first two vertices, not this width.
                polyline.ConstantWidth = 0.5;
                btr.AppendEntity(polyline);
                trans.AddNewlyCreatedDBObject(polyline, true);
                trans.Commit();
            }
            // Layer 0 is made current again after the commit, so later entities are not created on
            // JJM.
            LayerTableRecord layer = common.GetLayer("0", db);
            common.SetCurrentLayer(layer, db);
        }

        /// <summary>
        /// Builds a one-row, four-entry array in which each string is a comma-separated row. The
        /// second field names a layer that WW reads (VL, HL, U). The array and its dimensions 1 and
        /// 4 are passed to common.table_bq.
        /// </summary>
        [CommandMethod("BQWDYL")]
        public void DrawLegendTable()
        {
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            LayerTableRecord layer = common.GetLayer("0", db);
            common.SetCurrentLayer(layer, db);
            string[,] legend = new string[1, 4];
            legend[0, 0] = "备注,图层,坝段长度/m,密度/t/m3";
            legend[0, 1] = "竖向荷载,VL,21.0,2.5";
            legend[0, 2] = "水平荷载,HL,21.0,2.2";
            legend[0, 3] = "扬压力,U,21.0,1.0";
            common.table_bq(1, 4, legend);
        }
    }
}
