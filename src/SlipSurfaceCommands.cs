using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;

namespace DamStability.Loads
{
    /// <summary>
    /// Commands that draw the slip surface, water levels and uplift diagrams, and compute sliding
    /// safety factors from texts placed on named layers.
    /// </summary>
    class SlipSurfaceCommands
    {
        //dwgtable
        //统计y方向净荷载
        //统计x方向水推力
        //计算滑动稳定安全系数
        [CommandMethod("SCKH")]
        public void shencengkh()
        {
            Document HDM = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = HDM.Database;
            Editor Ed = HDM.Editor;
            Entity ent = null;
            PromptSelectionResult psr = Ed.GetSelection();//psr
            // These instances exist only so their GetType() can be compared against selected
            // entities. They are replaced by the entity opened from the selection.
            DBText dbtext = new DBText();//允许不赋值
            Polyline polyline = new Polyline();//允许不赋值


            //电力荷载箱
            string[,] str1 = new string[6, 100];

            //滑面建议箱
            string[,] str2 = new string[6, 3];

            //滑面箱
            double[] HM = new double[7];
            HM[0] = 0;//W
            HM[1] = 0;//G1
            HM[2] = 0;//G2
            HM[3] = 0;//U1
            HM[4] = 0;//U2
            HM[5] = 0;//U3
            HM[6] = 0;//H

            //str1坐标
            int i = 0;


            //滑面建议箱

            if (psr.Status == PromptStatus.OK)//有选中
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {


                    SelectionSet ss = psr.Value;

                    //滑面建议表头

                    str2[0, 0] = "滑面编号";
                    str2[1, 0] = "滑面长/m";
                    str2[2, 0] = "厚度/m";
                    str2[3, 0] = "倾角/°";
                    str2[4, 0] = "黏聚力c/kPa";
                    str2[5, 0] = "摩擦系数f";


                    //滑面
                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        ent = (Entity)trans.GetObject(id, OpenMode.ForRead, true);
                        //判断图元类型
                        if (ent.GetType() == polyline.GetType())//polyline必须有一个输入值！不然循环语句就是一个错的
                        {

                            polyline = (Polyline)trans.GetObject(id, OpenMode.ForRead, true);
                            //判断图层必须加到里面
                            if (polyline.Layer.ToString() == "HDM")
                            {
                                //滑面长、0、0

                                Point3d firstpoint = polyline.GetPoint3dAt(0);
                                Point3d secondpoint = polyline.GetPoint3dAt(1);
                                Point3d thirdpoint = polyline.GetPoint3dAt(2);

                                double L1, L2, ang1, ang2;
                                L1 = (firstpoint.X - secondpoint.X) * (firstpoint.X - secondpoint.X) + (firstpoint.Y - secondpoint.Y) * (firstpoint.Y - secondpoint.Y);
                                L1 = Math.Sqrt(L1);
                                L2 = (thirdpoint.X - secondpoint.X) * (thirdpoint.X - secondpoint.X) + (thirdpoint.Y - secondpoint.Y) * (thirdpoint.Y - secondpoint.Y);
                                L2 = Math.Sqrt(L2);

                                // This is the acos of dx/L, so the angle is always between 0 and
                                // 180° and carries no up/down sign. For example, points
                                // (0,0)→(10,−10) give L1 = 14.142 and ang1 = 45.000.
                                ang1 = (secondpoint.X - firstpoint.X) * 1 / L1;
                                ang1 = (Math.Acos(ang1) / Math.PI) * 180;
                                // The x difference is negated so the second segment is measured
                                // from the third vertex back toward the second. A run
                                // (10,−10)→(20,−5) gives L2 = 11.180 and ang2 = 26.565.
                                ang2 = (secondpoint.X - thirdpoint.X) * (-1) / L2;
                                ang2 = (Math.Acos(ang2) / Math.PI) * 180;

                                str2[0, 1] = "1";
                                str2[1, 1] = L1.ToString("F3");
                                //str2[2, 1] 为空
                                str2[3, 1] = ang1.ToString("F3");
                                //str2[4, 1] 为空
                                //str2[5, 1] 为空
                                str2[0, 2] = "2";
                                str2[1, 2] = L2.ToString("F3");
                                //str2[2, 2] 为空
                                str2[3, 2] = ang2.ToString("F3");
                                //str2[4, 2] 为空
                                //str2[5, 2] 为空


                            }


                        }
                    }

                    //厚度
                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        ent = (Entity)trans.GetObject(id, OpenMode.ForRead, true);
                        //判断图元类型
                        if (ent.GetType() == dbtext.GetType())//polyline必须有一个输入值！不然循环语句就是一个错的
                        {

                            dbtext = (DBText)trans.GetObject(id, OpenMode.ForRead, true);
                            //判断图层必须加到里面
                            if (dbtext.Layer.ToString() == "HDM")
                            {
                                // The HDM text must hold at least six comma-separated values:
                                // thickness, c and f for plane 1, then the same for plane 2. Fewer
                                // values make the indexing throw. These stay as strings and are
                                // parsed only when the factor is computed.
                                string str = dbtext.TextString;
                                char[] charset = { ',' };
                                string[] result_str = str.Split(charset);
                                str2[2, 1] = result_str[0];
                                str2[4, 1] = result_str[1];
                                str2[5, 1] = result_str[2];
                                str2[2, 2] = result_str[3];
                                str2[4, 2] = result_str[4];
                                str2[5, 2] = result_str[5];
                            }


                        }
                    }


