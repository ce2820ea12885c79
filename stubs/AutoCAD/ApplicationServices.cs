// Stand-in for the CAD host's API: Autodesk.AutoCAD.ApplicationServices (and .Core), the active
// document and the alert dialog, which prints on the command line.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using AutoCAD.Host;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static class Application
    {
        public static DocumentCollection DocumentManager => Core.Application.DocumentManager;
        public static void ShowAlertDialog(string message) => Core.Application.ShowAlertDialog(message);
    }

    public class DocumentCollection
    {
        public Document MdiActiveDocument { get; internal set; }
    }

    public class Document
    {
        readonly CommandLine commandLine;

        internal Document(CommandLine commandLine)
        {
            this.commandLine = commandLine;
            Database = new Database();
            Editor = new Editor(commandLine, Database);
        }

        public Database Database { get; }
        public Editor Editor { get; }
        public TransactionManager TransactionManager => Database.TransactionManager;
        public string Name => "Drawing1.dwg";

        /// <summary>The text goes onto the command line ahead of what is still to be read.</summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand) => commandLine.Push(command);
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
        public static void ShowAlertDialog(string message) => DocumentManager.MdiActiveDocument.Editor.WriteMessage("\n[Alert] " + message + "\n");
    }
}
