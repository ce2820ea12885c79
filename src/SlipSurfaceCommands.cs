/*
 * Provides AutoCAD commands that draw the inputs of a sliding-stability check and then compute the
 * check from the drawing. HDM, SYSW and XYSW draw a slip polyline and two water-level lines on
 * layers of the same names. YYL reads those lines back from a selection and draws closed pressure
 * diagrams along and beside the slip planes. SCKH handles two planes meeting at the polyline's
 * middle vertex, and DSCKH handles one plane on layer JJM: each reads the plane geometry and
 * comma-separated load texts picked out by layer, sums the loads, computes a safety factor and
 * passes a six-row string grid, one column per record, to common.table. The commands share no
 * fields, so data moves between them only through layer names, vertex order and text formats, and
 * the lines and texts must exist before YYL, SCKH or DSCKH runs.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;

namespace DamStability.Loads
{
    /// <summary>
    /// Holds no fields. Each command gets its own document, selection and transaction, so commands
    /// exchange data only through what they write to and read from the drawing.
    /// </summary>
    class SlipSurfaceCommands
    {
        //dwgtable
        //统计y方向净荷载
        //统计x方向水推力
        //计算滑动稳定安全系数
        [CommandMethod("SCKH")]
        public void ComputeTwoPlaneSliding()
        {
            // SCKH reads the two planes from an HDM polyline and their thickness, c and f from an
            // HDM text. It reads seven load groups from texts on layers W, G1, G2, U1, U2, U3 and
            // H, then solves for the force Q on the shared plane that gives both planes the same
            // factor. Nothing is written to the drawing; output goes only through common.table.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            Entity ent = null;
            // GetSelection prompts the user. Any status other than OK, such as a cancel, leads to
            // the early return below before anything is parsed.
            PromptSelectionResult psr = ed.GetSelection();//psr
            // These two instances exist only so GetType() has something to call on. They are later
            // overwritten with the opened entities, which have the same types, so the later type
            // checks still compare against DBText and Polyline.
            DBText dbtext = new DBText();//允许不赋值
            Polyline polyline = new Polyline();//允许不赋值


            //电力荷载箱
            string[,] loads = new string[6, 100];

            //滑面建议箱
            string[,] planes = new string[6, 3];

            //滑面箱
            double[] sums = new double[7];
            // Seven running totals in the fixed order W, G1, G2, U1, U2, U3, H. Each slot is
            // filled only by the pass over its matching layer and is read back by position when
            // the Q equations are set up.
            sums[0] = 0;//W
            sums[1] = 0;//G1
            sums[2] = 0;//G2
            sums[3] = 0;//U1
            sums[4] = 0;//U2
            sums[5] = 0;//U3
            sums[6] = 0;//H

            //str1坐标
            int i = 0;


            //滑面建议箱

            if (psr.Status == PromptStatus.OK)//有选中
            {
                // All reads happen in one transaction, which is committed although nothing is
                // changed. Entities are opened ForRead, and the true argument also lets erased
                // objects be opened.
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {


                    SelectionSet ss = psr.Value;

                    //滑面建议表头

                    planes[0, 0] = "滑面编号";
                    // planes is indexed [field, plane]. Column 0 holds the row labels, column 1
                    // plane 1 (first to second vertex) and column 2 plane 2 (second to third
                    // vertex). The rows are id, length, thickness, angle in degrees, c and f.
                    planes[1, 0] = "滑面长/m";
                    planes[2, 0] = "厚度/m";
                    planes[3, 0] = "倾角/°";
                    planes[4, 0] = "黏聚力c/kPa";
                    planes[5, 0] = "摩擦系数f";


                    //滑面
                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        // The exact type comparison lets only plain Polyline entities through, not
                        // classes derived from it.
                        ent = (Entity)trans.GetObject(id, OpenMode.ForRead, true);
                        //判断图元类型
                        if (ent.GetType() == polyline.GetType())//polyline必须有一个输入值！不然循环语句就是一个错的
                        {

                            // Every HDM polyline in the selection overwrites columns 1 and 2, so
                            // with several of them the one enumerated last wins.
                            polyline = (Polyline)trans.GetObject(id, OpenMode.ForRead, true);
                            //判断图层必须加到里面
                            if (polyline.Layer == "HDM")
                            {
                                //滑面长、0、0

                                Point3d firstpoint = polyline.GetPoint3dAt(0);
                                // The polyline needs at least three vertices. The middle one is
                                // the corner shared by both planes, so the order in which HDM
                                // picks them matters.
                                Point3d secondpoint = polyline.GetPoint3dAt(1);
                                Point3d thirdpoint = polyline.GetPoint3dAt(2);

                                double L1, L2, ang1, ang2;
                                // L1 and L2 are plain 2D distances; Z is ignored.
                                L1 = (firstpoint.X - secondpoint.X) * (firstpoint.X - secondpoint.X) + (firstpoint.Y - secondpoint.Y) * (firstpoint.Y - secondpoint.Y);
                                L1 = Math.Sqrt(L1);
                                L2 = (thirdpoint.X - secondpoint.X) * (thirdpoint.X - secondpoint.X) + (thirdpoint.Y - secondpoint.Y) * (thirdpoint.Y - secondpoint.Y);
                                L2 = Math.Sqrt(L2);

                                // The angle is the arccosine of the X part of the unit vector
                                // along the segment, in degrees, always in 0..180, so rising and
                                // falling segments of equal slope give the same value. Example:
                                // first (0,0), second (10,−10): L1 = 14.142, cosine 0.7071, ang1 =
                                // 45.000.
                                ang1 = (secondpoint.X - firstpoint.X) / L1;
                                ang1 = (Math.Acos(ang1) / Math.PI) * 180;
                                // (second.X − third.X)·(−1) is third.X − second.X, so plane 2 is
                                // measured in the direction second→third. Example: second
                                // (10,−10), third (20,−5): L2 = 11.180, cosine 0.8944, ang2 =
                                // 26.565.
                                ang2 = (secondpoint.X - thirdpoint.X) * (-1) / L2;
                                ang2 = (Math.Acos(ang2) / Math.PI) * 180;

                                // The plane ids are fixed strings. Thickness, c and f of each
                                // plane column come from the HDM text read in the next pass.
                                planes[0, 1] = "1";
                                // Lengths and angles are stored as F3 strings and parsed again for
                                // the Q solution, so the solver sees them rounded to three
                                // decimals.
                                planes[1, 1] = L1.ToString("F3");
                                //planes[2, 1] 为空
                                planes[3, 1] = ang1.ToString("F3");
                                //planes[4, 1] 为空
                                //planes[5, 1] 为空
                                planes[0, 2] = "2";
                                planes[1, 2] = L2.ToString("F3");
                                //planes[2, 2] 为空
                                planes[3, 2] = ang2.ToString("F3");
                                //planes[4, 2] 为空
                                //planes[5, 2] 为空


                            }


                        }
                    }

                    //厚度
                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        // An HDM text supplies the missing plane cells; with several HDM texts the
                        // last enumerated wins. The exact DBText type check skips attribute
                        // objects, whose classes derive from DBText.
                        ent = (Entity)trans.GetObject(id, OpenMode.ForRead, true);
                        //判断图元类型
                        if (ent.GetType() == dbtext.GetType())//polyline必须有一个输入值！不然循环语句就是一个错的
                        {

                            dbtext = (DBText)trans.GetObject(id, OpenMode.ForRead, true);
                            //判断图层必须加到里面
                            if (dbtext.Layer == "HDM")
                            {
                                string str = dbtext.TextString;
                                char[] charset = { ',' };
                                // The text must hold six comma-separated fields: thickness, c and
                                // f for plane 1, then the same for plane 2, e.g.
                                // "3,50,0.7,3,40,0.6". Fewer fields throw
                                // IndexOutOfRangeException. The values stay strings until the Q
                                // step parses them.
                                string[] fields = str.Split(charset);
                                planes[2, 1] = fields[0];
                                planes[4, 1] = fields[1];
                                planes[5, 1] = fields[2];
                                planes[2, 2] = fields[3];
                                planes[4, 2] = fields[4];
                                planes[5, 2] = fields[5];
                            }


                        }
                    }


                    //电力荷载箱
                    //W赋值
                    loads[0, i] = "荷载编号";
                    // loads is indexed [field, column], so the label column, every load and every
                    // Σ total each take one of the 100 columns. After the labels and seven Σ
                    // columns, at most 92 load texts fit before IndexOutOfRangeException.
                    loads[1, i] = "面积/m2";
                    loads[2, i] = "厚度/m";
                    loads[3, i] = "密度/t/m3";
                    loads[4, i] = "重量/kN";
                    loads[5, i] = "备注";
                    i++;
                    // k numbers the loads within one group and restarts for each group, while i
                    // keeps running across all groups.
                    int k = 0;
                    // Each group takes a full pass over the selection. Columns therefore come out
                    // grouped W, G1, G2, U1, U2, U3, H, in selection order inside each group.
                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        ent = (Entity)trans.GetObject(id, OpenMode.ForRead, true);
                        //判断图元类型
                        if (ent.GetType() == dbtext.GetType())
                        {
                            dbtext = (DBText)trans.GetObject(id, OpenMode.ForRead, true);
                            //判断图层
                            if (dbtext.Layer == "W")
                            {
                                k++;
                                string str = dbtext.TextString;
                                char[] charset = { ',' };
                                // A load text reads remark, area, thickness, density. Extra fields
                                // are ignored, fewer than four throw IndexOutOfRangeException, and
                                // a non-numeric value throws FormatException at the parse below.
                                string[] fields = str.Split(charset);
                                loads[0, i] = k.ToString();
                                loads[1, i] = fields[1];
                                loads[2, i] = fields[2];
                                loads[3, i] = fields[3];
                                // Weight = area × thickness × density × 10, formatted to three
                                // decimals. Example: "block,12.5,21.0,2.5" gives 12.5 × 21 × 2.5 ×
                                // 10 = 6562.500.
                                loads[4, i] = (Double.Parse(loads[1, i]) * Double.Parse(loads[2, i]) * (Double.Parse(loads[3, i])) * 10).ToString("F3");
                                loads[5, i] = fields[0];
                                // The total adds the F3 string parsed back, not the unrounded
                                // product, so group totals add up three-decimal values.
                                sums[0] = sums[0] + Double.Parse(loads[4, i]);

                                i++;

                            }

                        }
                    }

                    // The Σ column closes the group. Its total uses default ToString formatting,
                    // unlike the F3 rows, and is 0 when no text is on the layer.
                    loads[0, i] = "ΣW";
                    loads[1, i] = "/";
                    loads[2, i] = "/";
                    loads[3, i] = "/";
                    loads[4, i] = sums[0].ToString();
                    loads[5, i] = "/";
                    i++;
                    //G1赋值
                    k = 0;
                    // Same pass as for W, here for layer G1 into sums[1]. The G2, U1, U2, U3 and H
                    // passes below repeat it for slots 2 to 6.
                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        ent = (Entity)trans.GetObject(id, OpenMode.ForRead, true);
                        //判断图元类型
                        if (ent.GetType() == dbtext.GetType())
                        {
                            dbtext = (DBText)trans.GetObject(id, OpenMode.ForRead, true);
                            //判断图层
                            if (dbtext.Layer == "G1")
                            {
                                k++;
                                string str = dbtext.TextString;
                                char[] charset = { ',' };
                                string[] fields = str.Split(charset);
                                loads[0, i] = k.ToString();
                                loads[1, i] = fields[1];
                                loads[2, i] = fields[2];
                                loads[3, i] = fields[3];
                                loads[4, i] = (Double.Parse(loads[1, i]) * Double.Parse(loads[2, i]) * (Double.Parse(loads[3, i])) * 10).ToString("F3");
                                loads[5, i] = fields[0];
                                sums[1] = sums[1] + Double.Parse(loads[4, i]);

                                i++;

                            }

                        }
                    }
                    // W and G1 are added together and act only on plane A; G2 acts only on plane
                    // B.
                    loads[0, i] = "ΣG1";
                    loads[1, i] = "/";
                    loads[2, i] = "/";
                    loads[3, i] = "/";
                    loads[4, i] = sums[1].ToString();
                    loads[5, i] = "/";
                    i++;
                    //G2赋值
                    k = 0;
                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        ent = (Entity)trans.GetObject(id, OpenMode.ForRead, true);
                        //判断图元类型
                        if (ent.GetType() == dbtext.GetType())
                        {
                            dbtext = (DBText)trans.GetObject(id, OpenMode.ForRead, true);
                            //判断图层
                            if (dbtext.Layer == "G2")
                            {
                                k++;
                                string str = dbtext.TextString;
                                char[] charset = { ',' };
                                string[] fields = str.Split(charset);
                                loads[0, i] = k.ToString();
                                loads[1, i] = fields[1];
                                loads[2, i] = fields[2];
                                loads[3, i] = fields[3];
                                loads[4, i] = (Double.Parse(loads[1, i]) * Double.Parse(loads[2, i]) * (Double.Parse(loads[3, i])) * 10).ToString("F3");
                                loads[5, i] = fields[0];
                                sums[2] = sums[2] + Double.Parse(loads[4, i]);
                                i++;
                            }

                        }
                    }
                    loads[0, i] = "ΣG2";
                    loads[1, i] = "/";
                    loads[2, i] = "/";
                    loads[3, i] = "/";
                    loads[4, i] = sums[2].ToString();
                    loads[5, i] = "/";
                    i++;
                    //U1赋值
                    k = 0;
                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        ent = (Entity)trans.GetObject(id, OpenMode.ForRead, true);
                        //判断图元类型
                        if (ent.GetType() == dbtext.GetType())
                        {
                            dbtext = (DBText)trans.GetObject(id, OpenMode.ForRead, true);
                            //判断图层
                            if (dbtext.Layer == "U1")
                            {
                                k++;
                                string str = dbtext.TextString;
                                char[] charset = { ',' };
                                string[] fields = str.Split(charset);
                                loads[0, i] = k.ToString();
                                loads[1, i] = fields[1];
                                loads[2, i] = fields[2];
                                loads[3, i] = fields[3];
                                // Uplift groups use the same positive ×10 product as the weights.
                                // Their direction enters only through the signs in the plane
                                // equations after the transaction.
                                loads[4, i] = (Double.Parse(loads[1, i]) * Double.Parse(loads[2, i]) * (Double.Parse(loads[3, i])) * 10).ToString("F3");
                                loads[5, i] = fields[0];
                                sums[3] = sums[3] + Double.Parse(loads[4, i]);
                                i++;
                            }

                        }
                    }
                    loads[0, i] = "ΣU1";
                    loads[1, i] = "/";
                    loads[2, i] = "/";
                    loads[3, i] = "/";
                    loads[4, i] = sums[3].ToString();
                    loads[5, i] = "/";
                    i++;
                    //U2赋值
                    k = 0;
                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        ent = (Entity)trans.GetObject(id, OpenMode.ForRead, true);
                        //判断图元类型
                        if (ent.GetType() == dbtext.GetType())
                        {
                            dbtext = (DBText)trans.GetObject(id, OpenMode.ForRead, true);
                            //判断图层
                            if (dbtext.Layer == "U2")
                            {
                                k++;
                                string str = dbtext.TextString;
                                char[] charset = { ',' };
                                string[] fields = str.Split(charset);
                                loads[0, i] = k.ToString();
                                loads[1, i] = fields[1];
                                loads[2, i] = fields[2];
                                loads[3, i] = fields[3];
                                loads[4, i] = (Double.Parse(loads[1, i]) * Double.Parse(loads[2, i]) * (Double.Parse(loads[3, i])) * 10).ToString("F3");
                                loads[5, i] = fields[0];
                                sums[4] = sums[4] + Double.Parse(loads[4, i]);
                                i++;
                            }

                        }
                    }
                    loads[0, i] = "ΣU2";
                    loads[1, i] = "/";
                    loads[2, i] = "/";
                    loads[3, i] = "/";
                    loads[4, i] = sums[4].ToString();
                    loads[5, i] = "/";
                    i++;
                    //U3赋值
                    k = 0;
                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        ent = (Entity)trans.GetObject(id, OpenMode.ForRead, true);
                        //判断图元类型
                        if (ent.GetType() == dbtext.GetType())
                        {
                            dbtext = (DBText)trans.GetObject(id, OpenMode.ForRead, true);
                            //判断图层
                            if (dbtext.Layer == "U3")
                            {
                                k++;
                                string str = dbtext.TextString;
                                char[] charset = { ',' };
                                string[] fields = str.Split(charset);
                                loads[0, i] = k.ToString();
                                loads[1, i] = fields[1];
                                loads[2, i] = fields[2];
                                loads[3, i] = fields[3];
                                loads[4, i] = (Double.Parse(loads[1, i]) * Double.Parse(loads[2, i]) * (Double.Parse(loads[3, i])) * 10).ToString("F3");
                                loads[5, i] = fields[0];
                                sums[5] = sums[5] + Double.Parse(loads[4, i]);
                                i++;
                            }

                        }
                    }
                    // U3 is the only group that enters both planes' equations: through sin and cos
                    // of angA on plane A and of angB on plane B.
                    loads[0, i] = "ΣU3";
                    loads[1, i] = "/";
                    loads[2, i] = "/";
                    loads[3, i] = "/";
                    loads[4, i] = sums[5].ToString();
                    loads[5, i] = "/";
                    i++;
                    //H赋值
                    k = 0;
                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        ent = (Entity)trans.GetObject(id, OpenMode.ForRead, true);
                        //判断图元类型
                        if (ent.GetType() == dbtext.GetType())
                        {
                            dbtext = (DBText)trans.GetObject(id, OpenMode.ForRead, true);
                            //判断图层
                            if (dbtext.Layer == "H")
                            {
                                k++;
                                string str = dbtext.TextString;
                                char[] charset = { ',' };
                                string[] fields = str.Split(charset);
                                loads[0, i] = k.ToString();
                                loads[1, i] = fields[1];
                                loads[2, i] = fields[2];
                                loads[3, i] = fields[3];
                                // The H total enters plane A only, with −sin(angA) in the
                                // resisting force and +cos(angA) in the driving force.
                                loads[4, i] = (Double.Parse(loads[1, i]) * Double.Parse(loads[2, i]) * (Double.Parse(loads[3, i])) * 10).ToString("F3");
                                loads[5, i] = fields[0];
                                sums[6] = sums[6] + Double.Parse(loads[4, i]);
                                i++;
                            }

                        }
                    }
                    loads[0, i] = "ΣH";
                    loads[1, i] = "/";
                    loads[2, i] = "/";
                    loads[3, i] = "/";
                    loads[4, i] = sums[6].ToString();
                    loads[5, i] = "/";
                    i++;


                    // The commit ends a read-only transaction. The sums and planes arrays carry
                    // the results out of it.
                    trans.Commit();
                }
            }
            else
            {
                // A cancelled or failed selection leaves without any output.
                return;
            }



            //滑面建议赋值
            double W = sums[0], G1 = sums[1], G2 = sums[2], U1 = sums[3], U2 = sums[4], U3 = sums[5], H = sums[6], V = 0, PA = Double.Parse(planes[1, 1]) * Double.Parse(planes[2, 1]), PB = Double.Parse(planes[1, 2]) * Double.Parse(planes[2, 2]), angA = (Double.Parse(planes[3, 1]) / 180) * Math.PI, angB = (Double.Parse(planes[3, 2]) / 180) * Math.PI, c1 = Double.Parse(planes[4, 1]), f1 = Double.Parse(planes[5, 1]), c2 = Double.Parse(planes[4, 2]), f2 = Double.Parse(planes[5, 2]);
            // Plane A terms, with V fixed at 0. mA is the resisting force without Q: f1 times the
            // normal part of W+G1, H, U1 and U3, plus c1 times PA (length × thickness). Example:
            // angA = 0, W+G1 = 10000, H = 3000, U1 = 2000, U3 = 0, f1 = 0.7, c1 = 0 gives mA =
            // 8000 × 0.7 = 5600.
            double mA = ((W + G1) * Math.Cos(angA) - H * Math.Sin(angA) - U1 + U3 * Math.Sin(angA)) * f1 + c1 * PA;
            // Since V is 0, eA reduces to −f1·sin(angA) and uA to cos(angA). They are the factors
            // of Q in plane A's resisting and driving forces.
            double eA = f1 * Math.Sin(V - angA);
            // tA is plane A's driving force without Q; in the example above tA = 3000.
            double tA = (W + G1) * Math.Sin(angA) + H * Math.Cos(angA) - U3 * Math.Cos(angA);
            double uA = Math.Cos(V - angA);

            // Plane B terms carry G2, U2, U3, c2 and PB. cB is the resisting force without Q.
            double cB = f2 * (G2 * Math.Cos(angB) - U2 + U3 * Math.Sin(angB)) + c2 * PB;
            // With V = 0, nB = f2·sin(angB) and sB = cos(angB) multiply Q, and pB below is plane
            // B's driving part without Q.
            double nB = f2 * Math.Sin(V + angB);
            double sB = Math.Cos(V + angB);
            double pB = -G2 * Math.Sin(angB) + U3 * Math.Cos(angB);

            //二次方程求解Q
            double qa = uA * nB - eA * sB;
            // qa, qb and qc come from cross-multiplying (mA − eA·Q)(Q·sB + pB) = (cB + Q·nB)(tA −
            // uA·Q) and collecting powers of Q.
            double qb = mA * sB - eA * pB + cB * uA - tA * nB;
            double qc = mA * pB - cB * tA;

            // Q is the larger root of qa·Q² + qb·Q + qc = 0, written as −qb/2qa + √(qb²/4qa² −
            // qc/qa). It is the force on the shared plane that makes the factor of plane A, (mA −
            // eA·Q)/(tA − uA·Q), equal to K1 on plane B. If qa is zero or the term under the root
            // is negative, Q and K1 come out as NaN or infinity instead of throwing.
            double Q = Math.Sqrt(qb * qb / 4 / qa / qa - qc / qa) - qb / 2 / qa;

            // K1 uses plane B's expression. Because of how Q was chosen it equals plane A's
            // factor, which is why the result cell is labelled K1=K2.
            double K1 = (cB + Q * nB) / (Q * sB + pB);


            //数组戒断
            string[,] cells = new string[6, 3 + i + 1];
            //输入数组值 滑面建议(0-2列) 荷载(3至2+i列)
            for (int p = 0; p < 3; p++)
            {
                // cells has 3 plane columns, i load columns and one result column. Example: five
                // texts in one group give i = 1 label + 5 loads + 7 Σ = 13, so cells has 17
                // columns.
                for (int q = 0; q < 6; q++)
                {
                    // Copies the label column and both plane columns unchanged.
                    cells[q, p] = planes[q, p];
                }
            }


            // Load column p − 3 goes to cells column p, keeping the group order built in the
            // transaction.
            for (int p = 3; p < (3 + i); p++)
            {
                for (int q = 0; q < 6; q++)
                {
                    // Columns of loads beyond i are never copied, so unused space in the
                    // 100-column array does not reach the table.
                    cells[q, p] = loads[q, p - 3];
                }
            }
            // The last column pairs labels with values down the rows: φ with a fixed "0", Q with
            // its value, and K1=K2 with K1, both in F3.
            cells[0, (3 + i)] = "φ/°";
            cells[1, (3 + i)] = "0";
            cells[2, (3 + i)] = "Q";
            cells[3, (3 + i)] = Q.ToString("F3");
            cells[4, (3 + i)] = "K1=K2";
            cells[5, (3 + i)] = K1.ToString("F3");

            //表赋值
            common.table(6, 3 + i + 1, cells);

        }

        /// <summary>
        /// HDM draws the slip polyline that SCKH and YYL read. Points must be picked first, shared
        /// middle and last, because both commands take vertex index 1 as the corner between the two
        /// planes.
        /// </summary>
        [CommandMethod("HDM")]
        public void DrawSlipSurfaceLine()
        {
            Database db = HostApplicationServices.WorkingDatabase;

            // AddLayer returns the id of layer HDM with colour index 6. It is made current before
            // the polyline is created, and the polyline sets no layer of its own.
            ObjectId layerId = common.AddLayer("HDM", 6, db);
            common.SetCurrentLayerById(layerId, db);

            // The three ReadPoint2d calls run in order, and the points keep that order as vertices
            // 0, 1 and 2.
            Point2d p1 = common.ReadPoint2d();
            Point2d p2 = common.ReadPoint2d();
            Point2d p3 = common.ReadPoint2d();
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                // Model space is opened ForWrite so the polyline can be appended; the block table
                // only needs ForRead.
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Polyline slipLine = new Polyline();
                slipLine.AddVertexAt(0, p1, 0, 0, 0);
                slipLine.AddVertexAt(1, p2, 0, 0, 0);
                slipLine.AddVertexAt(2, p3, 0, 0, 0);
                // The constant width changes only how the line looks; the other commands read
                // vertex positions only.
                slipLine.ConstantWidth = 0.5;  // 设定线宽为 0.5
                btr.AppendEntity(slipLine);
                // AddNewlyCreatedDBObject registers the new entity with the transaction so the
                // commit keeps it.
                trans.AddNewlyCreatedDBObject(slipLine, true);
                trans.Commit();
            }
            // Layer 0 is made current again only after the commit, so later drawing goes to layer
            // 0.
            LayerTableRecord layer = common.GetLayer("0", db);
            common.SetCurrentLayer(layer, db); // 恢复0图层为当前图层
        }

        /// <summary>
        /// Draws a level line, a label and a marker triangle on layer SYSW. YYL later takes the
        /// upstream level from the Y of this line's start point, which is the first picked point.
        /// </summary>
        [CommandMethod("SYSW")]//用于绘制上游水面，由一条直线、文字"上游水位"和三角箭头构成
        public void DrawUpstreamWaterLevel()
        {

            //读写数据库
            Database db = HostApplicationServices.WorkingDatabase;
            //图层标识创建
            ObjectId layerId = common.AddLayer("SYSW", 6, db);//这批东西用于显示水位的颜色生成
            common.SetCurrentLayerById(layerId, db);

            //获取两点
            Point2d p1 = common.ReadPoint2d();
            Point2d p2 = common.ReadPoint2d();
            //绘制直线
            Line line = new Line(new Point3d(p1.X, p1.Y, 0), new Point3d(p2.X, p2.Y, 0));
            // ToModelSpace receives the line; the triangle below is appended in a separate
            // transaction.
            common.ToModelSpace(line);

            //显示水位文本
            Point3d text_loc = new Point3d((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2, 0);
            string text_att = "上游水位";
            double text_height = 1;//文字显示的高度在这里调整
            // The label sits at the midpoint of the two picked points with height 1 in drawing
            // units. DBText builds the entity and ToModelSpace appends it.
            common.ToModelSpace(common.DBText(text_loc, text_att, text_height));


            //绘制箭头
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Polyline arrow = new Polyline();
                arrow.AddVertexAt(0, p2, 0, 0, 0);
                // The triangle has its apex at p2 and its other corners 0.5 to each side and √3/2
                // above. All three sides are 1, so it is an equilateral triangle pointing down
                // onto the second picked point at a fixed size, whatever the drawing scale.
                arrow.AddVertexAt(1, new Point2d(p2.X + 0.5, p2.Y + Math.Sqrt(3) / 2), 0, 0, 0);
                arrow.AddVertexAt(2, new Point2d(p2.X - 0.5, p2.Y + Math.Sqrt(3) / 2), 0, 0, 0);
                arrow.Closed = true;
                btr.AppendEntity(arrow);
                trans.AddNewlyCreatedDBObject(arrow, true);
                trans.Commit();
            }
            // The current layer goes back to 0 after all three entities are in place.
            LayerTableRecord layer = common.GetLayer("0", db);
            common.SetCurrentLayer(layer, db); // 恢复0图层为当前图层
        }


        /// <summary>
        /// Same drawing as SYSW on layer XYSW with the downstream label. YYL reads the downstream
        /// level from the Y of this line's start point.
        /// </summary>
        [CommandMethod("XYSW")]//用于绘制下游水面，由一条直线、文字"下游水位"和三角箭头构成
        public void DrawDownstreamWaterLevel()
        {

            //读写数据库
            Database db = HostApplicationServices.WorkingDatabase;
            //图层标识创建
            ObjectId layerId = common.AddLayer("XYSW", 6, db);//这批东西用于显示水位的颜色生成
            common.SetCurrentLayerById(layerId, db);

            //获取两点
            Point2d p1 = common.ReadPoint2d();
            Point2d p2 = common.ReadPoint2d();
            //绘制直线
            Line line = new Line(new Point3d(p1.X, p1.Y, 0), new Point3d(p2.X, p2.Y, 0));//画出直线的语句
            common.ToModelSpace(line);

            //显示水位文本
            Point3d text_loc = new Point3d((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2, 0);
            string text_att = "下游水位";
            double text_height = 1;
            common.ToModelSpace(common.DBText(text_loc, text_att, text_height));


            //绘制箭头
            using (Transaction trans = db.TransactionManager.StartTransaction())//画出箭头的语句
            {
                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Polyline arrow = new Polyline();
                arrow.AddVertexAt(0, p2, 0, 0, 0);
                // Same unit equilateral triangle as in SYSW, pointing down onto p2.
                arrow.AddVertexAt(1, new Point2d(p2.X + 0.5, p2.Y + Math.Sqrt(3) / 2), 0, 0, 0);
                arrow.AddVertexAt(2, new Point2d(p2.X - 0.5, p2.Y + Math.Sqrt(3) / 2), 0, 0, 0);
                arrow.Closed = true;
                btr.AppendEntity(arrow);
                trans.AddNewlyCreatedDBObject(arrow, true);
                trans.Commit();
            }
            LayerTableRecord layer = common.GetLayer("0", db);
            common.SetCurrentLayer(layer, db); // 恢复0图层为当前图层
        }


        /// <summary>
        /// YYL reads the three HDM vertices and both water levels from one selection, then draws
        /// five closed polylines: a band along each plane and a right triangle at each vertex. The
        /// only computation is the offset points and heads.
        /// </summary>
        [CommandMethod("YYL")]//总之是，计算扬压力
        public void DrawUpliftDiagrams()
        {
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

            Entity ent = null;
            PromptSelectionResult psr = ed.GetSelection();  //选择图元

            // slipLine starts with no vertices; the vertex count check after the transaction uses
            // that to tell whether an HDM polyline was read. waterLine only supplies a type for
            // GetType().
            Polyline slipLine = new Polyline();//非必要初始化
            Line waterLine = new Line();//非必要初始化
            Point3d firstpoint = new Point3d();// 定义3个变量
            Point3d secondpoint = new Point3d();
            Point3d thirdpoint = new Point3d();
            // Both levels stay 0 when no SYSW or XYSW line is selected, so heads are then measured
            // up to Y = 0.
            double upstreamLevel = 0;
            double downstreamLevel = 0;//让这些变量的值先=0

            if (psr.Status == PromptStatus.OK)
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {

                    SelectionSet ss = psr.Value;

                    //HDM信息提取函数
                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        ent = (Entity)trans.GetObject(id, OpenMode.ForRead, true);
                        // Exact type match on Polyline. With several HDM polylines, the last one
                        // read supplies the three points.
                        if (ent.GetType() == slipLine.GetType())//HDM信息提取函数
                        {

                            if (ent.Layer == "HDM")
                            {
                                slipLine = (Polyline)trans.GetObject(id, OpenMode.ForRead, true);
                                firstpoint = slipLine.GetPoint3dAt(0);
                                secondpoint = slipLine.GetPoint3dAt(1);
                                thirdpoint = slipLine.GetPoint3dAt(2);

                            }//输入值！

                        }



                    }


                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        ent = (Entity)trans.GetObject(id, OpenMode.ForRead, true);
                        if (ent.GetType() == waterLine.GetType())//水位信息提取
                        {

                            // Only the start point's Y is used. A later line on the same layer
                            // overwrites an earlier value.
                            if (ent.Layer == "SYSW")
                            {
                                waterLine = (Line)trans.GetObject(id, OpenMode.ForRead, true);
                                upstreamLevel = waterLine.StartPoint.Y;
                            }
                            if (ent.Layer == "XYSW")
                            {
                                waterLine = (Line)trans.GetObject(id, OpenMode.ForRead, true);

                                downstreamLevel = waterLine.StartPoint.Y;
                            }
                        }

                    }

                    trans.Commit();
                }

            }

            //输入得到了firstpoint,secondpoint,thirdpoint,upstreamLevel,downstreamLevel
            // Nothing is drawn unless a slip line on layer HDM was read.
            if (slipLine.NumberOfVertices == 0)
                return;

            //绘图
            Point2d p11 = OffsetPointLeft(secondpoint, firstpoint, upstreamLevel - firstpoint.Y);
            // Each head is a water level minus a vertex's Y. p11 and p12 both lie along the
            // right-hand normal of first→second, at the first and second vertex, with the upstream
            // and downstream heads. Example: first (0,0), second (10,0), levels 5 and 2 give p11 =
            // (0,−5) and p12 = (10,−2).
            Point2d p12 = OffsetPointRight(firstpoint, secondpoint, downstreamLevel - secondpoint.Y);
            // p13 and p14 do the same for the second plane, along the right-hand normal of
            // second→third, using the downstream head at both the second and third vertices.
            Point2d p13 = OffsetPointLeft(thirdpoint, secondpoint, downstreamLevel - secondpoint.Y);
            Point2d p14 = OffsetPointRight(secondpoint, thirdpoint, downstreamLevel - thirdpoint.Y);


            // Each closed polyline is appended and committed in its own transaction; none of the
            // five depends on another.
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                // First band: p11, p12, second and first vertex, closed, so its long sides run
                // along plane 1 and its offset edge.
                Polyline diagram = new Polyline();
                diagram.AddVertexAt(0, p11, 0, 0, 0);
                diagram.AddVertexAt(1, p12, 0, 0, 0);
                diagram.AddVertexAt(2, new Point2d(secondpoint.X, secondpoint.Y), 0, 0, 0);
                diagram.AddVertexAt(3, new Point2d(firstpoint.X, firstpoint.Y), 0, 0, 0);
                diagram.Closed = true;
                btr.AppendEntity(diagram);
                trans.AddNewlyCreatedDBObject(diagram, true);
                trans.Commit();
            }

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                // Second band along plane 2: p13, p14, third and second vertex.
                Polyline diagram = new Polyline();
                diagram.AddVertexAt(0, p13, 0, 0, 0);
                diagram.AddVertexAt(1, p14, 0, 0, 0);
                diagram.AddVertexAt(2, new Point2d(thirdpoint.X, thirdpoint.Y), 0, 0, 0);
                diagram.AddVertexAt(3, new Point2d(secondpoint.X, secondpoint.Y), 0, 0, 0);
                diagram.Closed = true;
                btr.AppendEntity(diagram);
                trans.AddNewlyCreatedDBObject(diagram, true);
                trans.Commit();
            }

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Polyline diagram = new Polyline();
                // Right triangle at the first vertex with both legs equal to the upstream head h:
                // one leg runs h to the left, the other h up to the level. Example: first (0,0),
                // level 30 gives corners (−30,0), (0,30), (0,0). A negative head flips both legs.
                diagram.AddVertexAt(0, new Point2d(firstpoint.X - (upstreamLevel - firstpoint.Y), firstpoint.Y), 0, 0, 0);
                diagram.AddVertexAt(1, new Point2d(firstpoint.X, firstpoint.Y + (upstreamLevel - firstpoint.Y)), 0, 0, 0);
                diagram.AddVertexAt(2, new Point2d(firstpoint.X, firstpoint.Y), 0, 0, 0);
                diagram.Closed = true;
                btr.AppendEntity(diagram);
                trans.AddNewlyCreatedDBObject(diagram, true);
                trans.Commit();
            }

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Polyline diagram = new Polyline();
                // The same right triangle at the second vertex for the downstream head, with its
                // horizontal leg to the right.
                diagram.AddVertexAt(0, new Point2d(secondpoint.X, secondpoint.Y), 0, 0, 0);
                diagram.AddVertexAt(1, new Point2d(secondpoint.X + (downstreamLevel - secondpoint.Y), secondpoint.Y), 0, 0, 0);
                diagram.AddVertexAt(2, new Point2d(secondpoint.X, secondpoint.Y + (downstreamLevel - secondpoint.Y)), 0, 0, 0);
                diagram.Closed = true;
                btr.AppendEntity(diagram);
                trans.AddNewlyCreatedDBObject(diagram, true);
                trans.Commit();
            }

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Polyline diagram = new Polyline();
                // Again at the third vertex, with the downstream head measured from the third
                // vertex's Y.
                diagram.AddVertexAt(0, new Point2d(thirdpoint.X, thirdpoint.Y), 0, 0, 0);
                diagram.AddVertexAt(1, new Point2d(thirdpoint.X + (downstreamLevel - thirdpoint.Y), thirdpoint.Y), 0, 0, 0);
                diagram.AddVertexAt(2, new Point2d(thirdpoint.X, thirdpoint.Y + (downstreamLevel - thirdpoint.Y)), 0, 0, 0);
                diagram.Closed = true;
                btr.AppendEntity(diagram);
                trans.AddNewlyCreatedDBObject(diagram, true);
                trans.Commit();
            }

        }

        //相似三角形平移函数
        public Point2d OffsetPointRight(Point3d p1, Point3d p2, double distance)
        {
            // Returns p2 moved by distance along the unit normal to the right of p1→p2, which is
            // (lny, −lnx); a negative distance moves it left. Example: p1 (0,0), p2 (10,0),
            // distance 5 gives (10,−5). Z is ignored, and coinciding points give a zero length and
            // NaN coordinates.
            double lnx = (p2.X - p1.X) / Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y));
            double lny = (p2.Y - p1.Y) / Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y));
            Point2d point = new Point2d(lny * distance + p2.X, -lnx * distance + p2.Y);
            return point;
        }
        //相似三角形平移函数
        public Point2d OffsetPointLeft(Point3d p1, Point3d p2, double distance)
        {
            // Mirrors OffsetPointRight with the left-hand normal (−lny, lnx). Example: p1 (10,0),
            // p2 (0,0), distance 5: direction (−1,0), normal (0,−1), result (0,−5).
            double lnx = (p2.X - p1.X) / Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y));
            double lny = (p2.Y - p1.Y) / Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y));
            Point2d point = new Point2d(-lny * distance + p2.X, lnx * distance + p2.Y);
            return point;
        }





        /// <summary>
        /// Makes layer 0 current and passes a grid of eight comma-separated strings to
        /// common.table_bq. The first string is a header naming remark, layer, section length in m
        /// and density in t/m3. Each of the other seven stands for one of the load layers SCKH
        /// reads, W through H.
        /// </summary>
        [CommandMethod("BQSCKH")]
        public void InsertLoadTableTemplate()
        {
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

            LayerTableRecord layer = common.GetLayer("0", db);
            common.SetCurrentLayer(layer, db);

            // legend is [1, 8], so all eight strings sit in row 0, one per column, matching the
            // dimensions given to common.table_bq.
            string[,] legend = new string[1, 8];
            legend[0, 0] = "备注,图层,坝段长度/m,密度/t/m3";
            legend[0, 1] = "备注,W,21.0,2.5";
            legend[0, 2] = "备注,G1,21.0,2.2";
            legend[0, 3] = "备注,G2,21.0,2.2";
            legend[0, 4] = "扬压力U1,U1,21.0,1.0";
            legend[0, 5] = "扬压力U2,U2,21.0,1.0";
            legend[0, 6] = "扬压力U3,U3,21.0,1.0";
            legend[0, 7] = "水推力,H,21.0,1.0";
            // The densities given are 2.5 for W, 2.2 for G1 and G2, and 1.0 for the uplift and
            // thrust layers.
            common.table_bq(1, 8, legend);

        }





        //外部参照
        [CommandMethod("ARB_SCKH")]
        public void AddRefBlock()
        {
            // Prompts for an insertion point, attaches a drawing at a fixed path as an overlay
            // external reference and inserts a block reference to it there in model space.
            Database db = HostApplicationServices.WorkingDatabase;

            Point2d p1 = common.ReadPoint2d();
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                // OverlayXref returns the id of the block table record that the BlockReference
                // below points at; the block name is the fixed string "name".
                ObjectId xrefId = db.OverlayXref("C:\\CYDAREL\\SCKH_JSYL.dwg", "name");
                BlockReference blkref = new BlockReference(new Point3d(p1.X, p1.Y, 0), xrefId);
                btr.AppendEntity(blkref);
                trans.AddNewlyCreatedDBObject(blkref, true);
                trans.Commit();
            }
        }

        /// <summary>
        /// DSCKH checks one plane. The plane comes from a JJM polyline and a JJM text, vertical
        /// loads from VL texts, uplift from U texts and horizontal loads from HL and DZHGXL texts.
        /// It builds the grid, computes K from resisting and sliding force and passes the used
        /// columns to common.table.
        /// </summary>
        [CommandMethod("DSCKH")]
        public void ComputeSinglePlaneSliding()
        {
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

            Entity ent = null;//定义变量
            PromptSelectionResult psr = ed.GetSelection();  //选择图元

            DBText dbtext = new DBText();//定义变量
            Polyline polyline = new Polyline();//定义变量

            // i is the next free column of cells and the final column count. If the selection is
            // cancelled it stays 0, and the method still goes on to pass a 6×0 grid to
            // common.table.
            int i = 0;
            double verticalSum = 0;// 竖向荷载合计
            double upliftSum = 0;// 扬压力合计
            double horizontalSum = 0;// 水平荷载合计

            // Every slot starts at 0. A missing JJM text leaves thickness, c and f at 0, and a
            // missing JJM polyline leaves angle, length and midpoint X at 0.
            double[] JJM = new double[11];
            JJM[0] = 0;
            JJM[1] = 0;
            JJM[2] = 0;
            JJM[3] = 0;
            JJM[4] = 0;
            JJM[5] = 0;
            JJM[6] = 0;//L
            JJM[7] = 0;
            JJM[8] = 0;
            JJM[9] = 0;
            JJM[10] = 0;

            // cells is indexed [field, column] like loads in SCKH. Six columns are fixed labels
            // and totals, so at most 94 load texts fit before IndexOutOfRangeException.
            string[,] cells = new string[6, 100];


            if (psr.Status == PromptStatus.OK)
            {


                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    SelectionSet ss = psr.Value;


                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        ent = (Entity)trans.GetObject(id, OpenMode.ForRead, true);
                        // Both the JJM text and the JJM polyline are read in this first pass,
                        // which finishes before the HL pass compares text positions against
                        // JJM[3].
                        if (ent.GetType() == dbtext.GetType())
                        {
                            if (ent.Layer == "JJM")
                            {

                                dbtext = (DBText)trans.GetObject(id, OpenMode.ForRead, true);
                                string str = dbtext.TextString;
                                char[] charset = { ',' };
                                string[] fields = str.Split(charset);
                                // The JJM text is "thickness,c,f", read into JJM[0], JJM[1] and
                                // JJM[2]. At least three numeric fields are needed.
                                JJM[0] = Double.Parse(fields[0]);
                                JJM[1] = Double.Parse(fields[1]);
                                JJM[2] = Double.Parse(fields[2]);

                            }//输入值！

                        }
                        if (ent.GetType() == polyline.GetType())
                        {

                            if (ent.Layer == "JJM")
                            {
                                polyline = (Polyline)trans.GetObject(id, OpenMode.ForRead, true);
                                // Only the first two vertices are used, so the polyline needs at
                                // least two.
                                Point3d firstpoint = polyline.GetPoint3dAt(0);
                                Point3d secondpoint = polyline.GetPoint3dAt(1);


                                double L1 = 0, ang1 = 0;
                                L1 = (firstpoint.X - secondpoint.X) * (firstpoint.X - secondpoint.X) + (firstpoint.Y - secondpoint.Y) * (firstpoint.Y - secondpoint.Y);
                                L1 = Math.Sqrt(L1);
                                // Here the angle is the arcsine of rise over length, so it is
                                // signed in −90..90 and positive when the second vertex is higher.
                                // Example: (0,0) to (10,5): L1 = 11.180, sine 0.4472, angle
                                // 26.565.
                                ang1 = (secondpoint.Y - firstpoint.Y) / L1;
                                ang1 = (Math.Asin(ang1) / Math.PI) * 180;
                                // The plane midpoint x in JJM[3] decides the sign of each HL load
                                // further down.
                                JJM[3] = (firstpoint.X + secondpoint.X) / 2;
                                JJM[4] = (firstpoint.Y + secondpoint.Y) / 2;

                                JJM[5] = ang1;

                                JJM[6] = L1;
                                JJM[7] = firstpoint.X;
                                JJM[8] = firstpoint.Y;
                                JJM[9] = secondpoint.X;
                                JJM[10] = secondpoint.Y;


                            }//输入值！

                        }


                    }


                    //数据排序
                    //JJM[0]:厚度, JJM[1]:c, JJM[2]:f
                    //JJM[3]x,JJM[4]y,JJM[5]angle
                    //JJM[6],L (jjmL)

                    //第一步，"V"与"N"


                    cells[0, i] = "竖向荷载";
                    cells[1, i] = "面积/m2";
                    cells[2, i] = "厚度/m";
                    cells[3, i] = "密度/t/m3";
                    cells[4, i] = "重量/kN↓";
                    cells[5, i] = "备注";
                    i++;

                    int k = 0;

                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        ent = (Entity)trans.GetObject(id, OpenMode.ForRead, true);
                        //判断图元类型
                        if (ent.GetType() == dbtext.GetType())
                        {
                            dbtext = (DBText)trans.GetObject(id, OpenMode.ForRead, true);
                            //判断图层
                            if (dbtext.Layer == "VL")
                            {
                                k++;
                                string str = dbtext.TextString;
                                char[] charset = { ',' };
                                string[] fields = str.Split(charset);
                                // VL rows use the same remark, area, thickness, density format and
                                // ×10 product as SCKH. Example: "dam,100,21,2.4" gives 50400.000.
                                cells[0, i] = k.ToString();
                                cells[1, i] = fields[1];
                                cells[2, i] = fields[2];
                                cells[3, i] = fields[3];
                                cells[4, i] = (Double.Parse(cells[1, i]) * Double.Parse(cells[2, i]) * (Double.Parse(cells[3, i])) * 10).ToString("F3");
                                cells[5, i] = fields[0];
                                // verticalSum adds the F3-rounded values parsed back from the
                                // cells.
                                verticalSum = verticalSum + Double.Parse(cells[4, i]);
                                i++;

                            }

                        }
                    }

                    cells[0, i] = "Σ";
                    cells[1, i] = "/";
                    cells[2, i] = "/";
                    cells[3, i] = "/";
                    cells[4, i] = verticalSum.ToString("F3");
                    cells[5, i] = "/";
                    i++;



                    k = 0;
                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        ent = (Entity)trans.GetObject(id, OpenMode.ForRead, true);
                        //判断图元类型
                        if (ent.GetType() == dbtext.GetType())
                        {
                            dbtext = (DBText)trans.GetObject(id, OpenMode.ForRead, true);
                            //判断图层
                            if (dbtext.Layer == "U")
                            {
                                k++;
                                string str = dbtext.TextString;
                                char[] charset = { ',' };
                                string[] fields = str.Split(charset);
                                // Uplift rows show the remark from fields[0] in the numbering row
                                // instead of k. They get no Σ column of their own; upliftSum goes
                                // only into K.
                                cells[0, i] = fields[0];
                                cells[1, i] = fields[1];
                                cells[2, i] = fields[2];
                                cells[3, i] = fields[3];
                                // Uplift rows are multiplied by −10, so upliftSum is negative and
                                // reduces the normal force when added in K.
                                cells[4, i] = (Double.Parse(cells[1, i]) * Double.Parse(cells[2, i]) * (Double.Parse(cells[3, i])) * (-10)).ToString("F3");
                                cells[5, i] = fields[0];
                                upliftSum = upliftSum + Double.Parse(cells[4, i]);

                                i++;

                            }

                        }
                    }

                    //第二步，"H"确定上下游动力H
                    cells[0, i] = "水平荷载";
                    // The horizontal section starts with its own label column, placed right after
                    // the last uplift row.
                    cells[1, i] = "面积/m2";
                    cells[2, i] = "厚度/m";
                    cells[3, i] = "密度/t/m3";
                    cells[4, i] = "推力/kN←";
                    cells[5, i] = "备注";
                    i++;


                    k = 0;

                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        ent = (Entity)trans.GetObject(id, OpenMode.ForRead, true);
                        //判断图元类型
                        if (ent.GetType() == dbtext.GetType())
                        {
                            dbtext = (DBText)trans.GetObject(id, OpenMode.ForRead, true);
                            //判断图层
                            if (dbtext.Layer == "HL")
                            {
                                k++;
                                string str = dbtext.TextString;
                                char[] charset = { ',' };
                                string[] fields = str.Split(charset);
                                cells[0, i] = k.ToString();
                                cells[1, i] = fields[1];
                                cells[2, i] = fields[2];
                                cells[3, i] = fields[3];
                                // The positive product is written first and replaced by the
                                // negative one when the text lies left of the plane midpoint.
                                cells[4, i] = (Double.Parse(cells[1, i]) * Double.Parse(cells[2, i]) * (Double.Parse(cells[3, i])) * 10).ToString("F3");
                                // A thrust text left of the plane midpoint is stored as negative
                                // and one to the right as positive. So opposing water pushes
                                // cancel in horizontalSum.
                                if (dbtext.Position.X < JJM[3])
                                {
                                    cells[4, i] = (Double.Parse(cells[1, i]) * Double.Parse(cells[2, i]) * (Double.Parse(cells[3, i])) * (-10)).ToString("F3");
                                }
                                cells[5, i] = fields[0];
                                horizontalSum = horizontalSum + Double.Parse(cells[4, i]);
                                i++;

                            }
                            // DZHGXL texts read "remark,force". fields[1] is taken as the force
                            // directly, without the ×10 product or the left/right sign rule, so
                            // any sign comes from the text itself.
                            if (dbtext.Layer == "DZHGXL")
                            {
                                k++;
                                string str = dbtext.TextString;
                                char[] charset = { ',' };
                                string[] fields = str.Split(charset);
                                cells[0, i] = k.ToString();
                                cells[1, i] = "/";
                                cells[2, i] = "/";
                                cells[3, i] = "/";
                                cells[4, i] = fields[1];
                                cells[5, i] = fields[0];
                                horizontalSum = horizontalSum + Double.Parse(cells[4, i]);
                                i++;

                            }

                        }
                    }

                    cells[0, i] = "Σ";
                    cells[1, i] = "/";
                    cells[2, i] = "/";
                    cells[3, i] = "/";
                    cells[4, i] = horizontalSum.ToString("F3");
                    cells[5, i] = "/";
                    i++;

                    cells[0, i] = "滑面面积/m2";
                    // Plane area A = plane length × thickness from the JJM text. The same A gives
                    // the cohesion term in K.
                    cells[1, i] = (JJM[6] * JJM[0]).ToString("F3");
                    cells[2, i] = "c/kPa";
                    cells[3, i] = JJM[1].ToString("F3");
                    cells[4, i] = "f";
                    cells[5, i] = JJM[2].ToString("F3");
                    i++;

                    // α is JJM[5], converted from degrees to radians for the sine and cosine.
                    double U = upliftSum, V = verticalSum, H = horizontalSum, A = JJM[6] * JJM[0], c = JJM[1], f = JJM[2], cosa = Math.Cos(JJM[5] / 180 * Math.PI), sina = Math.Sin(JJM[5] / 180 * Math.PI);
                    // K = ((V·cosα − H·sinα + U)·f + c·A) / (H·cosα + V·sinα), with U already
                    // negative. Example: V = 10000, U = −2000, H = −3000, α = 0, f = 0.7, c = 0
                    // gives numerator 5600, denominator −3000, K = −1.867, and Abs makes it 1.867.
                    double K = ((V * cosa - H * sina + U) * f + c * A) / (H * cosa + V * sina);
                    K = Math.Abs(K);
                    cells[0, i] = "抗滑力/kN";
                    // These two cells show the numerator and denominator of K before Abs, each in
                    // F3.
                    cells[1, i] = ((V * cosa - H * sina + U) * f + c * A).ToString("F3");
                    cells[2, i] = "滑动力/kN";
                    cells[3, i] = (H * cosa + V * sina).ToString("F3");
                    cells[4, i] = "抗滑K";
                    // The K value is shown only when the sliding force H·cosα + V·sinα is
                    // negative; zero or positive shows the infinity label instead.
                    if (H * cosa + V * sina < 0)
                    {
                        cells[5, i] = K.ToString("F3");
                    }
                    else
                    {
                        cells[5, i] = "无穷大∞";
                    }
                    i++;

                    trans.Commit();



                }
            }

            // The first i columns are copied into a grid exactly i wide, so common.table gets no
            // trailing unused columns of the 100.
            string[,] table = new string[6, i];
            int p = 0;
            for (p = 0; p < i; p++)
            {
                table[0, p] = cells[0, p];
            }
            for (p = 0; p < i; p++)
            {
                table[1, p] = cells[1, p];
            }
            for (p = 0; p < i; p++)
            {
                table[2, p] = cells[2, p];
            }
            for (p = 0; p < i; p++)
            {
                table[3, p] = cells[3, p];
            }
            for (p = 0; p < i; p++)
            {
                table[4, p] = cells[4, p];
            }
            for (p = 0; p < i; p++)
            {
                table[5, p] = cells[5, p];
            }


            // The column count i passed here matches the second dimension of table.
            common.table(6, i, table);




        }









    }
}
