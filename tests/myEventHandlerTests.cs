/*
 * Tests myEventHandler alone on a bare Document, raising the command, database and editor events
 * by hand in the order the host raises them. Each report from ObjectModifications is logged as
 * name:modified/erased, with a null collection counting as zero, so each test compares the whole
 * sequence of reports.
 */
using System;
using System.Collections.Generic;
using AcadEvent_ObjectModified;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;

public class myEventHandlerTests
{
    private readonly Document pDoc = new Document();
    private readonly myEventHandler pHandler;
    private readonly List<string> pReports = new List<string>();

    public myEventHandlerTests()
    {
        // Passing a local keeps pDoc the document the tests raise events on, whatever the
        // constructor does with its ref argument.
        Document myDoc = pDoc;
        pHandler = new myEventHandler(ref myDoc);
        pHandler.ObjectModifications += (string name, ref ObjectIdCollection modified, ref ObjectIdCollection erased) =>
            pReports.Add(name + ":" + (modified == null ? 0 : modified.Count) + "/" + (erased == null ? 0 : erased.Count));
    }

    private void Change(string modified, string erased)
    {
        foreach (string myHandle in modified.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            pDoc.Database.RaiseObjectModified(new DBObject(new ObjectId(myHandle)));
        foreach (string myHandle in erased.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            pDoc.Database.RaiseObjectErased(new DBObject(new ObjectId(myHandle)), true);
    }

    private void Run(string name, string modified, string erased = "")
    {
        pDoc.RaiseCommandWillStart(name);
        Change(modified, erased);
        pDoc.RaiseCommandEnded(name);
        pDoc.Editor.RaiseEnteringQuiescentState();
    }

    [Fact]
    public void CountsEachObjectOnceApartByKindAndFreshAfterEachReport()
    {
        // Handle 1 comes twice and 3 is both modified and erased, giving 3 modified and 1 erased;
        // ZOOM changes nothing and gives no report, and COPY counts only its own object.
        Run("MOVE", "1 2 1 3", "3 3");
        Run("ZOOM", "");
        Run("COPY", "2");
        Run("ERASE", "", "1");
        // Restoring object 1 (Erased false) is expected to give no report.
        pDoc.RaiseCommandWillStart("UNDO");
        pDoc.Database.RaiseObjectErased(new DBObject(new ObjectId("1")), false);
        pDoc.RaiseCommandEnded("UNDO");
        pDoc.Editor.RaiseEnteringQuiescentState();

        Assert.Equal(new[] { "MOVE:3/1", "COPY:1/0", "ERASE:0/1" }, pReports);
    }

    [Fact]
    public void TransparentCommandLeavesTheOuterName()
    {
        // ZOOM starts and ends inside LINE, yet both changes are reported under LINE; cancelled
        // COPY and failed STRETCH give no report and leave the next commands counted as usual.
        pDoc.RaiseCommandWillStart("LINE");
        Change("1", "");
        pDoc.RaiseCommandWillStart("ZOOM");
        pDoc.RaiseCommandEnded("ZOOM");
        Change("2", "");
        pDoc.RaiseCommandEnded("LINE");
        pDoc.Editor.RaiseEnteringQuiescentState();
        Run("MOVE", "3");
        pDoc.RaiseCommandWillStart("COPY");
        pDoc.RaiseCommandCancelled("COPY");
        Run("ERASE", "", "3");
        pDoc.RaiseCommandWillStart("STRETCH");
        pDoc.RaiseCommandFailed("STRETCH");
        Run("MOVE", "4");

        Assert.Equal(new[] { "LINE:2/0", "MOVE:1/0", "ERASE:0/1", "MOVE:1/0" }, pReports);
    }

    [Fact]
    public void DisabledRecordsNothing()
    {
        pHandler.enabled = false;
        Run("MOVE", "1", "2");
        pHandler.enabled = true;
        Run("ZOOM", "");

        Assert.Empty(pReports);
    }

    [Fact]
    public void FinalizedOrWithoutDocumentReportsNothing()
    {
        Document myNoDoc = null;
        // Finalizing twice must not throw, and afterwards a run gives no report.
        pHandler.myFinalize();
        pHandler.myFinalize();
        Run("MOVE", "1");

        Assert.Empty(pReports);
        Assert.False(pHandler.isValid);
        Assert.False(new myEventHandler(ref myNoDoc).isValid);
    }
}