                    //电力荷载箱
                    //W赋值
                    str1[0, i] = "荷载编号";
                    str1[1, i] = "面积/m2";
                    str1[2, i] = "厚度/m";
                    str1[3, i] = "密度/t/m3";
                    str1[4, i] = "重量/kN";
                    str1[5, i] = "备注";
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
                            if (dbtext.Layer.ToString() == "W")
                            {
                                // k restarts at 1 in each group, so row numbers are per group. i
                                // keeps running across all groups.
                                k++;
                                // A load text reads "remark,area,thickness,density". Index 0 goes
                                // to the remark column and indices 1–3 are parsed as numbers. A
                                // text with fewer than four fields throws.
                                string str = dbtext.TextString;
                                char[] charset = { ',' };
                                string[] result_str = str.Split(charset);
                                str1[0, i] = k.ToString();
                                str1[1, i] = result_str[1];
                                str1[2, i] = result_str[2];
                                str1[3, i] = result_str[3];
                                // Weight in kN is area × thickness × density × 10. The 10 converts
                                // tonnes to kN. For example, 12.5 m² × 21 m × 2.5 t/m³ × 10 =
                                // 6562.500.
                                str1[4, i] = (Double.Parse(str1[1, i]) * Double.Parse(str1[2, i]) * (Double.Parse(str1[3, i])) * 10).ToString("F3");
                                str1[5, i] = result_str[0];
                                HM[0] = HM[0] + Double.Parse(str1[4, i]);

                                i++;

                            }

                        }
                    }

                    str1[0, i] = "ΣW";
                    str1[1, i] = "/";
                    str1[2, i] = "/";
                    str1[3, i] = "/";
                    str1[4, i] = HM[0].ToString();
                    str1[5, i] = "/";
                    i++;
                    //G1赋值
                    k = 0;
                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        ent = (Entity)trans.GetObject(id, OpenMode.ForRead, true);
                        //判断图元类型
                        if (ent.GetType() == dbtext.GetType())
                        {
                            dbtext = (DBText)trans.GetObject(id, OpenMode.ForRead, true);
                            //判断图层
                            if (dbtext.Layer.ToString() == "G1")
                            {
                                k++;
                                string str = dbtext.TextString;
                                char[] charset = { ',' };
                                string[] result_str = str.Split(charset);
                                str1[0, i] = k.ToString();
                                str1[1, i] = result_str[1];
                                str1[2, i] = result_str[2];
                                str1[3, i] = result_str[3];
                                str1[4, i] = (Double.Parse(str1[1, i]) * Double.Parse(str1[2, i]) * (Double.Parse(str1[3, i])) * 10).ToString("F3");
                                str1[5, i] = result_str[0];
                                HM[1] = HM[1] + Double.Parse(str1[4, i]);

                                i++;

                            }

                        }
                    }
                    str1[0, i] = "ΣG1";
                    str1[1, i] = "/";
                    str1[2, i] = "/";
                    str1[3, i] = "/";
                    str1[4, i] = HM[1].ToString();
                    str1[5, i] = "/";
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
                            if (dbtext.Layer.ToString() == "G2")
                            {
                                k++;
                                string str = dbtext.TextString;
                                char[] charset = { ',' };
                                string[] result_str = str.Split(charset);
                                str1[0, i] = k.ToString();
                                str1[1, i] = result_str[1];
                                str1[2, i] = result_str[2];
                                str1[3, i] = result_str[3];
                                str1[4, i] = (Double.Parse(str1[1, i]) * Double.Parse(str1[2, i]) * (Double.Parse(str1[3, i])) * 10).ToString("F3");
                                str1[5, i] = result_str[0];
                                HM[2] = HM[2] + Double.Parse(str1[4, i]);
                                i++;
                            }

                        }
                    }
                    str1[0, i] = "ΣG2";
                    str1[1, i] = "/";
                    str1[2, i] = "/";
                    str1[3, i] = "/";
                    str1[4, i] = HM[2].ToString();
                    str1[5, i] = "/";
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
                            if (dbtext.Layer.ToString() == "U1")
                            {
                                k++;
                                string str = dbtext.TextString;
                                char[] charset = { ',' };
                                string[] result_str = str.Split(charset);
                                str1[0, i] = k.ToString();
                                str1[1, i] = result_str[1];
                                str1[2, i] = result_str[2];
                                str1[3, i] = result_str[3];
                                str1[4, i] = (Double.Parse(str1[1, i]) * Double.Parse(str1[2, i]) * (Double.Parse(str1[3, i])) * 10).ToString("F3");
                                str1[5, i] = result_str[0];
                                HM[3] = HM[3] + Double.Parse(str1[4, i]);
                                i++;
                            }

                        }
                    }
                    str1[0, i] = "ΣU1";
                    str1[1, i] = "/";
                    str1[2, i] = "/";
                    str1[3, i] = "/";
                    str1[4, i] = HM[3].ToString();
                    str1[5, i] = "/";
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
                            if (dbtext.Layer.ToString() == "U2")
                            {
                                k++;
                                string str = dbtext.TextString;
                                char[] charset = { ',' };
                                string[] result_str = str.Split(charset);
                                str1[0, i] = k.ToString();
                                str1[1, i] = result_str[1];
                                str1[2, i] = result_str[2];
                                str1[3, i] = result_str[3];
                                str1[4, i] = (Double.Parse(str1[1, i]) * Double.Parse(str1[2, i]) * (Double.Parse(str1[3, i])) * 10).ToString("F3");
                                str1[5, i] = result_str[0];
                                HM[4] = HM[4] + Double.Parse(str1[4, i]);
                                i++;
                            }

                        }
                    }
                    str1[0, i] = "ΣU2";
                    str1[1, i] = "/";
                    str1[2, i] = "/";
                    str1[3, i] = "/";
                    str1[4, i] = HM[4].ToString();
                    str1[5, i] = "/";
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
                            if (dbtext.Layer.ToString() == "U3")
                            {
                                k++;
                                string str = dbtext.TextString;
                                char[] charset = { ',' };
                                string[] result_str = str.Split(charset);
                                str1[0, i] = k.ToString();
                                str1[1, i] = result_str[1];
                                str1[2, i] = result_str[2];
                                str1[3, i] = result_str[3];
                                str1[4, i] = (Double.Parse(str1[1, i]) * Double.Parse(str1[2, i]) * (Double.Parse(str1[3, i])) * 10).ToString("F3");
                                str1[5, i] = result_str[0];
                                HM[5] = HM[5] + Double.Parse(str1[4, i]);
                                i++;
                            }

                        }
                    }
                    str1[0, i] = "ΣU3";
                    str1[1, i] = "/";
                    str1[2, i] = "/";
                    str1[3, i] = "/";
                    str1[4, i] = HM[5].ToString();
                    str1[5, i] = "/";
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
                            if (dbtext.Layer.ToString() == "H")
                            {
                                k++;
                                string str = dbtext.TextString;
                                char[] charset = { ',' };
                                string[] result_str = str.Split(charset);
                                str1[0, i] = k.ToString();
                                str1[1, i] = result_str[1];
                                str1[2, i] = result_str[2];
                                str1[3, i] = result_str[3];
                                str1[4, i] = (Double.Parse(str1[1, i]) * Double.Parse(str1[2, i]) * (Double.Parse(str1[3, i])) * 10).ToString("F3");
                                str1[5, i] = result_str[0];
                                HM[6] = HM[6] + Double.Parse(str1[4, i]);
                                i++;
                            }

                        }
                    }
                    str1[0, i] = "ΣH";
                    str1[1, i] = "/";
                    str1[2, i] = "/";
                    str1[3, i] = "/";
                    str1[4, i] = HM[6].ToString();
                    str1[5, i] = "/";
                    i++;


                    trans.Commit();
                }
            }
            else
            {
                // When the selection is cancelled, nothing is computed or drawn.
                return;
            }



            //滑面建议赋值
            double W = HM[0], G1 = HM[1], G2 = HM[2], U1 = HM[3], U2 = HM[4], U3 = HM[5], H = HM[6], V = 0, PA = Double.Parse(str2[1, 1]) * Double.Parse(str2[2, 1]), PB = Double.Parse(str2[1, 2]) * Double.Parse(str2[2, 2]), angA = (Double.Parse(str2[3, 1]) / 180) * Math.PI, angB = (Double.Parse(str2[3, 2]) / 180) * Math.PI, c1 = Double.Parse(str2[4, 1]), f1 = Double.Parse(str2[5, 1]), c2 = Double.Parse(str2[4, 2]), f2 = Double.Parse(str2[5, 2]);
            // These are the resisting and sliding terms of plane A. The normal force comes from
            // the weight W+G1 and thrust H resolved on angA, less uplift U1, plus U3 acting on the
            // shared plane, times f1. The cohesion term is c1 times area PA.
            double mA = ((W + G1) * Math.Cos(angA) - H * Math.Sin(angA) - U1 + U3 * Math.Sin(angA)) * f1 + c1 * PA;
            // V is fixed at 0, so the force on the shared plane is taken as horizontal. That is
            // also why the φ column of the result row shows "0".
            double eA = f1 * Math.Sin(V - angA);
            double tA = (W + G1) * Math.Sin(angA) + H * Math.Cos(angA) - U3 * Math.Cos(angA);
            double uA = Math.Cos(V - angA);

            // These are the same terms for plane B, which carries only G2, U2 and U3. The sign of
            // U3 is reversed in pB because U3 pushes the two blocks apart.
            double cB = f2 * (G2 * Math.Cos(angB) - U2 + U3 * Math.Sin(angB)) + c2 * PB;
            double nB = f2 * Math.Sin(V + angB);
            double sB = Math.Cos(V + angB);
            double pB = -G2 * Math.Sin(angB) + U3 * Math.Cos(angB);

            //二次方程求解Q
            double ABC = uA * nB - eA * sB;
            double BQ = mA * sB - eA * pB + cB * uA - tA * nB;
            double CQ = mA * pB - cB * tA;

            // Q is the larger root of ABC·Q² + BQ·Q + CQ = 0, written as −B/2A + √(B²/4A² − C/A).
            // It is the force on the shared plane that makes the factor of plane A, (mA −
            // eA·Q)/(tA − uA·Q), equal to K1 on plane B. If ABC is zero or the term under the root
            // is negative, Q and K1 come out as NaN or infinity instead of throwing.
            double Q = Math.Sqrt(BQ * BQ / 4 / ABC / ABC - CQ / ABC) - BQ / 2 / ABC;

            // Plane B's safety factor at that Q. By the equation above it equals plane A's factor,
            // which is why the result row is labelled "K1=K2".
            double K1 = (cB + Q * nB) / (Q * sB + pB);


            //数组戒断
            string[,] numarr = new string[6, 3 + i + 1];
            //输入数组值 滑面建议(0-2列) 荷载(3至2+i列)
            for (int p = 0; p < 3; p++)
            {
                for (int q = 0; q < 6; q++)
                {
                    numarr[q, p] = str2[q, p];
                }
            }


            for (int p = 3; p < (3 + i); p++)
            {
                for (int q = 0; q < 6; q++)
                {
                    // Load columns are shifted by 3 so they follow the slip-surface header and its
                    // two plane columns.
                    numarr[q, p] = str1[q, p - 3];
                }
            }
            numarr[0, (3 + i)] = "φ/°";
            numarr[1, (3 + i)] = "0";
            numarr[2, (3 + i)] = "Q";
            numarr[3, (3 + i)] = Q.ToString("F3");
            numarr[4, (3 + i)] = "K1=K2";
            numarr[5, (3 + i)] = K1.ToString("F3");

            //表赋值
            common.table(6, 3 + i + 1, numarr);

        }

        /// <summary>
        /// This draws the three-vertex slip line on layer "HDM", which SCKH and YYL later look for.
        /// Point order matters, since vertex 1 is the shared corner of the two planes.
        /// </summary>
        [CommandMethod("HDM")]
        public void DrawSlipSurfaceLine()
        {
            Database JK = HostApplicationServices.WorkingDatabase;
            Document HDM = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            // The layer is made current before drawing, and "0" is made current again afterwards.
            // Without this, later drawing would stay on "HDM".
            ObjectId cbhm = common.AddLayer("HDM", 6, JK);
            common.SetCurrentLayerById(cbhm, JK);

            Autodesk.AutoCAD.Geometry.Point2d p1 = common.ReadPoint2d();
            Autodesk.AutoCAD.Geometry.Point2d p2 = common.ReadPoint2d();
            Autodesk.AutoCAD.Geometry.Point2d p3 = common.ReadPoint2d();
            using (Transaction trans = JK.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(JK.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Polyline HM = new Polyline();
                HM.AddVertexAt(0, p1, 0, 0, 0);
                HM.AddVertexAt(1, p2, 0, 0, 0);
                HM.AddVertexAt(2, p3, 0, 0, 0);
                HM.ConstantWidth = 0.5;  // 设定线宽为 0.5
                btr.AppendEntity(HM);
                trans.AddNewlyCreatedDBObject(HM, true);
                trans.Commit();
            }
            LayerTableRecord layer = common.GetLayer("0", JK);
            common.SetCurrentLayer(layer, JK); // 恢复0图层为当前图层
        }

        /// <summary>
        /// The start Y of this line is read by YYL as the upstream water level, so the left point
        /// must be placed at the water height.
        /// </summary>
        [CommandMethod("SYSW")]//用于绘制上游水面，由一条直线、文字"上游水位"和三角箭头构成
        public void SHANGYOUSHUIWEI()
        {

            //读写数据库
            Database JK = HostApplicationServices.WorkingDatabase;
            Document HDM = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            //图层标识创建
            ObjectId cbhm = common.AddLayer("SYSW", 6, JK);//这批东西用于显示水位的颜色生成
            common.SetCurrentLayerById(cbhm, JK);

            //获取两点
            Autodesk.AutoCAD.Geometry.Point2d p1 = common.ReadPoint2d();
            Autodesk.AutoCAD.Geometry.Point2d p2 = common.ReadPoint2d();
            //绘制直线
            Line SYSW1 = new Line(new Point3d(p1.X, p1.Y, 0), new Point3d(p2.X, p2.Y, 0));
            common.ToModelSpace(SYSW1);

            //显示水位文本
            Point3d text_loc = new Point3d((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2, 0);
            string text_att = "上游水位";
            double text_height = 1;//文字显示的高度在这里调整
            common.ToModelSpace(common.DBText(text_loc, text_att, text_height));


            //绘制箭头
            using (Transaction trans = JK.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(JK.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                // This is an equilateral triangle of side 1 with its tip at p2. Vertices sit at
                // ±0.5 in x and √3/2 ≈ 0.866 above.
                Polyline SYSW2 = new Polyline();
                SYSW2.AddVertexAt(0, p2, 0, 0, 0);
                SYSW2.AddVertexAt(1, new Point2d(p2.X + 0.5, p2.Y + Math.Sqrt(3) / 2), 0, 0, 0);
                SYSW2.AddVertexAt(2, new Point2d(p2.X - 0.5, p2.Y + Math.Sqrt(3) / 2), 0, 0, 0);
                SYSW2.Closed = true;
                btr.AppendEntity(SYSW2);
                trans.AddNewlyCreatedDBObject(SYSW2, true);
                trans.Commit();
            }
            LayerTableRecord layer = common.GetLayer("0", JK);
            common.SetCurrentLayer(layer, JK); // 恢复0图层为当前图层
        }


        /// <summary>
        /// The start Y of this line is read by YYL as the downstream water level used for all three
        /// points.
        /// </summary>
        [CommandMethod("XYSW")]//用于绘制下游水面，由一条直线、文字"下游水位"和三角箭头构成
        public void DrawDownstreamWaterLevel()
        {

            //读写数据库
            Database JK = HostApplicationServices.WorkingDatabase;
            Document HDM = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            //图层标识创建
            ObjectId cbhm = common.AddLayer("XYSW", 6, JK);//这批东西用于显示水位的颜色生成
            common.SetCurrentLayerById(cbhm, JK);

            //获取两点
            Autodesk.AutoCAD.Geometry.Point2d p1 = common.ReadPoint2d();
            Autodesk.AutoCAD.Geometry.Point2d p2 = common.ReadPoint2d();
            //绘制直线
            Line XYSW1 = new Line(new Point3d(p1.X, p1.Y, 0), new Point3d(p2.X, p2.Y, 0));//画出直线的语句
            common.ToModelSpace(XYSW1);

            //显示水位文本
            Point3d text_loc = new Point3d((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2, 0);
            string text_att = "下游水位";
            double text_height = 1;
            common.ToModelSpace(common.DBText(text_loc, text_att, text_height));


            //绘制箭头
            using (Transaction trans = JK.TransactionManager.StartTransaction())//画出箭头的语句
            {
                BlockTable bt = trans.GetObject(JK.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Polyline XYSW2 = new Polyline();
                XYSW2.AddVertexAt(0, p2, 0, 0, 0);
                XYSW2.AddVertexAt(1, new Point2d(p2.X + 0.5, p2.Y + Math.Sqrt(3) / 2), 0, 0, 0);
                XYSW2.AddVertexAt(2, new Point2d(p2.X - 0.5, p2.Y + Math.Sqrt(3) / 2), 0, 0, 0);
                XYSW2.Closed = true;
                btr.AppendEntity(XYSW2);
                trans.AddNewlyCreatedDBObject(XYSW2, true);
                trans.Commit();
            }
            LayerTableRecord layer = common.GetLayer("0", JK);
            common.SetCurrentLayer(layer, JK); // 恢复0图层为当前图层
        }


        [CommandMethod("YYL")]//总之是，计算扬压力
        public void yangyali()
        {
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            Editor Ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

            Entity ent = null;
            PromptSelectionResult psr = Ed.GetSelection();  //选择图元

            Autodesk.AutoCAD.DatabaseServices.Polyline HMpl = new Autodesk.AutoCAD.DatabaseServices.Polyline();//非必要初始化
            Autodesk.AutoCAD.DatabaseServices.Line YYLl = new Autodesk.AutoCAD.DatabaseServices.Line();//非必要初始化
            Point3d firstpoint = new Point3d();// 定义3个变量
            Point3d secondpoint = new Point3d();
            Point3d thirdpoint = new Point3d();
            // If no SYSW or XYSW line is selected, that level stays 0 and the heads below become
            // minus the point elevations.
            double firstheight = 0;
            double secondheight = 0;//让这些变量的值先=0

            if (psr.Status == PromptStatus.OK)
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {

                    SelectionSet ss = psr.Value;

                    //HDM信息提取函数
                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        ent = (Entity)trans.GetObject(id, OpenMode.ForRead, true);
                        if (ent.GetType() == HMpl.GetType())//HDM信息提取函数
                        {

                            if (ent.Layer.ToString() == "HDM")
                            {
                                HMpl = (Autodesk.AutoCAD.DatabaseServices.Polyline)trans.GetObject(id, OpenMode.ForRead, true);
                                firstpoint = HMpl.GetPoint3dAt(0);
                                secondpoint = HMpl.GetPoint3dAt(1);
                                thirdpoint = HMpl.GetPoint3dAt(2);

                            }//输入值！

                        }



                    }


                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        ent = (Entity)trans.GetObject(id, OpenMode.ForRead, true);
                        if (ent.GetType() == YYLl.GetType())//水位信息提取
                        {

                            if (ent.Layer.ToString() == "SYSW")
                            {
                                YYLl = (Autodesk.AutoCAD.DatabaseServices.Line)trans.GetObject(id, OpenMode.ForRead, true);
                                // Only StartPoint.Y is used, so the water level is taken from the
                                // first point of the line. If several lines are on one layer, the
                                // last one wins.
                                firstheight = YYLl.StartPoint.Y;
                            }
                            if (ent.Layer.ToString() == "XYSW")
                            {
                                YYLl = (Autodesk.AutoCAD.DatabaseServices.Line)trans.GetObject(id, OpenMode.ForRead, true);

                                secondheight = YYLl.StartPoint.Y;
                            }
                        }

                    }

                    trans.Commit();
                }

            }

            //输入得到了firstpoint,secondpoint,thirdpoint,firstheight,secondheight
            // Nothing is drawn unless a slip line on layer HDM was read.
            if (HMpl.NumberOfVertices == 0)
                return;

            //绘图
            Point2d p11 = OffsetPointLeft(secondpoint, firstpoint, firstheight - firstpoint.Y);
            Point2d p12 = OffsetPointRight(firstpoint, secondpoint, secondheight - secondpoint.Y);
            // On plane 2, both ends take the downstream head.
            Point2d p13 = OffsetPointLeft(thirdpoint, secondpoint, secondheight - secondpoint.Y);
            Point2d p14 = OffsetPointRight(secondpoint, thirdpoint, secondheight - thirdpoint.Y);


            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Polyline YL = new Polyline();
                YL.AddVertexAt(0, p11, 0, 0, 0);
                YL.AddVertexAt(1, p12, 0, 0, 0);
                YL.AddVertexAt(2, new Point2d(secondpoint.X, secondpoint.Y), 0, 0, 0);
                YL.AddVertexAt(3, new Point2d(firstpoint.X, firstpoint.Y), 0, 0, 0);
                YL.Closed = true;
                btr.AppendEntity(YL);
                trans.AddNewlyCreatedDBObject(YL, true);
                trans.Commit();
            }

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Polyline YL = new Polyline();
                YL.AddVertexAt(0, p13, 0, 0, 0);
                YL.AddVertexAt(1, p14, 0, 0, 0);
                YL.AddVertexAt(2, new Point2d(thirdpoint.X, thirdpoint.Y), 0, 0, 0);
                YL.AddVertexAt(3, new Point2d(secondpoint.X, secondpoint.Y), 0, 0, 0);
                YL.Closed = true;
                btr.AppendEntity(YL);
                trans.AddNewlyCreatedDBObject(YL, true);
                trans.Commit();
            }

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Polyline YL = new Polyline();
                // This is a right triangle with both legs equal to the upstream head at the first
                // point. It is a hydrostatic diagram whose width equals its depth.
                YL.AddVertexAt(0, new Point2d(firstpoint.X - (firstheight - firstpoint.Y), firstpoint.Y), 0, 0, 0);
                YL.AddVertexAt(1, new Point2d(firstpoint.X, firstpoint.Y + (firstheight - firstpoint.Y)), 0, 0, 0);
                YL.AddVertexAt(2, new Point2d(firstpoint.X, firstpoint.Y), 0, 0, 0);
                YL.Closed = true;
                btr.AppendEntity(YL);
                trans.AddNewlyCreatedDBObject(YL, true);
                trans.Commit();
            }

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Polyline YL = new Polyline();
                // This is the same 45° triangle for the downstream head at the shared corner, laid
                // off to the right.
                YL.AddVertexAt(0, new Point2d(secondpoint.X, secondpoint.Y), 0, 0, 0);
                YL.AddVertexAt(1, new Point2d(secondpoint.X + (secondheight - secondpoint.Y), secondpoint.Y), 0, 0, 0);
                YL.AddVertexAt(2, new Point2d(secondpoint.X, secondpoint.Y + (secondheight - secondpoint.Y)), 0, 0, 0);
                YL.Closed = true;
                btr.AppendEntity(YL);
                trans.AddNewlyCreatedDBObject(YL, true);
                trans.Commit();
            }

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Polyline YL = new Polyline();
                YL.AddVertexAt(0, new Point2d(thirdpoint.X, thirdpoint.Y), 0, 0, 0);
                YL.AddVertexAt(1, new Point2d(thirdpoint.X + (secondheight - thirdpoint.Y), thirdpoint.Y), 0, 0, 0);
                YL.AddVertexAt(2, new Point2d(thirdpoint.X, thirdpoint.Y + (secondheight - thirdpoint.Y)), 0, 0, 0);
                YL.Closed = true;
                btr.AppendEntity(YL);
                trans.AddNewlyCreatedDBObject(YL, true);
                trans.Commit();
            }

        }

        //相似三角形平移函数
        public Point2d OffsetPointRight(Point3d p1, Point3d p2, double r2)
        {
            double lnx = (p2.X - p1.X) / Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y));
            double lny = (p2.Y - p1.Y) / Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y));
            Point2d point = new Point2d(lny * r2 + p2.X, -lnx * r2 + p2.Y);
            return point;
        }
        //相似三角形平移函数
        public Point2d OffsetPointLeft(Point3d p1, Point3d p2, double r2)
        {
            double lnx = (p2.X - p1.X) / Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y));
            double lny = (p2.Y - p1.Y) / Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y));
            Point2d point = new Point2d(-lny * r2 + p2.X, lnx * r2 + p2.Y);
            return point;
        }





        [CommandMethod("BQSCKH")]
        public void InsertLoadTableTemplate()
        {
            Database JK = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

            Autodesk.AutoCAD.DatabaseServices.LayerTableRecord layer = common.GetLayer("0", JK);
            common.SetCurrentLayer(layer, JK);

            // Each cell is one comma-separated note to be placed as text. The first row is the
            // field legend for the rows after it.
            string[,] num = new string[1, 8];
            num[0, 0] = "备注,图层,坝段长度/m,密度/t/m3";
            num[0, 1] = "备注,W,21.0,2.5";
            num[0, 2] = "备注,G1,21.0,2.2";
            num[0, 3] = "备注,G2,21.0,2.2";
            num[0, 4] = "扬压力U1,U1,21.0,1.0";
            num[0, 5] = "扬压力U2,U2,21.0,1.0";
            num[0, 6] = "扬压力U3,U3,21.0,1.0";
            num[0, 7] = "水推力,H,21.0,1.0";
            common.table_bq(1, 8, num);

        }





        //外部参照
        [CommandMethod("ARB_SCKH")]
        public void AddRefBlock()
        {
            Database JK = HostApplicationServices.WorkingDatabase;

            Autodesk.AutoCAD.Geometry.Point2d p1 = common.ReadPoint2d();
            using (Transaction trans = JK.TransactionManager.StartTransaction())
            {
                Autodesk.AutoCAD.DatabaseServices.Polyline HM = new Polyline();
                BlockTable bt = trans.GetObject(JK.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                // The xref is inserted as an overlay, so it is not carried along when this drawing
                // is itself referenced.
                ObjectId x = JK.OverlayXref("C:\\CYDAREL\\SCKH_JSYL.dwg", "name");
                BlockReference blkref = new BlockReference(new Point3d(p1.X, p1.Y, 0), x);
                btr.AppendEntity(blkref);
                trans.AddNewlyCreatedDBObject(blkref, true);
                trans.Commit();
            }
        }

        [CommandMethod("DSCKH")]
        public void danhuamian_sckh()
        {
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            Editor Ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

            Entity ent = null;//定义变量
            PromptSelectionResult psr = Ed.GetSelection();  //选择图元

            Autodesk.AutoCAD.DatabaseServices.DBText dbtext = new Autodesk.AutoCAD.DatabaseServices.DBText();//定义变量
            Autodesk.AutoCAD.DatabaseServices.Polyline polyline = new Autodesk.AutoCAD.DatabaseServices.Polyline();//定义变量

            int i = 0;
            double sum1 = 0;// 竖向荷载合计
            double sum2 = 0;// 扬压力合计
            double sum3 = 0;// 水平荷载合计

            double[] m = new double[11];
            m[0] = 0;
            m[1] = 0;
            m[2] = 0;
            m[3] = 0;
            m[4] = 0;
            m[5] = 0;
            m[6] = 0;//L
            m[7] = 0;
            m[8] = 0;
            m[9] = 0;
            m[10] = 0;

            string[,] num = new string[6, 100];


            if (psr.Status == PromptStatus.OK)
            {


                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    SelectionSet ss = psr.Value;


                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        ent = (Entity)trans.GetObject(id, OpenMode.ForRead, true);
                        if (ent.GetType() == dbtext.GetType())
                        {
                            if (ent.Layer.ToString() == "JJM")
                            {

                                dbtext = (Autodesk.AutoCAD.DatabaseServices.DBText)trans.GetObject(id, OpenMode.ForRead, true);
                                string str = dbtext.TextString;
                                char[] charset = { ',' };
                                string[] result_str = str.Split(charset);
                                // The JJM text is "thickness,c,f", read into m[0], m[1] and m[2].
                                // At least three numeric fields are needed.
                                m[0] = Double.Parse(result_str[0]);
                                m[1] = Double.Parse(result_str[1]);
                                m[2] = Double.Parse(result_str[2]);

                            }//输入值！

                        }
                        if (ent.GetType() == polyline.GetType())
                        {

                            if (ent.Layer.ToString() == "JJM")
                            {
                                polyline = (Autodesk.AutoCAD.DatabaseServices.Polyline)trans.GetObject(id, OpenMode.ForRead, true);
                                Point3d firstpoint = polyline.GetPoint3dAt(0);
                                Point3d secondpoint = polyline.GetPoint3dAt(1);


                                double L1 = 0, ang1 = 0;
                                L1 = (firstpoint.X - secondpoint.X) * (firstpoint.X - secondpoint.X) + (firstpoint.Y - secondpoint.Y) * (firstpoint.Y - secondpoint.Y);
                                L1 = Math.Sqrt(L1);
                                // This is the asin of dy/L, so the angle ranges from −90 to 90°,
                                // positive when the second point is higher. For example,
                                // (0,0)→(10,5) gives 26.565.
                                ang1 = (secondpoint.Y - firstpoint.Y) * 1 / L1;
                                ang1 = (Math.Asin(ang1) / Math.PI) * 180;
                                // The plane midpoint x in m[3] decides the sign of each HL load
                                // further down.
                                m[3] = (firstpoint.X + secondpoint.X) / 2;
                                m[4] = (firstpoint.Y + secondpoint.Y) / 2;

                                m[5] = ang1;

                                m[6] = L1;
                                m[7] = firstpoint.X;
                                m[8] = firstpoint.Y;
                                m[9] = secondpoint.X;
                                m[10] = secondpoint.Y;


                            }//输入值！

                        }


                    }


                    //数据排序
                    //m[0]:厚度, m[1]:c, m[2]:f
                    //m[3]x,m[4]y,m[5]angle
                    //m[6],L (jjmL)

                    //第一步，"V"与"N"


                    num[0, i] = "竖向荷载";
                    num[1, i] = "面积/m2";
                    num[2, i] = "厚度/m";
                    num[3, i] = "密度/t/m3";
                    num[4, i] = "重量/kN↓";
                    num[5, i] = "备注";
                    i++;

                    int k = 0;

                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        ent = (Entity)trans.GetObject(id, OpenMode.ForRead, true);
                        //判断图元类型
                        if (ent.GetType() == dbtext.GetType())
                        {
                            dbtext = (Autodesk.AutoCAD.DatabaseServices.DBText)trans.GetObject(id, OpenMode.ForRead, true);
                            //判断图层
                            if (dbtext.Layer.ToString() == "VL")
                            {
                                k++;
                                string str = dbtext.TextString;
                                char[] charset = { ',' };
                                string[] result_str = str.Split(charset);
                                num[0, i] = k.ToString();
                                num[1, i] = result_str[1];
                                num[2, i] = result_str[2];
                                num[3, i] = result_str[3];
                                num[4, i] = (Double.Parse(num[1, i]) * Double.Parse(num[2, i]) * (Double.Parse(num[3, i])) * 10).ToString("F3");
                                num[5, i] = result_str[0];
                                sum1 = sum1 + Double.Parse(num[4, i]);
                                i++;

                            }

                        }
                    }

                    num[0, i] = "Σ";
                    num[1, i] = "/";
                    num[2, i] = "/";
                    num[3, i] = "/";
                    num[4, i] = sum1.ToString("F3");
                    num[5, i] = "/";
                    i++;



                    k = 0;
                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        ent = (Entity)trans.GetObject(id, OpenMode.ForRead, true);
                        //判断图元类型
                        if (ent.GetType() == dbtext.GetType())
                        {
                            dbtext = (Autodesk.AutoCAD.DatabaseServices.DBText)trans.GetObject(id, OpenMode.ForRead, true);
                            //判断图层
                            if (dbtext.Layer.ToString() == "U")
                            {
                                k++;
                                string str = dbtext.TextString;
                                char[] charset = { ',' };
                                string[] result_str = str.Split(charset);
                                // Uplift rows keep the text's own remark as their number instead
                                // of a counter.
                                num[0, i] = result_str[0];
                                num[1, i] = result_str[1];
                                num[2, i] = result_str[2];
                                num[3, i] = result_str[3];
                                // Uplift rows are multiplied by −10, so sum2 is negative and
                                // reduces the normal force when added in K.
                                num[4, i] = (Double.Parse(num[1, i]) * Double.Parse(num[2, i]) * (Double.Parse(num[3, i])) * (-10)).ToString("F3");
                                num[5, i] = result_str[0];
                                sum2 = sum2 + Double.Parse(num[4, i]);

                                i++;

                            }

                        }
                    }

                    //第二步，"H"确定上下游动力H
                    num[0, i] = "水平荷载";
                    num[1, i] = "面积/m2";
                    num[2, i] = "厚度/m";
                    num[3, i] = "密度/t/m3";
                    num[4, i] = "推力/kN←";
                    num[5, i] = "备注";
                    i++;


                    k = 0;

                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        ent = (Entity)trans.GetObject(id, OpenMode.ForRead, true);
                        //判断图元类型
                        if (ent.GetType() == dbtext.GetType())
                        {
                            dbtext = (Autodesk.AutoCAD.DatabaseServices.DBText)trans.GetObject(id, OpenMode.ForRead, true);
                            //判断图层
                            if (dbtext.Layer.ToString() == "HL")
                            {
                                k++;
                                string str = dbtext.TextString;
                                char[] charset = { ',' };
                                string[] result_str = str.Split(charset);
                                num[0, i] = k.ToString();
                                num[1, i] = result_str[1];
                                num[2, i] = result_str[2];
                                num[3, i] = result_str[3];
                                num[4, i] = (Double.Parse(num[1, i]) * Double.Parse(num[2, i]) * (Double.Parse(num[3, i])) * 10).ToString("F3");
                                // A thrust text left of the plane midpoint is stored as negative
                                // and one to the right as positive. So opposing water pushes
                                // cancel in sum3.
                                if (dbtext.Position.X < m[3])
                                {
                                    num[4, i] = (Double.Parse(num[1, i]) * Double.Parse(num[2, i]) * (Double.Parse(num[3, i])) * (-10)).ToString("F3");
                                }
                                num[5, i] = result_str[0];
                                sum3 = sum3 + Double.Parse(num[4, i]);
                                i++;

                            }
                            if (dbtext.Layer.ToString() == "DZHGXL")
                            {
                                k++;
                                string str = dbtext.TextString;
                                char[] charset = { ',' };
                                string[] result_str = str.Split(charset);
                                num[0, i] = k.ToString();
                                num[1, i] = "/";
                                num[2, i] = "/";
                                num[3, i] = "/";
                                // A DZHGXL text gives its force directly in index 1, in kN and
                                // with its own sign. No area×density product is applied.
                                num[4, i] = result_str[1];
                                num[5, i] = result_str[0];
                                sum3 = sum3 + Double.Parse(num[4, i]);
                                i++;

                            }

                        }
                    }

                    num[0, i] = "Σ";
                    num[1, i] = "/";
                    num[2, i] = "/";
                    num[3, i] = "/";
                    num[4, i] = (sum3.ToString("F3"));
                    num[5, i] = "/";
                    i++;

                    num[0, i] = "滑面面积/m2";
                    // The plane area is the JJM line length times the thickness from the JJM text.
                    num[1, i] = ((m[6] * m[0]).ToString("F3"));
                    num[2, i] = "c/kPa";
                    num[3, i] = (m[1].ToString("F3"));
                    num[4, i] = "f";
                    num[5, i] = (m[2].ToString("F3"));
                    i++;

                    double U1 = sum2, H1 = sum1, H2 = sum3, A = m[6] * m[0], c = m[1], f = m[2], cosa = Math.Cos(m[5] / 180 * Math.PI), sina = Math.Sin(m[5] / 180 * Math.PI);
                    // K = ((ΣV·cos α − ΣH·sin α + ΣU)·f + c·A) / (ΣH·cos α + ΣV·sin α). The
                    // absolute value is taken, so the sign of the sliding force is checked
                    // separately below.
                    double K = ((H1 * cosa - H2 * sina + U1) * f + c * A) / (H2 * cosa + H1 * sina);
                    K = Math.Abs(K);
                    num[0, i] = "抗滑力/kN";
                    num[1, i] = (((H1 * cosa - H2 * sina + U1) * f + c * A).ToString("F3"));
                    num[2, i] = "滑动力/kN";
                    num[3, i] = ((H2 * cosa + H1 * sina).ToString("F3"));
                    num[4, i] = "抗滑K";
                    // A finite K is shown only when the sliding force is negative. Zero or
                    // positive shows as infinite.
                    if (H2 * cosa + H1 * sina < 0)
                    {
                        num[5, i] = (K.ToString("F3"));
                    }
                    else
                    {
                        num[5, i] = "无穷大∞";
                    }
                    i++;

                    trans.Commit();



                }
            }

            // The table is trimmed to the i columns actually filled, so the unused columns of the
            // 100 are not drawn.
            string[,] num1 = new string[6, i];
            int p = 0;
            for (p = 0; p < i; p++)
            {
                num1[0, p] = num[0, p];
            }
            for (p = 0; p < i; p++)
            {
                num1[1, p] = num[1, p];
            }
            for (p = 0; p < i; p++)
            {
                num1[2, p] = num[2, p];
            }
            for (p = 0; p < i; p++)
            {
                num1[3, p] = num[3, p];
            }
            for (p = 0; p < i; p++)
            {
                num1[4, p] = num[4, p];
            }
            for (p = 0; p < i; p++)
            {
                num1[5, p] = num[5, p];
            }


            common.table(6, i, num1);




        }









    }
}
