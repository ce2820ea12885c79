/*
 * Adds three AutoCAD commands that turn a section drawn in the model into per-strip seismic
 * inertia forces. TDZ traces a closed boundary around a picked point onto layer JJM. FK cuts a
 * selected closed polyline into 15 horizontal strips and writes each strip's area as text at its
 * centroid on layer DZHGXL. DZ reads back a selection holding the JJM polyline, a JJM text holding
 * two comma-separated numbers k and N, and the DZHGXL area texts. From these it computes a
 * distribution coefficient and a force for each strip, then outputs a table, a
 * coefficient-against-height curve and two summary labels. The commands pass data only through
 * these layers and text contents, so FK must run before DZ.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace DamStability.Loads
{
    class SeismicInertiaPlotter
    {
        [CommandMethod("TDZ")]
        public void TraceBoundary_dz()
        {
            Document acDoc = AcApp.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            //select a point that is inside a closed boundary
            common.SetCurrentLayerById(common.AddLayer("JJM", 2, acCurDb), acCurDb);
            // The JJM layer (color 2) made current above receives the traced boundary, and DZ
            // later looks on that layer for its section polyline.
            Editor docEditor = acDoc.Editor;
            PromptPointResult getPointResult = docEditor.GetPoint("\nSelect internal point: ");
            if (getPointResult.Status != PromptStatus.OK)
                return;

            // call this method on Editor
            DBObjectCollection boundaries = docEditor.TraceBoundary(getPointResult.Value, true);

            // add boundaries to drawing object collection
            if (boundaries.Count > 0)
            {
                //To create new entities in AutoCAD,
                //they have to be added to the BlockTableRecord.
                using (Transaction tran = acDoc.TransactionManager.StartTransaction())
                {
                    // TraceBoundary, called with islands detected, returns new objects that are
                    // not yet in the database, so each must be appended to model space and
                    // registered with the transaction.
                    BlockTable bt = (BlockTable)tran.GetObject(acDoc.Database.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord ms = (BlockTableRecord)tran.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    foreach (DBObject obj in boundaries)
                    {
                        // Objects in the collection that are not entities are skipped.
                        Entity entity = obj as Entity;
                        if (entity != null)
                        {
                            ms.AppendEntity(entity);
                            //tell the AutoCAD Transaction Manager about the new database-resident entities.
                            tran.AddNewlyCreatedDBObject(entity, true);
                        }
                    }

                    tran.Commit();
                }
            }
            // Layer 0 is made current again only when the point prompt was accepted; a cancel
            // returns before this.
            LayerTableRecord ltr = common.GetLayer("0", acCurDb);
            common.SetCurrentLayer(ltr, acCurDb);
        }
        [CommandMethod("FK")]
        public void SliceIntoStrips()
        {
            //水平横切
            try
            {
                Document acDoc = AcApp.DocumentManager.MdiActiveDocument;
                Database acCurDb = acDoc.Database;
                // Strip regions and area texts go on layer DZHGXL (color 6), where DZ looks for
                // area labels.
                common.SetCurrentLayerById(common.AddLayer("DZHGXL", 6, acCurDb), acCurDb);
                // A cancelled pick gives null here, so reading Closed throws and the catch below
                // shows the alert.
                Polyline section = GetPolyLine();
                int count = 15;     //表示总的分条数
                // An open polyline produces no strips, only the layer reset.
                if (section.Closed)
                {
                    Point3d first = section.GetPoint3dAt(0);      //寻找多段线顶点的最高点坐标
                    double maxy = first.Y;
                    double miny = first.Y;
                    double meanX = 0.0;
                    // For each strip, rows 0-1 hold the lower left corner, 2-3 the lower right,
                    // 4-5 the upper left and 6-7 the upper right.
                    double[,] corners = new double[8, count];
                    for (int i = 0; i < section.NumberOfVertices; i++)
                    {
                        Point3d vertex = section.GetPoint3dAt(i);
                        if (vertex.Y > maxy)
                            maxy = vertex.Y;
                        if (vertex.Y < miny)
                            miny = vertex.Y;
                        meanX += vertex.X;      //求出多段线顶点的横坐标的总平均值
                    }
                    // meanX only centres the cutting rectangles, which reach 10000 units to each
                    // side of it so that they span the section.
                    meanX = meanX / (section.NumberOfVertices);
                    for (int i = 0; i < count; i++)
                    {
                        corners[0, i] = meanX - 10000;
                        // Example: miny 0, maxy 30 and count 15 give strip i=2 from y 4 to y 6;
                        // the last strip, i=14, ends exactly at maxy.
                        corners[1, i] = (maxy - miny) / count * i + miny;
                        corners[2, i] = meanX + 10000;
                        corners[3, i] = (maxy - miny) / count * i + miny;
                        corners[4, i] = meanX - 10000;
                        corners[5, i] = (maxy - miny) / count * (i + 1) + miny;
                        corners[6, i] = meanX + 10000;
                        corners[7, i] = (maxy - miny) / count * (i + 1) + miny;
                        Polyline strip = new Polyline();
                        strip.AddVertexAt(0, new Point2d(corners[0, i], corners[1, i]), 0, 0, 0);
                        strip.AddVertexAt(1, new Point2d(corners[2, i], corners[3, i]), 0, 0, 0);
                        // Vertices go lower left, lower right, upper right, upper left, so the
                        // closed rectangle does not cross itself.
                        strip.AddVertexAt(2, new Point2d(corners[6, i], corners[7, i]), 0, 0, 0);
                        strip.AddVertexAt(3, new Point2d(corners[4, i], corners[5, i]), 0, 0, 0);
                        strip.Closed = true;
                        Region r1 = polyline_region(strip);
                        // A new section region is built for each strip because BooleanOperation
                        // leaves the region passed to it empty.
                        Region r2 = polyline_region(section);
                        // r1 becomes the part of the section that lies inside the strip.
                        r1.BooleanOperation(BooleanOperationType.Intersection, r2);
                        common.ToModelSpace(r1);
                        Point3d o = Point3d.Origin;
                        Vector3d UX = Vector3d.XAxis;
                        Vector3d UY = Vector3d.YAxis;
                        // With the world origin and axes as the plane, the centroid comes out in
                        // world X and Y.
                        Point2d centroid = r1.AreaProperties(ref o, ref UX, ref UY).Centroid;
                        // The area is written with five decimals at the centroid, so the text's Y
                        // later gives DZ the strip's height.
                        common.ToModelSpace(common.DBText(new Point3d(centroid.X, centroid.Y, 0), r1.Area.ToString("F5"), 0.3));
                    }
                }
                LayerTableRecord ltr = common.GetLayer("0", acCurDb);
                common.SetCurrentLayer(ltr, acCurDb);
            }
            catch
            {
                // Any exception, including a cancelled polyline pick, ends in this alert.
                AcApp.ShowAlertDialog("没有选定图形");
            }


        }

        public static Region polyline_region(Polyline pl)   //将多段线转化为面域
        {
            DBObjectCollection dbc = new DBObjectCollection();
            dbc.Add(pl);
            // A null result, when no region can be made, makes the Boolean step in FK throw.
            return common.Region(dbc);
        }
        /// <summary>
        /// Only Polyline objects are accepted, and null is returned when the prompt is cancelled.
        /// </summary>
        public static Polyline GetPolyLine()
        {
            Document dwg = AcApp.DocumentManager.MdiActiveDocument;
            Database db = dwg.Database;
            Editor ed = dwg.Editor;
            Polyline polyline = null;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                PromptEntityOptions peo = new PromptEntityOptions("选择多段线");
                peo.SetRejectMessage("对象必须是多段线！");
                peo.AddAllowedClass(typeof(Polyline), false);
                PromptEntityResult per = ed.GetEntity(peo);
                if (per.Status == PromptStatus.OK)
                {
                    polyline = tr.GetObject(per.ObjectId, OpenMode.ForRead).Clone() as Polyline;
                }
                // The polyline is used after this transaction ends, so a copy outside the database
                // is returned.
                tr.Commit();
            }
            return polyline;
        }
        [CommandMethod("DZ")]
        public void ComputeInertiaForces()
        {
            Database acCurDb = AcApp.DocumentManager.MdiActiveDocument.Database;
            Editor acEd = AcApp.DocumentManager.MdiActiveDocument.Editor;
            Entity entity = null;
            // The selection must contain the JJM text, the JJM polyline and the DZHGXL area texts.
            PromptSelectionResult result = acEd.GetSelection();
            DBText myText = new DBText();
            Polyline myPolyline = new Polyline();
            double height = 0;     //竖直方向的高度值
            double miny = 0;          //多段线的最低点
            double k = 0;           //地震加速度与重力加速度的比值
            int i;
            double N = 0;                  //大于零表示考虑水平地震作用；等于零表示不考虑水平地震作用
            int stripCount = 0;              //表示水平方向的数量
            // Rows of strips: 0 area, 1 height above miny, 2 area-weighted fourth-power term, 3
            // raw coefficient, 4 normalized coefficient, 5 force; there is one column per strip.
            double[,] strips = new double[6, 50];
            double[] swap = new double[6];

            double totalArea = 0;     //横切图形的总面积
            string[] fields;
            if (result.Status == PromptStatus.OK)
            {
                using (Transaction tran = acCurDb.TransactionManager.StartTransaction())
                {
                    SelectionSet selection = result.Value;
                    // The first pass collects k, N, miny and height and must finish before the
                    // second, because area-text heights are measured from miny.
                    foreach (ObjectId objectID in selection.GetObjectIds())//处理选中对象集合  
                    {
                        entity = (Entity)tran.GetObject(objectID, OpenMode.ForRead, true);
                        // Exact type comparison, so entities derived from DBText, such as
                        // attribute definitions, are not matched.
                        if (entity.GetType() == myText.GetType())
                        {
                            if (entity.Layer == "JJM")
                            {
                                myText = (DBText)tran.GetObject(objectID, OpenMode.ForRead, true);
                                // The JJM text must read "k,N"; a part that is not a number makes
                                // double.Parse throw a FormatException.
                                fields = myText.TextString.Split(',');
                                k = double.Parse(fields[0]);
                                N = double.Parse(fields[1]);
                            }
                        }
                        if (entity.GetType() == myPolyline.GetType())
                        {
                            if (entity.Layer == "JJM")
                            {
                                myPolyline = (Polyline)tran.GetObject(objectID, OpenMode.ForRead, true);
                                Point3d first = myPolyline.GetPoint3dAt(0);      //寻找多段线顶点的最高点坐标
                                double maxy = first.Y;
                                miny = first.Y;
                                // If several JJM polylines are selected, the last one read sets
                                // height and miny.
                                for (i = 0; i < myPolyline.NumberOfVertices; i++)
                                {
                                    Point3d vertex = myPolyline.GetPoint3dAt(i);
                                    if (vertex.Y > maxy)
                                        maxy = vertex.Y;
                                    if (vertex.Y < miny)
                                        miny = vertex.Y;
                                }
                                height = maxy - miny;

                            }
                        }

                    }
                    foreach (ObjectId objectID in selection.GetObjectIds())//处理选中对象集合  
                    {
                        entity = (Entity)tran.GetObject(objectID, OpenMode.ForRead, true);
                        if (entity.GetType() == myText.GetType())
                        {
                            if (entity.Layer == "DZHGXL" && double.TryParse(((DBText)entity).TextString, out _))
                            {
                                myText = (DBText)tran.GetObject(objectID, OpenMode.ForRead, true);
                                // Each area label on layer DZHGXL becomes one strip; texts that are
                                // not a number, such as DZ's own force labels, are skipped. More
                                // than 50 labels overflow the 50-column array.
                                strips[0, stripCount] = double.Parse(myText.TextString);                                //area数值
                                // The label sits at the strip centroid, so this is the centroid's
                                // height above the section's lowest point.
                                strips[1, stripCount] = myText.Position.Y - miny;          //离最低点的高度数值
                                totalArea += strips[0, stripCount];      //m(被横切图形的总面积）
                                stripCount = stripCount + 1;
                            }
                        }
                    }
                    tran.Commit();
                }
            }
            // A cancelled selection draws nothing.
            else
                return;
            // Bubble sort by ascending height, moving all six rows of a column together, so the
            // first table entry is the lowest strip.
            for (int pass = 0; pass < stripCount - 1; pass++)
            {
                for (int j = 0; j < stripCount - 1 - pass; j++)
                {
                    if (strips[1, j] > strips[1, j + 1])
                    {
                        for (int m = 0; m < 6; m++)
                        {
                            swap[m] = strips[m, j];
                        }
                        for (int m = 0; m < 6; m++)
                        {
                            strips[m, j] = strips[m, j + 1];
                        }
                        for (int m = 0; m < 6; m++)
                        {
                            strips[m, j + 1] = swap[m];
                        }
                    }
                }
            }
            //求惯性力
            double weightSum = 0;
            for (int j = 0; j < stripCount; j++)
            {
                // strips[2] = (Ai/A)·(hi/H)^4; for example Ai/A 0.1 and hi/H 0.5 give 0.1·0.0625 =
                // 0.00625.
                strips[2, j] = strips[0, j] / totalArea * (strips[1, j] / height) * (strips[1, j] / height) * (strips[1, j] / height) * (strips[1, j] / height);
                weightSum += strips[2, j];
            }
            // weightSum becomes (1 + 4·Σ(Ai/A)(hi/H)^4)/1.4, the area-weighted mean of 1+4(hi/H)^4
            // divided by 1.4.
            weightSum = (weightSum * 4 + 1) / 1.4;
            double totalForce = 0;
            for (int j = 0; j < stripCount; j++)
            {
                // The raw coefficient 1+4(hi/H)^4 is 1 at the base and 5 at hi=H; hi/H 0.5 gives
                // 1.25.
                strips[3, j] = 1 + 4 * (strips[1, j] / height) * (strips[1, j] / height) * (strips[1, j] / height) * (strips[1, j] / height);
                // Dividing by weightSum makes the area-weighted mean of the coefficients equal 1.4.
                strips[4, j] = strips[3, j] / weightSum;
                // Fi = αi·k·0.25·N·10·Ai, so N equal to 0 makes every force zero.
                strips[5, j] = strips[4, j] * k * 0.25 * N * 10 * strips[0, j];
                totalForce += strips[5, j];
            }
            double baseMoment = 0;
            for (int j = 0; j < stripCount; j++)
            {
                // The moment about the section base sums each force times its strip's centroid
                // height.
                baseMoment += strips[5, j] * strips[1, j];
            }
            acEd.WriteMessage("\n 根部弯矩为：" + baseMoment.ToString());
            // The first index selects the field and the second the entry: 0 holds headers, 1 to
            // stripCount the sorted strips, and the last entry the totals.
            string[,] cells = new string[7, stripCount + 2];
            cells[0, 0] = "编号";
            cells[1, 0] = "面积Ai/m2";
            cells[2, 0] = "高度hi/m";
            cells[3, 0] = "/";
            cells[4, 0] = "/";
            cells[5, 0] = "动态分布系数αi";
            cells[6, 0] = "惯性力Fi/kN";
            for (int j = 1; j < stripCount + 1; j++)
            {
                cells[0, j] = j.ToString();
                for (int m = 1; m < 7; m++)
                {
                    // Table rows follow the rows of strips: area, height, the two intermediate
                    // values shown as "/" in the header, coefficient, force.
                    cells[m, j] = strips[m - 1, j - 1].ToString("F3");
                }
            }
            cells[0, stripCount + 1] = "Σ";
            cells[1, stripCount + 1] = totalArea.ToString("F3");
            cells[2, stripCount + 1] = "/";
            cells[3, stripCount + 1] = "/";
            cells[4, stripCount + 1] = "/";
            cells[5, stripCount + 1] = "/";
            cells[6, stripCount + 1] = totalForce.ToString("F3");
            common.table(7, stripCount + 2, cells);
            // Curve points take αi (strips row 4) as x and the height above the base as y.
            double[,] curve = new double[2, stripCount];
            for(i=0;i< stripCount; i++)
            {
                curve[0, i] = strips[4, i];
            }
            for (i = 0; i < stripCount; i++)
            {
                curve[1, i] = strips[1, i];
            }
            // plot_curve and DrawInertiaForceLabels each prompt for an insertion point, in that
            // order.
            plot_curve(stripCount, curve);
            DrawInertiaForceLabels(totalForce, baseMoment);
        }
        public void plot_curve(int count, double[,] points)
        {
            Database acCurDb;
            Point2d origin;						//定义原点
            double X0, Y0;						//定义原点坐标
            int I;
            // The curve and grid are drawn on layer 0, which stays current.
            acCurDb = HostApplicationServices.WorkingDatabase;
            LayerTableRecord ltr = common.GetLayer("0", acCurDb);
            common.SetCurrentLayer(ltr, acCurDb);
            //原点的拾取 
            origin = common.ReadPoint2d();						//拾取原点
            X0 = origin.X;								//坐标原点
            Y0 = origin.Y;
            Polyline curve = new Polyline();
            for (I = 0; I < count; I++)
            {
                // One drawing unit stands for one unit of α horizontally and one unit of height
                // vertically.
                curve.AddVertexAt(I, new Point2d(points[0, I] + X0, points[1, I] + Y0), 0, 0, 0);
            }

            curve.Closed = false;
            common.ToModelSpace(curve);

            // The extents start at 0, so the grid always covers at least one unit each way; for
            // example a maximum α of 1.8 gives gridWidth 2.
            double maxx = 0;
            double maxy = 0;
            for (I = 0; I < count; I++)
            {
                if (points[0, I] > maxx)
                    maxx = points[0, I];
                if (points[1, I] > maxy)
                    maxy = points[1, I];
            }
            int gridWidth = (int)maxx + 1;
            int gridHeight = (int)maxy + 1;
            // gridHeight+1 horizontal lines at unit spacing cover heights 0 to gridHeight; the
            // vertical lines cover 0 to gridWidth in the same way.
            for (int i = 0; i < gridHeight + 1; i++)
            {
                Point3d A0 = new Point3d(X0, Y0 + i, 0);
                Point3d A1 = new Point3d(X0 + gridWidth, Y0 + i, 0);
                var l = new Line(A0, A1);
                l.ColorIndex = 8;
                common.ToModelSpace(l);
            }
            for (int i = 0; i < gridWidth + 1; i++)
            {
                Point3d A0 = new Point3d(X0 + i, Y0, 0);
                Point3d A1 = new Point3d(X0 + i, Y0 + gridHeight, 0);
                var l = new Line(A0, A1);
                l.ColorIndex = 8;
                common.ToModelSpace(l);
            }
            // Axis numbers run from 0 to one less than the grid size and sit at the grid line
            // positions.
            for (int i = 0; i < gridWidth; i++)
            {
                Point3d A0 = new Point3d(X0 + i, Y0 + 0, 0);
                common.ToModelSpace(common.DBText(A0, i.ToString(), 0.3));
            }
            for (int i = 0; i < gridHeight; i++)
            {
                Point3d A0 = new Point3d(X0 + 0, Y0 + i, 0);
                common.ToModelSpace(common.DBText(A0, i.ToString(), 0.3));
            }                                                  //输入X坐标在原点曲线上按照每隔1M标数值
            // Axis titles are centred one unit below and one unit left of the grid.
            Point3d labelPoint = new Point3d(gridWidth / 2.0 + X0, -1 + Y0, 0);
            string label = "动态分布系数αi";
            common.ToModelSpace(common.DBTextMid(labelPoint, label, 0.3));
            labelPoint = new Point3d(-1 + X0, gridHeight / 2.0 + Y0, 0);
            label = "h";
            common.ToModelSpace(common.DBTextMid(labelPoint, label, 0.3));
        }
        public void DrawInertiaForceLabels(double force, double moment)
        {
            string label;
            Database acCurDb = HostApplicationServices.WorkingDatabase;
            common.SetCurrentLayerById(common.AddLayer("DZHGXL", 6, acCurDb), acCurDb);
            //原点的拾取 
            Point2d origin = common.ReadPoint2d();                       //拾取原点
            double X0 = origin.X;                             //坐标原点
            double Y0 = origin.Y;
            Point3d position = new Point3d(X0, Y0, 0);
            // Each label is a title, the force and the moment twice, separated by commas; the
            // leftward case negates the moment and the rightward case negates the force. These
            // texts are not numbers, so DZ's area pass skips them.
            label = "地震惯性力(←)," + force.ToString("F3") + "," + (-moment).ToString("F3")+"," + (-moment).ToString("F3");
            common.ToModelSpace(common.DBText(position, label, 1));
            // The second label is placed 3 units below the first.
            position = new Point3d(X0, Y0-3, 0);
            label = "地震惯性力(→)," + (-force).ToString("F3") + "," + moment.ToString("F3") + "," + moment.ToString("F3");
            common.ToModelSpace(common.DBText(position, label, 1));
            LayerTableRecord ltr = common.GetLayer("0", acCurDb);
            common.SetCurrentLayer(ltr, acCurDb);
        }

    }
}
