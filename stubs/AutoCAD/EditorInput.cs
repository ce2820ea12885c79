// Stand-in for the CAD host's API: Autodesk.AutoCAD.EditorInput. Prompts are answered by the next
// line of the host's command line (see README); TraceBoundary finds the smallest closed polyline
// around a point.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Host;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { OK, Cancel, None, Error }

    public class PromptOptions
    {
        public PromptOptions(string message) { Message = message; }
        public string Message { get; set; }
    }

    public class PromptPointOptions : PromptOptions
    {
        public PromptPointOptions(string message) : base(message) { }
    }

    public class PromptStringOptions : PromptOptions
    {
        public PromptStringOptions(string message) : base(message) { }
        public bool AllowSpaces { get; set; }
        public string DefaultValue { get; set; }
    }

    public class PromptEntityOptions : PromptOptions
    {
        internal readonly List<Type> AllowedClasses = new List<Type>();
        internal string RejectMessage;
        public PromptEntityOptions(string message) : base(message) { }
        public void SetRejectMessage(string message) => RejectMessage = message;
        public void AddAllowedClass(Type type, bool exactMatch) => AllowedClasses.Add(type);
    }

    public class PromptResult
    {
        public PromptStatus Status { get; internal set; }
        public string StringResult { get; internal set; }
    }

    public class PromptPointResult : PromptResult
    {
        public Point3d Value { get; internal set; }
    }

    public class PromptEntityResult : PromptResult
    {
        public ObjectId ObjectId { get; internal set; }
    }

    public class SelectionSet
    {
        readonly ObjectId[] ids;
        internal SelectionSet(ObjectId[] ids) { this.ids = ids; }
        public ObjectId[] GetObjectIds() => ids;
    }

    public class PromptSelectionResult
    {
        public PromptStatus Status { get; internal set; }
        public SelectionSet Value { get; internal set; }
    }

    public class Editor
    {
        readonly CommandLine commandLine;
        readonly Database db;

        internal Editor(CommandLine commandLine, Database db)
        {
            this.commandLine = commandLine;
            this.db = db;
        }

        public void WriteMessage(string message) => commandLine.Write(message);

        internal static bool TryParsePoint(string text, out Point2d point)
        {
            point = default;
            string[] xy = text.Split(',');
            if (xy.Length < 2 || xy.Length > 3
                || !double.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double x)
                || !double.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double y))
                return false;
            point = new Point2d(x, y);
            return true;
        }

        public PromptPointResult GetPoint(string message) => GetPoint(new PromptPointOptions(message));

        public PromptPointResult GetPoint(PromptPointOptions options)
        {
            while (true)
            {
                string answer = commandLine.Ask(options.Message);
                if (answer == null)
                    return new PromptPointResult { Status = PromptStatus.Cancel };
                if (TryParsePoint(answer, out Point2d p))
                    return new PromptPointResult { Status = PromptStatus.OK, Value = new Point3d(p.X, p.Y, 0) };
                WriteMessage("Invalid point.\n");
            }
        }

        public PromptResult GetString(PromptStringOptions options)
        {
            string answer = commandLine.Ask(options.Message);
            return answer == null ? new PromptResult { Status = PromptStatus.Cancel } : new PromptResult { Status = PromptStatus.OK, StringResult = answer };
        }

        public PromptEntityResult GetEntity(PromptEntityOptions options)
        {
            while (true)
            {
                string answer = commandLine.Ask(options.Message);
                if (answer == null)
                    return new PromptEntityResult { Status = PromptStatus.Cancel };
                if (!TryParsePoint(answer, out Point2d p) || !db.Drawing.Any())
                {
                    WriteMessage("Nothing picked.\n");
                    continue;
                }
                Entity nearest = db.Drawing.OrderBy(e => e.DistanceTo(p)).First();
                if (options.AllowedClasses.Count == 0 || options.AllowedClasses.Any(t => t.IsInstanceOfType(nearest)))
                    return new PromptEntityResult { Status = PromptStatus.OK, ObjectId = nearest.ObjectId };
                WriteMessage(options.RejectMessage + "\n");
            }
        }

        /// <summary>ALL, or a window "x1,y1 x2,y2": the entities lying wholly inside it, in drawing order.</summary>
        public PromptSelectionResult GetSelection()
        {
            while (true)
            {
                string answer = commandLine.Ask("Select objects");
                if (answer == null)
                    return new PromptSelectionResult { Status = PromptStatus.Cancel };
                string[] corners = answer.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                ObjectId[] ids;
                if (answer.Trim().Equals("ALL", StringComparison.OrdinalIgnoreCase))
                    ids = db.Drawing.Select(e => e.ObjectId).ToArray();
                else if (corners.Length == 2 && TryParsePoint(corners[0], out Point2d a) && TryParsePoint(corners[1], out Point2d b))
                    ids = db.Drawing.Where(e => e.LiesWithin(a, b)).Select(e => e.ObjectId).ToArray();
                else
                {
                    WriteMessage("Invalid selection.\n");
                    continue;
                }
                WriteMessage(ids.Length + " found\n");
                return new PromptSelectionResult { Status = ids.Length > 0 ? PromptStatus.OK : PromptStatus.Error, Value = new SelectionSet(ids) };
            }
        }

        /// <summary>A new, not yet appended copy of the smallest closed polyline whose outline holds the point.</summary>
        public DBObjectCollection TraceBoundary(Point3d seedPoint, bool detectIslands)
        {
            var found = new DBObjectCollection();
            Polyline smallest = db.Drawing.OfType<Polyline>()
                .Where(pl => pl.Closed && Holds(pl, seedPoint))
                .OrderBy(pl => Math.Abs(Region.SignedArea(pl.Points)))
                .FirstOrDefault();
            if (smallest != null)
            {
                var copy = new Polyline { Closed = true };
                for (int i = 0; i < smallest.NumberOfVertices; i++)
                    copy.AddVertexAt(i, smallest.GetPoint2dAt(i), 0, 0, 0);
                found.Add(copy);
            }
            return found;
        }

        static bool Holds(Polyline pl, Point3d p)
        {
            bool inside = false;
            for (int i = 0, j = pl.NumberOfVertices - 1; i < pl.NumberOfVertices; j = i++)
            {
                Point2d a = pl.GetPoint2dAt(i), b = pl.GetPoint2dAt(j);
                if ((a.Y > p.Y) != (b.Y > p.Y) && p.X < (b.X - a.X) * (p.Y - a.Y) / (b.Y - a.Y) + a.X)
                    inside = !inside;
            }
            return inside;
        }
    }
}
