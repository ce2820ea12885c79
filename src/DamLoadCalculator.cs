using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;
namespace DamStability.Loads
{
    public class DamLoadCalculator
    {
        [CommandMethod("WW")]
        public void wendingyl()
        {
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.
            Application.DocumentManager.MdiActiveDocument.Database;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.
            Application.DocumentManager.MdiActiveDocument.Editor;
            Autodesk.AutoCAD.DatabaseServices.Entity entity_1 = null;
            PromptSelectionResult res = ed.GetSelection();
            DBText mmm = new DBText();
            Polyline mmm_line = new Polyline();
            // Slot layout. 0 is the base width, 1 is c and 2 is f, all read from the text on layer
            // JJM. 3 and 4 are the base line's midpoint, 5 its angle in degrees, 6 its length, and
            // 7 to 10 the two end points. 11 and 12 hold the positive and negative vertical force
            // totals, and 13 and 14 the positive and negative overturning moment totals.
            double[] JJM = new double[15];
            // There are nine columns and at most 100 rows, counting the headings, total and result
            // rows. Selecting more load texts than that throws IndexOutOfRangeException.
            string[,] qz_s = new string[9, 100];
            double[] qh = new double[9];
            qh[0] = 0;
            qh[1] = 0;
            qh[2] = 0;
            qh[3] = 0;
            qh[4] = 0;
            qh[5] = 0;
            qh[6] = 0;
            qh[7] = 0;
            qh[8] = 0;
            int r = 0;
            if (res.Status == PromptStatus.OK)
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    SelectionSet get_set = res.Value;
                    // This pass must run before the load passes, because every lever arm below is
                    // measured from JJM[7] (the first end point) or JJM[3] (the midpoint). If no
                    // JJM text or polyline is selected, those slots stay zero.
                    foreach (ObjectId id in get_set.GetObjectIds())
                    {
                        entity_1 = trans.GetObject(id, OpenMode.ForRead, true) as Autodesk.AutoCAD.DatabaseServices.Entity;
                        // Exact type comparison, so only plain DBText matches, never a derived
                        // type.
                        if (entity_1.GetType() == mmm.GetType())
                        {
                            if (entity_1.Layer.ToString() == "JJM")
                            {
                                mmm = trans.GetObject(id, OpenMode.ForRead, true) as DBText;
                                // Each text is comma-separated and parsed with double.Parse under
                                // the current culture. A missing field or a non-numeric field
                                // throws.
                                var sz = mmm.TextString.Split(',');
                                JJM[0] = double.Parse(sz[0]);
                                JJM[1] = double.Parse(sz[1]);
                                JJM[2] = double.Parse(sz[2]);
                            }
                        }
                        if (entity_1.GetType() == mmm_line.GetType())
                        {
                            if (entity_1.Layer.ToString() == "JJM")
                            {
                                mmm_line = trans.GetObject(id, OpenMode.ForRead, true) as Polyline;
                                // Only the first two vertices are read. Any further vertices are
                                // ignored.
                                var pt1 = mmm_line.GetPoint3dAt(0);
                                var pt2 = mmm_line.GetPoint3dAt(1);
                                var jl = (pt1.X - pt2.X) * (pt1.X - pt2.X) + (pt1.Y - pt2.Y) * (pt1.Y - pt2.Y);
                                jl = System.Math.Sqrt(jl);
                                // The angle comes from Asin of dy over the length, so it always
                                // lies between -90 and 90 degrees. The direction in x is lost. For
                                // example, from (0,0) to (10,1) the length is 10.05 and the angle
                                // is about 5.71°.
                                var jd = (pt2.Y - pt1.Y) * 1.0 / jl;
                                jd = System.Math.Asin(jd) / System.Math.PI * 180;
                                JJM[3] = (pt1.X + pt2.X) / 2.0;
                                JJM[4] = (pt1.Y + pt2.Y) / 2.0;
                                JJM[5] = jd;
                                JJM[6] = jl;
                                JJM[7] = pt1.X;
                                JJM[8] = pt1.Y;
                                JJM[9] = pt2.X;
                                JJM[10] = pt2.Y;
                            }
                        }
                    }
                    qz_s[0, r] = "竖向荷载";
                    qz_s[1, r] = "面积/m2";
                    qz_s[2, r] = "厚度/m";
                    qz_s[3, r] = "密度/t/m3";
                    qz_s[4, r] = "倾覆力臂/m";
                    qz_s[5, r] = "弯矩力臂/m";
                    qz_s[6, r] = "重量/kN↓";
                    qz_s[7, r] = "倾矩/kN·m";
                    qz_s[8, r] = "弯矩/kN·m";
                    r = r + 1;

                    foreach (ObjectId id1 in get_set.GetObjectIds())
                    {
                        entity_1 = trans.GetObject(id1, OpenMode.ForRead, true) as Autodesk.AutoCAD.DatabaseServices.Entity;
                        if (entity_1.GetType() == mmm.GetType())
                        {
                            mmm = trans.GetObject(id1, OpenMode.ForRead, true) as DBText;
                            if (mmm.Layer.ToString() == "VL")
                            {
                                var sz = mmm.TextString.Split(',');
                                qz_s[0, r] = sz[0];
                                qz_s[1, r] = sz[1];
                                qz_s[2, r] = sz[2];
                                qz_s[3, r] = sz[3];
                                // Overturning arms are measured in x from the first end point, and
                                // moment arms from the midpoint. A text left of either point gives
                                // a negative arm.
                                qz_s[4, r] = (mmm.Position.X - JJM[7]).ToString("F3");
                                qz_s[5, r] = (mmm.Position.X - JJM[3]).ToString("F3");
                                // Weight is area × thickness × density × 10, taking g as 10 kN/t.
                                // For example, 2 m² × 21 m × 2.5 t/m³ × 10 = 1050 kN. The result
                                // is stored rounded to three decimals and parsed back, so the sums
                                // below add up the rounded values.
                                qz_s[6, r] = (double.Parse(qz_s[1, r]) * double.Parse(qz_s[2, r]) * double.Parse(qz_s[3, r]) * 10).ToString("F3");
                                qz_s[7, r] = ((mmm.Position.X - JJM[7]) * double.Parse(qz_s[6, r])).ToString("F3");
                                qz_s[8, r] = ((mmm.Position.X - JJM[3]) * double.Parse(qz_s[6, r])).ToString("F3");
                                var jsjl = double.Parse(qz_s[6, r]);
                                if (jsjl > 0)
                                {
                                    JJM[11] = JJM[11] + double.Parse(qz_s[6, r]);
                                }
                                else
                                {
                                    JJM[12] = JJM[12] + double.Parse(qz_s[6, r]);
                                }
                                var jsjl1 = double.Parse(qz_s[7, r]);
                                if (jsjl1 > 0)
                                {
                                    JJM[13] = JJM[13] + double.Parse(qz_s[7, r]);
                                }
                                else
                                {
                                    JJM[14] = JJM[14] + double.Parse(qz_s[7, r]);
                                }
                                qh[0] = qh[0] + double.Parse(qz_s[6, r]);
                                // qh slots: 0 to 2 hold the vertical force, overturning moment and
                                // bending moment totals, 3 to 5 the same for uplift, and 6 to 8
                                // for horizontal loads.
                                qh[1] = qh[1] + double.Parse(qz_s[7, r]);
                                qh[2] = qh[2] + double.Parse(qz_s[8, r]);
                                r = r + 1;
                            }

                        }

                    }
                    qz_s[0, r] = "Σ";
                    qz_s[1, r] = "/";
                    qz_s[2, r] = "/";
                    qz_s[3, r] = "/";
                    qz_s[4, r] = "/";
                    qz_s[5, r] = "/";
                    qz_s[6, r] = (qh[0]).ToString("F3");
                    qz_s[7, r] = (qh[1]).ToString("F3");
                    qz_s[8, r] = (qh[2]).ToString("F3");
                    r = r + 1;
                    foreach (ObjectId id1 in get_set.GetObjectIds())
                    {
                        entity_1 = trans.GetObject(id1, OpenMode.ForRead, true) as Autodesk.AutoCAD.DatabaseServices.Entity;
                        if (entity_1.GetType() == mmm.GetType())
                        {
                            mmm = trans.GetObject(id1, OpenMode.ForRead, true) as DBText;
                            if (mmm.Layer.ToString() == "U")
                            {
                                var sz = mmm.TextString.Split(',');
                                qz_s[0, r] = sz[0];
                                qz_s[1, r] = sz[1];
                                qz_s[2, r] = sz[2];
                                qz_s[3, r] = sz[3];
                                // Uplift uses the same area × thickness × density × 10 form but
                                // with the sign flipped, so it always lands in JJM[12] when the
                                // inputs are positive.
                                qz_s[6, r] = (double.Parse(qz_s[1, r]) * double.Parse(qz_s[2, r]) * double.Parse(qz_s[3, r]) * -10).ToString("F3");
                                // Projects the text position onto the base line. The parameter a
                                // is the dot product divided by the squared length, so a point
                                // over the midpoint gives a = 0.5. x1 and y1 are the foot of that
                                // projection.
                                var a = (JJM[9] - JJM[7]) * (mmm.Position.X - JJM[7]) + (JJM[10] - JJM[8]) * (mmm.Position.Y - JJM[8]);
                                a = a / JJM[6] / JJM[6];
                                var x1 = JJM[7] + (JJM[9] - JJM[7]) * a;
                                var y1 = JJM[8] + (JJM[10] - JJM[8]) * a;
                                var jl1 = (x1 - JJM[7]) * (x1 - JJM[7]) + (y1 - JJM[8]) * (y1 - JJM[8]);
                                jl1 = System.Math.Sqrt(jl1);
                                qz_s[7, r] = (double.Parse(qz_s[1, r]) * double.Parse(qz_s[2, r]) * double.Parse(qz_s[3, r]) * -10 * jl1).ToString("F3");
                                var jl2 = (x1 - JJM[3]) * (x1 - JJM[3]) + (y1 - JJM[4]) * (y1 - JJM[4]);
                                jl2 = System.Math.Sqrt(jl2);
                                // jl1 is a distance from the first end point and never negative.
                                // jl2 takes a sign only from x, turning negative left of the
                                // midpoint, which matches the sign of the vertical-load arms.
                                if (x1 < JJM[3])
                                {
                                    jl2 = -jl2;
                                }
                                qz_s[8, r] = (double.Parse(qz_s[1, r]) * double.Parse(qz_s[2, r]) * double.Parse(qz_s[3, r]) * -10 * jl2).ToString("F3");
                                qz_s[4, r] = jl1.ToString("F3");
                                qz_s[5, r] = jl2.ToString("F3");
                                var jsjl = double.Parse(qz_s[6, r]);
                                if (jsjl > 0)
                                {
                                    JJM[11] = JJM[11] + double.Parse(qz_s[6, r]);
                                }
                                else
                                {
                                    JJM[12] = JJM[12] + double.Parse(qz_s[6, r]);
                                }
                                var jsjl1 = double.Parse(qz_s[7, r]);
                                if (jsjl1 > 0)
                                {
                                    JJM[13] = JJM[13] + double.Parse(qz_s[7, r]);
                                }
                                else
                                {
                                    JJM[14] = JJM[14] + double.Parse(qz_s[7, r]);
                                }
                                qh[3] = qh[3] + double.Parse(qz_s[6, r]);
                                qh[4] = qh[4] + double.Parse(qz_s[7, r]);
                                qh[5] = qh[5] + double.Parse(qz_s[8, r]);
                                r = r + 1;
                            }

                        }

                    }
                    qz_s[0, r] = "水平荷载";
                    qz_s[1, r] = "面积/m2";
                    qz_s[2, r] = "厚度/m";
                    qz_s[3, r] = "密度/t/m3";
                    qz_s[4, r] = "倾覆力臂/m";
                    qz_s[5, r] = "弯矩力臂/m";
                    qz_s[6, r] = "推力/kN←";
                    qz_s[7, r] = "倾矩/kN·m";
                    qz_s[8, r] = "弯矩/kN·m";
                    r = r + 1;
                    foreach (ObjectId id1 in get_set.GetObjectIds())
                    {
                        entity_1 = trans.GetObject(id1, OpenMode.ForRead, true) as Autodesk.AutoCAD.DatabaseServices.Entity;
                        if (entity_1.GetType() == mmm.GetType())
                        {
                            mmm = trans.GetObject(id1, OpenMode.ForRead, true) as DBText;
                            if (mmm.Layer.ToString() == "HL")
                            {
                                var sz = mmm.TextString.Split(',');
                                qz_s[0, r] = sz[0];
                                qz_s[1, r] = sz[1];
                                qz_s[2, r] = sz[2];
                                qz_s[3, r] = sz[3];
                                qz_s[4, r] = (mmm.Position.Y - JJM[8]).ToString("F3"); ;
                                qz_s[5, r] = (mmm.Position.Y - JJM[4]).ToString("F3"); ;
                                qz_s[6, r] = (double.Parse(qz_s[1, r]) * double.Parse(qz_s[2, r]) * double.Parse(qz_s[3, r]) * 10).ToString("F3");
                                // Thrust acting on a text left of the base midpoint is taken as
                                // pointing the other way, so it gets a negative sign.
                                if (mmm.Position.X < JJM[3])
                                {
                                    qz_s[6, r] = (double.Parse(qz_s[1, r]) * double.Parse(qz_s[2, r]) * double.Parse(qz_s[3, r]) * -10).ToString("F3");
                                }
                                // Horizontal moments use the negated height above the base end
                                // point or midpoint, so a positive thrust above the base gives a
                                // negative overturning moment.
                                qz_s[7, r] = (-(mmm.Position.Y - JJM[8]) * double.Parse(qz_s[6, r])).ToString("F3");
                                qz_s[8, r] = (-(mmm.Position.Y - JJM[4]) * double.Parse(qz_s[6, r])).ToString("F3");
                                var jsjl1 = double.Parse(qz_s[7, r]);
                                if (jsjl1 > 0)
                                {
                                    JJM[13] = JJM[13] + double.Parse(qz_s[7, r]);
                                }
                                else
                                {
                                    JJM[14] = JJM[14] + double.Parse(qz_s[7, r]);
                                }
                                qh[6] = qh[6] + double.Parse(qz_s[6, r]);
                                qh[7] = qh[7] + double.Parse(qz_s[7, r]);
                                qh[8] = qh[8] + double.Parse(qz_s[8, r]);
                                r = r + 1;
                            }
                            // Text on this layer carries its force and both moments already
                            // computed, in fields 1 to 3. It is added to the horizontal totals as
                            // is.
                            if (mmm.Layer.ToString() == "DZHGXL")
                            {
                                var sz = mmm.TextString.Split(',');
                                qz_s[0, r] = sz[0];
                                qz_s[1, r] = "/";
                                qz_s[2, r] = "/";
                                qz_s[3, r] = "/";
                                qz_s[4, r] = "/";
                                qz_s[5, r] = "/";
                                qz_s[6, r] = sz[1];
                                qz_s[7, r] = sz[2];
                                qz_s[8, r] = sz[3];
                                var jsjl1 = double.Parse(qz_s[7, r]);
                                if (jsjl1 > 0)
                                {
                                    JJM[13] = JJM[13] + double.Parse(qz_s[7, r]);
                                }
                                else
                                {
                                    JJM[14] = JJM[14] + double.Parse(qz_s[7, r]);
                                }
                                qh[6] = qh[6] + double.Parse(qz_s[6, r]);
                                qh[7] = qh[7] + double.Parse(qz_s[7, r]);
                                qh[8] = qh[8] + double.Parse(qz_s[8, r]);
                                r = r + 1;
                            }
                        }

                    }
                    qz_s[0, r] = "Σ";
                    qz_s[1, r] = "/";
                    qz_s[2, r] = "/";
                    qz_s[3, r] = "/";
                    qz_s[4, r] = "/";
                    qz_s[5, r] = "/";
                    qz_s[6, r] = (qh[6]).ToString("F3");
                    qz_s[7, r] = (qh[7]).ToString("F3");
                    qz_s[8, r] = (qh[8]).ToString("F3");
                    r = r + 1;

                    qz_s[0, r] = "建基面信息";
                    qz_s[1, r] = "建基面面积/m2";
                    qz_s[2, r] = (JJM[6] * JJM[0]).ToString("F3");
                    qz_s[3, r] = "c/kPa";
                    qz_s[4, r] = JJM[1].ToString("F3");
                    qz_s[5, r] = "f";
                    qz_s[6, r] = JJM[2].ToString("F3");
                    qz_s[7, r] = "建基面倾角/°";
                    qz_s[8, r] = JJM[5].ToString("F3");
                    r = r + 1;
                    qz_s[0, r] = "法向力/kN↓";
                    qz_s[1, r] = "切向力/kN←";
                    qz_s[2, r] = "弯矩/kN·m";
                    qz_s[3, r] = "抗滑";
                    qz_s[4, r] = "抗倾覆";
                    qz_s[5, r] = "抗浮";
                    qz_s[6, r] = "σ上/kPa";
                    qz_s[7, r] = "σ下/kPa";
                    qz_s[8, r] = "应力比";
                    r = r + 1;
                    // The closing heading row is written here, and its values are filled in by
                    // wdyl_table at row index r.
                    trans.Commit();
                }



            }
            // A cancelled selection draws no table.
            else
                return;
            wdyl_table(r, JJM, qz_s, qh);
        }


        public void wdyl_table(int NN, double[] JJM, string[,] ss, double[] qh)
        {
            Database db = HostApplicationServices.WorkingDatabase;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.
            Application.DocumentManager.MdiActiveDocument.Editor;
            Document pdm = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            LayerTableRecord layer = common.GetLayer("0", db);
            common.SetCurrentLayer(layer, db);
            var CCCC = common.ReadPoint2d();
            var x0 = CCCC.X;
            var y0 = CCCC.Y;
            // N includes one more row than NN to hold the computed results. That row is written at
            // index NN below.
            var N = NN + 1;
            double[,] tx_x = new double[N + 1, 4];
            double[,] zx_x = new double[10, 4];
            double[,,] ss1 = new double[N, 9, 2];
            // Each row is 3 units high and the table is 90 units wide. Ten vertical lines split it
            // into nine 10-unit columns.
            for (int i = 0; i < N + 1; i++)
            {
                tx_x[i, 0] = x0;
                tx_x[i, 1] = y0 + i * -3;
                tx_x[i, 2] = x0 + 90;
                tx_x[i, 3] = y0 + i * -3;
                Point3d pt1 = new Point3d(tx_x[i, 0], tx_x[i, 1], 0);
                Point3d pt2 = new Point3d(tx_x[i, 2], tx_x[i, 3], 0);
                Line pl = new Line(pt1, pt2);
                common.ToModelSpace(pl);
            }

            for (int i = 0; i < 10; i++)
            {
                zx_x[i, 0] = x0 + i * 10;
                zx_x[i, 1] = y0;
                zx_x[i, 2] = x0 + i * 10;
                zx_x[i, 3] = y0 - N * 3;
                Point3d pt1 = new Point3d(zx_x[i, 0], zx_x[i, 1], 0);
                Point3d pt2 = new Point3d(zx_x[i, 2], zx_x[i, 3], 0);
                Line pl = new Line(pt1, pt2);
                common.ToModelSpace(pl);

            }
            for (int i = 0; i < N; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    // Cell text sits at the centre of its cell, 5 across and 1.5 down from the
                    // cell's top left corner.
                    ss1[i, j, 0] = x0 + 5 + 10 * j;
                    ss1[i, j, 1] = y0 - 1.5 - i * 3;
                }
            }
            for (int i = 0; i < NN; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    Point3d pt3 = new Point3d(ss1[i, j, 0], ss1[i, j, 1], 0);
                    // ss is indexed column first, so j picks the column and i the row.
                    string s1 = ss[j, i];
                    common.ToModelSpace(common.DBText1(pt3, s1, 1.0));
                }
            }
            var fy = qh[3];
            var qz = qh[0];
            var qs = qh[6];
            var gx = qh[1] + qh[4] + qh[7];
            var gw = qh[2] + qh[5] + qh[8];
            var mj = JJM[0];
            var cd = JJM[6];
            var mj_cd = JJM[6] * JJM[0];
            var c = JJM[1];
            var f1 = JJM[2];
            var sita = System.Math.Cos(JJM[5] / 180 * System.Math.PI);
            var anati = System.Math.Sin(JJM[5] / 180 * System.Math.PI);
            // Sliding factor: the normal force N (vertical minus horizontal share plus uplift)
            // times f, plus c times the base area, all divided by the tangential force. A zero
            // tangential force gives infinity.
            var Krh = ((qz * sita - qs * anati + fy) * f1 + c * mj_cd) / (qs * sita + qz * anati);
            // Base stress is N/A ∓ M·(L/2)/I, with I = b·L³/12. For example, with b = 1, L = 10, N
            // = 1000 and M = 500, the values are 100 ∓ 30, giving 70 and 130 kPa.
            var yl1 = (qz * sita - qs * anati + fy) / mj_cd - gw * cd / 2 / (mj * cd * cd * cd / 12);
            var yl2 = (qz * sita - qs * anati + fy) / mj_cd + gw * cd / 2 / (mj * cd * cd * cd / 12);
            // Stress ratio is the larger over the smaller, so a zero or negative minimum gives
            // infinity or a negative ratio.
            var Krh1 = (System.Math.Max(yl1, yl2) / System.Math.Min(yl1, yl2));
            double Kqg = 0;
            // When there is no negative moment, the factor is reported as 0 instead of dividing by
            // zero.
            if (System.Math.Abs(JJM[14]) < 0.0001)
            {
                Kqg = 0;
            }
            else
            {
                Kqg = System.Math.Abs(JJM[13] / JJM[14]);
            }
            double Kfu = 0;
            // Same guard for uplift: with no negative vertical force, the factor is reported as 0.
            if (System.Math.Abs(JJM[12]) < 0.0001)
            {
                Kfu = 0;
            }
            else
            {
                Kfu = System.Math.Abs(JJM[11] / JJM[12]);
            }

            var fx = qz * sita - qs * anati + fy;
            var fz = qs * sita + qz * anati;
            common.ToModelSpace(common.DBText1(new Point3d(ss1[NN, 0, 0], ss1[NN, 0, 1], 0), fx.ToString("F3"), 1.0));
            common.ToModelSpace(common.DBText1(new Point3d(ss1[NN, 1, 0], ss1[NN, 1, 1], 0), fz.ToString("F3"), 1.0));
            common.ToModelSpace(common.DBText1(new Point3d(ss1[NN, 2, 0], ss1[NN, 2, 1], 0), gw.ToString("F3"), 1.0));
            common.ToModelSpace(common.DBText1(new Point3d(ss1[NN, 3, 0], ss1[NN, 3, 1], 0), Krh.ToString("F3"), 1.0));
            common.ToModelSpace(common.DBText1(new Point3d(ss1[NN, 4, 0], ss1[NN, 4, 1], 0), Kqg.ToString("F3"), 1.0));
            common.ToModelSpace(common.DBText1(new Point3d(ss1[NN, 5, 0], ss1[NN, 5, 1], 0), Kfu.ToString("F3"), 1.0));
            common.ToModelSpace(common.DBText1(new Point3d(ss1[NN, 6, 0], ss1[NN, 6, 1], 0), yl1.ToString("F3"), 1.0));
            common.ToModelSpace(common.DBText1(new Point3d(ss1[NN, 7, 0], ss1[NN, 7, 1], 0), yl2.ToString("F3"), 1.0));
            common.ToModelSpace(common.DBText1(new Point3d(ss1[NN, 8, 0], ss1[NN, 8, 1], 0), Krh1.ToString("F3"), 1.0));



        }

        [CommandMethod("JM")]
        public void DrawBaseSegment()
        {
            Database db = HostApplicationServices.WorkingDatabase;
            Document pdm = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // Base lines must sit on layer JJM, because the WW command only reads polylines on
            // that layer.
            var ope_layer = common.AddIn("JJM", 6, db);
            common.SetCurrentLayerById(ope_layer, db);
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
                polyline.ConstantWidth = 0.5;
                btr.AppendEntity(polyline);
                trans.AddNewlyCreatedDBObject(polyline, true);
                trans.Commit();
            }
            // The current layer is set back to 0 so later drawing does not land on JJM.
            LayerTableRecord layer = common.GetLayer("0", db);
            common.SetCurrentLayer(layer, db);
        }

        [CommandMethod("BQWDYL")]
        public void DrawLegendTable()
        {
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            LayerTableRecord layer = common.GetLayer("0", db);
            common.SetCurrentLayer(layer, db);
            string[,] biaoqian = new string[1, 4];
            // Each legend row uses the same comma order as the load texts: remark, layer, length,
            // density.
            biaoqian[0, 0] = "备注,图层,坝段长度/m,密度/t/m3";
            biaoqian[0, 1] = "竖向荷载,VL,21.0,2.5";
            biaoqian[0, 2] = "水平荷载,HL,21.0,2.2";
            biaoqian[0, 3] = "扬压力,U,21.0,1.0";
            common.table_bq(1, 4, biaoqian);
        }
    }
}
