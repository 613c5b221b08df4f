/*
 * Checks the WIP flow against the example vault: creating a WIP and inserting components through
 * the modal panel, the display-name and file-type helpers, the latest-revision state check, and
 * the find dialog's search, sort, clear and highlighting. It also checks the setting of open modes
 * with the messages this raises, Cancel, and NLS captions. What reaches the CAD side is read from
 * the static SurrogateCOMEXEBridge.LastWIP after the panel has closed, and the messages come from
 * Answers.Shown. Tests run one at a time because of the assembly-wide setting, which keeps LastWIP
 * from being overwritten by another test.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CADHost;
using CATStiCreateWIP.m.csproj;
using SmarTeam.Std.Interop.SmarTeam.SmGUISrv;
using Xunit;

namespace CATStiCreateWIP.Tests
{
    public class WIPTests
    {
        /// <summary>
        /// In these tests the design button gives open mode 1 and the light button gives open mode
        /// 2.
        /// </summary>
        private const string Design = "FindDlg_DesignRepresentation_button";
        private const string Light = "FindDlg_LightRepresentation_button";

        [Fact]
        public void CreateWIP_HandsOverTheComponentsSetThroughTheDialog()
        {
            using (Scene scene = new Scene())
            {
                // CreateWIP shows the panel modally, so the script drives it: select 1_2, set
                // design on the Frame occurrences, then confirm the dialog and the panel.
                Scene.WithModalPanel(panel =>
                {
                    scene.Open(panel, "1_2");
                    scene.SetMode("Frame", Design, "Frame");
                    Scene.Click(scene.Dialog, "FindDlg_OK_button");
                    Scene.Click(panel, "OK_button");
                }, () => new CATStiWIPInterop().CreateWIP(scene.Session, scene.Object(101, 1)));
            }
            // This is read after the panel has closed, which is when the components are handed
            // over.
            SurrogateCOMEXEBridge wip = SurrogateCOMEXEBridge.LastWIP;
            Assert.Equal("Bike - Released", wip.WIPName);
            Assert.Equal(3, wip.Count);
            // Only the first three entries are checked: 1_2 and its children 1_2_4 and 1_2_6 all
            // get mode 1. The third has no file name or type and is the one flagged IsCFO.
            Assert.Equal(new[] { "1_2", "1_2_4", "1_2_6" }, wip.WIPKeys.Take(3));
            Assert.Equal(new[] { "frame.asm", "fork.prt", "" }, wip.FileShortNames.Take(3));
            Assert.Equal(new[] { "asm", "prt", "" }, wip.FileTypes.Take(3));
            Assert.Equal(new[] { 1, 1, 1 }, wip.OpenModes.Take(3));
            Assert.Equal(new[] { 0, 0, 1 }, wip.IsCFO.Take(3));
            Assert.Equal(new[] { 0, 0, 0 }, wip.IsAlreadyInWIP.Take(3));
            // A node keeps the open mode that it is created with.
            Assert.Equal(2, new CATStiWIPNode(null, null, null, null, "Frame", "frame.asm", "asm", 0, 2).NodeInfo_Prop.OpenMode);
        }

        [Fact]
        public void GetDisplayName_UsesTheTreePreferencesAndTheirSeparator()
        {
            using (Scene scene = new Scene())
            {
                // The second case shows that the separator is still added when the attribute after
                // it renders as empty text.
                Assert.Equal("Wheel - New", new CATStiWIPInterop().GetDisplayName(scene.Session, scene.Object(101, 3)));
                string preferred = "", separator = "";
                Assert.Equal("Frame - ", CATStiWIPServices.GetDisplayName(scene.Session, scene.Object(101, 2), "CN_TITLE,CN_ENVIRONMENT", ref preferred, ref separator));
            }
        }

        [Fact]
        public void InsertComponent_MarksTheWIPsNodesAndHandsThemOn()
        {
            string title = null;
            using (Scene scene = new Scene())
            {
                Scene.WithModalPanel(panel =>
                {
                    // The title is captured inside the script because the panel is gone
                    // afterwards; Panel is set so that Node works without Open.
                    title = panel.Text;
                    scene.Panel = panel;
                    // Both occurrences of 1_3 from the insert list are marked as already in the
                    // WIP and carry the mode 2 passed in, while their child 1_3_5 is not marked.
                    foreach (NodeInfo wheel in new[] { scene.Node("1_3", 0), scene.Node("1_3", 1) })
                    {
                        Assert.Equal(1, wheel.IsAlreadyInWIP);
                        Assert.Equal(2, wheel.OpenMode);
                    }
                    Assert.Equal(0, scene.Node("1_3_5").IsAlreadyInWIP);
                    Scene.Click(panel, "OK_button");
                }, () => new CATStiWIPManager().LaunchWIPPanel(scene.Session, scene.Object(101, 1), 1, "Bike WIP", new[] { "1_3" }, new[] { 2 }, 1));
            }
            SurrogateCOMEXEBridge wip = SurrogateCOMEXEBridge.LastWIP;
            Assert.Equal("Insert Component", title);
            Assert.Equal("Bike WIP", wip.WIPName);
            // Count is 2 because key 1_3 occurs twice in the tree and both occurrences are handed
            // over.
            Assert.Equal(2, wip.Count);
            Assert.Equal(new[] { "1_3", "1_3" }, wip.WIPKeys.Take(2));
            Assert.Equal(new[] { 2, 2 }, wip.OpenModes.Take(2));
            Assert.Equal(new[] { 1, 1 }, wip.IsAlreadyInWIP.Take(2));
        }

        [Theory]
        [InlineData("CN_ID,CN_TITLE,STATE", "BK-100 - Bike - Released")]
        [InlineData("STATE", "Released")]
        [InlineData("CN_ENVIRONMENT", "ENV-A")]
        [InlineData("CN_OWNER", "Ann Lee alee")]
        public void GetDisplayName_AnExplicitListOverridesThePreferencesAndRendersReferences(string attributes, string expected)
        {
            using (Scene scene = new Scene())
            {
                string preferred = "", separator = "";
                // The explicit list decides the text, yet preferred and separator still come back
                // as the tree preferences. The reference attribute CN_OWNER renders as the
                // referenced values joined by spaces.
                Assert.Equal(expected, CATStiWIPServices.GetDisplayName(scene.Session, scene.Object(101, 1), attributes, ref preferred, ref separator));
                Assert.Equal("CN_TITLE,STATE", preferred);
                Assert.Equal(" - ", separator);
            }
        }

        [Fact]
        public void GetDisplayName_FallsBackToTheDefaultDisplayAttributesAndASpace()
        {
            using (Scene scene = new Scene())
            {
                string preferred = "", separator = "";
                // Class 201 gets no tree preference here, so the result uses DOC_NUMBER,DOC_TITLE
                // joined by a single space.
                Assert.Equal("SPEC-001 Bike specification", CATStiWIPServices.GetDisplayName(scene.Session, scene.Object(201, 1), "", ref preferred, ref separator));
                Assert.Equal("DOC_NUMBER,DOC_TITLE", preferred);
                Assert.Equal(" ", separator);
            }
        }

        [Theory]
        [InlineData(1, "txt")]
        [InlineData(2, "")]
        [InlineData(3, "")]
        public void GetFileType_IsTheTextAfterTheLastDotThatIsNotTheFirstCharacter(int objectId, string expected)
        {
            using (Scene scene = new Scene())
            {
                // Object 1 yields "txt"; objects 2 and 3 yield an empty type.
                Assert.Equal(expected, CATStiWIPServices.GetFileType(scene.Object(201, objectId)));
            }
        }

        [Fact]
        public void CheckStateOfLatestRev_NamesTheFirstDocumentNotReleasedAtAnyDepth()
        {
            using (Scene scene = new Scene())
            {
                string name = "";
                // Starting from 101:1 or from 102:4, the result is false and the name of the same
                // document is filled in; on true, the name passed by ref is left untouched.
                Assert.False(CATStiWIPServices.CheckStateOfLatestRev(scene.Session, scene.Object(101, 1), ref name));
                Assert.Equal("Fork - Released", name);
                name = "";
                Assert.False(CATStiWIPServices.CheckStateOfLatestRev(scene.Session, scene.Object(102, 4), ref name));
                Assert.Equal("Fork - Released", name);
                name = "unchanged";
                Assert.True(CATStiWIPServices.CheckStateOfLatestRev(scene.Session, scene.Object(101, 3), ref name));
                Assert.Equal("unchanged", name);
            }
        }

        [Fact]
        public void Find_MatchCaseNumberedDuplicatesAndEmptyText()
        {
            using (Scene scene = new Scene())
            {
                scene.Open("1_2");
                // Open already runs a search for the selected node, so the list holds its entries
                // in "node/parent" form before Find is called.
                Assert.Equal(new[] { "Frame - Released/Bike - Released" }, scene.Found.Items.Cast<string>());
                scene.Find("frame");
                // Match case is on by default, so lower-case "frame" finds nothing until the
                // checkbox, with its name as it stands, is cleared.
                Assert.Empty(scene.Found.Items);
                Scene.Get<CheckBox>(scene.Dialog, "MatchChase_checkBox").Checked = false;
                scene.Find("frame");
                Assert.Single(scene.Found.Items);
                scene.Find("Wheel");
                // The second occurrence of the same text gets the suffix " ~1"; the list is sorted
                // before comparing because its order is not asserted here.
                Assert.Equal(new[] { "Wheel - New/Bike - Released", "Wheel - New/Bike - Released ~1" }, scene.Found.Items.Cast<string>().OrderBy(s => s));
                scene.Find("  ");
                Assert.Empty(scene.Found.Items);
            }
        }

        [Fact]
        public void SortClearAndSelection_KeepTheListAndTheHighlightedNodesTogether()
        {
            using (Scene scene = new Scene())
            {
                scene.Open("1_2");
                // "e" matches 10 occurrences, which fills the list enough to test sorting and
                // highlighting.
                scene.Find("e");
                Button sort = Scene.Get<Button>(scene.Dialog, "SortAsc_button");
                string[] ascending = scene.Found.Items.Cast<string>().OrderBy(s => s).ToArray();
                Assert.Equal(10, ascending.Length);
                sort.PerformClick();
                Assert.Equal(ascending, scene.Found.Items.Cast<string>());
                Assert.Equal("Sort Descending", sort.Text);
                sort.PerformClick();
                // Each click of the sort button reverses the order and switches its caption.
                Assert.Equal(ascending.Reverse(), scene.Found.Items.Cast<string>());
                Assert.Equal("Sort Ascending", sort.Text);

                // After the descending sort, index 9 is the alphabetically first entry. Its node
                // gets SystemColors.Highlight and the other nine found nodes get LightYellow.
                scene.Found.SetSelected(9, true);
                TreeNode[] nodes = scene.Panel.AllNodesHashTable.Keys.Cast<TreeNode>().ToArray();
                TreeNode selected = nodes.Single(n => n.BackColor == SystemColors.Highlight);
                Assert.Equal(ascending.First(), ((CATStiWIPNode)scene.Panel.AllNodesHashTable[selected]).NodeInfo_Prop.DisplayNameForFind);
                Assert.Equal(9, nodes.Count(n => n.BackColor == Color.LightYellow));

                // Clear empties the list and the text box and resets the colour of every node to
                // Color.Empty.
                Scene.Click(scene.Dialog, "Clear_button");
                Assert.Empty(scene.Found.Items);
                Assert.Equal("", Scene.Get<TextBox>(scene.Dialog, "FindOccurrencesOf_textBox").Text);
                Assert.All(nodes, n => Assert.Equal(Color.Empty, n.BackColor));
            }
        }

        [Fact]
        public void Cancel_RestoresTheModesFromBeforeTheDialogOpened()
        {
            using (Scene scene = new Scene())
            {
                scene.Open("1_3");
                // Light is set only on the second wheel occurrence; after OK, three nodes hold
                // mode 2, and that array is the snapshot.
                scene.SetMode("Wheel", Light, "Wheel - New/Bike - Released ~1");
                Scene.Click(scene.Dialog, "FindDlg_OK_button");
                int[] before = scene.Panel.ForHistoryList.Cast<CATStiWIPNode>().Select(n => n.NodeInfo_Prop.OpenMode).ToArray();
                Assert.Equal(3, before.Count(m => m == 2));

                // The dialog is reopened on the same panel, so Cancel is compared with the modes
                // from before this second opening.
                scene.Open(scene.Panel, "1_2");
                scene.SetMode("Frame", Design, "Frame");
                Assert.Equal(1, scene.Node("1_2_4").OpenMode);
                Scene.Click(scene.Dialog, "FindDlg_Cancel_button");
                Assert.Equal(before, scene.Panel.ForHistoryList.Cast<CATStiWIPNode>().Select(n => n.NodeInfo_Prop.OpenMode));
            }
        }

        [Fact]
        public void SetOpenModes_AParentWithAModeKeepsItsChildren()
        {
            using (Scene scene = new Scene())
            {
                scene.Open("1_2");
                // Design on Frame sets its child 1_2_4 to mode 1. Setting light on Fork afterwards
                // raises message 7916 with no parameters, and Fork keeps mode 1.
                scene.SetMode("Frame", Design, "Frame");
                scene.SetMode("Fork", Light, "Fork");
                Assert.Equal(new[] { "7916:" }, scene.Answers.Shown);
                Assert.Equal(1, scene.Node("1_2_4").OpenMode);

                // With the answer No, message 7917 names Fork and nothing in the selection
                // changes; even Wheel's 1_3 stays at mode 0.
                scene.Answers.Reply = SMGUI_ACTION_BUTTON.SMGUI_ACTION_NO;
                scene.SetMode("e", Light, "Fork", "Wheel");
                Assert.Equal("7917:Fork - Released", scene.Answers.Shown.Last());
                Assert.Equal(0, scene.Node("1_3").OpenMode);

                // With Yes, the second Wheel occurrence and its child get mode 2, while Fork still
                // keeps the mode from its parent Frame.
                scene.Answers.Reply = SMGUI_ACTION_BUTTON.SMGUI_ACTION_YES;
                scene.SetMode("e", Light, "Fork", "Wheel");
                Assert.Equal(2, scene.Node("1_3", 1).OpenMode);
                Assert.Equal(2, scene.Node("1_3_5", 1).OpenMode);
                Assert.Equal(1, scene.Node("1_2_4").OpenMode);
            }
        }

        [Theory]
        [InlineData(false, "7925:Frame - Released ; ", 0)]
        [InlineData(true, "7928:Frame - Released ; ", 1)]
        public void SetOpenModes_DesignOnALatestRevisionNotReleasedInInsertMode(bool allowed, string message, int frameMode)
        {
            // The panel opens in insert mode with 1_3 at mode 2. Design on Frame shows 7925 and
            // leaves Frame at 0 when the option is off, and shows 7928 and sets Frame to 1 when it
            // is on.
            using (Scene scene = new Scene(allowed))
            {
                scene.Open("1_2", new[] { "1_3" }, new[] { 2 });
                scene.SetMode("Frame", Design, "Frame");
                Assert.Equal(new[] { message }, scene.Answers.Shown);
                Assert.Equal(frameMode, scene.Node("1_2").OpenMode);
            }
        }

        [Fact]
        public void SetOpenModes_AChildOrAnInstanceAlreadyInTheWIP()
        {
            using (Scene scene = new Scene())
            {
                // Insert mode with Bolt 1_2_6 already in the WIP at mode 1. Light on its parent
                // Frame raises 7922 naming Bolt, and answering No leaves Frame at 0.
                scene.Open("1_2", new[] { "1_2_6" }, new[] { 1 });
                scene.Answers.Reply = SMGUI_ACTION_BUTTON.SMGUI_ACTION_NO;
                scene.SetMode("Frame", Light, "Frame");
                Assert.Equal(new[] { "7922:Bolt - New;" }, scene.Answers.Shown);
                Assert.Equal(0, scene.Node("1_2").OpenMode);

                scene.Answers.Reply = SMGUI_ACTION_BUTTON.SMGUI_ACTION_YES;
                // The Bolt occurrence under Wheel raises the same message again; answering Yes
                // gives it mode 2, while 1_2_6 keeps 1.
                scene.SetMode("Bolt", Light, "Bolt - New/Wheel");
                Assert.Equal(new[] { "7922:Bolt - New;", "7922:Bolt - New;" }, scene.Answers.Shown);
                Assert.Equal(2, scene.Node("1_3_6", 1).OpenMode);
                Assert.Equal(1, scene.Node("1_2_6").OpenMode);
            }
        }

        [Fact]
        public void ApplyNLSCaptions_ALongerCaptionGrowsTheControlAndOneOfTheSameLengthOnlySwapsText()
        {
            using (Scene scene = new Scene())
            {
                // The panel is built but never shown, and it is not passed to Open, so the test
                // disposes it itself.
                CATStiWIPPanel panel = new CATStiWIPPanel(scene.Session, scene.Object(101, 1), 0);
                Button longer = new Button { Name = "SortAsc_button", Text = "Sort", Left = 400, Width = 40 };
                // "Sort xxxxxxxxxx" and "Sort Descending" are both 15 characters, so only the text
                // changes; "Sort" (4) becomes "Sort Ascending" (14), which widens the button.
                Button same = new Button { Name = "SortDsc_button", Text = "Sort xxxxxxxxxx", Width = 40 };
                panel.Controls.Add(longer);
                panel.Controls.Add(same);
                CATStiWIPServices.ApplyNLSCaptionsToControls(panel, scene.Session, 0);
                Assert.Equal("Create WIP", panel.Text);
                Assert.Equal("Sort Ascending", longer.Text);
                Assert.True(longer.Width > 40);
                // The panel grows so that its client width is the widened button's right edge plus
                // 8.
                Assert.Equal(longer.Right + 8, panel.ClientSize.Width);
                Assert.Equal("Sort Descending", same.Text);
                Assert.Equal(40, same.Width);
                panel.Dispose();
            }
        }
    }
}
