/*
 * Opens the WIP panel as a modal dialog and releases it once the dialog closes; the two overloads
 * differ only in whether a WIP name, keys, open modes and count reach the panel's constructor.
 */
using CATStiCreateWIP;
using System.Windows.Forms;
using SmarTeam.Std.Interop.SmarTeam.SmApplic;
using CATStiCreateWIP.m.csproj;
namespace CATStiCreateWIP
{
    class CATStiWIPManager
    {
        internal void LaunchWIPPanel(object iSession, object iSmObject, int iFlagInsertOperation, string iWIPName, string[] iWIPKeys, int[] iOpenModes, int iCount)
        {
            CATStiWIPPanel aWIPPanel;
            aWIPPanel = new CATStiWIPPanel(iSession, iSmObject, iFlagInsertOperation, iWIPName, iWIPKeys, iOpenModes, iCount);
            aWIPPanel.ShowDialog();
            // A form shown with ShowDialog is hidden, not disposed, when closed, so its resources
            // are freed only by this explicit call.
            aWIPPanel.Dispose();
        }
        internal void LaunchWIPPanel(object iSession, object iSmObject, int iFlagInsertOperation)
        {
            CATStiWIPPanel aWIPPanel;

            aWIPPanel = new CATStiWIPPanel(iSession, iSmObject, iFlagInsertOperation);
            aWIPPanel.ShowDialog();
            aWIPPanel.Dispose();
        }
    }
}
