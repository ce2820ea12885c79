// Stand-in for the CAD host's API: Autodesk.AutoCAD.PlottingServices. A device stand-in: a plot to
// a file writes the device, the media, the window and the model-space entities inside the window.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.PlottingServices
{
    public enum ProcessPlotState { NotPlotting, ForegroundPlotting }
    public enum MatchingPolicy { MatchDisabled, MatchEnabled }
    public enum PlotMessageIndex { DialogTitle, CancelJobButtonMessage, CancelSheetButtonMessage, SheetSetProgressCaption, SheetProgressCaption }

    public class PlotInfo
    {
        public ObjectId Layout { get; set; }
        public PlotSettings OverrideSettings { get; set; }
    }

    public class PlotInfoValidator
    {
        public MatchingPolicy MediaMatchingPolicy { get; set; }
        /// <summary>
        /// Validate is empty in this stub; AutoCAD's validator checks the settings against the
        /// device and throws on ones it cannot use.
        /// </summary>
        public void Validate(PlotInfo info) { }
    }

    public class PlotPageInfo { }

    public static class PlotFactory
    {
        public static ProcessPlotState ProcessPlotState { get; internal set; }
        public static PlotEngine CreatePublishEngine() => new PlotEngine();
    }

    public class PlotEngine : IDisposable
    {
        PlotInfo info;
        string fileName;

        public void BeginPlot(PlotProgressDialog plotProgressDialog, object parameters) => PlotFactory.ProcessPlotState = ProcessPlotState.ForegroundPlotting;

        public void BeginDocument(PlotInfo plotInfo, string documentName, object parameters, int copies, bool plotToFile, string fileName)
        {
            info = plotInfo;
            this.fileName = plotToFile ? fileName : null;
        }

        public void BeginPage(PlotPageInfo pageInfo, PlotInfo plotInfo, bool lastPage, object parameters) { }
        public void BeginGenerateGraphics(object parameters) { }
        public void EndGenerateGraphics(object parameters) { }
        public void EndPage(object parameters) { }

        /// <summary>
        /// Unlike a real device, this stub writes a text listing: the device, the media, the plot
        /// window and each model-space entity inside the window, one per line; with plotToFile
        /// false it writes nothing.
        /// </summary>
        public void EndDocument(object parameters)
        {
            if (fileName == null)
                return;
            PlotSettings ps = info.OverrideSettings;
            Extents2d w = ps.PlotWindowArea;
            var lines = new List<string>
            {
                "device: " + ps.PlotConfigurationName,
                "media: " + ps.CanonicalMediaName,
                "window: " + Entity.Format(w.MinPoint) + " " + Entity.Format(w.MaxPoint),
            };
            lines.AddRange(info.Layout.OriginalDatabase.Drawing
                .Where(e => e.LiesWithin(w.MinPoint, w.MaxPoint))
                .Select(e => e.Describe()));
            File.WriteAllLines(fileName, lines);
        }

        public void EndPlot(object parameters) => PlotFactory.ProcessPlotState = ProcessPlotState.NotPlotting;
        public void Dispose() { }
    }

    public class PlotProgressDialog : IDisposable
    {
        public PlotProgressDialog(bool isPreview, int numberOfSheets, bool showCancelSheetButton) { }
        public void set_PlotMsgString(PlotMessageIndex index, string message) { }
        public int LowerPlotProgressRange { get; set; }
        public int UpperPlotProgressRange { get; set; }
        public int PlotProgressPos { get; set; }
        public int LowerSheetProgressRange { get; set; }
        public int UpperSheetProgressRange { get; set; }
        public int SheetProgressPos { get; set; }
        public bool IsVisible { get; set; }
        public void OnBeginPlot() { }
        public void OnBeginSheet() { }
        public void OnEndSheet() { }
        public void OnEndPlot() { }
        public void Dispose() { }
    }
}
