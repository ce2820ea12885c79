// Stand-in for the CAD host's API: Autodesk.Windows, a ribbon that keeps what is added to it.
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Autodesk.Windows
{
    public class RibbonItemEventArgs : EventArgs { }

    public static class ComponentManager
    {
        /// <summary>
        /// Here the ribbon exists from the start and ItemInitialized is never raised; in AutoCAD,
        /// Ribbon is null until the ribbon loads.
        /// </summary>
        public static RibbonControl Ribbon { get; internal set; } = new RibbonControl();
        public static event EventHandler<RibbonItemEventArgs> ItemInitialized;
    }

    public class RibbonControl
    {
        public List<RibbonTab> Tabs { get; } = new List<RibbonTab>();
    }

    public class RibbonTab
    {
        public string Title { get; set; }
        public string Id { get; set; }
        public bool IsActive { get; set; }
        public List<RibbonPanel> Panels { get; } = new List<RibbonPanel>();
    }

    public class RibbonPanel
    {
        public RibbonPanelSource Source { get; set; }
    }

    public class RibbonPanelSource
    {
        public string Title { get; set; }
        public List<RibbonItem> Items { get; } = new List<RibbonItem>();
    }

    public class RibbonItem
    {
        public string Text { get; set; }
        public bool ShowText { get; set; }
    }

    public class RibbonButton : RibbonItem
    {
        public object CommandParameter { get; set; }
        public ICommand CommandHandler { get; set; }
    }

    public class RibbonTextBox : RibbonItem
    {
        public string TextValue { get; set; }
    }
}
