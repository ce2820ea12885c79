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
            Editor docEditor = acDoc.Editor;
            PromptPointResult getPointResult = docEditor.GetPoint("\nSelect internal point: ");
            if (getPointResult.Status != PromptStatus.OK)
                return;

            DBObjectCollection regionCol = null;
            // call this method on Editor
            regionCol = docEditor.TraceBoundary(getPointResult.Value, true);

            // add boundaries to drawing object collection
            if (regionCol.Count > 0)
            {
                //To create new entities in AutoCAD,
                //they have to be added to the BlockTableRecord.
                using (Transaction tran = acDoc.TransactionManager.StartTransaction())
                {
                    BlockTable bt = (BlockTable)tran.GetObject(acDoc.Database.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord ms = (BlockTableRecord)tran.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    ObjectIdCollection regionId = new ObjectIdCollection();
                    foreach (DBObject p in regionCol)
                    {
                        Entity entity = p as Entity;
                        if (entity != null)
                        {
                            // Traced boundaries are not in the database yet, so each one is
                            // appended to model space before the commit.
                            regionId.Add(ms.AppendEntity(entity));
                            //tell the AutoCAD Transaction Manager about the new database-resident entities.
                            tran.AddNewlyCreatedDBObject(entity, true);
                        }
                    }

                    tran.Commit();
                }
            }
            LayerTableRecord ltr = common.GetLayer("0", acCurDb);
            common.SetCurrentLayer(ltr, acCurDb);
        }
        [CommandMethod("FK")]
        public void polyline_hengqie()
        {
            //水平横切
            try
            {
                Document acDoc = AcApp.DocumentManager.MdiActiveDocument;
                Database acCurDb = acDoc.Database;
                // Strip area labels go on layer DZHGXL, which DZ reads back as strip data.
                common.SetCurrentLayerById(common.AddLayer("DZHGXL", 6, acCurDb), acCurDb);
                Polyline GetLine = GetPolyLine();
                int count = 15;     //表示总的分条数
                // An open polyline makes no strips. A cancelled pick returns null, which throws
                // here and ends in the catch alert.
                if (GetLine.Closed == true)
                {
                    Point3d getmax = GetLine.GetPoint3dAt(0);      //寻找多段线顶点的最高点坐标
                    double maxy = getmax.Y;
                    double miny = getmax.Y;
                    double avex = 0.0;
                    double[,] QQ = new double[8, count];
                    for (int i = 0; i < GetLine.NumberOfVertices; i++)
                    {
                        Point3d getmax1 = GetLine.GetPoint3dAt(i);
                        if (getmax1.Y > maxy)
                            maxy = getmax1.Y;
                        if (getmax1.Y < miny)
                            miny = getmax1.Y;
                        avex += getmax1.X;      //求出多段线顶点的横坐标的总平均值
                    }
                    avex = avex / (GetLine.NumberOfVertices);
                    for (int i = 0; i < count; i++)
                    {
                        // Each strip is a rectangle reaching 10000 units either side of the mean
                        // vertex X, so it spans the section's whole width unless the section is
                        // wider than that.
                        QQ[0, i] = avex - 10000;
                        // Strip i covers from miny + i·Δ up to miny + (i+1)·Δ with Δ = (maxy −
                        // miny)/15. Example: a 30-unit height gives 2-unit strips.
                        QQ[1, i] = (maxy - miny) / count * (i + 0) + miny;
                        QQ[2, i] = avex + 10000;
                        QQ[3, i] = (maxy - miny) / count * (i + 0) + miny;
                        QQ[4, i] = avex - 10000;
                        QQ[5, i] = (maxy - miny) / count * (i + 1) + miny;
                        QQ[6, i] = avex + 10000;
                        QQ[7, i] = (maxy - miny) / count * (i + 1) + miny;
                        Polyline plO = new Polyline();
                        plO.AddVertexAt(0, new Point2d(QQ[0, i], QQ[1, i]), 0, 0, 0);
                        plO.AddVertexAt(1, new Point2d(QQ[2, i], QQ[3, i]), 0, 0, 0);
                        // Vertices go bottom-left, bottom-right, top-right, top-left so the
                        // outline does not cross itself.
                        plO.AddVertexAt(2, new Point2d(QQ[6, i], QQ[7, i]), 0, 0, 0);
                        plO.AddVertexAt(3, new Point2d(QQ[4, i], QQ[5, i]), 0, 0, 0);
                        plO.Closed = true;
                        Region r1 = polyline_region(plO);
                        // A new region is built from the section every time because
                        // BooleanOperation consumes r2 as it changes r1.
                        Region r2 = polyline_region(GetLine);
                        r1.BooleanOperation(BooleanOperationType.Intersection, r2);
                        common.ToModelSpace(r1);
                        Point3d o = Point3d.Origin;
                        Vector3d UX = Vector3d.XAxis;
                        Vector3d UY = Vector3d.YAxis;
                        Point2d centroid = r1.AreaProperties(ref o, ref UX, ref UY).Centroid;
                        // The area is written at the strip centroid with five decimals; DZ later
                        // parses this text back as the area and uses its Y as the strip height.
                        common.ToModelSpace(common.DBText(new Point3d(centroid.X, centroid.Y, 0), r1.Area.ToString("F5"), 0.3));
                    }
                }
                LayerTableRecord ltr = common.GetLayer("0", acCurDb);
                common.SetCurrentLayer(ltr, acCurDb);
            }
            catch
            {
                AcApp.ShowAlertDialog("没有选定图形");
            }


        }

        public static Region polyline_region(Polyline pl)   //将多段线转化为面域
        {
            DBObjectCollection dbc = new DBObjectCollection();
            dbc.Add(pl);
            Region r = new Region();
            // r stays null unless common.Region fills it; a null result makes the Boolean step in
            // FK throw.
            r = null;
            if (dbc != null)
                r = common.Region(dbc);
            return r;
        }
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
        public void dizhengguanxingli()
        {
            Database acCurDb = AcApp.DocumentManager.MdiActiveDocument.Database;
            Editor acEd = AcApp.DocumentManager.MdiActiveDocument.Editor;
            Entity entity = null;
            PromptSelectionResult result = acEd.GetSelection();
            DBText myText = new DBText();
            Polyline myPolyline = new Polyline();
            double height = 0;     //竖直方向的高度值
            double miny = 0;          //多段线的最低点
            double k = 0;           //地震加速度与重力加速度的比值
            int i;
            double N = 0;                  //大于零表示考虑水平地震作用；等于零表示不考虑水平地震作用
            int TSDFX = 0;              //表示水平方向的数量
            double[,] oo = new double[6, 50];
            double[] ww = new double[6];

            double motgbhs = 0;     //横切图形的总面积
            string[] a;
            if (result.Status == PromptStatus.OK)
            {
                using (Transaction tran = acCurDb.TransactionManager.StartTransaction())
                {
                    SelectionSet selection = result.Value;
                    foreach (ObjectId objectID in selection.GetObjectIds())//处理选中对象集合  
                    {
                        entity = (Entity)tran.GetObject(objectID, OpenMode.ForRead, true);
                        if (entity.GetType() == myText.GetType())
                        {
                            // Text on JJM holds "k,N" separated by a comma; a missing second field
                            // or non-numeric text throws.
                            if (entity.Layer.ToString() == "JJM")
                            {
                                myText = (DBText)tran.GetObject(objectID, OpenMode.ForRead, true);
                                a = myText.TextString.Split(',');
                                k = double.Parse(a[0]);
                                N = double.Parse(a[1]);
                            }
                        }
                        // When several JJM polylines are selected, the last one read sets height
                        // and miny.
                        if (entity.GetType() == myPolyline.GetType())
                        {
                            if (entity.Layer.ToString() == "JJM")
                            {
                                myPolyline = (Polyline)tran.GetObject(objectID, OpenMode.ForRead, true);
                                Point3d getmax = myPolyline.GetPoint3dAt(0);      //寻找多段线顶点的最高点坐标
                                double maxy = getmax.Y;
                                miny = getmax.Y;
                                for (i = 0; i < myPolyline.NumberOfVertices; i++)
                                {
                                    Point3d getmax1 = myPolyline.GetPoint3dAt(i);
                                    if (getmax1.Y > maxy)
                                        maxy = getmax1.Y;
                                    if (getmax1.Y < miny)
                                        miny = getmax1.Y;
                                }
                                height = maxy - miny;

                            }
                        }

                    }
                    // Second pass over the same selection, because miny must be known from the JJM
                    // polyline before label heights can be taken.
                    foreach (ObjectId objectID in selection.GetObjectIds())//处理选中对象集合  
                    {
                        entity = (Entity)tran.GetObject(objectID, OpenMode.ForRead, true);
                        if (entity.GetType() == myText.GetType())
                        {
                            if (entity.Layer.ToString() == "DZHGXL" && double.TryParse(((DBText)entity).TextString, out _))
                            {
                                myText = (DBText)tran.GetObject(objectID, OpenMode.ForRead, true);
                                // Each area label on layer DZHGXL becomes one strip; texts that are
                                // not a number, such as DZ's own force labels, are skipped. More
                                // than 50 labels overflow the 50-column array.
                                oo[0, TSDFX] = double.Parse(myText.TextString);                                //area数值
                                // Height is measured from the label position, which FK places at
                                // the strip centroid, up from the lowest vertex found in the first
                                // pass.
                                oo[1, TSDFX] = myText.Position.Y - miny;          //离最低点的高度数值
                                motgbhs += oo[0, TSDFX];      //m(被横切图形的总面积）
                                TSDFX = TSDFX + 1;
                            }
                        }
                    }
                    tran.Commit();
                }
            }
            // A cancelled selection draws nothing.
            else
                return;
            // Bubble sort of whole columns by height (row 1), so the table and curve run bottom to
            // top. All six rows move together so each strip's data stays in one column.
            for (int NN = 0; NN < TSDFX - 1; NN++)
            {
                for (int j = 0; j < TSDFX - 1 - NN; j++)
                {
                    if (oo[1, j] > oo[1, j + 1])
                    {
                        for (int m = 0; m < 6; m++)
                        {
                            ww[m] = oo[m, j];
                        }
                        for (int m = 0; m < 6; m++)
                        {
                            oo[m, j] = oo[m, j + 1];
                        }
                        for (int m = 0; m < 6; m++)
                        {
                            oo[m, j + 1] = ww[m];
                        }
                    }
                }
            }
            //求惯性力
            double SUM1 = 0;
            for (int j = 0; j < TSDFX; j++)
            {
                // Weight of strip j: its share of total area times (h/H)^4. Example: area 2 of
                // total 10 at h/H = 0.5 gives 0.2 × 0.0625 = 0.0125. A zero height, from no
                // polyline on layer JJM, divides by zero here.
                oo[2, j] = oo[0, j] / motgbhs * (oo[1, j] / height) * (oo[1, j] / height) * (oo[1, j] / height) * (oo[1, j] / height);
                SUM1 += oo[2, j];
            }
            // Turns the weighted sum into the mean of 1 + 4(h/H)^4 over the section, divided by
            // 1.4. Example: a sum of 0.1 gives (0.4 + 1) / 1.4 = 1.0.
            SUM1 = (SUM1 * 4 + 1) / 1.4;
            double hebingxingli = 0;
            for (int j = 0; j < TSDFX; j++)
            {
                // Raw coefficient 1 + 4(h/H)^4 runs from 1 at the base to 5 at the crest height;
                // strips sit at their label height, so the top strip stays below 5.
                oo[3, j] = 1 + 4 * (oo[1, j] / height) * (oo[1, j] / height) * (oo[1, j] / height) * (oo[1, j] / height);
                // Dividing by SUM1 makes the area-weighted mean of the coefficients equal 1.4.
                oo[4, j] = oo[3, j] / SUM1;
                // Inertia force uses k from the JJM text and the fixed factors 0.25 and 10 on the
                // strip area; N set to zero makes every force zero, so horizontal seismic action
                // is left out.
                oo[5, j] = oo[4, j] * k * 0.25 * N * 10 * oo[0, j];
                hebingxingli += oo[5, j];
            }
            double gegewanju = 0;
            for (int j = 0; j < TSDFX; j++)
            {
                // Base moment sums each strip force times its label height above the lowest
                // vertex.
                gegewanju += oo[5, j] * oo[1, j];
            }
            acEd.WriteMessage("\n 根部弯矩为：" + gegewanju.ToString());
            string[,] BB = new string[7, TSDFX + 2];
            BB[0, 0] = "编号";
            BB[1, 0] = "面积Ai/m2";
            BB[2, 0] = "高度hi/m";
            BB[3, 0] = "/";
            BB[4, 0] = "/";
            BB[5, 0] = "动态分布系数αi";
            BB[6, 0] = "惯性力Fi/kN";
            for (int j = 1; j < TSDFX + 1; j++)
            {
                BB[0, j] = j.ToString();
                for (int m = 1; m < 7; m++)
                {
                    // Table rows follow the rows of oo: area, height, the two intermediate values
                    // shown as "/" in the header, coefficient, force.
                    BB[m, j] = oo[m - 1, j - 1].ToString("F3");
                }
            }
            BB[0, TSDFX + 1] = "Σ";
            BB[1, TSDFX + 1] = motgbhs.ToString("F3");
            BB[2, TSDFX + 1] = "/";
            BB[3, TSDFX + 1] = "/";
            BB[4, TSDFX + 1] = "/";
            BB[5, TSDFX + 1] = "/";
            BB[6, TSDFX + 1] = hebingxingli.ToString("F3");
            common.table(7, TSDFX + 2, BB);
            double[,] CUR1 = new double[2, TSDFX];
            for(i=0;i< TSDFX; i++)
            {
                // The curve plots the coefficient on X against height on Y, one unit per drawing
                // unit.
                CUR1[0, i] = oo[4, i];
            }
            for (i = 0; i < TSDFX; i++)
            {
                CUR1[1, i] = oo[1, i];
            }
            plot_curve(TSDFX, CUR1);
            DrawInertiaForceLabels(hebingxingli, gegewanju);
        }
        public void plot_curve(int NN, double[,] PLOT2D)
        {
            Database acCurDb;
            Document acDoc;
            Editor acEd;
            Point2d BASE2D;						//定义原点
            double X0, Y0;						//定义原点坐标
            int I;
            acCurDb = HostApplicationServices.WorkingDatabase;
            acEd = AcApp.DocumentManager.MdiActiveDocument.Editor;
            acDoc = AcApp.DocumentManager.MdiActiveDocument;
            LayerTableRecord ltr = common.GetLayer("0", acCurDb);
            common.SetCurrentLayer(ltr, acCurDb);
            //原点的拾取 
            BASE2D = common.ReadPoint2d();						//拾取原点
            X0 = BASE2D.X;								//坐标原点
            Y0 = BASE2D.Y;
            Polyline LW = new Polyline();
            for (I = 0; I < NN; I++)
            {
                // The polyline needs at least one point here; with no strips it stays empty before
                // it is added.
                LW.AddVertexAt(I, new Point2d(PLOT2D[0, I] + X0, PLOT2D[1, I] + Y0), 0, 0, 0);
            }

            LW.Closed = false;
            common.ToModelSpace(LW);

            double maxx = 0;
            double maxy = 0;
            for (I = 0; I < NN; I++)
            {
                if (PLOT2D[0, I] > maxx)
                    maxx = PLOT2D[0, I];
                if (PLOT2D[1, I] > maxy)
                    maxy = PLOT2D[1, I];
            }
            // Grid size rounds each maximum down and adds one. Example: a maximum coefficient of
            // 2.3 gives a 3-unit-wide grid.
            int maxxx = (int)maxx + 1;
            int maxyy = (int)maxy + 1;
            for (int i = 0; i < maxyy + 1; i++)
            {
                Point3d A0 = new Point3d(X0, Y0 + i, 0);
                Point3d A1 = new Point3d(X0 + maxxx, Y0 + i, 0);
                var l = new Line(A0, A1);
                l.ColorIndex = 8;
                common.ToModelSpace(l);
            }
            for (int i = 0; i < maxxx + 1; i++)
            {
                Point3d A0 = new Point3d(X0 + i, Y0, 0);
                Point3d A1 = new Point3d(X0 + i, Y0 + maxyy, 0);
                var l = new Line(A0, A1);
                l.ColorIndex = 8;
                common.ToModelSpace(l);
            }
            for (int i = 0; i < maxxx; i++)
            {
                Point3d A0 = new Point3d(X0 + i, Y0 + 0, 0);
                string a = i.ToString();
                common.ToModelSpace(common.DBText(A0, a, 0.3));
            }
            for (int i = 0; i < maxyy; i++)
            {
                Point3d A0 = new Point3d(X0 + 0, Y0 + i, 0);
                string a = i.ToString();
                common.ToModelSpace(common.DBText(A0, a, 0.3));
            }                                                  //输入X坐标在原点曲线上按照每隔1M标数值
            Point3d qs = new Point3d(maxxx / 2.0 + X0, -1 + Y0, 0);
            string aa = "动态分布系数αi";
            common.ToModelSpace(common.DBTextMid(qs, aa, 0.3));
            qs = new Point3d(-1 + X0, maxyy / 2.0 + Y0, 0);
            aa = "h";
            common.ToModelSpace(common.DBTextMid(qs, aa, 0.3));
        }
        public void DrawInertiaForceLabels(double F, double WJ)
        {
            string aa;
            Database acCurDb = HostApplicationServices.WorkingDatabase;
            common.SetCurrentLayerById(common.AddLayer("DZHGXL", 6, acCurDb), acCurDb);
            //原点的拾取 
            Point2d BASE2D = common.ReadPoint2d();                       //拾取原点
            double X0 = BASE2D.X;                             //坐标原点
            double Y0 = BASE2D.Y;
            Point3d A = new Point3d(X0, Y0, 0);
            // The two labels show the same force and moment with opposite signs for the two
            // directions; the moment value appears twice in each label.
            aa = "地震惯性力(←)," + F.ToString("F3") + "," + (-WJ).ToString("F3")+"," + (-WJ).ToString("F3");
            common.ToModelSpace(common.DBText(A, aa, 1));
            // The second label goes 3 units below the picked point.
            A = new Point3d(X0, Y0-3, 0);
            aa = "地震惯性力(→)," + (-F).ToString("F3") + "," + WJ.ToString("F3") + "," + WJ.ToString("F3");
            common.ToModelSpace(common.DBText(A, aa, 1));
            LayerTableRecord ltr = common.GetLayer("0", acCurDb);
            common.SetCurrentLayer(ltr, acCurDb);
        }

    }
}
