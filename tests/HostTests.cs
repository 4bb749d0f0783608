using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AcadEvent_ObjectModified;
using Autodesk.AutoCAD;
using Xunit;

// The add-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class HostTests : IDisposable
{
    private readonly Host pHost = new Host(typeof(TestCode_Main).Assembly);

    public void Dispose()
    {
        pHost.Unload();
    }

    // Types the lines at the host's command line; returns the text of each message box, which it closes.
    private List<string> Type(params string[] lines)
    {
        List<string> myBoxes = new List<string>();
        using (Timer myTimer = new Timer { Interval = 50 })
        {
            // The tick only fires while a message loop runs, such as the modal loop of an open
            // message box; the text comes from the form's non-public msgbox_text field.
            myTimer.Tick += (sender, e) =>
            {
                foreach (Form myBox in Application.OpenForms.Cast<Form>().ToList())
                {
                    myBoxes.Add((string)myBox.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(myBox));
                    myBox.Close();
                }
            };
            myTimer.Start();
            foreach (string myLine in lines)
                pHost.Execute(myLine);
        }
        return myBoxes;
    }

    [Fact]
    public void EventsActivateReportsEachCommandThatChangedObjects()
    {
        // MOVE names handle 1 twice but counts 2 objects; ZOOM changes nothing and shows no box.
        Assert.Equal(new[] { "MOVE:\r\n2 Objekte geändert\r\n0 Objekte gelöscht", "ERASE:\r\n0 Objekte geändert\r\n1 Objekte gelöscht" },
            Type("EventsActivate", "MOVE 1 2 1", "ERASE 3", "ZOOM"));
    }

    [Fact]
    public void EventsDeActivateStopsReports()
    {
        Assert.Empty(Type("EventsDeActivate", "EventsActivate", "EventsDeActivate", "MOVE 1"));
    }

    [Fact]
    public void UnloadingStopsReports()
    {
        Type("EventsActivate");
        pHost.Unload();

        Assert.Empty(Type("MOVE 1"));
    }
}
