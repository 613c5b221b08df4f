/*
 * Holds one WIP tree entry as a NodeInfo tied to its TreeView node and parent entry. The first
 * constructor derives two values from the parent chain, so a parent must be built before its
 * children. The WIPKey joins the ancestors' object ids with underscores, root first.
 * DisplayNameForFind joins the display names with slashes, own name first. The second constructor
 * makes a new entry whose NodeInfo copies every field of another entry's.
 */
using System;
using SmarTeam.Std.Interop.SmarTeam.SmarTeam;
using SmarTeam.Std.Interop.SmarTeam.SmApplic;
using System.Windows.Forms;


namespace CATStiCreateWIP.m.csproj
{
    class CATStiWIPNode
    {

        private NodeInfo _NodeInfo;

        /// <summary>
        /// Getter only, but it hands out the NodeInfo itself, so callers, including the copy
        /// constructor, change its fields through it.
        /// </summary>
        public NodeInfo NodeInfo_Prop
        {
            get { return _NodeInfo; }
        }

        public CATStiWIPNode(SmarTeam.Std.Interop.SmarTeam.SmApplic.ISmObject iSmObject,
                              SmarTeam.Std.Interop.SmarTeam.SmApplic.ISmObject iParentSmObject,
                              CATStiWIPNode iParentWIPNode,
                              TreeNode iTreeViewNode,
                              String iDisplayName,
                              String iFileShortName,
                              String iFileType,
                              Int32 iIsCFO,
                              UInt32 iOpenMode
                              )

        {
            _NodeInfo = new NodeInfo();

            _NodeInfo.SmObject = iSmObject;
            _NodeInfo.ParentSmObject = iParentSmObject;
            _NodeInfo.TreeViewNode = iTreeViewNode;
            _NodeInfo.FileType = iFileType;
            _NodeInfo.OpenMode = (int)iOpenMode;


            String lWIPKey = "";
            String lObjectId = "";
            String lParentKey = "";
            String lDisplayNameForFind = iDisplayName;

            // With no object, the id part stays empty, so such a root gets key "" and its child
            // gets "_" plus its own id.
            if (iSmObject != null) lObjectId = iSmObject.ObjectId.ToString();

            _NodeInfo.ParentWIPNode = iParentWIPNode; // to locate node quickly

            if (iParentWIPNode != null)
            {
                lParentKey = iParentWIPNode._NodeInfo.WIPKey + "_";
                // Example: name "Part" under a parent whose value is "Assy/Root" gives
                // "Part/Assy/Root".
                lDisplayNameForFind = lDisplayNameForFind + "/" + iParentWIPNode._NodeInfo.DisplayNameForFind; // to locate node quickly
            }


            // Example: parent key "12" and object id 34 give "12_34"; a child with id 56 then gets
            // "12_34_56".
            lWIPKey = lParentKey + lObjectId;

            _NodeInfo.WIPKey = lWIPKey;
            _NodeInfo.DisplayName = iDisplayName;
            _NodeInfo.FileShortName = iFileShortName;
            _NodeInfo.DisplayNameForFind = lDisplayNameForFind;
            _NodeInfo.IsCFO = iIsCFO;
            // Every new entry starts at 0; only the copy constructor carries over another value.
            _NodeInfo.IsAlreadyInWIP = 0;   // Parameter for SurrogateCOMEXEBridge


        }



        public CATStiWIPNode(CATStiWIPNode iWIPNode)
        {
            if (this == iWIPNode) return;


            _NodeInfo = null;
            _NodeInfo = new NodeInfo();


            // A null argument fails with NullReferenceException here. The object, tree node and
            // parent references are shared with the source entry, not cloned.
            NodeInfo_Prop.SmObject = iWIPNode.NodeInfo_Prop.SmObject;
            NodeInfo_Prop.ParentSmObject = iWIPNode.NodeInfo_Prop.ParentSmObject;
            NodeInfo_Prop.WIPKey = iWIPNode.NodeInfo_Prop.WIPKey;
            NodeInfo_Prop.DisplayName = iWIPNode.NodeInfo_Prop.DisplayName;
            NodeInfo_Prop.FileShortName = iWIPNode.NodeInfo_Prop.FileShortName;
            NodeInfo_Prop.FileType = iWIPNode.NodeInfo_Prop.FileType;
            NodeInfo_Prop.OpenMode = iWIPNode.NodeInfo_Prop.OpenMode;
            NodeInfo_Prop.TreeViewNode = iWIPNode.NodeInfo_Prop.TreeViewNode;
            NodeInfo_Prop.ParentWIPNode = iWIPNode.NodeInfo_Prop.ParentWIPNode;
            NodeInfo_Prop.DisplayNameForFind = iWIPNode.NodeInfo_Prop.DisplayNameForFind;
            NodeInfo_Prop.IsCFO = iWIPNode.NodeInfo_Prop.IsCFO;
            NodeInfo_Prop.IsAlreadyInWIP = iWIPNode.NodeInfo_Prop.IsAlreadyInWIP;

        }

    }
}
