// Stand-in for the host's API (AutoCAD is not on this machine): only the members that the add-in uses,
// and the Raise member with which the host raises the editor's event.
using System;

namespace Autodesk.AutoCAD.EditorInput
{
    public class Editor
    {
        public event EventHandler EnteringQuiescentState;

        public void RaiseEnteringQuiescentState()
        {
            EnteringQuiescentState?.Invoke(this, EventArgs.Empty);
        }
    }
}
