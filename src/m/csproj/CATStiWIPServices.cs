/*
 * Provides static helpers for a document vault session. They read a stored file name and its
 * extension, build a display name from a list of attributes, apply localized captions to a form's
 * controls, and check lifecycle states across a document's tree of children. GetDisplayName gets a
 * fallback attribute list from GetSTDisplayAttributes and turns each attribute into text through
 * GetAttributeValue, which resolves references to other objects. CheckStateOfLatestRev walks the
 * children breadth-first and calls GetDisplayName to name the first document that fails.
 * ApplyNLSCaptionsToControls walks the control tree breadth-first and calls
 * ProcessControlDimensions for each caption it finds, passing any width growth to the owning
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using SmarTeam.Std.Interop.SmarTeam.SmRecList;
using SmarTeam.Std.Interop.SmarTeam.SmApplic;

namespace CATStiCreateWIP.m.csproj
{
    class CATStiWIPServices
    {
        // Revision filter used to retrieve the latest configurable revision
        private const RevisionFilterEnum LatestRevisionFilter = (RevisionFilterEnum)2;

        // Attribute type of an attribute that references another object
        private const short ReferenceAttributeType = 10;

        // Lifecycle states accepted for the latest revision
        private const int AcceptedStateFirst = 1;
        private const int AcceptedStateSecond = 3;

        /// <summary>
        /// Both constructors are private, so the class cannot be created from outside and is used
        /// only through its static members.
        /// </summary>
        private CATStiWIPServices()
        {
        }

        private CATStiWIPServices(CATStiWIPServices obj)
        {
        }

        /// <summary>
        /// Retrieves data into a clone rather than into the caller's object and returns the
        /// CAD_REF_FILE_NAME value, or an empty string when the object or the value is null.
        /// </summary>
        public static string GetShortName(ISmObject iSmObject)
        {
            if (iSmObject == null) return "";
            ISmObject objWithData = iSmObject.Clone();
            objWithData.Retrieve();
            string shortName = objWithData.Data.get_ValueAsString("CAD_REF_FILE_NAME");
            if (shortName != null) return shortName;
            return "";
        }

        public static string GetFileType(ISmObject iSmObject)
        {
            if (iSmObject == null) return "";
            string fileType = "";
            string shortName = "";
            int dotInd;
            shortName = GetShortName(iSmObject);
            // The extension is the text after the last dot, so "model.x.txt" gives "txt".
            // Requiring dotInd > 0 means a name without a dot, or one whose only dot is the first
            // character such as ".cfg", gives an empty type.
            dotInd = shortName.LastIndexOf(".");
            if (dotInd > 0)
            {
                fileType = shortName.Substring(dotInd + 1);
            }
            return fileType;
        }

        /// <summary>
        /// Joins the names of the class's default display attributes with commas, so attributes A
        /// and B give "A,B". The result is empty when the session is null, the id is
        /// not positive, or any lookup returns null.
        /// </summary>
        private static void GetSTDisplayAttributes(ISmSession iSmSession, short iSuperClassId, ref string oDisplayAttributes)
        {
            oDisplayAttributes = "";
            if (iSmSession == null || iSuperClassId <= 0) return;
            ISmMetaInfo smMetaInfo = iSmSession.MetaInfo;
            if (smMetaInfo != null)
            {
                ISmClass smClass = smMetaInfo.get_SmClass(iSuperClassId);
                if (smClass != null)
                {
                    ISmClassAttributes atrs = smClass.DefaultDisplayAttributes;
                    if (atrs != null)
                    {
                        for (int i = 0; i < atrs.Count; i++)
                        {
                            ISmClassAttribute atr = atrs.ItemByIndex(i);
                            if (atr != null)
                            {
                                oDisplayAttributes += (oDisplayAttributes.Length > 0 ? "," : "") + atr.Name;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the attribute's value as a string from the clone's record. Only reference
        /// attributes are converted: their stored value is an object id that is replaced by text
        /// from the referenced object. The result is empty when the object or name is missing or
        /// the attribute is not among the clone's attributes.
        /// </summary>
        private static string GetAttributeValue(ISmSession iSmSession, ISmObject iSmObjectClone, string iAttrName)
        {
            string value = "";
            if (iSmObjectClone == null || iAttrName == null || iAttrName.Length <= 0) return value;
            ISmClassAttributes iSmClassAttrs;
            ISmRecord iSmRecord;
            ISmClassAttribute iSmClassAttr;
            short iAttrSize = 0;
            short iAttrType = 0;

            iSmClassAttrs = iSmObjectClone.Attributes;
            iSmRecord = iSmObjectClone.Data;
            iSmClassAttr = iSmClassAttrs.ItemByName(iAttrName);

            if (iSmClassAttrs != null && iSmRecord != null && iSmClassAttr != null)
            {
                iAttrSize = iSmClassAttr.Size;
                iAttrType = (short)iSmClassAttr.AttributeType;

                value = iSmRecord.get_ValueAsString(iAttrName);

                switch (iAttrType)
                {
                    case ReferenceAttributeType:
                        // Only a positive id leads to a lookup; otherwise, as for an empty value,
                        // the raw string read above is returned.
                        int iObjectId = String.IsNullOrEmpty(value) ? 0 : Convert.ToInt32(value);
                        if (iObjectId > 0)
                        {
                            int iReferencedClassId = iSmClassAttr.ReferencedClassId;
                            ISmProjection iReferencedProjection = iSmClassAttr.ReferencedProjection;
                            short iReferencedRecordId = 0;
                            if (iReferencedProjection != null)
                            {
                                // The record id stays 0 when the attribute has no referenced
                                // projection.
                                iReferencedRecordId = (short)iReferencedProjection.Id;
                            }
                            ISmObjectStore iSmObjectStore = iSmSession.ObjectStore;
                            if (iSmObjectStore != null)
                            {
                                ISmClassReferenceObject iClassRefObject = iSmObjectStore.GetSmClassReferenceObject((short)iReferencedClassId, iObjectId, iReferencedRecordId);
                                ISmMetaInfo iSmMetaInfo = iSmSession.MetaInfo;
                                ISmClass iReferencedClass = iSmMetaInfo.get_SmClass((short)iSmClassAttr.ReferencedClassId);
                                string iTableName = iReferencedClass.TableName;
                                // The way the reference is rendered depends on the table name of
                                // the referenced class.
                                if (iTableName == "TDM_CATIA_ENVIRONMENT")
                                {
                                    // Builds a new object of the referenced class, asks only for
                                    // TDM_NAME and retrieves it, so the name is read from the
                                    // referenced object itself.
                                    ISmObject objRef = iSmObjectStore.NewObject((short)iSmClassAttr.ReferencedClassId);
                                    objRef.ObjectId = iClassRefObject.Id;
                                    objRef.AddAttributes("TDM_NAME");
                                    objRef.Retrieve();
                                    if (objRef != null)
                                    {
                                        ISmRecord iSmRec = objRef.Data;
                                        value = iSmRec.get_ValueAsString("TDM_NAME");
                                    }
                                }
                                else if (iTableName == "STATE")
                                {
                                    // STATE references pass false to GetDisplayValue; every other
                                    // table except the one above passes true.
                                    value = iClassRefObject.GetDisplayValue(false);
                                }
                                else
                                {
                                    value = iClassRefObject.GetDisplayValue(true);
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            return value;
        }

        /// <summary>
        /// ioStrDisplayAttributes and ioStrSeparator work as a cache: when the list comes in empty,
        /// both are filled from the user's tree preferences for the object's superclass, so a
        /// caller can pass them back to skip that lookup. iDisplayAttributes must not be null,
        /// because its Length is read.
        /// </summary>
        public static string GetDisplayName(ISmSession iSmSession, object iSmObject, string iDisplayAttributes, ref string ioStrDisplayAttributes, ref string ioStrSeparator)
        {
            string displayName = "";
            string displayAttributes = "";
            // An argument that is not an ISmObject throws InvalidCastException here.
            ISmObject smObject = (ISmObject)iSmObject;

            if (smObject == null) return displayName;

            if (ioStrDisplayAttributes == null || ioStrDisplayAttributes.Length <= 0)
            {
                ISmMetaInfo iSmMetaInfo = iSmSession.MetaInfo;
                ISmClass iSmClass = iSmMetaInfo.get_SmClass(smObject.ClassId);
                short iSuperClassId = iSmClass.SuperClassId;
                // The keys end with the superclass id, so superclass 5 reads "VIEW_ATTRIB-5" and
                // "ATTRIB_SEPERATOR-5" under the tree preference section.
                ioStrDisplayAttributes = iSmSession.Config.get_Value("$User\\TREE PREFERENCE\\VIEW_ATTRIB-" + iSuperClassId);
                ioStrSeparator = iSmSession.Config.get_Value("$User\\TREE PREFERENCE\\ATTRIB_SEPERATOR-" + iSuperClassId);

                // If no list is configured, the class's default display attributes are used, and a
                // missing separator becomes a single space.
                if (ioStrDisplayAttributes == null || ioStrDisplayAttributes.Length <= 0)
                {
                    GetSTDisplayAttributes(iSmSession, iSuperClassId, ref ioStrDisplayAttributes);
                }
                if (ioStrSeparator == null || ioStrSeparator.Length <= 0)
                {
                    ioStrSeparator = " ";
                }
            }

            displayAttributes = ioStrDisplayAttributes;
            // A non-empty explicit list overrides the configured one, but the configured list and
            // separator are still returned to the caller.
            if (iDisplayAttributes.Length > 0)
            {
                displayAttributes = iDisplayAttributes;
            }

            if (displayAttributes != null && displayAttributes.Length > 0)
            {
                // Counts one more attribute than there are commas: "A,B,C" has commas at 1 and 3,
                // which gives 3.
                int ind = displayAttributes.IndexOf(',');
                int numOfAttributes = 1;
                while (ind > 0)
                {
                    numOfAttributes++;
                    ind = displayAttributes.IndexOf(',', ind + 1);
                }
                string[] displayAttributesByArray = new string[numOfAttributes];
                string[] fullDisplayName = new string[numOfAttributes];

                if (numOfAttributes == 1)
                {
                    displayAttributesByArray[0] = displayAttributes;
                }
                else if (numOfAttributes > 1)
                {
                    string tmpStr = "";
                    int k = 0;
                    int keyLength = 0;

                    // Cuts the segment between k and the next comma, then moves k past it. For
                    // "A,B,C": k=0 gives "A", k=2 gives "B", and at k=4 no comma is left, so the
                    // length runs to the end and gives "C".
                    for (int i = 0; i < numOfAttributes; i++)
                    {
                        ind = displayAttributes.IndexOf(',', k);
                        keyLength = 0;
                        if (ind < 0)
                            keyLength = displayAttributes.Length - k;
                        else
                            keyLength = ind - k;
                        tmpStr = displayAttributes.Substring(k, keyLength);
                        displayAttributesByArray[i] = tmpStr;
                        k = ind + 1;
                    }
                    // The names are joined again with semicolons before they are passed to
                    // AddAttributes; a single name is passed unchanged.
                    displayAttributes = displayAttributes.Replace(',', ';');
                }

                // Requests only the listed attributes on a clone and retrieves them, so
                // GetAttributeValue reads every value from this one object.
                ISmObject objWithData = smObject.Clone();
                objWithData.AddAttributes(displayAttributes);
                objWithData.RetrieveAttributes();

                for (int i = 0; i < numOfAttributes; i++)
                {
                    fullDisplayName[i] = GetAttributeValue(iSmSession, objWithData, displayAttributesByArray[i]);
                    // The separator goes between values only: values "x" and "y" with separator "
                    // " give "x y", without a trailing separator.
                    if (numOfAttributes - 1 > i)
                        displayName += fullDisplayName[i] + ioStrSeparator;
                    else
                        displayName += fullDisplayName[i];
                }
            }
            return displayName;
        }

        /// <summary>
        /// Sets a localized caption and reports how much wider the control became. When the new
        /// caption has the same length as the current text, the text is only swapped and the offset
        /// stays 0.
        /// </summary>
        internal static void ProcessControlDimensions(ref System.Windows.Forms.Control iCntrl, string iNLSCaption, ref int oResizeOffset)
        {
            oResizeOffset = 0;
            int width = 0;
            int newWidth = 0;

            if (iNLSCaption.Length == iCntrl.Text.Length)
            {
                iCntrl.Text = iNLSCaption;
                return;
            }

            width = iCntrl.Width;

            if (iCntrl is System.Windows.Forms.Button)
            {
                System.Windows.Forms.Button btn = (System.Windows.Forms.Button)iCntrl;
                // AutoSize makes the control resize to fit the new text, so the width read
                // afterwards is the width the caption needs.
                btn.AutoSize = true;
                if (btn.Image != null) // If image is displayed we need to add 1 character to have same offset as between image and caption
                    iNLSCaption = " " + iNLSCaption;
                btn.Text = iNLSCaption;
                newWidth = iCntrl.Width;
            }
            else if (iCntrl is System.Windows.Forms.Label)
            {
                System.Windows.Forms.Label lbl = (System.Windows.Forms.Label)iCntrl;
                lbl.AutoSize = true;
                lbl.Text = iNLSCaption;
                newWidth = lbl.Width;
            }
            else if (iCntrl is System.Windows.Forms.GroupBox)
            {
                System.Windows.Forms.GroupBox grpBox = (System.Windows.Forms.GroupBox)iCntrl;
                // A group box gets only the new text; newWidth stays 0, so it never reports an
                // offset.
                grpBox.Text = iNLSCaption;
            }
            else if (iCntrl is System.Windows.Forms.CheckBox)
            {
                System.Windows.Forms.CheckBox check = (System.Windows.Forms.CheckBox)iCntrl;
                check.AutoSize = true;
                check.Text = iNLSCaption;
                newWidth = check.Width;
            }

            // Only growth is reported: a control 75 wide that becomes 90 gives 15, and a control
            // that shrinks gives 0.
            if (newWidth > width)
            {
                oResizeOffset = newWidth - width;
            }
        }

        /// <summary>
        /// The form caption key is the form name plus ".Caption". When iflagInsertOperation is 1,
        /// "_InserComponent" is added first, so form "Dlg" looks up "Dlg_InserComponent.Caption".
        /// If no caption is found, the title stays as it is, except in insert mode, where it
        /// becomes "Insert Component".
        /// </summary>
        internal static void ApplyNLSCaptionsToControls(System.Windows.Forms.Form iPanel, ISmSession iSmSession, int iflagInsertOperation)
        {
            string panelName = iPanel.Name;
            string key;
            string caption;
            Queue nodes = new Queue();

            if (iflagInsertOperation == 1) // Insert operation
            {
                panelName += "_InserComponent";
            }

            key = panelName + ".Caption";
            caption = CATStiSTNLSService.GetCaption(iSmSession, key);

            if (caption != "")
                iPanel.Text = caption;
            else
            {
                if (iflagInsertOperation == 1) // Insert operation
                {
                    iPanel.Text = "Insert Component";
                }
            }

            // A breadth-first queue visits every nested control. Each child's key uses only its
            // own name, and each control is queued after it is processed, so its children are
            // handled later.
            nodes.Enqueue(iPanel);
            while (nodes.Count > 0)
            {
                Control ctrl = (Control)nodes.Dequeue();
                if (ctrl != null)
                {
                    System.Windows.Forms.Control.ControlCollection panelCtrls = ctrl.Controls;
                    for (int i = 0; i < panelCtrls.Count; i++)
                    {
                        Control ctrlItem = panelCtrls[i];
                        panelName = ctrlItem.Name;
                        key = panelName + ".Caption";
                        caption = CATStiSTNLSService.GetCaption(iSmSession, key);
                        int resizeOffset = 0;
                        if (caption != "")
                            ProcessControlDimensions(ref ctrlItem, caption, ref resizeOffset);
                        // Growth is passed to ResizeAllControls only for the two dialog types that
                        // are checked; other forms ignore it.
                        if (resizeOffset > 0)
                        {
                            if (iPanel is CATStiWIPPanel)
                            {
                                ((CATStiWIPPanel)iPanel).ResizeAllControls(ctrlItem, resizeOffset);
                            }
                            else if (iPanel is CATStiWIPFindSetModeDlg)
                            {
                                ((CATStiWIPFindSetModeDlg)iPanel).ResizeAllControls(ctrlItem, resizeOffset);
                            }
                        }
                        nodes.Enqueue(ctrlItem);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the latest revision of the object and of every child reached
        /// through RetrieveChildren is in one of the accepted states. At the first failure, it
        /// writes that document's display name to oDisplayNameCO_Docs and returns false. Null input
        /// returns false and leaves the output unchanged.
        /// </summary>
        public static bool CheckStateOfLatestRev(ISmSession iSmSession, object iSmObject, ref string oDisplayNameCO_Docs)
        {
            if (iSmObject == null || iSmSession == null)
                return false;

            ISmObject iWIP = (ISmObject)iSmObject;
            ISmObject iLastRevWIP = iWIP.RetrieveLastRevisionObject(LatestRevisionFilter);
            if ((iLastRevWIP.Data.get_ValueAsInteger("STATE") != AcceptedStateFirst) && (iLastRevWIP.Data.get_ValueAsInteger("STATE") != AcceptedStateSecond))
            {
                // The separator passed in is always replaced, because the empty attribute list
                // makes GetDisplayName load both values from preferences; the name is built for
                // the object itself, not for its latest revision.
                string strDisplaySep = " ";
                string strDisplayAttr = "";
                oDisplayNameCO_Docs = CATStiWIPServices.GetDisplayName(iSmSession, iWIP, "", ref strDisplayAttr, ref strDisplaySep);
                return false;
            }
            ArrayList arrAffectedWIPs = new ArrayList();
            arrAffectedWIPs.Add(iWIP);

            // The query is built once and reused at every level: a role "F" on the superclass,
            // selecting each primary identifier attribute.
            ISmClassAttributes iSmPrimaryIdentifierAttr = iWIP.SmClass.PrimaryIdentifier;

            ISmObjectStore objStore = iSmSession.ObjectStore;
            ISmQueryDefinition qDef1 = objStore.NewQueryDefinition();
            qDef1.Roles.Add((int)iWIP.SmClass.SuperClassId, "F");
            for (int i = 0; i < iSmPrimaryIdentifierAttr.Count; i++)
            {
                ISmClassAttribute iSmPrimaryIdentifierAttrItem = iSmPrimaryIdentifierAttr.ItemByIndex(i);
                qDef1.Select.Add(iSmPrimaryIdentifierAttrItem.Name, "F", false);
            }

            // The front item is expanded and then removed. Each child is checked before it is
            // queued, so the search stops at the first child that fails, at any depth.
            while (arrAffectedWIPs.Count > 0)
            {
                ISmObject iSmObjectItem = (ISmObject)arrAffectedWIPs[0];
                ISmObjects iSmObjects = iSmObjectItem.RetrieveChildren(qDef1);
                int numOfItems = iSmObjects.Count;
                for (int i = 0; i < numOfItems; i++)
                {
                    ISmObject iSmWIPTmp = iSmObjects[i];
                    ISmObject iSmWIPLastRevTmp = iSmWIPTmp.RetrieveLastRevisionObject(LatestRevisionFilter);
                    if ((iSmWIPLastRevTmp.Data.get_ValueAsInteger("STATE") != AcceptedStateFirst)
                        && (iSmWIPLastRevTmp.Data.get_ValueAsInteger("STATE") != AcceptedStateSecond))
                    {
                        string strDisplaySep = "";
                        string strDisplayAttr = "";
                        oDisplayNameCO_Docs = CATStiWIPServices.GetDisplayName(iSmSession, iSmWIPTmp, "", ref strDisplayAttr, ref strDisplaySep);
                        return false;
                    }
                    arrAffectedWIPs.Add(iSmWIPTmp);
                }
                arrAffectedWIPs.RemoveAt(0);
            }

            // Reached only when every child found has passed the state check.
            return true;
        }
    }
}
