/*
 * Builds its whole tree once, in the constructor. AddNode walks the product structure depth first
 * and records each object twice: in a table keyed by TreeNode and in a list kept in visit order,
 * so the root is always first in that list. An open mode is also an image index: SetOpenMode
 * writes the same number to the node info and to both image indexes of its tree node, so modes 0,
 * 1 and 2 show the three images of the image list. The internal members serve the find dialog,
 * which the Find button opens without blocking and with the panel as its argument; the panel's own
 * controls are disabled while it is open. OK gathers the nodes that have a nonzero mode, in list
 * order, into parallel arrays for the CAD bridge.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using SmarTeam.Std.Interop.SmarTeam.SmApplic;
using CADHost;

namespace CATStiCreateWIP.m.csproj
{
    /// <summary>
    /// Shows the product structure of an object as a tree, where each component gets an open mode
    /// (the image of its node), and hands the components with a mode to the CAD program as a WIP.
    /// In insert mode (flag 1) the components of the existing WIP are marked as already in it.
    /// </summary>
    internal class CATStiWIPPanel : System.Windows.Forms.Form
    {
        private System.Windows.Forms.TreeView WIP_treeView;
        private System.Windows.Forms.ImageList WIP_imageList;
        private System.Windows.Forms.Button FindSetMode_button;
        private System.Windows.Forms.Button OK_button;
        private System.Windows.Forms.Button Cancel_button;
        private System.ComponentModel.IContainer components = null;

        // Configuration value, "1" when Design Representation is allowed on a document whose
        // latest revision is not released
        private const string WIPOnCODocumentsKey = "$User\\WIP\\ALLOW_WIP_ON_CO_DOCUMENTS";

        private ISmSession _SmSession;
        private int _FlagInsertOperation;
        private string _WIPName;
        /// <summary>
        /// Read once at construction; any value other than exactly "1", a null included, gives
        /// false.
        /// </summary>
        private bool _IsWIPAllowedOnCODocuments;
        /// <summary>
        /// Maps each TreeNode of the tree to its CATStiWIPNode; only AddNode fills it, so every key
        /// is a node of this panel.
        /// </summary>
        private Hashtable _AllNodesHashTable;
        /// <summary>
        /// Every CATStiWIPNode in the depth-first order that AddNode visits them, root first;
        /// OK_button_Click relies on index 0 being the root.
        /// </summary>
        private ArrayList _ForHistoryList;
        /// <summary>
        /// Built once in the constructor and reused by every AddNode call, so the root's superclass
        /// role filters children at every depth.
        /// </summary>
        private ISmQueryDefinition _ChildrenQuery;

        // Display attributes and separator cached across the calls of GetDisplayName
        private string _DisplayAttributes = "";
        private string _DisplaySeparator = "";

        internal Hashtable AllNodesHashTable { get { return _AllNodesHashTable; } }
        internal ArrayList ForHistoryList { get { return _ForHistoryList; } }
        internal int FlagInsertOperation { get { return _FlagInsertOperation; } }
        internal bool IsWIPAllowedOnCODocuments { get { return _IsWIPAllowedOnCODocuments; } }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The image list gives keys to images 0 to 2, which are the values an open mode can take
        /// as an image index.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CATStiWIPPanel));
            this.WIP_treeView = new System.Windows.Forms.TreeView();
            this.WIP_imageList = new System.Windows.Forms.ImageList(this.components);
            this.FindSetMode_button = new System.Windows.Forms.Button();
            this.OK_button = new System.Windows.Forms.Button();
            this.Cancel_button = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // WIP_treeView
            // 
            this.WIP_treeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.WIP_treeView.HideSelection = false;
            this.WIP_treeView.ImageIndex = 0;
            this.WIP_treeView.ImageList = this.WIP_imageList;
            this.WIP_treeView.Location = new System.Drawing.Point(8, 8);
            this.WIP_treeView.Name = "WIP_treeView";
            this.WIP_treeView.SelectedImageIndex = 0;
            this.WIP_treeView.Size = new System.Drawing.Size(468, 384);
            this.WIP_treeView.TabIndex = 0;
            // 
            // WIP_imageList
            // 
            this.WIP_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("WIP_imageList.ImageStream")));
            this.WIP_imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.WIP_imageList.Images.SetKeyName(0, "NoSelection.bmp");
            this.WIP_imageList.Images.SetKeyName(1, "DesignRepresentation.bmp");
            this.WIP_imageList.Images.SetKeyName(2, "LightRepresentation.bmp");
            // 
            // FindSetMode_button
            // 
            this.FindSetMode_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.FindSetMode_button.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.FindSetMode_button.Location = new System.Drawing.Point(8, 400);
            this.FindSetMode_button.Name = "FindSetMode_button";
            this.FindSetMode_button.Size = new System.Drawing.Size(210, 25);
            this.FindSetMode_button.TabIndex = 1;
            this.FindSetMode_button.Text = "Find and Set Open Mode...";
            this.FindSetMode_button.UseVisualStyleBackColor = true;
            this.FindSetMode_button.Click += new System.EventHandler(this.FindSetMode_button_Click);
            // 
            // OK_button
            // 
            this.OK_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OK_button.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.OK_button.Location = new System.Drawing.Point(296, 400);
            this.OK_button.Name = "OK_button";
            this.OK_button.Size = new System.Drawing.Size(86, 25);
            this.OK_button.TabIndex = 2;
            this.OK_button.Text = "OK";
            this.OK_button.UseVisualStyleBackColor = true;
            this.OK_button.Click += new System.EventHandler(this.OK_button_Click);
            // 
            // Cancel_button
            // 
            this.Cancel_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Cancel_button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel_button.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.Cancel_button.Location = new System.Drawing.Point(390, 400);
            this.Cancel_button.Name = "Cancel_button";
            this.Cancel_button.Size = new System.Drawing.Size(86, 25);
            this.Cancel_button.TabIndex = 3;
            this.Cancel_button.Text = "Cancel";
            this.Cancel_button.UseVisualStyleBackColor = true;
            // 
            // CATStiWIPPanel
            // 
            this.CancelButton = this.Cancel_button;
            this.ClientSize = new System.Drawing.Size(484, 433);
            this.Controls.Add(this.WIP_treeView);
            this.Controls.Add(this.FindSetMode_button);
            this.Controls.Add(this.OK_button);
            this.Controls.Add(this.Cancel_button);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimizeBox = false;
            this.Name = "CATStiWIPPanel";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Create WIP";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Chains to the full constructor with no WIP name and no existing components, so its
        /// marking loop runs zero times.
        /// </summary>
        internal CATStiWIPPanel(object iSession, object iSmObject, int iFlagInsertOperation)
            : this(iSession, iSmObject, iFlagInsertOperation, null, null, null, 0)
        {
        }

        internal CATStiWIPPanel(object iSession, object iSmObject, int iFlagInsertOperation,
                                string iWIPName, string[] iWIPKeys, int[] iOpenModes, int iCount)
        {
            // The parameters are typed object and cast here; a session or object of another type
            // throws InvalidCastException.
            _SmSession = (ISmSession)iSession;
            _FlagInsertOperation = iFlagInsertOperation;
            _WIPName = iWIPName;
            _AllNodesHashTable = new Hashtable();
            _ForHistoryList = new ArrayList();
            _IsWIPAllowedOnCODocuments = (_SmSession.Config.get_Value(WIPOnCODocumentsKey) == "1");

            // Must run before the NLS captions are applied and before AddNode, since both use the
            // controls it creates.
            InitializeComponent();

            //for NLS related changes
            CATStiWIPServices.ApplyNLSCaptionsToControls(this, _SmSession, _FlagInsertOperation);

            // The children are retrieved with a query shaped like the one of CheckStateOfLatestRev:
            // a role "F" on the superclass, selecting each primary identifier attribute.
            ISmObject rootObject = (ISmObject)iSmObject;
            ISmClassAttributes primaryIdentifierAttr = rootObject.SmClass.PrimaryIdentifier;
            _ChildrenQuery = _SmSession.ObjectStore.NewQueryDefinition();
            _ChildrenQuery.Roles.Add((int)rootObject.SmClass.SuperClassId, "F");
            for (int i = 0; i < primaryIdentifierAttr.Count; i++)
            {
                _ChildrenQuery.Select.Add(primaryIdentifierAttr.ItemByIndex(i).Name, "F", false);
            }
            // Fills the tree from the root; this has to follow the query setup above, because
            // AddNode retrieves children with _ChildrenQuery.
            AddNode(rootObject, null, null, WIP_treeView.Nodes);
            WIP_treeView.ExpandAll();

            // The components of the existing WIP keep their open mode and are never changed.
            for (int i = 0; i < iCount; i++)
            {
                // Every node whose key matches is marked, not only the first one; a key that
                // matches no node is ignored. iWIPKeys and iOpenModes need at least iCount items
                // each.
                foreach (CATStiWIPNode curNode in _ForHistoryList)
                {
                    if (curNode.NodeInfo_Prop.WIPKey == iWIPKeys[i])
                    {
                        curNode.NodeInfo_Prop.IsAlreadyInWIP = 1;
                        SetOpenMode(curNode, iOpenModes[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Pre-order recursion: a node enters the tree, the table and the list before its children,
        /// which are visited in the order RetrieveChildren returns them. An object reached by two
        /// paths gets a separate node on each.
        /// </summary>
        private void AddNode(ISmObject iSmObject, ISmObject iParentSmObject, CATStiWIPNode iParentWIPNode, TreeNodeCollection iNodes)
        {
            string displayName = CATStiWIPServices.GetDisplayName(_SmSession, iSmObject, "", ref _DisplayAttributes, ref _DisplaySeparator);
            string shortName = CATStiWIPServices.GetShortName(iSmObject);
            TreeNode treeNode = iNodes.Add(displayName);
            // An object without a file of its own is a CFO.
            CATStiWIPNode wipNode = new CATStiWIPNode(iSmObject, iParentSmObject, iParentWIPNode, treeNode, displayName, shortName,
                                                      CATStiWIPServices.GetFileType(iSmObject), shortName.Length == 0 ? 1 : 0, 0);
            _AllNodesHashTable.Add(treeNode, wipNode);
            _ForHistoryList.Add(wipNode);

            ISmObjects children = iSmObject.RetrieveChildren(_ChildrenQuery);
            for (int i = 0; i < children.Count; i++)
            {
                AddNode(children[i], iSmObject, wipNode, treeNode.Nodes);
            }
        }

        /// <summary>
        /// The mode is used directly as an image index, so it must be a valid index of
        /// WIP_imageList. This method does not check IsAlreadyInWIP, so callers that must respect
        /// that flag check it first.
        /// </summary>
        private void SetOpenMode(CATStiWIPNode iWIPNode, int iOpenMode)
        {
            iWIPNode.NodeInfo_Prop.OpenMode = iOpenMode;
            iWIPNode.NodeInfo_Prop.TreeViewNode.ImageIndex = iOpenMode;
            iWIPNode.NodeInfo_Prop.TreeViewNode.SelectedImageIndex = iOpenMode;
        }

        /// <summary>
        /// Sets the open mode and its image on the node and on its descendants, except on the nodes
        /// that are already in the WIP. iLevel is the depth below the node that was chosen: 0 for
        /// that node, one more for each generation below it.
        /// </summary>
        internal void ApplyImagesOnNodesForButtonClick(TreeNode iNode, int iOpenMode, int iLevel)
        {
            // A TreeNode that does not belong to this panel gives null here and then a
            // NullReferenceException.
            CATStiWIPNode wipNode = (CATStiWIPNode)_AllNodesHashTable[iNode];
            if (wipNode.NodeInfo_Prop.IsAlreadyInWIP != 1)
            {
                SetOpenMode(wipNode, iOpenMode);
            }
            // Descendants are visited even when this node is already in the WIP, so only the
            // marked nodes keep their mode. For example, if A is in the WIP and its child B is
            // not, choosing A with mode 2 leaves A unchanged and gives B mode 2.
            foreach (TreeNode childNode in iNode.Nodes)
            {
                ApplyImagesOnNodesForButtonClick(childNode, iOpenMode, iLevel + 1);
            }
        }

        /// <summary>
        /// True when a descendant of the node, or another node of the same object, is already in
        /// the WIP; their display names are returned, separated by " ; ".
        /// </summary>
        internal bool IsChildrenOrInstanceAlreadyInWIP(TreeNode iNode, int iOpenMode, ref string oDisplayNames)
        {
            ISmObject smObject = (ISmObject)((CATStiWIPNode)_AllNodesHashTable[iNode]).NodeInfo_Prop.SmObject;
            oDisplayNames = "";
            foreach (CATStiWIPNode curNode in _ForHistoryList)
            {
                ISmObject curSmObject = (ISmObject)curNode.NodeInfo_Prop.SmObject;
                TreeNode curTreeNode = curNode.NodeInfo_Prop.TreeViewNode;
                // iNode itself is never counted: this test excludes its own tree node, and the
                // ancestor walk below starts at the parent.
                bool isRelated = curTreeNode != iNode && curSmObject.ClassId == smObject.ClassId && curSmObject.ObjectId == smObject.ObjectId;
                // Walks up from the node's parent to find out whether iNode is an ancestor; it
                // stops at the root or as soon as a relation is found.
                for (TreeNode parentNode = curTreeNode.Parent; parentNode != null && !isRelated; parentNode = parentNode.Parent)
                {
                    isRelated = (parentNode == iNode);
                }
                // Two related nodes in the WIP, named A and B, give "A ; B" and true; with none,
                // the result is "" and false.
                if (isRelated && curNode.NodeInfo_Prop.IsAlreadyInWIP == 1)
                {
                    if (oDisplayNames.Length > 0)
                        oDisplayNames += " ; ";
                    oDisplayNames += curNode.NodeInfo_Prop.DisplayName;
                }
            }
            return oDisplayNames.Length > 0;
        }

        /// <summary>Puts back the open modes saved in the history (TreeNode to CATStiWIPNode).</summary>
        internal void CATStiWIPPanel_ApplyNodeHistory(Hashtable iHistoryOfNodes)
        {
            foreach (DictionaryEntry entry in iHistoryOfNodes)
            {
                // Keys must be tree nodes of this panel. Unlike ApplyImagesOnNodesForButtonClick,
                // this sets the saved mode even on nodes already in the WIP.
                SetOpenMode((CATStiWIPNode)_AllNodesHashTable[entry.Key], ((CATStiWIPNode)entry.Value).NodeInfo_Prop.OpenMode);
            }
        }

        /// <summary>Highlights the nodes found by the find dialog, and the selected ones more strongly.</summary>
        internal void SetSelected(ArrayList iFoundNodes, ArrayList iSelectedNodes)
        {
            // Clearing first removes the colors left by an earlier search.
            FindAndSetMode_Clear();
            foreach (TreeNode foundNode in iFoundNodes)
            {
                foundNode.BackColor = Color.LightYellow;
            }
            // Selected nodes are painted after the found ones, so a node that is in both lists
            // ends up with the selection colors.
            foreach (TreeNode selectedNode in iSelectedNodes)
            {
                selectedNode.BackColor = SystemColors.Highlight;
                selectedNode.ForeColor = SystemColors.HighlightText;
                selectedNode.EnsureVisible();
            }
        }

        internal void FindAndSetMode_Clear()
        {
            foreach (TreeNode curNode in _AllNodesHashTable.Keys)
            {
                // Color.Empty makes the node fall back to the tree view's own colors.
                curNode.BackColor = Color.Empty;
                curNode.ForeColor = Color.Empty;
            }
        }

        internal void FindAndSetMode_FormClosed()
        {
            FindAndSetMode_Clear();
        }

        internal void EnableControls(bool iEnable)
        {
            WIP_treeView.Enabled = iEnable;
            FindSetMode_button.Enabled = iEnable;
            OK_button.Enabled = iEnable;
            Cancel_button.Enabled = iEnable;
        }

        /// <summary>
        /// Widens the grown control by the offset, as the find dialog does, and the form until the
        /// control and the row of buttons fit; the buttons anchored to the right follow the form.
        /// </summary>
        internal void ResizeAllControls(Control iCntrl, int iResizeOffset)
        {
            // A null control, or an offset of zero or less, changes nothing; the form only ever
            // grows here, never shrinks.
            if (null != iCntrl && iResizeOffset > 0)
            {
                iCntrl.Width = iCntrl.Width + iResizeOffset;
                // With the designer sizes (210, 86 and 86) the button row needs 8+210+24+86+8+86+8
                // = 430. If the tree view grows by 20, its Right goes from 476 to 496, so 504 is
                // needed and the 484-wide client area becomes 504.
                int checkWidth = 8 + FindSetMode_button.Width + 24 + OK_button.Width + 8 + Cancel_button.Width + 8;
                checkWidth = Math.Max(checkWidth, iCntrl.Right + 8);
                if (this.ClientSize.Width < checkWidth)
                    this.ClientSize = new Size(checkWidth, this.ClientSize.Height);
            }
        }

        private void FindSetMode_button_Click(object sender, EventArgs e)
        {
            string toFind = "";
            // The selected node's display name fills in the search text; with no selection, it
            // starts empty.
            if (WIP_treeView.SelectedNode != null)
                toFind = ((CATStiWIPNode)_AllNodesHashTable[WIP_treeView.SelectedNode]).NodeInfo_Prop.DisplayName;
            CATStiWIPFindSetModeDlg findDlg = new CATStiWIPFindSetModeDlg(toFind, this, _SmSession);
            // The dialog is shown with Show, not ShowDialog, so nothing blocks input here;
            // disabling the controls keeps the tree unchanged. They stay disabled until
            // EnableControls(true) is called.
            EnableControls(false);
            findDlg.Show(this);
        }

        /// <summary>
        /// Hands the nodes that have an open mode to the CAD program as a WIP, named iWIPName, or
        /// in create mode after the root.
        /// </summary>
        private void OK_button_Click(object sender, EventArgs e)
        {
            // The arrays are sized for every node, but only the first count entries are filled and
            // the rest stay null or 0. The receiver must therefore read count, not the array
            // length.
            int count = 0;
            string[] wipKeys = new string[_ForHistoryList.Count];
            string[] fileShortNames = new string[_ForHistoryList.Count];
            string[] fileTypes = new string[_ForHistoryList.Count];
            int[] openModes = new int[_ForHistoryList.Count];
            int[] isCFO = new int[_ForHistoryList.Count];
            int[] isAlreadyInWIP = new int[_ForHistoryList.Count];
            foreach (CATStiWIPNode curNode in _ForHistoryList)
            {
                NodeInfo nodeInfo = curNode.NodeInfo_Prop;
                // Mode 0, the no-selection image, leaves the node out of the WIP.
                if (nodeInfo.OpenMode == 0)
                    continue;
                wipKeys[count] = nodeInfo.WIPKey;
                fileShortNames[count] = nodeInfo.FileShortName;
                fileTypes[count] = nodeInfo.FileType;
                openModes[count] = nodeInfo.OpenMode;
                isCFO[count] = nodeInfo.IsCFO;
                isAlreadyInWIP[count] = nodeInfo.IsAlreadyInWIP;
                count++;
            }
            string wipName = _WIPName;
            // Any flag other than 1 names the WIP after the root, which is always index 0 because
            // AddNode lists it first.
            if (_FlagInsertOperation != 1)
                wipName = ((CATStiWIPNode)_ForHistoryList[0]).NodeInfo_Prop.DisplayName;
            // This call is made even when no node has a mode and count is 0.
            new SurrogateCOMEXEBridge().OpenWIP(wipName, wipKeys, fileShortNames, fileTypes, openModes, isCFO, isAlreadyInWIP, count);
            // Setting DialogResult closes the form when it was shown with ShowDialog.
            DialogResult = DialogResult.OK;
        }
    }
}
