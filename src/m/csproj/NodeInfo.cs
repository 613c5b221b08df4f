/*
 * Mutable holder for one WIP tree entry's data. Each property is a plain getter and setter over a
 * private field, with no checks. SmarTeam objects are typed as Object, so users cast them back.
 * CATStiWIPNode fills every field when it builds or copies an entry.
 */
using System;
using SmarTeam.Std.Interop.SmarTeam.SmarTeam;
using SmarTeam.Std.Interop.SmarTeam.SmApplic;
using System.Windows.Forms;


namespace CATStiCreateWIP.m.csproj
{
    class NodeInfo
    {
        private Object _SmObject;
        public Object SmObject
        {
            get { return _SmObject; }
            set { _SmObject = value; }
        }

        private Object _ParentSmObject;
        public Object ParentSmObject
        {
            get { return _ParentSmObject; }
            set { _ParentSmObject = value; }
        }

        /// <summary>
        /// Underscore-joined object ids from the root down, for example "12_34_56".
        /// </summary>
        private string _WIPKey;
        public string WIPKey
        {
            get { return _WIPKey; }
            set { _WIPKey = value; }
        }

        private string _DisplayName;
        public string DisplayName
        {
            get { return _DisplayName; }
            set { _DisplayName = value; }
        }

        private string _FileShortName;
        public string FileShortName
        {
            get { return _FileShortName; }
            set { _FileShortName = value; }
        }

        private string _FileType;
        public string FileType
        {
            get { return _FileType; }
            set { _FileType = value; }
        }

        /// <summary>
        /// Holds the entry's UInt32 open mode cast to int.
        /// </summary>
        private int _OpenMode;
        public int OpenMode
        {
            get { return _OpenMode; }
            set { _OpenMode = value; }
        }        

        private TreeNode _TreeViewNode;
        public TreeNode TreeViewNode
        {
            get { return _TreeViewNode; }
            set { _TreeViewNode = value; }
        }

        /// <summary>
        /// Null for an entry built without a parent; following it upward reaches the root entry.
        /// </summary>
        private CATStiWIPNode _ParentWIPNode;    // to locate node quickly
        public CATStiWIPNode ParentWIPNode
        {
            get { return _ParentWIPNode; }
            set { _ParentWIPNode = value; }
        }


        /// <summary>
        /// Own display name first, then each ancestor's, joined by "/", for example
        /// "Part/Assy/Root".
        /// </summary>
        private String _DisplayNameForFind;   // to locate node quickly
        public String DisplayNameForFind
        {
            get { return _DisplayNameForFind; }
            set { _DisplayNameForFind = value; }
        }

        private Int32 _IsCFO;
        public Int32 IsCFO
        {
            get { return _IsCFO; }
            set { _IsCFO = value; }
        }


        /// <summary>
        /// Int32 rather than bool; new entries get 0 from the CATStiWIPNode constructor.
        /// </summary>
        private Int32 _IsAlreadyInWIP;
        public Int32 IsAlreadyInWIP
        {
            get { return _IsAlreadyInWIP; }
            set { _IsAlreadyInWIP = value; }
        }


   /// <summary>
   /// Leaves strings and references null and integers 0 until CATStiWIPNode assigns them.
   /// </summary>
   public NodeInfo()
        {
        }




    }
}
