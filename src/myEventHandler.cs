/*
 * Watches one drawing and, each time the editor goes idle, reports which objects were modified and
 * which were erased since the last report, tagged with the name of the last top-level command.
 * Command start and end events track the running command and a transparent command nested inside
 * it. Database events add object ids to two collections that are created on first use and hold no
 * duplicates. The editor's quiescent event passes both collections to ObjectModifications
 * subscribers and then drops them. The constructor attaches every handler, and myFinalize must be
 * called to detach them, after which isValid is false.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace AcadEvent_ObjectModified
{
    public class myEventHandler
    {
        private Document pAcadDoc;
        private Database pAcadDocDB;
        private Editor pAcadDocED;
        private string pCommandActive;
        private string pCommandActiveStacked;
        /// <summary>
        /// Unlike pCommandActive, this is not cleared when the command ends, so a report raised
        /// after the command finishes still carries its name.
        /// </summary>
        private string pCommandActiveLast;
        private bool pEnableEvents;
        private ObjectIdCollection pObjectIDsModified;
        private ObjectIdCollection pObjectIDsErased;

        public delegate void ObjectModificationsEventHandler(string CommandName, ref ObjectIdCollection ObjIDsModified, ref ObjectIdCollection ObjIDsErased);

        public event ObjectModificationsEventHandler ObjectModifications;

        public myEventHandler(ref Document AcadDoc)
        {
            pAcadDoc = null;
            pAcadDocDB = null;
            pAcadDocED = null;
            pCommandActive = "";
            pCommandActiveStacked = "";
            pCommandActiveLast = "";
            pEnableEvents = true;
            pObjectIDsModified = null;
            pObjectIDsErased = null;

            // A null document leaves every reference null, so isValid is false and no event is
            // attached.
            if (AcadDoc != null)
            {
                pAcadDoc = AcadDoc;
                pAcadDocDB = pAcadDoc.Database;
                pAcadDocED = pAcadDoc.Editor;

                // Events der Zeichnung anmelden
                pAcadDoc.CommandWillStart += new CommandEventHandler(CommandStarted);
                pAcadDoc.CommandEnded += new CommandEventHandler(CommandEnded);
                // Cancelled and failed commands share CommandEnded, so the active-command slot is
                // cleared however a command stops.
                pAcadDoc.CommandCancelled += new CommandEventHandler(CommandEnded);
                pAcadDoc.CommandFailed += new CommandEventHandler(CommandEnded);
                pAcadDocDB.ObjectModified += new ObjectEventHandler(ObjectModified);
                pAcadDocDB.ObjectErased += new ObjectErasedEventHandler(ObjectErased);
                pAcadDocED.EnteringQuiescentState += new EventHandler(AcadGotQuiescent);
            }
        }

        /// <summary>
        /// Unsubscribing with new delegate instances works because delegates with the same target
        /// and method compare equal; the references are cleared afterwards so a second call does
        /// nothing.
        /// </summary>
        public void myFinalize()
        {
            if (pAcadDoc != null)
            {
                // Events der Zeichnung abmelden
                pAcadDoc.CommandWillStart -= new CommandEventHandler(CommandStarted);
                pAcadDoc.CommandEnded -= new CommandEventHandler(CommandEnded);
                pAcadDoc.CommandCancelled -= new CommandEventHandler(CommandEnded);
                pAcadDoc.CommandFailed -= new CommandEventHandler(CommandEnded);
                pAcadDocDB.ObjectModified -= new ObjectEventHandler(ObjectModified);
                pAcadDocDB.ObjectErased -= new ObjectErasedEventHandler(ObjectErased);
                pAcadDocED.EnteringQuiescentState -= new EventHandler(AcadGotQuiescent);
                pAcadDoc = null;
                pAcadDocDB = null;
                pAcadDocED = null;
            }
        }

        public bool isValid
        {
            get { return pAcadDoc != null; }
        }

        public bool enabled
        {
            get { return pEnableEvents; }
            set { pEnableEvents = value; }
        }

        private void CommandStarted(object sender, CommandEventArgs e)
        {
            // A start while a top-level command is running counts as transparent; for example, if
            // LINE is running and ZOOM starts, pCommandActiveStacked becomes ZOOM while
            // pCommandActive and pCommandActiveLast stay LINE.
            if (string.IsNullOrEmpty(pCommandActive))
            {
                pCommandActive = e.GlobalCommandName;
                pCommandActiveLast = e.GlobalCommandName;
            }
            else
            {
                // transparenter Befehl
                pCommandActiveStacked = e.GlobalCommandName;
            }
        }

        private void CommandEnded(object sender, CommandEventArgs e)
        {
            // The top-level name is checked first, so when both slots hold the same name only the
            // top-level slot is cleared.
            if (string.Equals(pCommandActive ?? "", e.GlobalCommandName ?? ""))
            {
                pCommandActive = "";
            }
            else if (string.Equals(pCommandActiveStacked ?? "", e.GlobalCommandName ?? ""))
            {
                pCommandActiveStacked = "";
            }
        }

        private void ObjectModified(object sender, ObjectEventArgs e)
        {
            if (pEnableEvents)
            {
                if (pObjectIDsModified == null)
                    pObjectIDsModified = new ObjectIdCollection();
                // Contains keeps each id once, however often the object changes before the next
                // report.
                if (!pObjectIDsModified.Contains(e.DBObject.ObjectId))
                    pObjectIDsModified.Add(e.DBObject.ObjectId);
            }
        }

        private void ObjectErased(object sender, ObjectErasedEventArgs e)
        {
            // An unerase (as by an undo of an erase) fires this event too, with Erased false.
            if (pEnableEvents && e.Erased)
            {
                if (pObjectIDsErased == null)
                    pObjectIDsErased = new ObjectIdCollection();
                if (!pObjectIDsErased.Contains(e.DBObject.ObjectId))
                    pObjectIDsErased.Add(e.DBObject.ObjectId);
            }
        }

        private void AcadGotQuiescent(object sender, EventArgs e)
        {
            // Nothing is raised while disabled or when no change was collected; in the disabled
            // case the collected ids carry over to the next enabled idle event.
            if (pEnableEvents && (pObjectIDsErased != null || pObjectIDsModified != null))
            {
                ObjectModificationsEventHandler handler = ObjectModifications;
                if (handler != null)
                    handler(pCommandActiveLast, ref pObjectIDsModified, ref pObjectIDsErased);

                // The collections are dropped even when no one is subscribed, so each batch starts
                // empty.
                pObjectIDsModified = null;
                pObjectIDsErased = null;
            }
        }
    }
}
