/*
 * Provides AutoCAD commands for building and exchanging a 2D finite-element model. They trace
 * closed boundaries into colored polylines, mesh the band between two polylines into
 * quadrilaterals, write 8-node and 4-node element input files, redraw a mesh from a text file,
 * plot a result curve, and draw material tables, title blocks, load regions and tables. Closed
 * lightweight polylines are the shared currency, and their color index carries the material number
 * from tracing, through export, and back in the mesh import. Drawing helpers such as ToModelSpace
 * open and commit their own transaction, which nests inside any transaction the caller holds.
 * Layer-switching commands pair AddLayer with SetCurrentLayerById, and all but QQ switch back to
 * layer "0" at the end; two static fields keep the next boundary color and the last accepted
 * number between commands.
 */
using System;
using System.IO;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.PlottingServices;
using System.Collections.Specialized; 

namespace DamStability.Loads
{
    /// <summary>
    /// Groups every command and helper in one class. Its two static fields keep their values across
    /// commands for as long as the assembly stays loaded, while the class has no instance state at
    /// all.
    /// </summary>
    class common
    {
        /// <summary>
        /// Next color index for traced boundaries. Both wsw and PTB read and advance it, so they
        /// draw from one shared sequence: tracing with wsw and then with PTB continues the
        /// numbering rather than restarting at 1.
        /// </summary>
        private static int _colorIndex = 1;
        /// <summary>
        /// Text of the last number ReadNumberInput parsed, offered as the prompt default next time.
        /// It is replaced only after a successful parse, so a bad entry leaves the previous default
        /// in place.
        /// </summary>
        private static string dDefaultValue = "2";

