/*
 * Provides two AutoCAD commands that switch a per-drawing change watcher on and off, and shows a
 * message box summing up each batch of changes the watcher reports. Both commands and the unload
 * hook share the one static pEventHandler field. Activation always tears down any earlier watcher
 * first, then builds one for the active document and keeps it only if it is valid. It then
 * subscribes HandleObjectChanges and enables the watcher. Deactivation unsubscribes, detaches the
 * watcher from the drawing and clears the field, so it can safely run more than once.
 */
using System;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Microsoft.VisualBasic;

// Demo für Event-Handling in AutoCAD

using System.Runtime.InteropServices;

namespace AcadEvent_ObjectModified
{
    [ComVisible(false)]
    public class TestCode_Main
    {
        /// <summary>
        /// AutoCAD calls Initialize when the assembly loads and Terminate when it unloads; nothing
        /// is set up at load because only the EventsActivate command creates a watcher.
        /// </summary>
        public class myInitialize : IExtensionApplication
        {
            public void Initialize()
            {
            }

            public void Terminate()
            {
                // Event-Handler vor Entladen der Anwendung ausschaltem, sonst trapped
                // der GC
                myCommands.CMDEventsDeActivate();
            }
        }

        public class myCommands
        {
            // Commandos
            [CommandMethod("EventsActivate", CommandFlags.Session | CommandFlags.UsePickSet | CommandFlags.Redraw)]
            public static void CMDEventsActivate()
            {
                Document AcadDoc = null;
                bool myHandlerInstalled = false;

                // Event-Handler bei jeder Activate auf 'Nothing' initialisieren
                CMDEventsDeActivate();

                try
                {
                    AcadDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                    // With no open drawing nothing is installed and pEventHandler stays null,
                    // since the deactivation above has already cleared it.
                    if (AcadDoc != null)
                    {
                        // initialisieren mit der aktuellen DWG-Datenbank

                        myEventHandler EventHandler = new myEventHandler(ref AcadDoc);
                        if (EventHandler.isValid)
                        {
                            pEventHandler = EventHandler;
                            myHandlerInstalled = true;
                        }
                    }

                    if (myHandlerInstalled)
                    {
                        // Event-Handler anmelden
                        pEventHandler.ObjectModifications += new myEventHandler.ObjectModificationsEventHandler(HandleObjectChanges);
                        pEventHandler.enabled = true;
                    }
                }
                catch (System.Exception)
                {
                    Interaction.MsgBox("Kein Dwg geladen oder AutoCAD nicht ansprechbar", MsgBoxStyle.OkOnly, null);
                }
            }

            [CommandMethod("EventsDeActivate", CommandFlags.Session | CommandFlags.UsePickSet | CommandFlags.Redraw)]
            public static void CMDEventsDeActivate()
            {
                if (pEventHandler != null)
                {
                    // Event-Handler ausschalten
                    pEventHandler.ObjectModifications -= new myEventHandler.ObjectModificationsEventHandler(HandleObjectChanges);

                    // Events ausschalten
                    pEventHandler.myFinalize();
                    pEventHandler = null;
                }
            }


            /// <summary>
            /// Either collection may be null when only one kind of change happened, so each count
            /// defaults to 0; for example, erasing three objects with nothing modified shows 0
            /// changed and 3 deleted. Collection is paused while the modal box is open, so changes
            /// made meanwhile are not recorded and no further report is raised.
            /// </summary>
            private static void HandleObjectChanges(string CommandName, ref ObjectIdCollection ObjIDsModified, ref ObjectIdCollection ObjIDsErased)
            {
                int modCount = 0;
                int erCount = 0;
                pEventHandler.enabled = false;

                if (ObjIDsModified != null)
                    modCount = ObjIDsModified.Count;
                if (ObjIDsErased != null)
                    erCount = ObjIDsErased.Count;

                Interaction.MsgBox(CommandName + ":\r\n" + modCount.ToString() + " Objekte geändert\r\n" + erCount.ToString() + " Objekte gelöscht", MsgBoxStyle.OkOnly, null);
                pEventHandler.enabled = true;
            }
        }

        /// <summary>
        /// Shared by both nested classes, and null whenever no watcher is attached.
        /// </summary>
        private static myEventHandler pEventHandler = null;
    }
}
