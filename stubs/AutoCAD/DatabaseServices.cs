// Stand-in for the CAD host's API: Autodesk.AutoCAD.DatabaseServices, an in-memory drawing
// database with the tables, entities and plot settings that src/ uses.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead, ForWrite, ForNotify }
    public enum LineWeight { ByLayer = -1, LineWeight050 = 50 }
    public enum TextHorizontalMode { TextLeft = 0, TextMid = 4 }
    public enum BooleanOperationType { Intersection }
    public enum PlotType { Window }
    public enum PlotRotation { Degrees000 }

    public struct ObjectId
    {
        internal ObjectId(DBObject obj) { Object = obj; }
        internal DBObject Object { get; }
        public static ObjectId Null => default;
        public Database OriginalDatabase => Object?.Database;
        public static bool operator ==(ObjectId a, ObjectId b) => ReferenceEquals(a.Object, b.Object);
        public static bool operator !=(ObjectId a, ObjectId b) => !(a == b);
        public override bool Equals(object obj) => obj is ObjectId id && id == this;
        public override int GetHashCode() => Object?.GetHashCode() ?? 0;
    }

    public class DBObjectCollection : Collection<DBObject> { }
    public class ObjectIdCollection : Collection<ObjectId> { }

    public abstract class DBObject
    {
        internal Database Database;
        internal long Handle;
        public ObjectId ObjectId { get; internal set; }
        public bool IsErased { get; private set; }
        public void Erase() { IsErased = true; }

        /// <summary>A copy that is not in a database.</summary>
        public virtual object Clone()
        {
            var copy = (DBObject)MemberwiseClone();
            copy.Database = null;
            copy.Handle = 0;
            copy.ObjectId = ObjectId.Null;
            return copy;
        }
    }

    public static class HostApplicationServices
    {
        public static Database WorkingDatabase => Application.DocumentManager.MdiActiveDocument.Database;
    }

    public class Database
    {
        long nextHandle = 1;

        public Database()
        {
            LayerTableId = Add(new LayerTable());
            Clayer = ((LayerTable)LayerTableId.Object).Add(new LayerTableRecord { Name = "0", Color = Color.FromColorIndex(ColorMethod.ByAci, 7) });
            BlockTableId = Add(new BlockTable());
            var model = new BlockTableRecord { Name = BlockTableRecord.ModelSpace };
            CurrentSpaceId = ((BlockTable)BlockTableId.Object).Add(model);
            model.LayoutId = Add(new Layout());
        }

        public ObjectId LayerTableId { get; }
        public ObjectId BlockTableId { get; }
        public ObjectId CurrentSpaceId { get; }
        public ObjectId Clayer { get; set; }
        public TransactionManager TransactionManager { get; } = new TransactionManager();
        internal BlockTableRecord ModelSpace => (BlockTableRecord)CurrentSpaceId.Object;

        /// <summary>The model-space entities not erased, in drawing order.</summary>
        internal IEnumerable<Entity> Drawing => ModelSpace.Entities.Where(e => !e.IsErased);

        internal ObjectId Add(DBObject obj)
        {
            obj.Database = this;
            obj.Handle = nextHandle++;
            obj.ObjectId = new ObjectId(obj);
            return obj.ObjectId;
        }

        /// <summary>A block table record of that name that keeps the path; the drawing itself is not read.</summary>
        public ObjectId OverlayXref(string fileName, string blockName)
        {
            return ((BlockTable)BlockTableId.Object).Add(new BlockTableRecord { Name = blockName, PathName = fileName });
        }
    }

    /// <summary>Changes take effect at once, so a transaction only hands out the stored objects.</summary>
    public class TransactionManager
    {
        public Transaction StartTransaction() => new Transaction();
    }

    public class Transaction : IDisposable
    {
        public DBObject GetObject(ObjectId id, OpenMode mode) => id.Object;
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => id.Object;
        public void AddNewlyCreatedDBObject(DBObject obj, bool add) { }
        public void Commit() { }
        public void Dispose() { }
    }

    public abstract class SymbolTableRecord : DBObject
    {
        public string Name { get; set; }
    }

    public abstract class SymbolTable : DBObject
    {
        readonly Dictionary<string, ObjectId> records = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);
        public bool Has(string name) => records.ContainsKey(name);
        public ObjectId this[string name] => records[name];

        public ObjectId Add(SymbolTableRecord record)
        {
            ObjectId id = Database.Add(record);
            records[record.Name] = id;
            return id;
        }
    }

    public class LayerTable : SymbolTable { }
    public class BlockTable : SymbolTable { }

    public class LayerTableRecord : SymbolTableRecord
    {
        public Color Color { get; set; }
    }

    public class BlockTableRecord : SymbolTableRecord
    {
        public const string ModelSpace = "*Model_Space";
        internal readonly List<Entity> Entities = new List<Entity>();
        public ObjectId LayoutId { get; internal set; }
        public string PathName { get; internal set; }

        public ObjectId AppendEntity(Entity entity)
        {
            ObjectId id = Database.Add(entity);
            if (entity.Layer == null)
                entity.Layer = ((LayerTableRecord)Database.Clayer.Object).Name;
            Entities.Add(entity);
            return id;
        }
    }

    public abstract class Entity : DBObject
    {
        public string Layer { get; set; }
        public int ColorIndex { get; set; } = 256;
        public LineWeight LineWeight { get; set; } = LineWeight.ByLayer;

        /// <summary>The points that decide whether the entity lies inside a window.</summary>
        internal abstract IList<Point2d> Points { get; }
        internal abstract string Geometry { get; }
        internal virtual double DistanceTo(Point2d p) => Points.Min(q => Distance(p, q));

        /// <summary>Whether the entity lies wholly inside the window with corners a and b.</summary>
        internal bool LiesWithin(Point2d a, Point2d b) =>
            Points.All(p => p.X >= Math.Min(a.X, b.X) && p.X <= Math.Max(a.X, b.X) && p.Y >= Math.Min(a.Y, b.Y) && p.Y <= Math.Max(a.Y, b.Y));

        /// <summary>The entity's line in the host's listing and in a plot file.</summary>
        internal string Describe()
        {
            return Handle.ToString("X") + " " + GetType().Name + " layer=" + Layer + " color=" + ColorIndex
                + (LineWeight == LineWeight.ByLayer ? "" : " " + LineWeight) + " " + Geometry;
        }

        internal static string Format(double value) => value.ToString("F3", CultureInfo.InvariantCulture);
        internal static string Format(Point2d p) => "(" + Format(p.X) + "," + Format(p.Y) + ")";
        internal static Point2d Flat(Point3d p) => new Point2d(p.X, p.Y);
        internal static double Distance(Point2d a, Point2d b) => Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
    }

    /// <summary>A chain of straight segments through Points, closed back to the first where IsClosed.</summary>
    public abstract class Curve : Entity
    {
        internal virtual bool IsClosed => false;

        IEnumerable<(Point2d a, Point2d b)> Segments()
        {
            IList<Point2d> p = Points;
            for (int i = 0; i + 1 < p.Count; i++)
                yield return (p[i], p[i + 1]);
            if (IsClosed && p.Count > 2)
                yield return (p[p.Count - 1], p[0]);
        }

        public double Length => Segments().Sum(s => Distance(s.a, s.b));

        public Point3d GetPointAtDist(double dist)
        {
            if (dist < 0 || dist > Length + 1e-9)
                throw new ArgumentOutOfRangeException(nameof(dist));
            Point2d end = Points[0];
            foreach (var (a, b) in Segments())
            {
                double l = Distance(a, b);
                if (dist <= l && l > 0)
                    return new Point3d(a.X + (b.X - a.X) * dist / l, a.Y + (b.Y - a.Y) * dist / l, 0);
                dist -= l;
                end = b;
            }
            return new Point3d(end.X, end.Y, 0);
        }

        internal override double DistanceTo(Point2d p)
        {
            return Segments().Select(s =>
            {
                double dx = s.b.X - s.a.X, dy = s.b.Y - s.a.Y, l2 = dx * dx + dy * dy;
                double t = l2 == 0 ? 0 : Math.Clamp(((p.X - s.a.X) * dx + (p.Y - s.a.Y) * dy) / l2, 0, 1);
                return Distance(p, new Point2d(s.a.X + dx * t, s.a.Y + dy * t));
            }).DefaultIfEmpty(base.DistanceTo(p)).Min();
        }
    }

    public class Line : Curve
    {
        public Line() { }
        public Line(Point3d pointer1, Point3d pointer2) { StartPoint = pointer1; EndPoint = pointer2; }
        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }
        internal override IList<Point2d> Points => new[] { Flat(StartPoint), Flat(EndPoint) };
        internal override string Geometry => Format(Flat(StartPoint)) + " " + Format(Flat(EndPoint));
    }

    public class Polyline : Curve
    {
        List<Point2d> vertices = new List<Point2d>();
        public bool Closed { get; set; }
        public double ConstantWidth { get; set; }
        public int NumberOfVertices => vertices.Count;
        public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth) => vertices.Insert(index, pt);
        public Point2d GetPoint2dAt(int index) => vertices[index];
        public Point3d GetPoint3dAt(int index) => new Point3d(vertices[index].X, vertices[index].Y, 0);
        internal override bool IsClosed => Closed;
        internal override IList<Point2d> Points => vertices;

        public override object Clone()
        {
            var copy = (Polyline)base.Clone();
            copy.vertices = new List<Point2d>(vertices);
            return copy;
        }

        internal override string Geometry =>
            (Closed ? "closed " : "") + (ConstantWidth != 0 ? "width=" + Format(ConstantWidth) + " " : "") + string.Join(" ", vertices.Select(Format));
    }

    public class DBPoint : Entity
    {
        public Point3d Position { get; set; }
        internal override IList<Point2d> Points => new[] { Flat(Position) };
        internal override string Geometry => Format(Flat(Position));
    }

    public class DBText : Entity
    {
        public Point3d Position { get; set; }
        public string TextString { get; set; }
        public double Height { get; set; }
        public double Rotation { get; set; }
        public TextHorizontalMode HorizontalMode { get; set; }
        public Point3d AlignmentPoint { get; set; }
        internal override IList<Point2d> Points => new[] { Flat(Position) };

        internal override string Geometry =>
            Format(Flat(Position)) + " height=" + Format(Height) + (Rotation != 0 ? " rotation=" + Format(Rotation) : "") + " \"" + TextString + "\"";
    }

    public class BlockReference : Entity
    {
        public BlockReference(Point3d position, ObjectId blockTableRecord) { Position = position; BlockTableRecord = blockTableRecord; }
        public Point3d Position { get; set; }
        public ObjectId BlockTableRecord { get; }
        internal override IList<Point2d> Points => new[] { Flat(Position) };

        internal override string Geometry
        {
            get
            {
                var block = (BlockTableRecord)BlockTableRecord.Object;
                return Format(Flat(Position)) + " block=" + block.Name + " path=" + block.PathName;
            }
        }
    }

    public class RegionAreaProperties
    {
        public Point2d Centroid { get; internal set; }
    }

    /// <summary>A plane area bounded by one outline of straight edges.</summary>
    public class Region : Entity
    {
        List<Point2d> outline = new List<Point2d>();
        internal override IList<Point2d> Points => outline;

        /// <summary>One region for each closed polyline in the collection.</summary>
        public static DBObjectCollection CreateFromCurves(DBObjectCollection curveSegments)
        {
            var regions = new DBObjectCollection();
            foreach (DBObject obj in curveSegments)
                if (obj is Polyline pl && pl.Closed)
                    regions.Add(new Region { outline = pl.Points.ToList() });
            if (regions.Count == 0)
                throw new ArgumentException("No closed curve to make a region from.");
            return regions;
        }

        internal static double SignedArea(IList<Point2d> outline)
        {
            double a = 0;
            for (int i = 0; i < outline.Count; i++)
                a += Cross(outline[i], outline[(i + 1) % outline.Count]);
            return a / 2;
        }

        static double Cross(Point2d p, Point2d q) => p.X * q.Y - q.X * p.Y;

        public double Area => Math.Abs(SignedArea(outline));

        public RegionAreaProperties AreaProperties(ref Point3d origin, ref Vector3d xAxis, ref Vector3d yAxis)
        {
            double cx = 0, cy = 0, a6 = 6 * SignedArea(outline);
            for (int i = 0; i < outline.Count; i++)
            {
                Point2d p = outline[i], q = outline[(i + 1) % outline.Count];
                cx += (p.X + q.X) * Cross(p, q);
                cy += (p.Y + q.Y) * Cross(p, q);
            }
            return new RegionAreaProperties { Centroid = new Point2d(cx / a6, cy / a6) };
        }

        /// <summary>
        /// Intersection: this region becomes other's outline clipped by each of this one's edges
        /// in turn (exact where this one is convex); other is left empty.
        /// </summary>
        public void BooleanOperation(BooleanOperationType operation, Region otherRegion)
        {
            double sense = Math.Sign(SignedArea(outline));
            List<Point2d> result = otherRegion.outline;
            for (int e = 0; e < outline.Count; e++)
            {
                Point2d a = outline[e], b = outline[(e + 1) % outline.Count];
                var clipped = new List<Point2d>();
                for (int i = 0; i < result.Count; i++)
                {
                    Point2d p = result[i], q = result[(i + 1) % result.Count];
                    double sp = sense * ((b.X - a.X) * (p.Y - a.Y) - (b.Y - a.Y) * (p.X - a.X));
                    double sq = sense * ((b.X - a.X) * (q.Y - a.Y) - (b.Y - a.Y) * (q.X - a.X));
                    if (sp >= 0)
                        clipped.Add(p);
                    if (sp * sq < 0)
                        clipped.Add(new Point2d(p.X + (q.X - p.X) * sp / (sp - sq), p.Y + (q.Y - p.Y) * sp / (sp - sq)));
                }
                result = clipped;
            }
            outline = result;
            otherRegion.outline = new List<Point2d>();
        }

        internal override string Geometry
        {
            get
            {
                Point3d o = Point3d.Origin;
                Vector3d x = Vector3d.XAxis, y = Vector3d.YAxis;
                return "area=" + Format(Area) + " centroid=" + Format(AreaProperties(ref o, ref x, ref y).Centroid);
            }
        }
    }

    public struct Extents2d
    {
        public Extents2d(double minX, double minY, double maxX, double maxY)
        {
            MinPoint = new Point2d(minX, minY);
            MaxPoint = new Point2d(maxX, maxY);
        }
        public Point2d MinPoint { get; }
        public Point2d MaxPoint { get; }
    }

    public class PlotSettings : DBObject
    {
        public PlotSettings(bool modelType) { ModelType = modelType; }
        public bool ModelType { get; }
        public Extents2d PlotWindowArea { get; internal set; }
        public PlotType PlotType { get; internal set; }
        public PlotRotation PlotRotation { get; internal set; }
        public string CurrentStyleSheet { get; internal set; }
        public string PlotConfigurationName { get; internal set; }
        public string CanonicalMediaName { get; internal set; }

        public void CopyFrom(PlotSettings other)
        {
            PlotWindowArea = other.PlotWindowArea;
            PlotType = other.PlotType;
            PlotRotation = other.PlotRotation;
            CurrentStyleSheet = other.CurrentStyleSheet;
            PlotConfigurationName = other.PlotConfigurationName;
            CanonicalMediaName = other.CanonicalMediaName;
        }
    }

    /// <summary>The model space layout.</summary>
    public class Layout : PlotSettings
    {
        internal Layout() : base(true) { }
    }

    /// <summary>A device stand-in: it keeps what is set on the settings and knows one style sheet.</summary>
    public class PlotSettingsValidator
    {
        public static PlotSettingsValidator Current { get; } = new PlotSettingsValidator();
        public void SetPlotWindowArea(PlotSettings plotSettings, Extents2d newArea) => plotSettings.PlotWindowArea = newArea;
        public void SetPlotType(PlotSettings plotSettings, PlotType plotType) => plotSettings.PlotType = plotType;
        public void SetPlotRotation(PlotSettings plotSettings, PlotRotation rotation) => plotSettings.PlotRotation = rotation;
        public StringCollection GetPlotStyleSheetList() => new StringCollection { "acad.ctb" };
        public void SetCurrentStyleSheet(PlotSettings plotSettings, string styleSheetName) => plotSettings.CurrentStyleSheet = styleSheetName;

        public void SetPlotConfigurationName(PlotSettings plotSettings, string plotDeviceName, string mediaName)
        {
            plotSettings.PlotConfigurationName = plotDeviceName;
            plotSettings.CanonicalMediaName = mediaName;
        }
    }
}
