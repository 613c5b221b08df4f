/*
 * Gives outside callers, under a fixed Guid, three entry points that pass a SmarTeam session and
 * object to CATStiWIPManager's panel or to CATStiWIPServices. InsertComponent resolves everything
 * itself from ids. It takes the running SmarTeam application from the COM running object table,
 * authorizes access, finds the named session and retrieves the object, then opens the panel in
 * mode 1 with the caller's WIP name, keys, open modes and count. CreateWIP takes a session and
 * object already in hand and opens mode 0. Both panel methods then run GC.Collect.
 */
using System;
using System.Runtime.InteropServices;
using SmarTeam.Std.Interop.SmarTeam.SmarTeam;
using SmarTeam.Std.Interop.SmarTeam.SmApplic;
using System.Windows.Forms;

namespace CATStiCreateWIP.m.csproj
{
    [Guid("16CCE452-8C50-4653-AD59-615E150B7D9F")]

    public class CATStiWIPInterop
    {

        public void InsertComponent(String iSmSessionName, Int32 iClassId, Int64 iObjectId,
             [In] String iWIPName,
             [In] String[] iWIPKeys,
             [In] int[] iOpenModes,
             int iCount
            )
        {
            ISmApplication lSmApplication = System.Runtime.InteropServices.Marshal.GetActiveObject("SmarTeam.Application") as ISmApplication;

            // The as-cast gives null when the running object lacks ISmApplication; then no panel
            // opens, but GC.Collect still runs.
            if (lSmApplication != null)
            {
                // Authorize access to this SmarTeam object. 
                 lSmApplication.Engine.AuthorizeAccess("<SMARTEAM_ACCESS_KEY>");
                 SmarTeam.Std.Interop.SmarTeam.SmApplic.ISmSession lSmSession = lSmApplication.Engine.FindSession(iSmSessionName);
                 SmarTeam.Std.Interop.SmarTeam.SmApplic.ISmObjectStore lObjStore = lSmSession.ObjectStore;
                 // The parameters arrive as Int32 and Int64 but are narrowed to the Int16 class id
                 // and Int32 object id passed here.
                 SmarTeam.Std.Interop.SmarTeam.SmApplic.ISmObject lSmObject = lObjStore.RetrieveObject((Int16)iClassId, (Int32)iObjectId);
                 CATStiWIPManager  lCATStiWIPManager = new CATStiWIPManager();
                 lCATStiWIPManager.LaunchWIPPanel( lSmSession, lSmObject, 1,
                                                 iWIPName, iWIPKeys, iOpenModes, iCount);



            }

            // Force garbage collection to clean up unused references
            GC.Collect();

        }





        public void CreateWIP(Object iSession, Object iSmObject)
        {
            CATStiWIPManager lCATStiWIPManager = new CATStiWIPManager();
            // Mode 0 passes no WIP name, keys, open modes or count, unlike InsertComponent.
            lCATStiWIPManager.LaunchWIPPanel(iSession, iSmObject, 0);

            // Force garbage collection to clean up unused references
            GC.Collect();

        }

        public String GetDisplayName(Object iSession, Object iSmObject)
        {
            String lDisplayAttributes = "";
            String lDisplaySeparator = " ";

            // The ref strings start as "" and " "; whatever the callee leaves in them is
            // discarded, and only its return value reaches the caller.
            return CATStiWIPServices.GetDisplayName((SmarTeam.Std.Interop.SmarTeam.SmApplic.ISmSession)iSession, (SmarTeam.Std.Interop.SmarTeam.SmApplic.ISmObject)iSmObject,
                                              "",
                                              ref lDisplayAttributes, ref lDisplaySeparator);


        }






    }
}
