/*
 * Loads the example vault from vault.txt beside the test assembly and registers Answers as the GUI
 * service, so the host's messages get answers without a user. It then drives the WIP panel and its
 * find dialog by reading their private fields through reflection. Call Open first, because Find,
 * SetMode, Found and Node all read the Panel and Dialog that Open sets. When the code under test
 * shows the panel modally, WithModalPanel runs a script from Application.Idle once the panel is
 * visible. Dispose closes the dialog and disposes the panel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CATStiCreateWIP.m.csproj;
using SmarTeam.Std.Interop.SmarTeam.SmApplic;
using SmarTeam.Std.Interop.SmarTeam.SmGUISrv;
using VaultHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CATStiCreateWIP.Tests
{
    /// <summary>Answers the host's messages in place of the user and records them as "code:parameters".</summary>
    class Answers : ISmGUIServices, ISmGUIStore
    {
        /// <summary>
        /// Messages are added in the order they are shown, so tests can check the whole sequence or
        /// only the last one.
        /// </summary>
        public readonly List<string> Shown = new List<string>();
        /// <summary>
        /// Every message gets this reply; tests set it to NO to take the other branch.
        /// </summary>
        public SMGUI_ACTION_BUTTON Reply = SMGUI_ACTION_BUTTON.SMGUI_ACTION_YES;

        /// <summary>
        /// Returns the same object, so requests for the store are also served by this class.
        /// </summary>
        public ISmGUIStore GUIStore { get { return this; } }

        public SMGUI_ACTION_BUTTON DisplayMessage(int iLoadView, int iMsgCode, int iDegree, int iParent, ISmVariantList iButtons, SmStrings iParams)
        {
            // Parameters are joined with no separator: code 7917 with the single parameter "Fork -
            // Released" is recorded as "7917:Fork - Released".
            Shown.Add(iMsgCode + ":" + string.Join("", iParams));
            return Reply;
        }
    }

    /// <summary>The example's vault with a session, and the panel on the bike (101:1) with its find dialog.</summary>
    class Scene : IDisposable
    {
        public readonly VaultSession Session;
        public readonly Answers Answers = new Answers();
        public CATStiWIPPanel Panel;
        public CATStiWIPFindSetModeDlg Dialog;

        /// <summary>
        /// With iAllowCODocuments, a temporary copy is loaded in which that option line reads 1
        /// instead of 0; vault.txt itself is not changed.
        /// </summary>
        public Scene(bool iAllowCODocuments = false)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "vault.txt");
            if (iAllowCODocuments)
            {
                string copy = Path.GetTempFileName();
                File.WriteAllText(copy, File.ReadAllText(path).Replace("ALLOW_WIP_ON_CO_DOCUMENTS=0", "ALLOW_WIP_ON_CO_DOCUMENTS=1"));
                path = copy;
            }
            Session = VaultSession.Load(path);
            // This must happen before any panel opens so that every message the code raises
            // reaches Answers.
            Session.RegisterService("SmGUISrv.SmGUIServices", Answers);
        }

        public ISmObject Object(short iClassId, int iObjectId)
        {
            return Session.ObjectStore.RetrieveObject(iClassId, iObjectId);
        }

        /// <summary>Shows a panel on the bike, in insert mode when WIP keys are given, and opens the dialog on it.</summary>
        public CATStiWIPFindSetModeDlg Open(string iSelectedKey, string[] iWIPKeys = null, int[] iOpenModes = null)
        {
            // Without keys the panel opens in mode 0. With keys it opens in mode 1 under the name
            // "WIP", and the count is the number of keys.
            CATStiWIPPanel panel = iWIPKeys == null ? new CATStiWIPPanel(Session, Object(101, 1), 0)
                                                    : new CATStiWIPPanel(Session, Object(101, 1), 1, "WIP", iWIPKeys, iOpenModes, iWIPKeys.Length);
            // Show is not modal, so it returns and the test can go on driving the form.
            panel.Show();
            return Open(panel, iSelectedKey);
        }

        /// <summary>Selects the node of the key in the panel and opens the dialog from the panel's button.</summary>
        public CATStiWIPFindSetModeDlg Open(CATStiWIPPanel iPanel, string iSelectedKey)
        {
            Panel = iPanel;
            // Node searches Panel, which is why Panel is assigned on the line before.
            Get<TreeView>(Panel, "WIP_treeView").SelectedNode = Node(iSelectedKey).TreeViewNode;
            Click(Panel, "FindSetMode_button");
            // Single throws if the button opened no dialog, or more than one, owned by the panel.
            Dialog = Panel.OwnedForms.OfType<CATStiWIPFindSetModeDlg>().Single();
            return Dialog;
        }

        public NodeInfo Node(string iWIPKey, int iInstance = 0)
        {
            // A key repeats when a component occurs more than once; iInstance picks the nth match
            // in ForHistoryList order, and ElementAt throws if there are fewer matches.
            return Panel.ForHistoryList.Cast<CATStiWIPNode>().Where(n => n.NodeInfo_Prop.WIPKey == iWIPKey).ElementAt(iInstance).NodeInfo_Prop;
        }

        public ListBox Found { get { return Get<ListBox>(Dialog, "OccurrencesFound_listBox"); } }

        public void Find(string iText)
        {
            Get<TextBox>(Dialog, "FindOccurrencesOf_textBox").Text = iText;
            Click(Dialog, "Find_button");
        }

        /// <summary>Finds the text, selects the occurrences that start with the given names and presses the mode's button.</summary>
        public void SetMode(string iFind, string iButton, params string[] iStartsWith)
        {
            Find(iFind);
            // Every item's selection is set, so items matching no prefix are deselected; with no
            // prefixes, nothing stays selected.
            for (int i = 0; i < Found.Items.Count; i++)
                Found.SetSelected(i, iStartsWith.Any(s => ((string)Found.Items[i]).StartsWith(s)));
            Click(Dialog, iButton);
        }

        public static T Get<T>(object iForm, string iField)
        {
            // If a field is renamed, GetField returns null and this line throws a
            // NullReferenceException.
            return (T)iForm.GetType().GetField(iField, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(iForm);
        }

        public static void Click(Form iForm, string iButton)
        {
            Get<Button>(iForm, iButton).PerformClick();
        }

        /// <summary>Runs the script on the modal panel once it shows, and closes it if the script did not.</summary>
        public static void WithModalPanel(Action<CATStiWIPPanel> iScript, Action iLaunch)
        {
            Exception failure = null;
            EventHandler onIdle = null;
            // The handler is removed before the script runs, so the script runs only once even
            // though the modal loop keeps going idle.
            onIdle = (sender, e) =>
            {
                CATStiWIPPanel panel = Application.OpenForms.OfType<CATStiWIPPanel>().FirstOrDefault();
                if (panel == null || !panel.Visible)
                    return;
                Application.Idle -= onIdle;
                try { iScript(panel); }
                catch (Exception ex) { failure = ex; }
                // Closing ends the modal loop; this is skipped when the script already closed the
                // panel, for example through OK.
                if (panel.Visible)
                    panel.Close();
            };
            Application.Idle += onIdle;
            iLaunch();
            // Removed again in case the panel never became visible, so no later test inherits the
            // handler.
            Application.Idle -= onIdle;
            if (failure != null)
                throw new Exception("script failed", failure);
        }

        public void Dispose()
        {
            // The dialog may already be disposed after OK or Cancel, so it is closed only while it
            // still exists.
            if (Dialog != null && !Dialog.IsDisposed)
                Dialog.Close();
            if (Panel != null)
                Panel.Dispose();
        }
    }
}
