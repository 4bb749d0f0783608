// Stand-in for the host's API (AutoCAD is not on this machine): only the members that the add-in uses,
// and the Raise members with which the host (or a test) raises a document's events.
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
    }

    public class DocumentCollection
    {
        public Document MdiActiveDocument { get; set; }
    }

    public delegate void CommandEventHandler(object sender, CommandEventArgs e);

    public class CommandEventArgs : EventArgs
    {
        public CommandEventArgs(string globalCommandName)
        {
            GlobalCommandName = globalCommandName;
        }

        public string GlobalCommandName { get; }
    }

    public class Document
    {
        public Database Database { get; } = new Database();
        public Editor Editor { get; } = new Editor();

        public event CommandEventHandler CommandWillStart;
        public event CommandEventHandler CommandEnded;
        public event CommandEventHandler CommandCancelled;
        public event CommandEventHandler CommandFailed;

        public void RaiseCommandWillStart(string globalCommandName)
        {
            CommandWillStart?.Invoke(this, new CommandEventArgs(globalCommandName));
        }

        public void RaiseCommandEnded(string globalCommandName)
        {
            CommandEnded?.Invoke(this, new CommandEventArgs(globalCommandName));
        }

        public void RaiseCommandCancelled(string globalCommandName)
        {
            CommandCancelled?.Invoke(this, new CommandEventArgs(globalCommandName));
        }

        public void RaiseCommandFailed(string globalCommandName)
        {
            CommandFailed?.Invoke(this, new CommandEventArgs(globalCommandName));
        }
    }
}
