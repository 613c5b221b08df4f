/*
 * Searches the nodes held by a CATStiWIPPanel for a display name and lets the user set an open
 * mode on the matches. The constructor snapshots the panel's history list and runs a first search.
 * Results live in the list box items and in _ListOfNodesFound, whose indexes must stay aligned
 * through searching, sorting and selection. Selecting items forwards their tree nodes to the
 * panel, and the three mode buttons go through SetOpenModes, which checks parent modes, WIP state
 * and latest revisions before the panel applies images. Cancel hands the snapshot back before
 * closing, and every close notifies the panel.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using SmarTeam.Std.Interop.SmarTeam.SmApplic;
using SmarTeam.Std.Interop.SmarTeam.SmGUISrv;

namespace CATStiCreateWIP.m.csproj
{
    internal class CATStiWIPFindSetModeDlg : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button FindDlg_LightRepresentation_button;
        private System.Windows.Forms.Button SortAsc_button;
        private System.Windows.Forms.Button FindDlg_DesignRepresentation_button;
        private System.Windows.Forms.GroupBox SetOpenMode_groupBox;
        private System.Windows.Forms.Button FindDlg_NoSelection_button;
        private System.Windows.Forms.Button FindDlg_Cancel_button;
        private System.Windows.Forms.Button FindDlg_OK_button;
        private System.Windows.Forms.Button Find_button;
        private System.Windows.Forms.Label OccurencesFoundNos_label;
        private System.Windows.Forms.Label OccurrencesFound_label;
        private System.Windows.Forms.ListBox OccurrencesFound_listBox;
        private System.Windows.Forms.TextBox FindOccurrencesOf_textBox;
        private System.Windows.Forms.Label FindOccurrencesOf_label;
        private System.Windows.Forms.Button Clear_button;
        private System.Windows.Forms.CheckBox MatchChase_checkBox;
        private System.Windows.Forms.ImageList FindDialog_imageList;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Source of all node data. Its AllNodesHashTable is indexed by TreeNode, and its values
        /// are cast to CATStiWIPNode throughout this class.
        /// </summary>
        private CATStiWIPPanel _ObjWIPPanel;
        /// <summary>
        /// Holds the TreeNodes of the current matches in the same order as the
        /// OccurrencesFound_listBox items, so item i in one is node i in the other. Every method
        /// that adds to, clears or reorders one does the same to the other.
        /// </summary>
        private ArrayList _ListOfNodesFound;
        /// <summary>
        /// Copies of the panel's ForHistoryList nodes, keyed by their TreeNode. They are taken once
        /// at construction and given back to the panel on Cancel.
        /// </summary>
        private Hashtable _HistoryOfNodes;
        private ISmSession _SmSession;
        /// <summary>
        /// Sort state: -1 before any sort or after a clear, 1 after an ascending sort, 0 after a
        /// descending sort. SortAsc_button_Click reads it to pick the next direction.
        /// </summary>
        private int _SortFlag;

        /// <summary>
        /// Used only in the list box selection handler, to query the native list box.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, Int32 msg, IntPtr wp, IntPtr lp);

        /// <summary>
        /// Open modes as the integers 0, 1 and 2. They are compared with NodeInfo_Prop.OpenMode and
        /// passed to the panel as int.
        /// </summary>
        private enum _Open_Mode{NoSelection=0,DesignRepresentation,LightRepresentation};

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The positions and anchors set here are overwritten by
        /// RePositionAllControls and AnchorAllContorls in the constructor. Find is the accept
        /// button, so Enter starts a search. Cancel is the cancel button, so Escape goes through
        /// Cancel_button_Click. Match Case starts checked.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CATStiWIPFindSetModeDlg));
            this.FindDlg_LightRepresentation_button = new System.Windows.Forms.Button();
            this.SortAsc_button = new System.Windows.Forms.Button();
            this.FindDialog_imageList = new System.Windows.Forms.ImageList(this.components);
            this.FindDlg_DesignRepresentation_button = new System.Windows.Forms.Button();
            this.SetOpenMode_groupBox = new System.Windows.Forms.GroupBox();
            this.FindDlg_NoSelection_button = new System.Windows.Forms.Button();
            this.FindDlg_Cancel_button = new System.Windows.Forms.Button();
            this.FindDlg_OK_button = new System.Windows.Forms.Button();
            this.Find_button = new System.Windows.Forms.Button();
            this.OccurencesFoundNos_label = new System.Windows.Forms.Label();
            this.OccurrencesFound_label = new System.Windows.Forms.Label();
            this.OccurrencesFound_listBox = new System.Windows.Forms.ListBox();
            this.FindOccurrencesOf_textBox = new System.Windows.Forms.TextBox();
            this.FindOccurrencesOf_label = new System.Windows.Forms.Label();
            this.Clear_button = new System.Windows.Forms.Button();
            this.MatchChase_checkBox = new System.Windows.Forms.CheckBox();
            this.SetOpenMode_groupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // FindDlg_LightRepresentation_button
            // 
            this.FindDlg_LightRepresentation_button.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.FindDlg_LightRepresentation_button.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.FindDlg_LightRepresentation_button.Image = ((System.Drawing.Image)(resources.GetObject("FindDlg_LightRepresentation_button.Image")));
            this.FindDlg_LightRepresentation_button.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.FindDlg_LightRepresentation_button.Location = new System.Drawing.Point(10, 139);
            this.FindDlg_LightRepresentation_button.Name = "FindDlg_LightRepresentation_button";
            this.FindDlg_LightRepresentation_button.Size = new System.Drawing.Size(176, 25);
            this.FindDlg_LightRepresentation_button.TabIndex = 8;
            this.FindDlg_LightRepresentation_button.Text = "Light Representation";
            this.FindDlg_LightRepresentation_button.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.FindDlg_LightRepresentation_button.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.FindDlg_LightRepresentation_button.UseVisualStyleBackColor = true;
            this.FindDlg_LightRepresentation_button.Click += new System.EventHandler(this.LightRepresentationbutton_Click);
            // 
            // SortAsc_button
            // 
            this.SortAsc_button.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.SortAsc_button.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.SortAsc_button.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SortAsc_button.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.SortAsc_button.ImageIndex = 0;
            this.SortAsc_button.ImageList = this.FindDialog_imageList;
            this.SortAsc_button.Location = new System.Drawing.Point(8, 297);
            this.SortAsc_button.Name = "SortAsc_button";
            this.SortAsc_button.Size = new System.Drawing.Size(158, 25);
            this.SortAsc_button.TabIndex = 5;
            this.SortAsc_button.Text = "Sort Ascending";
            this.SortAsc_button.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.SortAsc_button.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.SortAsc_button.UseVisualStyleBackColor = true;
            this.SortAsc_button.Click += new System.EventHandler(this.SortAsc_button_Click);
            // 
            // FindDialog_imageList
            // 
            this.FindDialog_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("FindDialog_imageList.ImageStream")));
            this.FindDialog_imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.FindDialog_imageList.Images.SetKeyName(0, "SortAscending.bmp");
            this.FindDialog_imageList.Images.SetKeyName(1, "SortDescending.bmp");
            // 
            // FindDlg_DesignRepresentation_button
            // 
            this.FindDlg_DesignRepresentation_button.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.FindDlg_DesignRepresentation_button.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.FindDlg_DesignRepresentation_button.Image = ((System.Drawing.Image)(resources.GetObject("FindDlg_DesignRepresentation_button.Image")));
            this.FindDlg_DesignRepresentation_button.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.FindDlg_DesignRepresentation_button.Location = new System.Drawing.Point(10, 86);
            this.FindDlg_DesignRepresentation_button.Name = "FindDlg_DesignRepresentation_button";
            this.FindDlg_DesignRepresentation_button.Size = new System.Drawing.Size(176, 25);
            this.FindDlg_DesignRepresentation_button.TabIndex = 7;
            this.FindDlg_DesignRepresentation_button.Text = "Design Representation";
            this.FindDlg_DesignRepresentation_button.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.FindDlg_DesignRepresentation_button.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.FindDlg_DesignRepresentation_button.UseVisualStyleBackColor = true;
            this.FindDlg_DesignRepresentation_button.Click += new System.EventHandler(this.DesignRepresentationbutton_Click);
            // 
            // SetOpenMode_groupBox
            // 
            this.SetOpenMode_groupBox.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.SetOpenMode_groupBox.Controls.Add(this.FindDlg_LightRepresentation_button);
            this.SetOpenMode_groupBox.Controls.Add(this.FindDlg_DesignRepresentation_button);
            this.SetOpenMode_groupBox.Controls.Add(this.FindDlg_NoSelection_button);
            this.SetOpenMode_groupBox.Location = new System.Drawing.Point(577, 97);
            this.SetOpenMode_groupBox.Name = "SetOpenMode_groupBox";
            this.SetOpenMode_groupBox.Size = new System.Drawing.Size(198, 184);
            this.SetOpenMode_groupBox.TabIndex = 21;
            this.SetOpenMode_groupBox.TabStop = false;
            this.SetOpenMode_groupBox.Text = "Set Open Mode";
            // 
            // FindDlg_NoSelection_button
            // 
            this.FindDlg_NoSelection_button.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.FindDlg_NoSelection_button.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.FindDlg_NoSelection_button.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.FindDlg_NoSelection_button.Location = new System.Drawing.Point(10, 33);
            this.FindDlg_NoSelection_button.Name = "FindDlg_NoSelection_button";
            this.FindDlg_NoSelection_button.Size = new System.Drawing.Size(176, 25);
            this.FindDlg_NoSelection_button.TabIndex = 6;
            this.FindDlg_NoSelection_button.Text = "No Selection";
            this.FindDlg_NoSelection_button.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.FindDlg_NoSelection_button.UseVisualStyleBackColor = true;
            this.FindDlg_NoSelection_button.Click += new System.EventHandler(this.NoSelection_button_Click);
            // 
            // FindDlg_Cancel_button
            // 
            this.FindDlg_Cancel_button.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.FindDlg_Cancel_button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.FindDlg_Cancel_button.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.FindDlg_Cancel_button.Location = new System.Drawing.Point(689, 297);
            this.FindDlg_Cancel_button.Name = "FindDlg_Cancel_button";
            this.FindDlg_Cancel_button.Size = new System.Drawing.Size(86, 23);
            this.FindDlg_Cancel_button.TabIndex = 10;
            this.FindDlg_Cancel_button.Text = "Cancel";
            this.FindDlg_Cancel_button.UseVisualStyleBackColor = true;
            this.FindDlg_Cancel_button.Click += new System.EventHandler(this.Cancel_button_Click);
            // 
            // FindDlg_OK_button
            // 
            this.FindDlg_OK_button.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.FindDlg_OK_button.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.FindDlg_OK_button.Location = new System.Drawing.Point(577, 297);
            this.FindDlg_OK_button.Name = "FindDlg_OK_button";
            this.FindDlg_OK_button.Size = new System.Drawing.Size(86, 23);
            this.FindDlg_OK_button.TabIndex = 9;
            this.FindDlg_OK_button.Text = "OK";
            this.FindDlg_OK_button.UseVisualStyleBackColor = true;
            this.FindDlg_OK_button.Click += new System.EventHandler(this.OK_button_Click);
            // 
            // Find_button
            // 
            this.Find_button.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.Find_button.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.Find_button.Location = new System.Drawing.Point(577, 37);
            this.Find_button.Name = "Find_button";
            this.Find_button.Size = new System.Drawing.Size(86, 23);
            this.Find_button.TabIndex = 1;
            this.Find_button.Text = "Find";
            this.Find_button.UseVisualStyleBackColor = true;
            this.Find_button.Click += new System.EventHandler(this.Find_button_Click);
            // 
            // OccurencesFoundNos_label
            // 
            this.OccurencesFoundNos_label.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.OccurencesFoundNos_label.AutoSize = true;
            this.OccurencesFoundNos_label.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OccurencesFoundNos_label.Location = new System.Drawing.Point(182, 68);
            this.OccurencesFoundNos_label.Name = "OccurencesFoundNos_label";
            this.OccurencesFoundNos_label.Size = new System.Drawing.Size(0, 16);
            this.OccurencesFoundNos_label.TabIndex = 15;
            // 
            // OccurrencesFound_label
            // 
            this.OccurrencesFound_label.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.OccurrencesFound_label.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OccurrencesFound_label.Location = new System.Drawing.Point(8, 68);
            this.OccurrencesFound_label.Name = "OccurrencesFound_label";
            this.OccurrencesFound_label.Size = new System.Drawing.Size(135, 16);
            this.OccurrencesFound_label.TabIndex = 14;
            this.OccurrencesFound_label.Text = "Occurrences Found:";
            // 
            // OccurrencesFound_listBox
            // 
            this.OccurrencesFound_listBox.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.OccurrencesFound_listBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.OccurrencesFound_listBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OccurrencesFound_listBox.FormattingEnabled = true;
            this.OccurrencesFound_listBox.HorizontalScrollbar = true;
            this.OccurrencesFound_listBox.Location = new System.Drawing.Point(8, 97);
            this.OccurrencesFound_listBox.Name = "OccurrencesFound_listBox";
            this.OccurrencesFound_listBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.OccurrencesFound_listBox.Size = new System.Drawing.Size(558, 184);
            this.OccurrencesFound_listBox.TabIndex = 4;
            this.OccurrencesFound_listBox.SelectedIndexChanged += new System.EventHandler(this.OccurrencesFound_listBox_SelectedIndexChanged);
            this.OccurrencesFound_listBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OccurrencesFound_listBox_KeyUp);
            this.OccurrencesFound_listBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OccurrencesFound_listBox_KeyDown);
            // 
            // FindOccurrencesOf_textBox
            // 
            this.FindOccurrencesOf_textBox.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.FindOccurrencesOf_textBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.FindOccurrencesOf_textBox.Location = new System.Drawing.Point(8, 37);
            this.FindOccurrencesOf_textBox.Name = "FindOccurrencesOf_textBox";
            this.FindOccurrencesOf_textBox.Size = new System.Drawing.Size(558, 22);
            this.FindOccurrencesOf_textBox.TabIndex = 0;
            // 
            // FindOccurrencesOf_label
            // 
            this.FindOccurrencesOf_label.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.FindOccurrencesOf_label.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FindOccurrencesOf_label.Location = new System.Drawing.Point(8, 17);
            this.FindOccurrencesOf_label.Name = "FindOccurrencesOf_label";
            this.FindOccurrencesOf_label.Size = new System.Drawing.Size(141, 16);
            this.FindOccurrencesOf_label.TabIndex = 11;
            this.FindOccurrencesOf_label.Text = "Find Occurrences Of:";
            // 
            // Clear_button
            // 
            this.Clear_button.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.Clear_button.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.Clear_button.Location = new System.Drawing.Point(689, 37);
            this.Clear_button.Name = "Clear_button";
            this.Clear_button.Size = new System.Drawing.Size(86, 23);
            this.Clear_button.TabIndex = 2;
            this.Clear_button.Text = "Clear";
            this.Clear_button.UseVisualStyleBackColor = true;
            this.Clear_button.Click += new System.EventHandler(this.Clear_button_Click);
            // 
            // MatchChase_checkBox
            // 
            this.MatchChase_checkBox.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.MatchChase_checkBox.AutoSize = true;
            this.MatchChase_checkBox.Checked = true;
            this.MatchChase_checkBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.MatchChase_checkBox.Location = new System.Drawing.Point(468, 68);
            this.MatchChase_checkBox.Name = "MatchChase_checkBox";
            this.MatchChase_checkBox.Size = new System.Drawing.Size(98, 20);
            this.MatchChase_checkBox.TabIndex = 3;
            this.MatchChase_checkBox.Text = "Match Case";
            this.MatchChase_checkBox.UseVisualStyleBackColor = true;
            // 
            // CATStiWIPFindSetModeDlg
            // 
            this.AcceptButton = this.Find_button;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.CancelButton = this.FindDlg_Cancel_button;
            this.ClientSize = new System.Drawing.Size(784, 332);
            this.Controls.Add(this.MatchChase_checkBox);
            this.Controls.Add(this.Clear_button);
            this.Controls.Add(this.SortAsc_button);
            this.Controls.Add(this.SetOpenMode_groupBox);
            this.Controls.Add(this.FindDlg_Cancel_button);
            this.Controls.Add(this.FindDlg_OK_button);
            this.Controls.Add(this.Find_button);
            this.Controls.Add(this.OccurencesFoundNos_label);
            this.Controls.Add(this.OccurrencesFound_label);
            this.Controls.Add(this.OccurrencesFound_listBox);
            this.Controls.Add(this.FindOccurrencesOf_textBox);
            this.Controls.Add(this.FindOccurrencesOf_label);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.Name = "CATStiWIPFindSetModeDlg";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Find and Set Open Mode";
            this.TopMost = true;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CATStiWIPFindSetModeDlg_FormClosed);
            this.SetOpenMode_groupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private CATStiWIPFindSetModeDlg()
        {
            // Prevent default initialization
        }

        private CATStiWIPFindSetModeDlg(CATStiWIPFindSetModeDlg obj)
        {
            // Prevent copy constructor
        }

        internal CATStiWIPFindSetModeDlg(string iObjectToFind,
                                         CATStiWIPPanel iObjWIPPanel,
                                         ISmSession      iSmSession)
        {
            // When the panel or the session is null, nothing is set up: no fields are assigned and
            // InitializeComponent is not called, which leaves an empty form.
            if(null != iObjWIPPanel && null != iSmSession)
            {
                _SmSession = iSmSession;

                // In the starting user will not be able to sort
                _SortFlag = -1;

                _HistoryOfNodes = new Hashtable();
                _ObjWIPPanel = iObjWIPPanel ;
                _ListOfNodesFound = new ArrayList();

                // The controls must exist before captions are applied and before the repositioning
                // below reads their widths.
                InitializeComponent();
                
                //for NLS related changes 
                CATStiWIPServices.ApplyNLSCaptionsToControls(this, _SmSession, 0);
                
                // Positions are computed from the current widths first, and the anchors are set
                // afterwards so that resizing the form keeps that layout.
                RePositionAllControls();
                AnchorAllContorls();
                FindOccurrencesOf_textBox.Text = iObjectToFind;
                // The history snapshot is taken before any mode button can change nodes, so Cancel
                // can restore the state the panel had when the dialog opened.
                SaveNodeHistory();
                // Runs the initial search on the text passed in. An empty or whitespace-only text
                // leaves the list empty.
                FindComponent();
            }
        }

        /// <summary>
        /// Replaces the designer's None anchors. The text box widens with the form and the list box
        /// grows in both directions. The sort button follows the bottom-left corner, while the
        /// buttons, the group box and the Match Case box stay on the right.
        /// </summary>
        private void AnchorAllContorls()
        {
            Find_button.Anchor = AnchorStyles.Top | AnchorStyles.Right ;
            Clear_button.Anchor = AnchorStyles.Top | AnchorStyles.Right ;

            FindOccurrencesOf_label.Anchor =  AnchorStyles.Top | AnchorStyles.Left ;
            FindOccurrencesOf_textBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right ;
            
            OccurrencesFound_label.Anchor = AnchorStyles.Top | AnchorStyles.Left ;
            OccurencesFoundNos_label.Anchor = AnchorStyles.Top | AnchorStyles.Left ;
            MatchChase_checkBox.Anchor = AnchorStyles.Top | AnchorStyles.Right ;
            OccurrencesFound_listBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom |
                                              AnchorStyles.Left | AnchorStyles.Right ;

            SortAsc_button.Anchor = AnchorStyles.Bottom | AnchorStyles.Left ;

            SetOpenMode_groupBox.Anchor = AnchorStyles.Top | AnchorStyles.Right ;
            FindDlg_NoSelection_button.Anchor = AnchorStyles.Top | AnchorStyles.Right ;
            FindDlg_DesignRepresentation_button.Anchor = AnchorStyles.Top | AnchorStyles.Right ;
            FindDlg_LightRepresentation_button.Anchor = AnchorStyles.Top | AnchorStyles.Right ;

            FindDlg_OK_button.Anchor = AnchorStyles.Top | AnchorStyles.Right ;
            FindDlg_Cancel_button.Anchor = AnchorStyles.Top | AnchorStyles.Right ;
        }

        /// <summary>
        /// Widens the one control whose Name matches iCntrl by iResizeOffset, then makes sure the
        /// form is wide enough for the list box plus the OK and Cancel buttons. Nothing happens for
        /// a null control or for an offset of zero or less. The sort button, the two caption labels
        /// and the Match Case box are never widened.
        /// </summary>
        internal void ResizeAllControls(Control iCntrl,int iResizeOffset)
        {
            if(null != iCntrl && iResizeOffset > 0)
            {
                if ( iCntrl.Name == (SortAsc_button.Name) ||
                     iCntrl.Name == (FindOccurrencesOf_label.Name) ||
                     iCntrl.Name == (OccurrencesFound_label.Name) ||
                     iCntrl.Name == (MatchChase_checkBox.Name) )
                iResizeOffset = 0 ;
                else
                {
                    if(iCntrl.Name == (SetOpenMode_groupBox.Name))
                        SetOpenMode_groupBox.Width = (SetOpenMode_groupBox.Width + iResizeOffset);

                    if(iCntrl.Name == (FindDlg_NoSelection_button.Name))
                        FindDlg_NoSelection_button.Width = (FindDlg_NoSelection_button.Width + iResizeOffset);
                    // The No Selection button is put back at (10, 33) inside its group box on
                    // every call that reaches this point, whichever control was named.
                    FindDlg_NoSelection_button.SetBounds(10, 33, FindDlg_NoSelection_button.Width,
                                                                             FindDlg_NoSelection_button.Height);

                    if(iCntrl.Name == (FindDlg_DesignRepresentation_button.Name))
                        FindDlg_DesignRepresentation_button.Width = (FindDlg_DesignRepresentation_button.Width + iResizeOffset);
                    
                    if(iCntrl.Name == (FindDlg_LightRepresentation_button.Name))
                        FindDlg_LightRepresentation_button.Width = (FindDlg_LightRepresentation_button.Width + iResizeOffset);

                    if(iCntrl.Name == (Find_button.Name))
                        Find_button.Width = (Find_button.Width + iResizeOffset);

                    if(iCntrl.Name == (Clear_button.Name))
                        Clear_button.Width = (Clear_button.Width + iResizeOffset);

                    if(iCntrl.Name == (FindDlg_OK_button.Name))
                        FindDlg_OK_button.Width = (FindDlg_OK_button.Width + iResizeOffset);

                    if(iCntrl.Name == (FindDlg_Cancel_button.Name))
                        FindDlg_Cancel_button.Width = (FindDlg_Cancel_button.Width + iResizeOffset);

                    // Width needed along the bottom row: margin, list box, gap, OK, a 24-pixel
                    // gap, then Cancel. With the designer sizes 558, 86 and 86 this is
                    // 8+558+8+86+24+86 = 770, so a narrower form becomes 770+16 = 786 wide.
                    int checkWidth = 8 +
                                     OccurrencesFound_listBox.Width +
                                     8 +
                                     FindDlg_OK_button.Width +
                                     24 +
                                     FindDlg_Cancel_button.Width ;

                    if(this.Width < checkWidth)
                        this.Width = checkWidth + 8 + 8 ;
                }
            }
        }

        /// <summary>
        /// Lays the controls out left to right from each one's current width, using 8-pixel margins
        /// and 24-pixel gaps between paired buttons. A control that was widened therefore pushes
        /// the controls to its right.
        /// </summary>
        private void RePositionAllControls()
        {
            int curWidth = 0;
            FindOccurrencesOf_label.Location = new System.Drawing.Point(8, 17);
            FindOccurrencesOf_textBox.Location = new System.Drawing.Point (8, 37);

            // With the designer text box width of 558, the Find button lands at 8+558+8 = 574, and
            // Clear lands at 574+86+24 = 684.
            curWidth = 8 + FindOccurrencesOf_textBox.Width +8;
            Find_button.Location = new System.Drawing.Point (curWidth, 37);

            curWidth = 8 + FindOccurrencesOf_textBox.Width +8 + Find_button.Width +24 ;
            Clear_button.Location = new System.Drawing.Point (curWidth, 37);

            OccurrencesFound_label.Location = new System.Drawing.Point(8, 68);
            // The count label sits 39 pixels past the caption label, which gives 8+135+39 = 182
            // with the designer width.
            curWidth = 8 + OccurrencesFound_label.Width + 39;
            OccurencesFoundNos_label.Location = new System.Drawing.Point(curWidth, 68);
            // Match Case only ever moves right. With label widths 135 and 0 the candidate is
            // 8+135+39+0+286 = 468, equal to the designer X, so the box stays where it is.
            curWidth = 8 + OccurrencesFound_label.Width + 39 + OccurencesFoundNos_label.Width + 286;
            if(curWidth > MatchChase_checkBox.Location.X)
                MatchChase_checkBox.Location = new System.Drawing.Point(curWidth, 68);
            else
                MatchChase_checkBox.Location = new 
                    System.Drawing.Point(MatchChase_checkBox.Location.X, 68); //Then nothing to do , initial position is sufficient
            OccurrencesFound_listBox.Location = new System.Drawing.Point(8, 97);

            // The group box and the OK button share the column just right of the list box, at
            // 8+558+8 = 574 with the designer sizes. Cancel follows 24 pixels after OK.
            curWidth = 8 + OccurrencesFound_listBox.Width + 8;
            SetOpenMode_groupBox.Location = new System.Drawing.Point(curWidth, 97);
            FindDlg_NoSelection_button.SetBounds(10, 33, FindDlg_NoSelection_button.Width,
                                                                        FindDlg_NoSelection_button.Height);
            FindDlg_DesignRepresentation_button.SetBounds(10, 86, FindDlg_DesignRepresentation_button.Width,
                                                                FindDlg_DesignRepresentation_button.Height);
            FindDlg_LightRepresentation_button.SetBounds(10, 139, FindDlg_LightRepresentation_button.Width,
                                                                FindDlg_LightRepresentation_button.Height);

            FindDlg_OK_button.Location = new System.Drawing.Point(curWidth, 297);
            curWidth = FindDlg_OK_button.Location.X + FindDlg_OK_button.Width + 24;
            FindDlg_Cancel_button.Location = new System.Drawing.Point(curWidth, 297);
            SortAsc_button.Location = new System.Drawing.Point(8, 297);
        }

        /// <summary>
        /// Counts the matches already in _ListOfNodesFound whose DisplayNameForFind equals
        /// iDisplayName. FindComponent calls it before adding the new node, so the count is the
        /// number of earlier matches with that name. A null entry ends the scan and returns 0, and
        /// nodes missing from AllNodesHashTable are not counted.
        /// </summary>
        private int FindCountOfDuplicateDisplayNames(string iDisplayName)
        {
            if(_ListOfNodesFound.Count <= 0)
                return 0;
            System.Windows.Forms.TreeNode curNode = null;

            int result = 0;
            for(int i = 0; i < _ListOfNodesFound.Count ; i ++)
            {
                
                curNode = (System.Windows.Forms.TreeNode)_ListOfNodesFound[i];
                if(curNode == null)
                    return 0;

                CATStiWIPNode objOfCurNode = (CATStiWIPNode)_ObjWIPPanel.AllNodesHashTable[curNode];
                if(null != objOfCurNode)
                {
                    if(objOfCurNode.NodeInfo_Prop.DisplayNameForFind == iDisplayName)
                    {
                        result ++;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Appends each panel node whose DisplayName contains the trimmed search text to both the
        /// list box and _ListOfNodesFound. Both sides are upper-cased when Match Case is unchecked.
        /// Earlier results are not cleared, so callers clear first. An empty trimmed text leaves
        /// both lists and the count label untouched.
        /// </summary>
        private void FindComponent()
        {
            string toFind = FindOccurrencesOf_textBox.Text;
            toFind = toFind.Trim();


            if(toFind.Length > 0)
            {

                // Matches appear in hashtable enumeration order, not in tree order.
                IDictionaryEnumerator myEnumerator = _ObjWIPPanel.AllNodesHashTable.GetEnumerator();
                while ( myEnumerator.MoveNext() )
                {
                    DictionaryEntry curDicEntry = (DictionaryEntry)myEnumerator.Current;
                    CATStiWIPNode curHTNode = (CATStiWIPNode)curDicEntry.Value;

                    if(null != curHTNode)
                    {
                        // Matching uses DisplayName, while the text shown and compared for
                        // duplicates is DisplayNameForFind.
                        string findString = curHTNode.NodeInfo_Prop.DisplayName;
                        string toFindString = toFind;

                        if(MatchChase_checkBox.CheckState == CheckState.Unchecked)
                        {
                            findString = findString.ToUpper();
                            toFindString = toFindString.ToUpper();
                        }

                        if(findString.Contains(toFindString))
                        {
                            // Repeated names are told apart by a suffix. Three matches shown as
                            // Bolt appear as Bolt, Bolt ~1 and Bolt ~2, because their
                            // earlier-match counts are 0, 1 and 2. Distinct item strings matter
                            // because selection and sorting look items up by value.
                            int duplBrotherNo = FindCountOfDuplicateDisplayNames(
                                                curHTNode.NodeInfo_Prop.DisplayNameForFind);

                            _ListOfNodesFound.Add(curHTNode.NodeInfo_Prop.TreeViewNode);
                            string toInsert = curHTNode.NodeInfo_Prop.DisplayNameForFind;
                            if(duplBrotherNo > 0)
                            {
                                toInsert = toInsert + " ~" + duplBrotherNo.ToString();
                            }
                            OccurrencesFound_listBox.Items.Add(toInsert);
                        }
                    }
                }
                OccurencesFoundNos_label.Text = _ListOfNodesFound.Count.ToString() ;
            }
        }

        /// <summary>
        /// Starts a fresh search. ClearAll keeps the search text because the sender is not the
        /// Clear button.
        /// </summary>
        private void Find_button_Click(object sender, System.EventArgs e)
        {
            ClearAll(sender);
            FindComponent();
        }

        /// <summary>
        /// Empties both result lists together so their indexes stay aligned, then calls the panel's
        /// FindAndSetMode_Clear. It also resets the sort button to its ascending caption, image 0
        /// and flag -1. Only a call from the Clear button also empties the search text.
        /// </summary>
        private void ClearAll(object sender)
        {
            _ListOfNodesFound.Clear();
            OccurrencesFound_listBox.Items.Clear();
            _ObjWIPPanel.FindAndSetMode_Clear();
            OccurencesFoundNos_label.Text = "" ;
            if(sender.Equals(Clear_button))
                FindOccurrencesOf_textBox.Text = "" ;
            SortAsc_button.Text = CATStiSTNLSService.GetCaption(_SmSession,"SortAsc_button.Caption");
            SortAsc_button.ImageIndex = 0;
            _SortFlag = -1;
        }
        private void Clear_button_Click(object sender, System.EventArgs e)
        {
            ClearAll(sender);
            _ObjWIPPanel.FindAndSetMode_Clear();
        }

        /// <summary>
        /// Forwards the tree nodes behind the selected items to the panel, together with the full
        /// found list. With no selection the multi-selection loop runs zero times, so an empty list
        /// is passed.
        /// </summary>
        private void OccurrencesFound_listBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            int selectionPosition = 0;
            ArrayList selectedNodes = new ArrayList();
            if(OccurrencesFound_listBox.SelectedItems.Count == 1)  //For single selection
            {
                // The position returned by the native query is replaced by SelectedIndex whenever
                // the two differ, so SelectedIndex decides which node is used.
                selectionPosition = (int)SendMessage ( OccurrencesFound_listBox.Handle, 0x019F, IntPtr.Zero, IntPtr.Zero ) ;
                if(OccurrencesFound_listBox.SelectedIndex != selectionPosition)
                    selectionPosition = OccurrencesFound_listBox.SelectedIndex;

                System.Windows.Forms.TreeNode selectedNode = 
                                            (System.Windows.Forms.TreeNode)_ListOfNodesFound[selectionPosition];
                
                selectedNodes.Add(selectedNode);
            }
            else //For multiple selection
            {
                for(int i = 0 ; i < OccurrencesFound_listBox.SelectedItems.Count; i++)
                {
                    Object selectedItem =  OccurrencesFound_listBox.SelectedItems[i];
                    // IndexOf returns the first item equal to the selected one, which relies on
                    // the item strings being distinct.
                    selectionPosition = OccurrencesFound_listBox.Items.IndexOf(selectedItem);
                    System.Windows.Forms.TreeNode selectedNode = (System.Windows.Forms.TreeNode)
                                                                _ListOfNodesFound[selectionPosition];
                    selectedNodes.Add(selectedNode);
                }
            }
            _ObjWIPPanel.SetSelected(_ListOfNodesFound, selectedNodes);
        }

        /// <summary>
        /// Rebuilds both parallel lists in sorted order. It keys a SortedList on each item string,
        /// with its tree node as the value, then refills from the front for ascending or from the
        /// back for descending. SortedList rejects duplicate keys, so the ~n suffixes from
        /// FindComponent are what let repeated names coexist.
        /// </summary>
        private void SortAscendingDescending(bool flagAscending)
        {
            if(OccurrencesFound_listBox.Items.Count <= 0)
                return;
            SortedList listItemsSorted = new SortedList();
            for(int i = 0; i < _ListOfNodesFound.Count; i++)
            {
                listItemsSorted.Add(OccurrencesFound_listBox.Items[i],
                    _ListOfNodesFound[i]);
            }
            OccurrencesFound_listBox.Items.Clear();
            _ListOfNodesFound.Clear();

            if(flagAscending)
            {
                for(int d = 0; d < listItemsSorted.Count; d++)
                {
                    OccurrencesFound_listBox.Items.Add(listItemsSorted.GetKey(d));
                    _ListOfNodesFound.Add(listItemsSorted.GetByIndex(d));
                }
            }
            else
            {
                for(int desc = listItemsSorted.Count - 1 ; desc >= 0; desc--)
                {                    
                    OccurrencesFound_listBox.Items.Add(listItemsSorted.GetKey(desc));
                    _ListOfNodesFound.Add(listItemsSorted.GetByIndex(desc));
                }
            }
        }
        /// <summary>
        /// Toggles the sort direction. From -1 or 0 it sorts ascending, relabels the button for
        /// descending and shows image 1. From 1 it sorts descending and flips the button back. The
        /// selection and the panel's find state are cleared first because list positions change.
        /// </summary>
        private void SortAsc_button_Click(object sender, System.EventArgs e)
        {

            if(OccurrencesFound_listBox.Items.Count <= 0)
                return;
            OccurrencesFound_listBox.SelectedItem = null;
            _ObjWIPPanel.FindAndSetMode_Clear();

            if(_SortFlag == -1 || _SortFlag == 0) //In the starting or previous descending state
            {
                SortAscendingDescending(true);
                SortAsc_button.Text = CATStiSTNLSService.GetCaption(_SmSession,"SortDsc_button.Caption");
                _SortFlag = 1;
                SortAsc_button.ImageIndex = 1;

            }
            else
            {           
                if(_SortFlag == 1) //In previous ascending state
                {
                    SortAscendingDescending(false);
                    SortAsc_button.Text = CATStiSTNLSService.GetCaption(_SmSession,"SortAsc_button.Caption");
                    _SortFlag = 0;
                    SortAsc_button.ImageIndex = 0;
                }
            }
        }

        /// <summary>
        /// Gives the snapshot taken at construction back to the panel before closing, undoing mode
        /// changes. FormClosed then runs as it does for any close.
        /// </summary>
        private void Cancel_button_Click(object sender, System.EventArgs e)
        {
            _ObjWIPPanel.CATStiWIPPanel_ApplyNodeHistory(_HistoryOfNodes);
            Close();
        }

        /// <summary>
        /// Runs on every close, whether through OK, Cancel or the window frame. Only Cancel
        /// restores the history first, so OK keeps the modes that were applied.
        /// </summary>
        private void CATStiWIPFindSetModeDlg_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            _ObjWIPPanel.FindAndSetMode_FormClosed();
            _ObjWIPPanel.EnableControls(true);
        }

        /// <summary>
        /// Copies each non-null node of the panel's ForHistoryList through CATStiWIPNode's copy
        /// constructor and keys the copy by its TreeNode. The first copy for a given TreeNode wins,
        /// and later ones are skipped.
        /// </summary>
        private void SaveNodeHistory()
        {
            int i = 0;
            for( i = 0; i < _ObjWIPPanel.ForHistoryList.Count; i++)
            {
                CATStiWIPNode curNode = (CATStiWIPNode)_ObjWIPPanel.ForHistoryList[i];
                if(null != curNode)
                {
                    CATStiWIPNode forHistoryNode = new CATStiWIPNode(curNode);
                    System.Windows.Forms.TreeNode curTreenode = forHistoryNode.NodeInfo_Prop.TreeViewNode;
                    if(!_HistoryOfNodes.Contains(curTreenode))
                        _HistoryOfNodes.Add(curTreenode, forHistoryNode);
                }
            }
        }

        /// <summary>
        /// Returns the selected tree nodes whose parent node already has an open mode other than
        /// NoSelection. Root nodes are never returned because they have no parent. During an insert
        /// operation, nodes already in WIP are skipped.
        /// </summary>
        private ArrayList CheckParentOpenModes()
        {
            ArrayList result = new ArrayList();
            if(OccurrencesFound_listBox.SelectedItems.Count > 0)
            {
                for(int i = 0 ; i <OccurrencesFound_listBox.SelectedItems.Count ; i ++)
                {
                    Object selectedItem =  OccurrencesFound_listBox.SelectedItems[i];
                    int selectionPosition = OccurrencesFound_listBox.Items.IndexOf(selectedItem);
                    System.Windows.Forms.TreeNode selectedNode = (System.Windows.Forms.TreeNode)
                        _ListOfNodesFound[selectionPosition];
                    CATStiWIPNode curObjNode = (CATStiWIPNode)_ObjWIPPanel.AllNodesHashTable[selectedNode];
                    if(_ObjWIPPanel.FlagInsertOperation == 1 && curObjNode.NodeInfo_Prop.IsAlreadyInWIP == 1)
                        continue;

                    System.Windows.Forms.TreeNode parentNode = selectedNode.Parent;
                    if(parentNode != null)
                    {
                        CATStiWIPNode parentObj = (CATStiWIPNode)_ObjWIPPanel.AllNodesHashTable[parentNode];
                        if(parentObj != null)
                        {
                            if(parentObj.NodeInfo_Prop.OpenMode != (int)_Open_Mode.NoSelection)
                            {
                                result.Add (selectedNode);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Applies iOpenMode to the selected matches in stages, and any stage can stop the whole
        /// call. First, nodes under a parent that already has a mode are excluded. Next, for insert
        /// operations, WIP and latest-revision checks may prompt the user. Finally, the panel
        /// applies images to each remaining node that is not already in WIP.
        /// </summary>
        private void SetOpenModes(int iOpenMode)
        {
            ArrayList nodesWithParentModeSet = CheckParentOpenModes();
            if(nodesWithParentModeSet.Count > 0)
            {
                // If every selected node is excluded, an error is shown and nothing changes. If
                // only some are excluded, the user is asked with their names, and NO cancels
                // everything.
                if(nodesWithParentModeSet.Count == OccurrencesFound_listBox.SelectedItems.Count)
                {
                    CATStiSTNLSService.ShowSmErrorMessage(_SmSession, 0, 2, 7916, "");//0=>msg;2=>error;7916=>id  
                    return;
                }
                else if(nodesWithParentModeSet.Count < OccurrencesFound_listBox.SelectedItems.Count)
                {
                    string nodesWithParentModeSetString = "";
                    // Names are joined with " ; " between them and nothing after the last, so
                    // nodes A and B give "A ; B".
                    for(int k = 0; k < nodesWithParentModeSet.Count; k++)
                    {
                        if(nodesWithParentModeSet.Count - 1 > k)
                            nodesWithParentModeSetString = nodesWithParentModeSetString + ((System.Windows.Forms.TreeNode)nodesWithParentModeSet[k]).Text + " ; ";
                        else
                            nodesWithParentModeSetString = nodesWithParentModeSetString + ((System.Windows.Forms.TreeNode)nodesWithParentModeSet[k]).Text ;
                    }
                    int selectionBoxID  = CATStiSTNLSService.ShowSmErrorMessage(_SmSession, 1, 1, 7917, nodesWithParentModeSetString);
                    if(selectionBoxID  == (int)SMGUI_ACTION_BUTTON.SMGUI_ACTION_NO)
                        return;
                }
            }
            else
            {
                // With nothing excluded and nothing selected, there is nothing to apply.
                if(OccurrencesFound_listBox.SelectedItems.Count <= 0)
                    return ;
            }
            ArrayList coDocumentNodes = new ArrayList();
            string coDocumentNodesString = "";
            if(_ObjWIPPanel.FlagInsertOperation == 1)
            {
                string obsoleteNodesNames = "";
                bool areObsoleteNodes = false;
                ArrayList alreadyInWIPSettedList = new ArrayList();
                ArrayList latestRevNodeSettedList = new ArrayList();
                for(int i = 0 ; i < OccurrencesFound_listBox.SelectedItems.Count ; i ++)
                {
                    Object selectedItem =  OccurrencesFound_listBox.SelectedItems[i];
                    int selectionPosition = OccurrencesFound_listBox.Items.IndexOf(selectedItem);
                    System.Windows.Forms.TreeNode selectedNode = (System.Windows.Forms.TreeNode)
                        _ListOfNodesFound[selectionPosition];
                    if (selectedNode.Parent == null)    //Root has no parent, hence dont check its latest state
                        continue;
                    if(!nodesWithParentModeSet.Contains(selectedNode))
                    {
                        CATStiWIPNode curObjNode = (CATStiWIPNode)_ObjWIPPanel.AllNodesHashTable[selectedNode];
                        ISmObject curSmObject = (ISmObject)curObjNode.NodeInfo_Prop.SmObject;
                        long curObjId = (long)curSmObject.ObjectId;
                        string errorShowChgsLastState = "";

                        //Latest revision of release state nodes dialog related work
                        if(iOpenMode == (int)_Open_Mode.DesignRepresentation && !CATStiWIPServices.CheckStateOfLatestRev(_SmSession, curSmObject,
                            ref errorShowChgsLastState))
                        {
                            // Nodes that fail the latest-revision check in Design mode are always
                            // collected. Each object id adds its name only once, and each name is
                            // followed by " ; ".
                            coDocumentNodes.Add(selectedNode);
                            if(!latestRevNodeSettedList.Contains(curObjId))
                            {
                                string curObjDisplayName = curObjNode.NodeInfo_Prop.DisplayName;
                                curObjDisplayName = curObjDisplayName + " ; ";
                                coDocumentNodesString = coDocumentNodesString + curObjDisplayName;
                                latestRevNodeSettedList.Add(curObjId);
                            }
                        }

                        // For nodes not yet in WIP, the panel reports children or instances that
                        // are already in WIP and fills temp with their names. Names are gathered
                        // once per object id, but any hit at all triggers the question below, even
                        // when temp is empty.
                        if(curObjNode.NodeInfo_Prop.IsAlreadyInWIP != 1)
                        {
                            string temp = "";
                            //First will check any child or any instace is already in wip
                            //if yes then it will be found out as a part of this function call
                            if(_ObjWIPPanel.IsChildrenOrInstanceAlreadyInWIP(selectedNode, iOpenMode, ref temp))
                            {
                                if(!alreadyInWIPSettedList.Contains(curObjId))
                                {
                                    if(temp.Length > 0)
                                    {
                                        temp = temp + ";";
                                        obsoleteNodesNames = obsoleteNodesNames + temp;
                                    }
                                    alreadyInWIPSettedList.Add(curObjId);
                                }
                                areObsoleteNodes = true;
                            }
                        }
                    }
                }
                if(areObsoleteNodes)
                {
                    // A NO answer here returns before any image is applied.
                    int selectionResult = CATStiSTNLSService.ShowSmErrorMessage(_SmSession,1, 1, 7922, obsoleteNodesNames);
                    if(selectionResult == (int)SMGUI_ACTION_BUTTON.SMGUI_ACTION_NO)
                        return;
                }
            }

            // Latest-revision failures found during an insert operation are applied only if the
            // panel allows WIP on such documents and the user answers YES. Otherwise a message is
            // shown, and only those nodes are left out below.
            bool flagApplyChanges = true;
            if(coDocumentNodes.Count > 0 && _ObjWIPPanel.FlagInsertOperation == 1)
            {
                flagApplyChanges = false;
                if(_ObjWIPPanel.IsWIPAllowedOnCODocuments)
                {
                    int selectionResult = CATStiSTNLSService.ShowSmErrorMessage(_SmSession,1,1, 7928, coDocumentNodesString);
                    if(selectionResult == (int)SMGUI_ACTION_BUTTON.SMGUI_ACTION_YES)
                        flagApplyChanges = true;
                }
                else
                    CATStiSTNLSService.ShowSmErrorMessage(_SmSession, 2, 2, 7925, coDocumentNodesString);
            }
            for(int k = 0 ; k < OccurrencesFound_listBox.SelectedItems.Count ; k ++)
            {
                Object selectedItem =  OccurrencesFound_listBox.SelectedItems[k];
                int selectionPosition = OccurrencesFound_listBox.Items.IndexOf(selectedItem);
                System.Windows.Forms.TreeNode selectedNode = (System.Windows.Forms.TreeNode)
                    _ListOfNodesFound[selectionPosition];
                if(!nodesWithParentModeSet.Contains(selectedNode))
                {
                    // Skips a node only when changes were declined and the node is one of the
                    // collected latest-revision nodes. Every other selected node outside the
                    // parent-mode set is applied.
                    if(!(!flagApplyChanges && coDocumentNodes.Contains(selectedNode)))
                    {
                        CATStiWIPNode nodeAtListBox = (CATStiWIPNode)_ObjWIPPanel.AllNodesHashTable[selectedNode];
                        // Nodes already in WIP never receive the new mode.
                        if(nodeAtListBox.NodeInfo_Prop.IsAlreadyInWIP != 1)
                            _ObjWIPPanel.ApplyImagesOnNodesForButtonClick (selectedNode,
                                                                            iOpenMode, 0);
                    }
                }
            }
        }

        /// <summary>
        /// The mode and sort buttons are disabled while SetOpenModes runs and re-enabled when it
        /// returns, including after its early returns.
        /// </summary>
        private void NoSelection_button_Click(object sender, System.EventArgs e)
        {
            EnableAllControls(false);
            SetOpenModes((int)_Open_Mode.NoSelection);
            EnableAllControls(true);
        }
        private void DesignRepresentationbutton_Click(object sender, System.EventArgs e)
        {
            EnableAllControls(false);
            SetOpenModes((int)_Open_Mode.DesignRepresentation);
            EnableAllControls(true);
        }
        private void LightRepresentationbutton_Click(object sender, System.EventArgs e)
        {
            EnableAllControls(false);
            SetOpenModes((int)_Open_Mode.LightRepresentation);
            EnableAllControls(true);
        }
    
        private void OK_button_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Ctrl+A selects every item by switching to MultiSimple and marking each index. KeyUp
        /// switches the list back afterwards.
        /// </summary>
        private void OccurrencesFound_listBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            //Ctrl+A to select all
            if ( e.Control && e.KeyCode == System.Windows.Forms.Keys.A)
            {
                if(OccurrencesFound_listBox.Items.Count >= 0)
                {
                    OccurrencesFound_listBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
                    for(int i = 0 ; i < OccurrencesFound_listBox.Items.Count; i++)
                        OccurrencesFound_listBox.SetSelected (i, true);
                }
            }
        }
        
        /// <summary>
        /// Restores the designer's MultiExtended mode after the Ctrl+A handler switched it. The
        /// check runs on any key release.
        /// </summary>
        private void OccurrencesFound_listBox_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if(OccurrencesFound_listBox.SelectionMode == System.Windows.Forms.SelectionMode.MultiSimple)
                OccurrencesFound_listBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
        }
        /// <summary>
        /// Toggles only the three mode buttons and the sort button. Find, Clear, OK, Cancel and the
        /// list stay enabled.
        /// </summary>
        private void EnableAllControls(bool bEnable)
        {
            FindDlg_DesignRepresentation_button.Enabled = bEnable;
            FindDlg_LightRepresentation_button.Enabled = bEnable;
            FindDlg_NoSelection_button.Enabled = bEnable;
            SortAsc_button.Enabled = bEnable;
        }
    }
}