        /// <summary>
        /// wsw: traces one boundary per selected single-line text, using the text's insertion point
        /// as the internal point. Placing a label inside each region and selecting them all colors
        /// the regions in sequence, one color index per text.
        /// </summary>
        [CommandMethod("wsw")]
         public void TraceBoundaryFromTexts()
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            Entity ent = null;
            PromptSelectionResult res;
            // Any entity type can be selected, and the loop below filters them. A cancelled or
            // empty selection leaves Status other than OK, and the command ends without opening a
            // transaction.
            res=ed.GetSelection();     
            // This instance only serves as a type sample for the exact-type comparison and is
            // overwritten when a text is found.
            DBText acText= new DBText ();
            if (res.Status == PromptStatus.OK)
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    SelectionSet curSelSet = res.Value;
                    foreach (ObjectId id in curSelSet.GetObjectIds())
                    {
                        ent = trans.GetObject(id, OpenMode.ForRead, true) as Entity;
                        // The comparison uses exact runtime types, so objects of classes derived
                        // from DBText, such as attribute definitions, are skipped.
                        if (ent.GetType() == acText.GetType())
                        {
                            acText = trans.GetObject(id, OpenMode.ForRead, true) as DBText;
                            // Each call traces, appends and commits in its own transaction nested
                            // inside this one, and advances the color index. So every qualifying
                            // text consumes one color, even when two texts sit in the same region.
                            TraceBoundary_point(acText.Position);
                        }
                    }
                    // Nothing is modified through this transaction itself; committing closes it
                    // after the nested work.
                    trans.Commit();
                }
            }
        }
        /// <summary>
        /// Traces the closed boundary around a point and adds every returned polyline to model
        /// space with the current shared color and a 0.50 mm line weight. It echoes each polyline's
        /// vertices on the command line. Non-polyline results from the trace are dropped, and if
        /// nothing is found the color index is not advanced.
        /// </summary>
        public void TraceBoundary_point(Point3d p3)
        {
            Document mdiActiveDoc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = mdiActiveDoc.Editor;

            // The second argument asks the trace to detect islands, so one point can return an
            // outer boundary plus inner loops. The returned objects are not yet in the database,
            // which is why they are appended below.
            DBObjectCollection boundaries = ed.TraceBoundary(p3, true);
            if (boundaries.Count > 0)
            {
                Transaction trans = mdiActiveDoc.TransactionManager.StartTransaction();
                using (trans)
                {
                    BlockTable bt = trans.GetObject(mdiActiveDoc.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    foreach (DBObject obj in boundaries)
                    {
                        Polyline pl = obj as Polyline;
                        if (pl != null)
                        {
                            // _colorIndex is static, so it keeps rising for as long as the add-in
                            // stays loaded. Each traced region gets the next color index, and
                            // exports later write that color as the material number. Color indices
                            // run from 1 to 255, so after 255 the counter starts again at 1.
                            pl.ColorIndex = _colorIndex;

                            // Vertices follow a "_polygon " prefix as "(x y) " pairs with three
                            // decimals; for example, a vertex at (1.5, 2) prints "(1.500 2.000) ".
                            // No line break is written, so output for several polylines runs on
                            // together.
                            ed.WriteMessage("_polygon ");
                            for (int i = 0; i < pl.NumberOfVertices; i++)
                            {
                                Point3d p = pl.GetPoint3dAt(i);
                                ed.WriteMessage("(" + p.X.ToString("F3") + " " + p.Y.ToString("F3") + ") ");
                            }
                            // LineWeight050 is a fixed 0.50 mm weight set on the entity itself
                            // instead of taking the layer's weight.
                            pl.LineWeight = LineWeight.LineWeight050;

                            btr.AppendEntity(pl);
                            trans.AddNewlyCreatedDBObject(pl, true);
                        }
                    }
                    // The advance sits after the loop, so all polylines from one trace, outer loop
                    // and islands alike, share one color index and therefore one material number
                    // in the exports.
                    _colorIndex = _colorIndex % 255 + 1;
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// PFS: draws a 10 by 6 chart frame at a picked point, captions its axes, and reads data
        /// rows from a fixed text file. It draws the rows as an open polyline scaled to fit the
        /// frame, labelling each vertex with its original values.
        /// </summary>
        [CommandMethod("PFS")]
        static public void plot_Fs()
        {
            // On cancel ReadPoint2d returns (0, 0), so the chart is still drawn, anchored at the
            // origin.
            Point2d p2 = ReadPoint2d();
            {
                double x = p2.X;
                double y = p2.Y;
                // The four lines run clockwise from the picked point: up, right, down and back.
                // They form a rectangle 10 wide and 6 tall with the picked point at its lower
                // left.
                ToModelSpace(Line(new Point3d(x, y, 0), new Point3d(x, y + 6, 0)));
                ToModelSpace(Line(new Point3d(x, y + 6, 0), new Point3d(x + 10, y + 6, 0)));
                ToModelSpace(Line(new Point3d(x + 10, y + 6, 0), new Point3d(x + 10, y, 0)));
                ToModelSpace(Line(new Point3d(x + 10, y, 0), new Point3d(x, y, 0)));
                // The horizontal caption is centered 0.4 below the bottom edge, and the rotated
                // caption 0.4 left of the left edge at mid-height.
                ToModelSpace(DBTextMid(new Point3d(x + 5, y - 0.4, 0), "Fs", 0.3));
                ToModelSpace(DBTextVertical(new Point3d(x - 0.4, y + 3, 0), "Max_dis(m)", 0.3));
                // Input file: the first line is the row count, then one comma-separated row of at
                // least three numbers per line. The reader is closed when the command ends.
                using StreamReader streamRd = File.OpenText("C:\\CYDAREL\\Fs.txt");
                // The first line gives the row count. int.Parse throws on anything else, which
                // ends the command after the frame is drawn but before any curve.
                string s0 = streamRd.ReadLine();
                int rowCount = int.Parse(s0);
                // There must be at least one row. With zero rows the [rowCount-1] lookups below fall
                // outside the array.
                double[,] rows = new double[rowCount, 3];
                for (int i = 0; i < rowCount; i++)
                {
                    // A missing line makes s1 null, so Split fails. A row with fewer than three
                    // fields fails at s[j], and fields past the third are ignored.
                    string s1 = streamRd.ReadLine();
                    //利用逗号 分离字符串
                    string[] s = s1.Split(',');
                    for (int j = 0; j < 3; j++)
                        rows[i, j] = double.Parse(s[j]);
                }
                double rangeX;
                double rangeY;
               
                        // The ranges come from the first and last rows, not from the minimum and
                        // maximum. Values are therefore scaled on the assumption that rows run
                        // monotonically, and any row outside that span lands outside the frame.
                        rangeX = rows[rowCount - 1, 0] - rows[0, 0];
                        rangeY = rows[rowCount - 1, 1] - rows[0, 1];
                   
                Polyline curve = new Polyline();
                double px;
                double py;
                
                
                        
                       
                for (int i = 0; i < rowCount; i++)
                        {
                             // Maps x into [x+0.5, x+9.5] and y into [y+0.5, y+5.5], leaving a 0.5
                             // margin inside the frame. Example: rows running from (0, 1) to (2,
                             // 3) with the frame at (100, 50) put the row (1, 2) at px =
                             // 1/2*9+0.5+100 = 105 and py = 1/2*5+0.5+50 = 53.
                             px = (rows[i, 0] - rows[0, 0]) / rangeX * 9 + 0.5 + x;
                             py = (rows[i, 1] - rows[0, 1]) / rangeY * 5+ 0.5 + y;
                            // Zero bulge and widths give straight segments of default width; the
                            // curve stays open because Closed is never set.
                            curve.AddVertexAt(i, new Point2d(px, py), 0, 0, 0);
                            Point3d labelPoint = new Point3d(px, py, 0);
                            // Each label shows the raw file values with default number formatting
                            // at height 0.2, left-aligned at its vertex.
                            ToModelSpace(DBText(labelPoint, "(" + rows[i, 0] + "," + rows[i, 1] + ")", 0.2));
                        }
               
                // The curve is appended once, after all vertices are in place, whereas each label
                // was appended one by one inside the loop.
                ToModelSpace(curve);
            }
        }
        /// <summary>
        /// inp: writes an 8-node element input file from selected closed polylines and material
        /// texts. Two passes over the selection first size the arrays and then fill them, and
        /// coincident node slots are merged and renumbered. The file receives a count header,
        /// material lines, node lines, element lines and boundary-code lines, in that order, and
        /// each node is labelled in the drawing.
        /// </summary>
        [CommandMethod("inp")]
        public void ExportEightNodeInput()
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            //创建一个文件对象
            using FileStream fileStream = new FileStream("C:\\CYDAREL\\ctinput.txt", FileMode.Create);
            //创建一个写入流对象
            using StreamWriter writer = new StreamWriter(fileStream);

            Entity ent = null;
            DBText acText = new DBText();
            PromptSelectionResult res;
            // The output file was already created and truncated before this prompt, so a cancelled
            // selection leaves it empty.
            res = ed.GetSelection();
            Polyline acPoly = new Polyline();
            // Fixed model coordinates of the left edge, right edge and base, used only in the
            // boundary-code pass. Model edges must lie on these lines for their nodes to receive
            // zero codes.
            double leftX = -20;
            double rightX = 20;
            double baseY = 0;
            if (res.Status == PromptStatus.OK)
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    SelectionSet curSelSet = res.Value;
                    int elementCount = 0;
                    int materialCount = 0;
                    foreach (ObjectId id in curSelSet.GetObjectIds())
                    {
                        ent = trans.GetObject(id, OpenMode.ForRead, true) as Entity;
                        // The exact-type test accepts only lightweight Polyline objects. Old-style
                        // 2D and 3D polylines, and open polylines, are not counted as elements.
                        if (ent.GetType() == acPoly.GetType())
                        {
                            acPoly = trans.GetObject(id, OpenMode.ForRead, true) as Polyline;
                            if (acPoly.Closed)
                            {
                                elementCount++;
                            }
                        }
                        // Material texts are recognized only by layer "Materials" and exact DBText
                        // type, independently of the polyline test. That layer is where the MA
                        // command puts its rows.
                        if (ent.Layer == "Materials")
                        {
                            if (ent.GetType() == acText.GetType())
                            {
                                materialCount++;
                            }
                        }

                    }
                    // elements holds 10 rows per element column: the element number, eight node
                    // slot numbers and the color index. nodes holds an id row plus x and y rows
                    // for each slot, with eight slots reserved for every element.
                    string[] materials = new string[materialCount];
                    int[,] elements = new int[10, elementCount];//存储的是单元的编号
                    double[,] nodes = new double[3, elementCount * 8];//存储的是节点的坐标
                    // Both counters restart so that the second pass, which visits the selection in
                    // the same order, refills exactly the columns the first pass counted.
                    elementCount = 0;
                    materialCount = 0;
                    foreach (ObjectId id in curSelSet.GetObjectIds())
                    {
                        ent = trans.GetObject(id, OpenMode.ForRead, true) as Entity;
                        if (ent.GetType() == acPoly.GetType())
                        {
                            acPoly = trans.GetObject(id, OpenMode.ForRead, true) as Polyline;
                            if (acPoly.Closed)
                            {
                                // Rows 1 to 8 hold this element's 1-based slot numbers
                                // elementCount*8+1 to elementCount*8+8. Row 9 holds the polyline
                                // color index, which becomes the element's material column. The
                                // boundary tracing commands give each traced region its own color
                                // index.
                                elements[0, elementCount] = elementCount + 1;
                                elements[1, elementCount] = elementCount * 8 + 1; elements[2, elementCount] = elementCount * 8 + 2; elements[3, elementCount] = elementCount * 8 + 3;
                                elements[4, elementCount] = elementCount * 8 + 4; elements[5, elementCount] = elementCount * 8 + 5; elements[6, elementCount] = elementCount * 8 + 6;
                                elements[7, elementCount] = elementCount * 8 + 7; elements[8, elementCount] = elementCount * 8 + 8; elements[9, elementCount] = acPoly.ColorIndex;
                                // A polyline with fewer than eight vertices is read as a
                                // four-corner quad: corners go to even slots 0, 2, 4 and 6, and
                                // the odd slots get edge midpoints. Example: corners (0,0), (2,0),
                                // (2,2) and (0,2) give midside slots (1,0), (2,1), (1,2) and
                                // (0,1), with provisional ids 2, 4, 6 and 8 in the first element.
                                if (acPoly.NumberOfVertices < 8)
                                {
                                    for (int fi = 0; fi < acPoly.NumberOfVertices; fi++)
                                    {
                                        Point3d vertex = acPoly.GetPoint3dAt(fi);
                                        // The provisional id is the 1-based slot number; merging
                                        // may zero it, and renumbering later replaces it.
                                        nodes[0, elementCount * 8 + fi * 2] = elementCount * 8 + fi * 2 + 1;
                                        nodes[1, elementCount * 8 + fi * 2] = vertex.X;
                                        nodes[2, elementCount * 8 + fi * 2] = vertex.Y;
                                    }
                                    nodes[0, elementCount * 8 + 1] = elementCount * 8 + 1 + 1;
                                    nodes[1, elementCount * 8 + 1] = (nodes[1, elementCount * 8] + nodes[1, elementCount * 8 + 2]) / 2;
                                    nodes[2, elementCount * 8 + 1] = (nodes[2, elementCount * 8] + nodes[2, elementCount * 8 + 2]) / 2;

                                    nodes[0, elementCount * 8 + 3] = elementCount * 8 + 3 + 1;
                                    nodes[1, elementCount * 8 + 3] = (nodes[1, elementCount * 8 + 4] + nodes[1, elementCount * 8 + 2]) / 2;
                                    nodes[2, elementCount * 8 + 3] = (nodes[2, elementCount * 8 + 4] + nodes[2, elementCount * 8 + 2]) / 2;

                                    nodes[0, elementCount * 8 + 5] = elementCount * 8 + 5 + 1;
                                    nodes[1, elementCount * 8 + 5] = (nodes[1, elementCount * 8 + 4] + nodes[1, elementCount * 8 + 6]) / 2;
                                    nodes[2, elementCount * 8 + 5] = (nodes[2, elementCount * 8 + 4] + nodes[2, elementCount * 8 + 6]) / 2;

                                    nodes[0, elementCount * 8 + 7] = elementCount * 8 + 7 + 1;
                                    nodes[1, elementCount * 8 + 7] = (nodes[1, elementCount * 8] + nodes[1, elementCount * 8 + 6]) / 2;
                                    nodes[2, elementCount * 8 + 7] = (nodes[2, elementCount * 8] + nodes[2, elementCount * 8 + 6]) / 2;
                                }
                                else
                                {
                                    // With eight or more vertices, the polyline is taken to
                                    // already hold its midside points, which are copied to the
                                    // slots in drawing order. Corners and midpoints must therefore
                                    // alternate along the polyline, as in the quad branch.
                                    for (int fi = 0; fi < acPoly.NumberOfVertices; fi++)
                                    {
                                        Point3d vertex = acPoly.GetPoint3dAt(fi);
                                        nodes[0, elementCount * 8 + fi] = elementCount * 8 + fi + 1;
                                        nodes[1, elementCount * 8 + fi] = vertex.X;
                                        nodes[2, elementCount * 8 + fi] = vertex.Y;
                                    }
                                }
                                // Only closed polylines advance the count, matching the first
                                // pass.
                                elementCount++;
                            }
                        }
                        if (ent.Layer == "Materials")
                        {
                            if (ent.GetType() == acText.GetType())
                            {
                                acText = trans.GetObject(id, OpenMode.ForRead, true) as DBText;
                                // The raw text is kept here; it is split on '-' when the material
                                // lines are written.
                                materials[materialCount] = acText.TextString;
                                materialCount++;
                            }
                        }
                    }
                    //对节点进行压缩,首先计算节点数量

                    int[] nodeMap = new int[elementCount * 8 + 1];
                    // Each of the elementCount*8 node slots is looked up by its 1-based slot
                    // number, so this map has one spare entry at index 0. Every slot starts by
                    // pointing at itself.
                    for (int ix = 0; ix < elementCount * 8 + 1; ix++)
                    {
                        nodeMap[ix] = ix;
                    }
                    // Every pair of slots is compared, so the cost grows with the square of the
                    // slot count. Points closer than 0.001 are one node: the later slot's id is
                    // zeroed and its map entry is copied from the earlier slot's. Because ix
                    // rises, each entry ends up pointing at the lowest slot at that position.
                    // Example: if slots 3, 9 and 14 coincide, ix = 2 sets map[9] and map[14] to 3,
                    // and ix = 8 sets map[14] again to map[9], which is 3.
                    for (int ix = 0; ix < elementCount * 8 - 1; ix++)
                    {
                        for (int jx = ix + 1; jx < elementCount * 8; jx++)
                        {
                            double x11 = nodes[1, ix];
                            double y11 = nodes[2, ix];
                            double x12 = nodes[1, jx];
                            double y12 = nodes[2, jx];
                            double r = Math.Sqrt((x11 - x12) * (x11 - x12) + (y11 - y12) * (y11 - y12));
                            if (r < 0.001)
                            {
                                nodes[0, jx] = 0;
                                nodeMap[jx + 1] = nodeMap[ix + 1];
                            }
                        }

                    }
                    // Surviving slots, those with a nonzero id, are renumbered 1, 2, 3 and so on
                    // in slot order, and n ends as the node count. Example: if element 1 keeps all
                    // eight slots and element 2 shares three of them, element 2's other five slots
                    // become nodes 9 to 13.
                    int n = 0;
                    for (int ix = 0; ix < elementCount * 8; ix++)
                    {
                        if (nodes[0, ix] > 0)
                        {
                            n++;
                            nodes[0, ix] = n;
                        }
                    }
                    // Header line: node count, element count and material count, separated by " ,
                    // ".
                    writer.WriteLine(n + " , " + elementCount + " , " + materialCount);
                    // Materials are written from the last one read back to the first, reversing
                    // selection order. Each text is split on '-', field 0 is dropped, and a
                    // literal 0.0 goes after field 2. The default MA row
                    // "1-20.0-20.0-23.0-1.0e6-0.2" yields "20.0 , 20.0 , 0.0 , 23.0 , 1.0e6 ,
                    // 0.2". A value containing its own '-', such as a negative number, shifts the
                    // fields.
                    for (int j = materialCount - 1; j >= 0; j--)
                    {

                        string[] fields = materials[j].Split('-');
                        writer.WriteLine(fields[1] + " , " + fields[2] + " , 0.0 , " + fields[3] + " , " + fields[4] + " , " + fields[5]);
                    }
                    // AddLayer returns ObjectId.Null when node_label already exists, but it then
                    // makes that layer current itself. Because SetCurrentLayerById ignores the
                    // Null id, the labels land on node_label either way.
                    ObjectId labelLayer = AddLayer("node_label", 3, db);
                    SetCurrentLayerById(labelLayer, db);
                    for (int ix = 0; ix < elementCount * 8; ix++)
                    {
                        if (nodes[0, ix] > 0)
                        {
                            // One line per surviving node: final id, x, y. Slot order and id order
                            // agree here, so node lines come out in ascending id order.
                            writer.WriteLine(nodes[0, ix] + " , " + nodes[1, ix] + " , " + nodes[2, ix]);

                            // Each label is the final id, centered on the node at height 0.1 and
                            // appended through its own transaction nested in trans.
                            ToModelSpace(DBTextMid(new Point3d(nodes[1, ix], nodes[2, ix], 0), nodes[0, ix].ToString(), 0.1));
                        }
                    }
                    LayerTableRecord layer = GetLayer("0", db);
                    SetCurrentLayer(layer, db); 
                    // Element row: element number, then the eight node numbers, then the
                    // polyline's color index. Each node number is resolved in two steps. The slot
                    // goes through nodeMap to the surviving slot, and that slot's renumbered id is
                    // read back with the -1 converting to a 0-based column.
                    for (int ix = 0; ix < elementCount; ix++)
                    {
                        // Example: if element 2's first slot, number 9, coincides with slot 3,
                        // then nodeMap[9] is 3, and nodes[0, 2] holds slot 3's final id, which is
                        // the value written.
                        writer.WriteLine(elements[0, ix] + " , " + nodes[0, nodeMap[elements[1, ix]] - 1] + " , " + nodes[0, nodeMap[elements[2, ix]] - 1] + " , " + nodes[0, nodeMap[elements[3, ix]] - 1] + " , " + nodes[0, nodeMap[elements[4, ix]] - 1] + " , " + nodes[0, nodeMap[elements[5, ix]] - 1]
                            + " , " + nodes[0, nodeMap[elements[6, ix]] - 1] + " , " + nodes[0, nodeMap[elements[7, ix]] - 1] + " , " + nodes[0, nodeMap[elements[8, ix]] - 1] + " , " + elements[9, ix]);
                    }
                    // Boundary codes for each node. A node gets a new running code in a1 unless it
                    // lies within 0.001 of x = -20 or x = 20, and a new code in a2 unless it lies
                    // within 0.001 of y = 0. One counter, code, feeds both columns. Example: an
                    // interior node after code = 4 gets a1 = 5 and a2 = 6. A node on x = -20 above
                    // the base gets a1 = 0 and a2 = 5.
                    int code = 0;
                    for (int ix = 0; ix < elementCount * 8; ix++)
                    {
                        if (nodes[0, ix] > 0)
                        {
                            double dx1 = Math.Abs(nodes[1, ix] - leftX);
                            double dx2 = Math.Abs(nodes[1, ix] - rightX);
                            double dy2 = Math.Abs(nodes[2, ix] - baseY);
                            int a1 = 0, a2 = 0;
                            // A corner on x = 20 at y = 0 fails both tests, so it gets zeros in
                            // both columns and uses no code.
                            if (dx1 > 0.001 && dx2 > 0.001)
                            {
                                code++;
                                a1 = code;
                            }
                            if (dy2 > 0.001 )
                            {
                                code++;
                                a2 = code;
                            }
                            writer.WriteLine(nodes[0, ix] + " , " + a1 + " , " + a2);

                        }
                    }
                    
                    // Committing also keeps the node labels, whose nested transactions were
                    // committed into this one; without it they would be rolled back.
                    trans.Commit();
                }
            }
            writer.Close();//必须关闭 否则文件会损坏
            fileStream.Close();


        }
        /// <summary>
        /// MA: asks for a material count and a point, then writes a header and that many editable
        /// default material rows on layer "Materials", the layer from which the inp export reads
        /// materials.
        /// </summary>
        [CommandMethod("MA")]
        public void SSR_TUNNEL_MAT()
        {
            Database db = HostApplicationServices.WorkingDatabase;
            double count = ReadNumberInput();
            Point2d p2 = ReadPoint2d();
            double x = p2.X;
            double y = p2.Y;
            // The header gives the field order that inp reads after splitting on '-'. It is drawn
            // before the layer switch, so it goes on whichever layer is current at that moment,
            // not necessarily "Materials".
            ToModelSpace(DBTextMid(new Point3d(x, y, 0), "n-φ-c(kPa)-gama-E(kPa)-μ", 3));
            // If "Materials" already exists, AddLayer returns Null after making it current, so the
            // next call does nothing.
            ObjectId layerId = AddLayer("Materials", 6, db);
            SetCurrentLayerById(layerId, db);
            // count comes from free text, so a fractional count rounds up in this loop. Each
            // material row sits 5 units below the previous one and starts with the default
            // parameter set for the user to edit.
            for (int n = 0; n < count; n++)
            {
                // Row n+1 sits (n+1)*5 below the point, so the first row is 5 below and the third
                // 15 below, at text height 3. The leading row number is field 0, which inp drops.
                ToModelSpace(DBTextMid(new Point3d(x, y - (n + 1) * 5, 0), (n + 1).ToString() + "-20.0-20.0-23.0-1.0e6-0.2", 3));
            }
            // Restores layer "0" as current.
            LayerTableRecord layer = GetLayer("0", db);
            SetCurrentLayer(layer, db); 
        }
        /// <summary>
        /// Prompts for a number as free text and returns it. On cancel, or on text that
        /// double.Parse rejects, it returns 1 and keeps the stored default; only a successful parse
        /// updates dDefaultValue. Example: entering "3.5" returns 3.5 and offers "3.5" next time,
        /// while entering "abc" shows an alert and returns 1.
        /// </summary>
        public double ReadNumberInput()
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            Document doc = Application.DocumentManager.MdiActiveDocument;

            double v = 1;

            PromptStringOptions options = new PromptStringOptions("\n请输入数字: ");
            options.AllowSpaces = true;
            options.DefaultValue = dDefaultValue;
            PromptResult result = doc.Editor.GetString(options);

            //Status状态值是枚举法enum PromptStatus
            if (result.Status != PromptStatus.OK)
            {
                // Cancel writes "Error" to the command line and falls through to return 1, so MA
                // then draws one row.
                ed.WriteMessage("Error");
            }
            else
            {
                try
                {
                    // double.Parse follows the current culture's number format.
                    v = double.Parse(result.StringResult);
                    dDefaultValue = result.StringResult;
                }
                catch
                {
                    Alert("输入错误！");
                }
            }
            return v;
        }
        /// <summary>
        /// ty: exports a 4-node element file using the same two-pass fill, 0.001 merge and
        /// renumbering as inp, but with four slots per element. It writes no materials, element
        /// numbers, boundary codes or drawing labels. Its node-then-element layout is the one the
        /// mesh command reads back.
        /// </summary>
        [CommandMethod("ty")]
        public void ExportFourNodeInput()
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

            //创建一个文件对象
            using FileStream fileStream = new FileStream("C:\\CYDAREL\\ctinput_ele.txt", FileMode.Create);
            //创建一个写入流对象
            using StreamWriter writer = new StreamWriter(fileStream);

            Entity ent = null;
            PromptSelectionResult res;
            // As in inp, the file already exists at this point, so a cancelled selection leaves it
            // empty.
            res = ed.GetSelection();
             Polyline acPoly = new Polyline();

            if (res.Status == PromptStatus.OK)
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    SelectionSet curSelSet = res.Value;
                    int elementCount = 0;
                    foreach (ObjectId id in curSelSet.GetObjectIds())
                    {
                        ent = trans.GetObject(id, OpenMode.ForRead, true) as Entity;
                        if (ent.GetType() == acPoly.GetType())
                        {
                            acPoly = trans.GetObject(id, OpenMode.ForRead, true) as Polyline;
                            if (acPoly.Closed)
                            {
                                elementCount++;
                            }
                        }
                    }
                    int[,] elements = new int[6, elementCount];//存储的是单元的编号
                    double[,] nodes = new double[3, elementCount * 4];//存储的是节点的坐标
                    elementCount = 0;
                    foreach (ObjectId id in curSelSet.GetObjectIds())
                    {
                        ent = trans.GetObject(id, OpenMode.ForRead, true) as Entity;
                        if (ent.GetType() == acPoly.GetType())
                        {
                            acPoly = trans.GetObject(id, OpenMode.ForRead, true) as Polyline;
                            if (acPoly.Closed)
                            {
                                elements[0, elementCount] = elementCount + 1;
                                elements[1, elementCount] = elementCount * 4 + 1; elements[2, elementCount] = elementCount * 4 + 2; elements[3, elementCount] = elementCount * 4 + 3;
                                elements[4, elementCount] = elementCount * 4 + 4; elements[5, elementCount] = acPoly.ColorIndex;

                                    // Vertices go straight into the element's four slots, so each
                                    // closed polyline is taken as a quadrilateral with its corners
                                    // in drawing order.
                                    for (int fi = 0; fi < acPoly.NumberOfVertices; fi++)
                                    {
                                        Point3d vertex = acPoly.GetPoint3dAt(fi);
                                        nodes[0, elementCount * 4 + fi] = elementCount * 4 + fi + 1;
                                        nodes[1, elementCount * 4 + fi] = vertex.X;
                                        nodes[2, elementCount * 4 + fi] = vertex.Y;

                                    }
                                elementCount++;
                            }
                        }
                    }
                    int[] nodeMap = new int[elementCount * 4 + 1];
                    for (int ix = 0; ix < elementCount * 4 + 1; ix++)
                    {
                        nodeMap[ix] = ix;
                    }
                    for (int ix = 0; ix < elementCount * 4 - 1; ix++)
                    {
                        for (int jx = ix + 1; jx < elementCount * 4; jx++)
                        {
                            double x11 = nodes[1, ix];
                            double y11 = nodes[2, ix];
                            double x12 = nodes[1, jx];
                            double y12 = nodes[2, jx];
                            double r = Math.Sqrt((x11 - x12) * (x11 - x12) + (y11 - y12) * (y11 - y12));
                            if (r < 0.001)
                            {
                                nodes[0, jx] = 0;
                                nodeMap[jx + 1] = nodeMap[ix + 1];
                            }
                        }

                    }
                    int n = 0;
                    for (int ix = 0; ix < elementCount * 4; ix++)
                    {
                        if (nodes[0, ix] > 0)
                        {
                            n++;
                            nodes[0, ix] = n;
                        }
                    }
                    // Output starts with the node count, then one "x , y" line per node in id
                    // order; ids are implied by line order.
                    writer.WriteLine(n);
                    for (int ix = 0; ix < elementCount * 4; ix++)
                    {
                        if (nodes[0, ix] > 0)
                        {
                            writer.WriteLine(nodes[1, ix] + " , " + nodes[2, ix]);
                        }
                    }
                    // Then come the element count and one line per element: four node ids and the
                    // color index. mesh treats the last field as the color and the rest as ids, so
                    // this file can be redrawn with it.
                    writer.WriteLine(elementCount );
                    for (int ix = 0; ix < elementCount ; ix++)
                    {
                        // Node ids are resolved through nodeMap exactly as in the 8-node export, so
                        // merged corners point at the surviving node.
                        writer.WriteLine(nodes[0, nodeMap[elements[1, ix]] - 1] + " , " + nodes[0, nodeMap[elements[2, ix]] - 1] + " , " + nodes[0, nodeMap[elements[3, ix]] - 1] + " , " + nodes[0, nodeMap[elements[4, ix]] - 1] + " , " + elements[5, ix]);
                        
                        
                    }

                    trans.Commit();
                }
            }
            writer.Close();//必须关闭 否则文件会损坏
            fileStream.Close();


        }
        /// <summary>
        /// lld: meshes the band between two picked polylines into NUM by NUM closed quadrilaterals.
        /// Each polyline is split into NUM equal lengths, and points with the same index are joined
        /// by straight rungs. Each rung is then split into NUM cells that grow geometrically from
        /// the first polyline towards the second.
        /// </summary>
        [CommandMethod("lld")]
        public void line_div()
        {
            // NUM sets both the number of intervals along the polylines and the number of cells
            // per rung, so the command makes NUM² = 100 cells.
            int NUM = 10;//纵横份数
            double edgeRatio = 10.0;//近密远疏的边缘密度:NUM份为一倍

            // Growth ratio between successive cells, chosen so the last of NUM cells is edgeRatio
            // times the first. With NUM = 10 and edgeRatio = 10 the ratio is 10^(1/9), about
            // 1.2915, and the last cell is 1.2915^9 = 10 times the first.
            double growth = Math.Log10(edgeRatio) / (NUM - 1);
            growth = Math.Pow(10, growth);
            double firstCell = 1;
            //注意等于1的情况 需特殊考虑 
            if (growth == 1)
            {
               // growth is exactly 1 only when edgeRatio is 1. The closed-form sum would then
               // divide by zero, so the first cell is set to an even share of 1/NUM instead.
               firstCell = 1.0f / (NUM * 1.0f);
            }
            else
            {
               // First cell as a fraction of the whole length: (1 - r) / (1 - r^NUM). For r ≈
               // 1.2915 and NUM = 10 this is about 0.0245 of the line.
               firstCell = (1 - growth) / (1 - Math.Pow(growth, NUM));
            }

            // GetPolyLine returns a clone outside the database, so Length and GetPointAtDist work
            // after its transaction has ended. A cancelled pick ends the command before the second
            // prompt.
            Polyline pl1=GetPolyLine();
            if (pl1 == null)
                return;
            double length1 = pl1.Length;
            double[,] point1 = new double[NUM+1, 2];
            for (int it = 0; it < NUM + 1; it++)
            {
                // Points are spaced by equal arc length. The fraction is computed in single
                // precision, and the clamp keeps rounding from pushing the distance past the
                // curve's end.
                double dist = length1 * (it * 1.0f / NUM);
                if (dist > length1) dist = length1;
                Point3d p3 = pl1.GetPointAtDist(dist);
                point1[it, 0] =p3.X;
                point1[it, 1] = p3.Y;
                
            }
            // The two polylines pair up from their start points: point it on one joins point it on
            // the other. If they are drawn in opposite directions, the rungs cross.
            Polyline pl2 = GetPolyLine();
            if (pl2 == null)
                return;
            double length2 = pl2.Length;
            double[,] point2 = new double[NUM+1, 2];
            for (int it = 0; it < NUM + 1; it++)
            {
                double dist2 = length2 * (it * 1.0f / NUM);
                if (dist2 > length2) dist2 = length2;
                Point3d p32 = pl2.GetPointAtDist(dist2);
                
                point2[it, 0] = p32.X;
                point2[it, 1] = p32.Y;

                
            }
            
            double[,,] point3 = new double[NUM + 1, NUM + 1, 2]; 
            for(int it = 0; it < NUM + 1; it++)
            {
                //声明线1 2
                Point3d p3 = new Point3d (point1[it, 0], point1[it, 1], 0);
                Point3d p4 = new Point3d(point2[it, 0], point2[it, 1], 0);
                // The rung is a temporary straight line between matching points and is never added
                // to the drawing; it only supplies GetPointAtDist along its length.
                Line rung = new Line(p3, p4);
                for (int it2 = 0; it2 < NUM + 1; it2++)
                {
                    //计算线必须 要有新的插值
                    double dist3 = rung.Length * firstCell * (1 - Math.Pow(growth, it2)) / (1 - growth);
                    // The distance to step it2 is the geometric sum firstCell*(1 - r^it2)/(1 - r),
                    // times the rung length. With r ≈ 1.2915, step 2 reaches about 0.0245*(1 +
                    // 1.2915) ≈ 0.056 of the rung, and step NUM reaches the full length; the clamp
                    // absorbs rounding past the end.
                    if (dist3 > rung.Length) dist3 = rung.Length;
                    Point3d p33 = rung.GetPointAtDist(dist3);
                    point3[it,it2, 0] = p33.X;
                    point3[it,it2, 1] = p33.Y;


                }
            }
            // de2 walks between rungs and de along a rung. The four vertices go around the cell as
            // (de2, de), (de2, de+1), (de2+1, de+1), (de2+1, de). The cells are closed, so inp and
            // ty accept them as elements, with corners in this order.
            for(int de2=0; de2 < NUM; de2++)
            {
                for(int de=0;de <NUM;de++)
                {
                    Polyline cell = new Polyline();
                    cell.AddVertexAt(0, new Point2d(point3[de2, de, 0], point3[de2, de, 1]), 0, 0, 0);
                    cell.AddVertexAt(1, new Point2d(point3[de2, de + 1, 0], point3[de2, de + 1, 1]), 0, 0, 0);
                    cell.AddVertexAt(2, new Point2d(point3[de2 + 1, de + 1, 0], point3[de2 + 1, de + 1, 1]), 0, 0, 0);
                    cell.AddVertexAt(3, new Point2d(point3[de2 + 1, de, 0], point3[de2 + 1, de, 1]), 0, 0, 0);
                    cell.Closed = true;
                    ToModelSpace(cell);

                }
            }
        }
       
        
        /// <summary>
        /// mesh: redraws elements from a fixed text file in the layout ty writes. That layout is a
        /// node count, "x , y" lines, an element count, then lines of 1-based node ids ending in a
        /// color index. Each element becomes a closed polyline with that color.
        /// </summary>
        [CommandMethod("mesh")]
        static public void autocad_mesh()
        {
            using StreamReader streamRd = File.OpenText("C:\\CYDAREL\\mesh.txt");
            //节点坐标
            string s0 = streamRd.ReadLine();
            // int.Parse and double.Parse accept leading and trailing spaces, so fields from " ,
            // "-separated output parse directly.
            int nodeCount = int.Parse(s0);
                double[,] nodes =new double[nodeCount,2];
            for (int i = 0; i < nodeCount; i++)
            {
                string s1 = streamRd.ReadLine();
                //利用逗号 分离字符串
                string[] s = s1.Split(',');
                    for (int j = 0; j < 2; j++)
                        nodes[i, j] = double.Parse(s[j]);

            
            }
            string s2 = streamRd.ReadLine();
            int elementCount = int.Parse(s2);
            for (int i2 = 0; i2 < elementCount; i2++)
            { 
            string s1 = streamRd.ReadLine();
            //利用逗号 分离字符串
            string[] s = s1.Split(',');
            // Every field but the last is a node id, so an element line may list any number of
            // nodes; each id is turned into a 0-based row of the node table.
            int fieldCount = s.Length;
                Polyline pl1 = new Polyline();
                for (int i = 0; i < fieldCount - 1; i++)
                {
                    int node = int.Parse(s[i])-1;
                    pl1.AddVertexAt(i, new Point2d(nodes[node, 0], nodes[node, 1]), 0, 0, 0);
                  
                }
                pl1.Closed = true;
                // The last field becomes the color index, restoring the material color that the
                // exports wrote from ColorIndex.
                pl1.ColorIndex= int.Parse(s[fieldCount-1]);
                ToModelSpace(pl1);
            }
        }

            /// <summary>
            /// PPA: prints a picked polyline's vertices after a "_polygon " prefix, in the same
            /// format as the tracing commands.
            /// </summary>
            [CommandMethod("PPA")]
        public void ExportPolygonCommand()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;

            Polyline pl = GetPolyLine();
            if (pl == null)
                return;
            // Nothing is added to the drawing, and no line break follows the coordinates.
            ed.WriteMessage("_polygon ");
            for (int i = 0; i < pl.NumberOfVertices; i++)
            {
                Point3d p = pl.GetPoint3dAt(i);
                ed.WriteMessage("(" + p.X.ToString("F3") + " " + p.Y.ToString("F3") + ") ");
            }
        }
        [CommandMethod("PPC")]
        public void ExportCutPolygonCommand()
        {

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;

            Polyline pl = GetPolyLine();
            if (pl == null)
                return;
            // Only this prefix differs from PPA.
            ed.WriteMessage("_cutpoly ");
            for (int i = 0; i < pl.NumberOfVertices; i++)
            {
                Point3d p = pl.GetPoint3dAt(i);
                ed.WriteMessage("(" + p.X.ToString("F3") + " " + p.Y.ToString("F3") + ") ");
            }
        }
        /// <summary>
        /// 选择一条多段线
        /// </summary>
        /// <returns></returns>
        static public Polyline GetPolyLine()
        {
            var ed = Application.DocumentManager.MdiActiveDocument.
                                     Editor;
            Polyline res = null;
            using (Transaction trans = Application.DocumentManager.
                                                      MdiActiveDocument.
                                                      Database.
                                                      TransactionManager.
                                                      StartTransaction())
            {
                var prEntity = new PromptEntityOptions("选择多段线");
                prEntity.SetRejectMessage("对象必须是多段线！");
                // Only polylines can be picked. A cancelled pick returns null, and the callers
                // stop on it. The polyline is used after this transaction ends, so a copy outside
                // the database is returned.
                prEntity.AddAllowedClass(typeof(Polyline), false);
                PromptEntityResult per = ed.GetEntity(prEntity);
                if (per.Status == PromptStatus.OK)
                    res = trans.GetObject(per.ObjectId, OpenMode.ForRead).Clone()
                                                                 as Polyline;
                trans.Commit();
            }
            return res;
        }


        /// <summary>
        /// PTB: does the same tracing as TraceBoundary_point, but asks for the internal point, and
        /// shares the color sequence with wsw. A cancelled pick ends the command without advancing
        /// the color.
        /// </summary>
        [CommandMethod("PTB")]
        public void TraceBoundary_plaxis()
        {
            Document mdiActiveDoc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = mdiActiveDoc.Editor;

            PromptPointResult res = ed.GetPoint("\nSelect internal point: ");
            if (res.Status != PromptStatus.OK)
                return;
            DBObjectCollection boundaries = ed.TraceBoundary(res.Value, true);
            if (boundaries.Count > 0)
            {
                Transaction trans = mdiActiveDoc.TransactionManager.StartTransaction();
                using (trans)
                {
                    BlockTable bt = trans.GetObject(mdiActiveDoc.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    foreach (DBObject obj in boundaries)
                    {
                        Polyline pl = obj as Polyline;
                        if (pl != null)
                        {
                            pl.ColorIndex = _colorIndex;
                            
                                ed.WriteMessage("_polygon ");
                                for (int i = 0; i < pl.NumberOfVertices; i++)
                                {
                                    Point3d p = pl.GetPoint3dAt(i);
                                    ed.WriteMessage("(" + p.X.ToString("F3") + " " + p.Y.ToString("F3") + ") ");
                                }

                            pl.LineWeight = LineWeight.LineWeight050;

                            btr.AppendEntity(pl);
                            trans.AddNewlyCreatedDBObject(pl, true);
                        }
                    }
                    _colorIndex = _colorIndex % 255 + 1;
                    trans.Commit();
                }
            }
        }
        /// <summary>
        /// 输出点坐标
        /// </summary>
        [CommandMethod("plpoint")]
        static public void DrawCoordinatePoints()
        {
            using StreamReader streamRd = File.OpenText("C:\\Users\\cydarel\\Desktop\\1202\\EB2D\\coordinate.txt");
            string s0 = streamRd.ReadLine();
            int pointCount = int.Parse(s0);
            double[,] points = new double[pointCount, 2];
            for (int i = 0; i < pointCount; i++)
            {
                string s1 = streamRd.ReadLine();
                //利用逗号 分离字符串
                string[] s = s1.Split(',');
                for (int j = 0; j < 2; j++)
                    points[i, j] = double.Parse(s[j]);
                // number is a double, so ToString prints plain integers such as "1" and "12".
                double number = i+1;
                ToModelSpace(DBPoint(new Point3d(points[i, 0], points[i, 1], 0)));
                ToModelSpace(DBText(new Point3d(points[i, 0], points[i, 1], 0), number.ToString(), 1));
            }
        }

        /// <summary>
        /// Wraps point construction; the point is in no database until it is passed to
        /// ToModelSpace.
        /// </summary>
        public static DBPoint DBPoint(Point3d position)
        {
            DBPoint point = new DBPoint();
            point.Position = position;
            return point;
        }
        /// <summary>
        /// 打印
        /// </summary>
        [CommandMethod("SPLOT")]

        public void SPLOT()
        {
            // SPLOT: plots each selected frame, meaning each lightweight polyline on layer PLDYWK,
            // which is where CRTK draws its outer frame. Vertex 0 and vertex 2 are taken as
            // opposite corners of the plot window. A failure on one frame writes "Error!", and the
            // loop moves on to the next.
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            Entity ent = null;
            PromptSelectionResult res;
            res = ed.GetSelection();
            Polyline frame = new Polyline();//选择查看一下 图框线id
            double[] extentsxy;
            if (res.Status == PromptStatus.OK)
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    SelectionSet curSelSet = res.Value;
                    foreach (ObjectId id in curSelSet.GetObjectIds())
                    {
                        ent = trans.GetObject(id, OpenMode.ForRead, true) as Entity;
                        if (ent.GetType() == frame.GetType())
                        {
                            if (ent.Layer == "PLDYWK")
                            {
                                
                                frame = trans.GetObject(id, OpenMode.ForRead, true) as Polyline;
                                extentsxy = new double[4];

                               // CRTK's frame has vertex 0 at the picked point and vertex 2 at
                               // +105, +148.5, so these four numbers give the window's lower-left
                               // and upper-right corners.
                               extentsxy[0] = frame.GetPoint2dAt(0).X ;
                                extentsxy[1] = frame.GetPoint2dAt(0).Y ;
                                extentsxy[2] = frame.GetPoint2dAt(2).X;
                                extentsxy[3] = frame.GetPoint2dAt(2).Y;
                                try
                                {
                                    SimplePlot(extentsxy);
                                    
                                }
                                catch
                                {
                                    ed.WriteMessage("Error!");
                                }
                            }
                        }
                        

                    }
                trans.Commit();
                }
            }
        }
        /// <summary>
        /// Plots a window of the current space's layout to a file. It copies the layout's plot
        /// settings, overrides window, rotation, pen table and device, validates, and then runs one
        /// sheet through a publish engine with a progress dialog. The file name includes the
        /// window's first corner, so different frames get different files.
        /// </summary>
        public void SimplePlot(double[] rectangle)
        {

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            // We'll be plotting the current layout 
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTableRecord btr =
                     (BlockTableRecord)trans.GetObject(db.CurrentSpaceId, OpenMode.ForRead);

                // The current space's block record gives its layout; in model space this is the
                // Model layout.
                Layout lo = (Layout)trans.GetObject(btr.LayoutId, OpenMode.ForRead);

                PlotInfo plotInfo = new PlotInfo();
                plotInfo.Layout = btr.LayoutId;
                // We need a PlotSettings object
                // based on the layout settings
                // which we then customize
                PlotSettings ps = new PlotSettings(lo.ModelType);
                ps.CopyFrom(lo);
                // We'll plot a window, so we specify
                // the PlotType property to indicate this
                // and also set the window coordinates
                PlotSettingsValidator psv = PlotSettingsValidator.Current;
                Extents2d ext =
                    new Extents2d(
                        rectangle[0],
                        rectangle[1],
                        rectangle[2],
                        rectangle[3]
                    );
                // Extents2d takes minX, minY, maxX, maxY in that order, which is how SPLOT fills
                // the rectangle from the frame's vertices.
                psv.SetPlotWindowArea(ps, ext);
                psv.SetPlotType(ps, Autodesk.AutoCAD.DatabaseServices.PlotType.Window);
                psv.SetPlotRotation(ps, Autodesk.AutoCAD.DatabaseServices.PlotRotation.Degrees000);

                // We'll try to use a standard pen table
                // (on a New installation this will be
                // the acad.ctb table)
                StringCollection pens = psv.GetPlotStyleSheetList();
                // The pen table is applied only if it appears in the installed list; otherwise the
                // style sheet copied from the layout stays.
                string pen = "acad.ctb";
                if (pens.Contains(pen))
                    psv.SetCurrentStyleSheet(ps, pen);

                // Device and media are fixed by name. Any exception from these settings propagates
                // out to SPLOT's catch, which writes "Error!".
                psv.SetPlotConfigurationName(ps, "pdfFactory Pro (3.x)", "A4");

                // We need to link the PlotInfo to the
                // PlotSettings and then validate it
                plotInfo.OverrideSettings = ps;
                PlotInfoValidator piv = new PlotInfoValidator();
                piv.MediaMatchingPolicy =MatchingPolicy.MatchEnabled;
                piv.Validate(plotInfo);
                // A new plot starts only when no plot is running; otherwise a message is written
                // and nothing is plotted.
                if (PlotFactory.ProcessPlotState ==
                      ProcessPlotState.NotPlotting)
                {
                    using (PlotEngine pe =
                          PlotFactory.CreatePublishEngine())
                    {
                        using (PlotProgressDialog ppd =
                           new PlotProgressDialog(false, 1, true))
                        {

                            ppd.set_PlotMsgString(
                                PlotMessageIndex.DialogTitle,
                                "Custom Plot Progress"
                            );
                            ppd.set_PlotMsgString(
                                PlotMessageIndex.CancelJobButtonMessage,
                                "Cancel Job"
                            );
                            ppd.set_PlotMsgString(
                                PlotMessageIndex.CancelSheetButtonMessage,
                                "Cancel Sheet"
                            );
                            ppd.set_PlotMsgString(
                                PlotMessageIndex.SheetSetProgressCaption,
                                "Sheet Set Progress"
                            );
                            ppd.set_PlotMsgString(
                                PlotMessageIndex.SheetProgressCaption,
                                "Sheet Progress"
                            );

                            ppd.LowerPlotProgressRange = 0;
                            ppd.UpperPlotProgressRange = 100;
                            ppd.PlotProgressPos = 0;

                            // Let's start the plot, at last
                            ppd.OnBeginPlot();
                            ppd.IsVisible = true;
                            // The engine calls come in nested begin/end pairs: plot, document,
                            // page, graphics. Each is closed in reverse order below, with the
                            // dialog's progress calls bracketing them.
                            pe.BeginPlot(ppd, null);

                            // We'll be plotting a single document
                            pe.BeginDocument(
                                plotInfo,
                                doc.Name,
                                null,
                                1,
                                true, // Let's plot to file
                                              // Where should we plot to?
                                "c:\\test-output-" + rectangle[0] + "-" + rectangle[1]
                            );

                            // Which sheet are we plotting?
                            ppd.OnBeginSheet();

                            // The document was begun with plot-to-file on, and the file name ends
                            // with the first corner: a frame at (10, 20) gives a name ending in
                            // "-10-20".
                            ppd.LowerSheetProgressRange = 0;
                            ppd.UpperSheetProgressRange = 100;
                            ppd.SheetProgressPos = 0;

                            PlotPageInfo ppi = new PlotPageInfo();
                            pe.BeginPage(ppi, plotInfo, true, null);

                            pe.BeginGenerateGraphics(null);
                            pe.EndGenerateGraphics(null);

                            // Finish the sheet
                            pe.EndPage(null);
                            ppd.SheetProgressPos = 100;
                            ppd.OnEndSheet();

                            // Finish the document
                            pe.EndDocument(null);

                            // And finish the plot
                            ppd.PlotProgressPos = 100;
                            ppd.OnEndPlot();
                            pe.EndPlot(null);
                        }
                    }
                }
                else
                {
                    ed.WriteMessage(
                        "\nAnother plot is in progress."
                    );
                }
            }
            // After the transaction ends, the method spins until the plot state is back to
            // NotPlotting, so SPLOT does not start the next frame while a plot is still running.
            while (PlotFactory.ProcessPlotState !=
                     ProcessPlotState.NotPlotting)
            {
            }
        }

        /// <summary>
        /// CRTK: draws a title block at a picked point. Border lines and fixed labels go on JSSTK,
        /// two title placeholders go on TKBT1 and TKBT2, and an outer frame goes on PLDYWK, which
        /// SPLOT later uses as the plot window.
        /// </summary>
        [CommandMethod("CRTK")]
        public void DrawTitleBlock()
        {
            Database db = HostApplicationServices.WorkingDatabase;

            // JSSTK is made current before the point prompt, so the border lines and fixed labels
            // go there; a cancelled pick anchors the block at the origin.
            ObjectId layerId = AddLayer("JSSTK", 3, db);
            SetCurrentLayerById(layerId, db);
            Point2d p2 = ReadPoint2d();

            
            // Each row is one segment, x1, y1, x2, y2, as offsets from the picked point. Rows 0 to
            // 3 form the inner border from (5, 5) to (100, 143.5). Rows 4 to 7 divide a strip at
            // the top between y = 138.5 and 143.5, and rows 8 to 11 a strip at the bottom between
            // y = 5 and 10.
            double[,] frameLines = new double[12, 4] {{100, 143.5, 100, 5},
{ 100,   5,   5  ,  5},
{ 5 ,143.5, 100,143.5},
{ 5  , 5,     5   ,143.5},
{ 67.5000000000001, 138.5,      67.5000000000002 ,    143.5},
{ 20.0000000000001, 138.5,      20.0000000000001 ,    143.5},
{52.5000000000001, 143.5,52.5000000000001, 138.5},
{5.00000000000011, 138.5,100, 138.5},
{67.5, 5, 67.5000000000001,   10},
{ 20, 5, 20, 10},
{52.5, 10, 52.5,   5},
{5, 10, 100, 10}};
            for (int i = 0; i < 12;i++)
            {
                Point3d a = new Point3d(p2.X + frameLines[i, 0], p2.Y + frameLines[i, 1], 0);
                Point3d b = new Point3d(p2.X + frameLines[i, 2], p2.Y + frameLines[i, 3], 0);
                ToModelSpace(Line(a,b)); 
            }
            // Six entries separated by ';', each "x,y,text" with offsets from the picked point;
            // the loop below assumes exactly six entries and texts without commas.
            string labels = "9.3274750850077,69.3133919449388,2、计算过程;54.7457730657885,139.856138823064,计算项目;7.24577306578855,139.856138823064,工程名称;9.32747508500758,133.56884897086,1、计算简图;55.9872464627871,6.36159584898502,说    明;8.48724646278707,6.37250990082677,日    期";
            string[] entries = labels.Split(';');
           
           
            for (int i = 0; i < 6; i++)
            {
                string[] fields = entries[i].Split(',');
                Point3d position = new Point3d(p2.X + double.Parse(fields[0]), p2.Y + double.Parse(fields[1]), 0);

                // Fixed labels are left-aligned at height 2.
                ToModelSpace(DBText(position, fields[2], 2));
            }
            // This placeholder and the date below are centered in the bottom strip at y + 7.5.
            // Their x offsets are the middles of the cells between x = 67.5 and 100 and between 20
            // and 52.5.
            Point3d casePoint = new Point3d(p2.X + 83.75, p2.Y + 7.5, 0);
            ToModelSpace(DBTextMid(casePoint, "XXXXXX工况", 2));
            Point3d datePoint = new Point3d(p2.X + 36.25, p2.Y + 7.5, 0);
            //获取当前系统日期
            string strDate = System.DateTime.Now.ToString("yyyy-MM-dd");
            ToModelSpace(DBTextMid(datePoint, strDate, 2));

            // Each title goes on its own layer because XGBT1 and XGBT2 find the text to replace by
            // layer TKBT1 or TKBT2.
            ObjectId tkbt1 = AddLayer("TKBT1", 3, db);
            SetCurrentLayerById(tkbt1, db);
            // y + 141 is the middle of the top strip between 138.5 and 143.5.
            Point3d projectPoint= new Point3d(p2.X + 36.25, p2.Y + 141, 0);
            ToModelSpace(DBTextMid(projectPoint, "XXXXXX工程", 2));
            ObjectId tkbt2 = AddLayer("TKBT2", 3, db);
            SetCurrentLayerById(tkbt2, db);
            Point3d analysisPoint = new Point3d(p2.X + 83.75, p2.Y + 141, 0);
            ToModelSpace(DBTextMid(analysisPoint, "XXXXXX分析", 2));
          
            ObjectId frameLayer = AddLayer("PLDYWK", 6, db);
            SetCurrentLayerById(frameLayer, db);
            // The frame is 105 by 148.5, with vertex 0 at the picked point and vertex 2 at the
            // opposite corner, the two vertices SPLOT reads. It encloses the inner border with a
            // 5-unit margin.
            Polyline frame = new Polyline();
            frame.AddVertexAt(0, new Point2d (p2.X + 0, p2.Y + 0), 0, 0, 0);
            frame.AddVertexAt(1, new Point2d(p2.X + 105, p2.Y + 0 ), 0, 0, 0);
            frame.AddVertexAt(2, new Point2d(p2.X + 105, p2.Y + 148.5), 0, 0, 0);
            frame.AddVertexAt(3, new Point2d(p2.X + 0, p2.Y + 148.5), 0, 0, 0);
            frame.Closed = true;
            ToModelSpace(frame);
            LayerTableRecord layer = GetLayer("0", db);
            SetCurrentLayer(layer, db); 


        }
        /// <summary>
        /// Wraps construction; the line is in no database until it is passed to ToModelSpace.
        /// </summary>
        public static Line Line(Point3d pt1, Point3d pt2)
        {
            Line line = new Line(pt1, pt2);
            return line;
            
        }
        /// <summary>
        /// XGBT1: picks a source text, then a selection, and sets every selected single-line text
        /// on layer TKBT1 to the source's string. If the pick is cancelled, the selection prompt
        /// still appears, but nothing changes.
        /// </summary>
        [CommandMethod("XGBT1")]
        public void ReplaceTitle1()
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            DBText acText = PickTitleText();
            Entity ent = null;
            PromptSelectionResult res;
            res = ed.GetSelection();
            DBText title = new DBText();
            if (acText != null)
            {
                if (res.Status == PromptStatus.OK)
                {
                    using (Transaction trans = db.TransactionManager.StartTransaction())
                    {
                        SelectionSet curSelSet = res.Value;
                        foreach (ObjectId id in curSelSet.GetObjectIds())
                        {
                            ent = trans.GetObject(id, OpenMode.ForRead, true) as Entity;
                            if (ent.GetType() == title.GetType())
                            {
                                if (ent.Layer == "TKBT1")
                                {
                                    // The title is reopened for write in the same transaction, and
                                    // the new string is kept when trans commits.
                                    title = trans.GetObject(id, OpenMode.ForWrite, true) as DBText;
                                    title.TextString = acText.TextString;
                                }
                            }

                        }
                        trans.Commit();
                    }
                }
            }
            

        }

        /// <summary>
        /// XGBT2: does the same as XGBT1, for texts on layer TKBT2.
        /// </summary>
        [CommandMethod("XGBT2")]
        public void ReplaceTitle2()
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            DBText acText = PickTitleText();
            Entity ent = null;
            PromptSelectionResult res;
            res = ed.GetSelection();
            DBText title = new DBText();
            if (acText != null)
            {
                if (res.Status == PromptStatus.OK)
                {
                    using (Transaction trans = db.TransactionManager.StartTransaction())
                    {
                        SelectionSet curSelSet = res.Value;
                        foreach (ObjectId id in curSelSet.GetObjectIds())
                        {
                            ent = trans.GetObject(id, OpenMode.ForRead, true) as Entity;
                            if (ent.GetType() == title.GetType())
                            {
                                if (ent.Layer == "TKBT2")
                                {
                                    title = trans.GetObject(id, OpenMode.ForWrite, true) as DBText;
                                    title.TextString = acText.TextString;
                                }
                            }

                        }
                        trans.Commit();
                    }
                }
            }

        }
        /// <summary>
        /// Picks one single-line text and returns a clone outside the database, or null after
        /// writing "Error" on cancel; callers read only its TextString.
        /// </summary>
        static public DBText PickTitleText()
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

            DBText obj = null;
            using (Transaction trans = Application.DocumentManager.
                                                      MdiActiveDocument.
                                                      Database.
                                                      TransactionManager.
                                                      StartTransaction())
            {
                var prEntity = new PromptEntityOptions("请选择需要修改成的名字：");
                prEntity.SetRejectMessage("对象DBTEXT！");
                prEntity.AddAllowedClass(typeof(DBText), false);
                PromptEntityResult per = ed.GetEntity(prEntity);
                if (per.Status != PromptStatus.OK)
                {
                    ed.WriteMessage("Error");
                }
                else
                {
                    obj = trans.GetObject(per.ObjectId, OpenMode.ForRead).Clone()
                                                                 as DBText;
                }

                trans.Commit();
            }
            return obj;
        }
        /// <summary>
        /// QQ: reads a picked text of the form "remark,layer,width,density" and makes the layer
        /// current with a color chosen from its code. It then traces a region at a second picked
        /// point and labels it. Example: "block,G2,1.0,24" creates layer G2 with color 4 and labels
        /// the region "block,&lt;area&gt;,1.0,24".
        /// </summary>
        [CommandMethod("QQ")]
        public void CreateLoadRegion()
        {
            Database db = HostApplicationServices.WorkingDatabase;
            DBText acText = PickLoadText();

            if (acText != null) 
            {
                try
                {
                    string text = acText.TextString;
                    string[] fields;
                    fields = text.Split(',');

                    short color;
                    // Codes not listed keep color 1. The color applies only when the layer is
                    // created, since AddLayer leaves an existing layer's color unchanged.
                    color = 1;
                    if (fields[1] == "W") color = 1;
                    if (fields[1] == "G1") color = 1;
                    if (fields[1] == "G2") color = 4;
                    if (fields[1] == "U1") color = 2;
                    if (fields[1] == "U2") color = 2;
                    if (fields[1] == "U3") color = 2;
                    if (fields[1] == "H") color = 3;
                    if (fields[1] == "VL") color = 1;
                    if (fields[1] == "U") color = 2;
                    if (fields[1] == "HL") color = 3;
                    // Any exception here, including a text with fewer than four comma fields, ends
                    // in the alert below. The chosen layer stays current afterwards.
                    ObjectId layerId = AddLayer(fields[1], color, db);
                    SetCurrentLayerById(layerId, db);
                    CreateRegionFromBoundary(fields[0], fields[2], fields[3]);
                }
                catch
                {
                    Alert("选取的文本格式错误！");
                }
            }
         
        }
        /// <summary>
        /// Creates a layer with the given color if the name is new, and returns its id. For an
        /// existing name it returns ObjectId.Null and makes that layer current itself, leaving its
        /// color unchanged. Pairing it with SetCurrentLayerById therefore makes the named layer
        /// current in both cases.
        /// </summary>
        public static ObjectId AddLayer(string layerName, short colorIndex, Database db)
        {
            // The modulus keeps positive indices within 0 to 255; for example, 300 becomes 44.
            colorIndex = (short)(colorIndex % 256);
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LayerTable lt = (LayerTable)tr.GetObject(
                    db.LayerTableId, OpenMode.ForWrite);
                ObjectId layerId = ObjectId.Null;
                if (!lt.Has(layerName))
                {
                    LayerTableRecord ltr = new LayerTableRecord();

                    ltr.Name = layerName;
                    ltr.Color = Color.FromColorIndex(ColorMethod.ByColor, colorIndex);
                    layerId = lt.Add(ltr);
                    tr.AddNewlyCreatedDBObject(ltr, true);
                }
                else
                {
                    LayerTableRecord layer = GetLayer(layerName, db);
                    SetCurrentLayer(layer, db);
                }
                tr.Commit();

                return layerId;
            }
        }
        /// <summary>
        /// 获取指定名称的图层
        /// </summary>
        /// <param name="name">图层名</param>
        /// <param name="db">要操作的数据库</param>
        /// <returns>图层对象(LayerTableRecord)</returns>
        public static LayerTableRecord GetLayer(string name, Database db)
        {
            // Returns the named, non-erased layer record, opened in a transaction that ends here,
            // so callers read only its ObjectId. A missing or erased layer yields a new record
            // outside the database whose ObjectId is Null, which SetCurrentLayer ignores.
            LayerTableRecord ltr = new LayerTableRecord();
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LayerTableRecord temp = new LayerTableRecord();
                LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                if (lt.Has(name))
                {
                    temp = tr.GetObject(lt[name],
                        OpenMode.ForRead) as LayerTableRecord;
                    if (!temp.IsErased)
                        ltr = temp;
                }
                tr.Commit();
            }
            return ltr;
        }
        /// <summary>
        /// 设置当前图层
        /// </summary>
        /// <param name="layer">图层对象ltr</param>
        /// <param name="db">数据库</param>
        public static void SetCurrentLayer(LayerTableRecord layer, Database db)
        {
            // A Null id is skipped, so a missing layer leaves the current layer as it is.
            if (layer.ObjectId != ObjectId.Null)
                db.Clayer = layer.ObjectId;
        }
        /// <summary>
        /// Applies the same guard as SetCurrentLayer to the id returned by AddLayer.
        /// </summary>
        public static void SetCurrentLayerById(ObjectId layerId, Database db)
        {
            if (layerId != ObjectId.Null)
                db.Clayer = layerId;
        }
        /// <summary>
        /// 选择一个单行文字
        /// </summary>
        /// <returns></returns>
        static public DBText PickLoadText()
        {
            // Works like PickTitleText, but the prompt names the four comma fields QQ expects.
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

            DBText obj = null;
            using (Transaction trans = Application.DocumentManager.
                                                      MdiActiveDocument.
                                                      Database.
                                                      TransactionManager.
                                                      StartTransaction())
            {
                var prEntity = new PromptEntityOptions("请选择备注,图层,宽度,容重：");
                prEntity.SetRejectMessage("对象DBTEXT！");
                prEntity.AddAllowedClass(typeof(DBText), false);
                PromptEntityResult per = ed.GetEntity(prEntity);
                if (per.Status != PromptStatus.OK)
                {
                    ed.WriteMessage("Error");
                }
                else
                {
                    obj = trans.GetObject(per.ObjectId, OpenMode.ForRead).Clone()
                                                                 as DBText;
                }
                
                trans.Commit();
            }
            return obj;
        }
        /// <summary>
        /// Asks for an internal point, traces its boundary, hands the curves to
        /// AddRegionCentroidLabel, and shows an alert if that fails. A cancelled pick returns
        /// before anything is drawn.
        /// </summary>
        public static void CreateRegionFromBoundary(string remark, string width,string density)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            DBObjectCollection curves = new DBObjectCollection();

            PromptPointResult res = ed.GetPoint("\nSelect internal point: ");
            if (res.Status != PromptStatus.OK)
                return ;

            // The traced curves are appended and then erased right away. The in-memory objects in
            // curves still serve as region input after the commit, so no boundary is left behind in
            // the drawing.
            DBObjectCollection boundaries = ed.TraceBoundary(res.Value, true);
            // When the trace finds nothing, curves stays empty. Region then yields null, the area
            // call on it throws, and the alert below is shown.
            if (boundaries.Count > 0)
            {
                Transaction trans = doc.TransactionManager.StartTransaction();
                using (trans)
                {
                    BlockTable bt = trans.GetObject(doc.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    // objIds collects the ids of the appended curves so that Remove can erase
                    // them.
                    ObjectIdCollection objIds = new ObjectIdCollection();
                    foreach (DBObject obj in boundaries)
                    {
                        Entity ent = obj as Entity;
                        if (ent != null)
                        {
                            curves.Add(ent);
                            objIds.Add(btr.AppendEntity(ent));
                            trans.AddNewlyCreatedDBObject(ent, true);
                        }
                    }
                    if (objIds != null)
                        Remove(objIds);
                    trans.Commit();
                }
            }
           
            try
            {
                AddRegionCentroidLabel(curves, remark,width,density);
            }
            catch
            {
                Alert("创建面域失败！");
            }
        }
        /// <summary>
        /// Erases the entities with the given ids in a transaction on the first id's database. When
        /// a caller's transaction is still open, this one nests inside it, so the erasure is kept
        /// only once the outer one commits. An empty collection returns at once.
        /// </summary>
        public static void Remove(ObjectIdCollection ids)
        {
            if (ids.Count == 0)
                return;
            Database db = ids[0].OriginalDatabase;//获取数据库对象
            Transaction trans = db.TransactionManager.StartTransaction();
            using (trans)
            {
                foreach (ObjectId id in ids)
                {
                    Entity ent = trans.GetObject(id, OpenMode.ForWrite) as Entity;
                    if (ent != null)
                        ent.Erase();//按对象集合删除图元
                }
                trans.Commit();
            }
        }
        /// <summary>
        /// Builds a region from the curves, labels it at its centroid with
        /// "remark,area,width,density", and appends it to model space. The area has three decimals,
        /// so an area of 12.5 appears as "12.500".
        /// </summary>
        public static void AddRegionCentroidLabel(DBObjectCollection curves, string remark, string width,string density)
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Region region = new Region();
                if (curves != null)
                    region = Region(curves);
               

                //创建面域形心对象
                Point3d originPoint = Point3d.Origin;
                Vector3d xAxisVector = Vector3d.XAxis;
                Vector3d anotherAxisVector = Vector3d.YAxis;
                // AreaProperties takes the origin and the X and Y axes as the region's plane, so
                // the centroid comes back as a 2D point in world XY.
                Point2d cent = region.AreaProperties(ref originPoint, ref xAxisVector, ref anotherAxisVector).Centroid;//取得面域形心
                //在形心处标注面域面积
               
                 string label= remark+","+region.Area.ToString("F3")+","+width+","+density;
               // The label is appended through ToModelSpace's nested transaction, before the
               // region itself, and both are kept once trans commits. It is left-aligned at height
               // 1, starting at the centroid.
               ToModelSpace(DBText(new Point3d (cent.X, cent.Y, 0), label, 1));
                btr.AppendEntity(region);//向模型空间添加面
                trans.AddNewlyCreatedDBObject(region, true);
                trans.Commit();
            }
        }
        /// <summary>
        /// Appends an entity to the working database's model space in a separate transaction and
        /// returns its id; the entity must not already belong to a database. Inside a caller's open
        /// transaction this one nests, so the append is kept only if the outer transaction also
        /// commits.
        /// </summary>
        public static ObjectId ToModelSpace(Entity ent)
        {
            Database db = HostApplicationServices.WorkingDatabase;
            ObjectId id;
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord btr = (BlockTableRecord)trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                id = btr.AppendEntity(ent);
                trans.AddNewlyCreatedDBObject(ent, true);
                trans.Commit();
            }
            return id;
        }
        /// <summary>
        /// CreateFromCurves can return several regions, and only the first is used. Any exception,
        /// such as curves that do not form a closed loop, returns null instead.
        /// </summary>
        public static Region Region(DBObjectCollection curveSegments)
        {
            try
            {
                return Autodesk.AutoCAD.DatabaseServices.Region.CreateFromCurves(curveSegments)[0] as Region;

            }
            catch { return null; }

        }

        /// <summary>
        /// Creates left-aligned text whose Position is the insertion point; it is in no database
        /// until it is appended.
        /// </summary>
        public static DBText DBText(Point3d position, string textString, double height)
        {
            DBText acText = new DBText();
            acText.Position = position;
            acText.TextString = textString;
            acText.Height = height;
            return acText;
        }
        /// <summary>
        /// Non-left horizontal modes place text by AlignmentPoint, so it is set to the same point,
        /// centering the text horizontally on position.
        /// </summary>
        public static DBText DBTextMid(Point3d position, string textString, double height)
        {
            DBText acText = new DBText();
            acText.Position = position;
            acText.TextString = textString;
            acText.Height = height;
            acText.HorizontalMode = TextHorizontalMode.TextMid;
            acText.AlignmentPoint = position;
            return acText;
        }
        /// <summary>
        /// Uses the same centering as DBTextMid with a 90° rotation, so the text reads upward with
        /// its middle on position.
        /// </summary>
        public static DBText DBTextVertical(Point3d position, string textString, double height)
        {
            DBText acText = new DBText();
            acText.Position = position;
            acText.TextString = textString;
            acText.Height = height;
            acText.Rotation = Math.PI / 2;

            acText.HorizontalMode = TextHorizontalMode.TextMid;
            acText.AlignmentPoint = position;
            return acText;
        }
        /// <summary>
        /// Shows a modal message box that waits for the user.
        /// </summary>
        public static void Alert(string message)
        {
            Autodesk.AutoCAD.ApplicationServices.Application.ShowAlertDialog(message);

        }
        /// <summary>
        /// 点击拾取点
        /// </summary>
        /// <returns></returns>
        public static Point2d ReadPoint2d()
        {
            // Asks for a point and drops Z. Any status other than OK returns (0, 0), so callers
            // cannot tell a cancel from a pick at the origin; only a cancel writes a message.
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            //比较好的办法是自己定义一个point2d类型的点出来
            PromptPointOptions ppo = new PromptPointOptions("\n指定一个点");
            PromptPointResult ppr;

            Point2d p2;
            p2 = new Point2d();
            ppr = ed.GetPoint(ppo);
            switch (ppr.Status)
            {
                case PromptStatus.OK:
                    p2 = new Point2d(ppr.Value.X, ppr.Value.Y);
                    break;
                case PromptStatus.Cancel:
                    ed.WriteMessage("\n用户取消了输入");
                    break;
            }
            return p2;
        }
        /// <summary>
        /// Draws a grid of NX columns 10 wide and NY rows 3 tall, extending right and down from a
        /// picked point on layer "0". The text cells[column, row] is centered in each cell at
        /// height 1. Example: NX = 2, NY = 1 at (0, 0) draws horizontals at y = 0 and y = -3 from x
        /// = 0 to 20, verticals at x = 0, 10 and 20, and texts centered at (5, -1.5) and (15,
        /// -1.5).
        /// </summary>
        public static void table(int NX, int NY, string[,] cells)
        {
            Database db = HostApplicationServices.WorkingDatabase;
            LayerTableRecord layer = GetLayer("0", db);
            SetCurrentLayer(layer, db); 
            Point2d p2 = ReadPoint2d();
            double x = p2.X;
            double y = p2.Y;
            double[,] rowLines = new double[NY+1, 4];
            double[,] columnLines = new double[NX+1, 4];
            double[, ,] cellCenters = new double[NY,NX, 2];

            for (int i = 0; i < NY + 1; i++)
            {
                rowLines[i, 0] = x;
                rowLines[i, 1] = y+i* -3;
                rowLines[i, 2] = x+NX*10;
                rowLines[i, 3] = y + i * -3;
                Point3d start = new Point3d(rowLines[i, 0], rowLines[i, 1], 0);
                Point3d end = new Point3d(rowLines[i, 2], rowLines[i, 3], 0);
                Line ln = new Line (start, end);
                ToModelSpace(ln);
            }
            for (int i = 0; i < NX+1; i++)
            {
                columnLines[i, 0] = x+i*10;
                columnLines[i, 1] = y;
                columnLines[i, 2] = x + i*10;
                columnLines[i, 3] = y+NY * -3;
                
                Point3d start = new Point3d(columnLines[i, 0], columnLines[i, 1], 0);
                Point3d end = new Point3d(columnLines[i, 2], columnLines[i, 3], 0);
                Line ln = new Line(start, end);
                ToModelSpace(ln);
            }
            for (int i = 0; i < NY;i++)
            {
                for (int j = 0; j < NX; j++)
                {
                    cellCenters[i, j, 0] = x+5+10*j;
                    cellCenters[i, j, 1] = y-1.5- i * 3;
                    Point3d center = new Point3d(cellCenters[i, j, 0], cellCenters[i, j, 1], 0);
                    string text = cells[j, i];
                    ToModelSpace(DBTextMid(center, text, 1));
                }
            }
        }
        /// <summary>
        /// Works like table, but with columns 20 wide, so each cell's text is centered 10 in from
        /// its left edge.
        /// </summary>
        public static void table_bq(int NX, int NY, string[,] cells)
        {
            Database db = HostApplicationServices.WorkingDatabase;
            LayerTableRecord layer = GetLayer("0", db);
            SetCurrentLayer(layer, db); 
            Point2d p2 = ReadPoint2d();
            double x = p2.X;
            double y = p2.Y;
            double[,] rowLines = new double[NY + 1, 4];
            double[,] columnLines = new double[NX + 1, 4];
            double[,,] cellCenters = new double[NY, NX, 2];

            for (int i = 0; i < NY + 1; i++)
            {
                rowLines[i, 0] = x;
                rowLines[i, 1] = y + i * -3;
                rowLines[i, 2] = x + NX * 20;
                rowLines[i, 3] = y + i * -3;
                Point3d start = new Point3d(rowLines[i, 0], rowLines[i, 1], 0);
                Point3d end = new Point3d(rowLines[i, 2], rowLines[i, 3], 0);
                Line ln = new Line(start, end);
                ToModelSpace(ln);
            }
            for (int i = 0; i < NX + 1; i++)
            {
                columnLines[i, 0] = x + i * 20;
                columnLines[i, 1] = y;
                columnLines[i, 2] = x + i * 20;
                columnLines[i, 3] = y - NY * 3;

                Point3d start = new Point3d(columnLines[i, 0], columnLines[i, 1], 0);
                Point3d end = new Point3d(columnLines[i, 2], columnLines[i, 3], 0);
                Line ln = new Line(start, end);
                ToModelSpace(ln);
            }
            for (int i = 0; i < NY; i++)
            {
                for (int j = 0; j < NX; j++)
                {
                    cellCenters[i, j, 0] = x+10 + 20 * j;
                    cellCenters[i, j, 1] = y -1.5- i * 3;
                    Point3d center = new Point3d(cellCenters[i, j, 0], cellCenters[i, j, 1], 0);
                    string text = cells[j, i];
                    ToModelSpace(DBTextMid(center, text, 1));
                }
            }
        }

        /// <summary>
        /// Y1: picks a start and a corner point, then draws a segment from the corner with the same
        /// length as start-to-corner, turned 90° clockwise. Example: start (0, 0) and corner (3, 4)
        /// give unit direction (0.6, 0.8), length 5 and end (7, 1). Coinciding points give a zero
        /// length and NaN coordinates.
        /// </summary>
        [CommandMethod("Y1")]
        public void DrawPerpendicularRight()
        {
            Point2d start = ReadPoint2d();
            Point2d corner = ReadPoint2d();
            double ux = (corner.X - (start.X)) / Math.Sqrt((corner.X - start.X) * (corner.X - start.X) + (corner.Y - start.Y) * (corner.Y - start.Y));
            double uy = (corner.Y - (start.Y)) / Math.Sqrt((corner.X - start.X) * (corner.X - start.X) + (corner.Y - start.Y) * (corner.Y - start.Y));
            double length = Math.Sqrt((corner.X - start.X) * (corner.X - start.X) + (corner.Y - start.Y) * (corner.Y - start.Y));
            Point2d end = new Point2d(uy * length + corner.X, -ux * length + corner.Y);
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Polyline acPoly = new Polyline();
               
                acPoly.AddVertexAt(0, corner, 0, 0, 0);
                acPoly.AddVertexAt(1, end, 0, 0, 0);
                btr.AppendEntity(acPoly);
                trans.AddNewlyCreatedDBObject(acPoly, true);
                trans.Commit();
            }
        }
        /// <summary>
        /// Y2: mirrors Y1, turning 90° counterclockwise; start (0, 0) and corner (3, 4) give end
        /// (-1, 7).
        /// </summary>
        [CommandMethod("Y2")]
        public void DrawPerpendicularLeft()
        {
            Point2d start = ReadPoint2d();
            Point2d corner = ReadPoint2d();
            double ux = (corner.X - (start.X)) / Math.Sqrt((corner.X - start.X) * (corner.X - start.X) + (corner.Y - start.Y) * (corner.Y - start.Y));
            double uy = (corner.Y - (start.Y)) / Math.Sqrt((corner.X - start.X) * (corner.X - start.X) + (corner.Y - start.Y) * (corner.Y - start.Y));
            double length = Math.Sqrt((corner.X - start.X) * (corner.X - start.X) + (corner.Y - start.Y) * (corner.Y - start.Y));
            Point2d end = new Point2d(-uy * length + corner.X, ux * length + corner.Y);
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Polyline acPoly = new Polyline();
               
                acPoly.AddVertexAt(0, corner, 0, 0, 0);
                acPoly.AddVertexAt(1, end, 0, 0, 0);
                btr.AppendEntity(acPoly);
                trans.AddNewlyCreatedDBObject(acPoly, true);
                trans.Commit();
            }
        }


    }
}
