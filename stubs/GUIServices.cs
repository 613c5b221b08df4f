// Stand-in for the vault host's NLS translator and GUI services. The translator reads the plain
// file <language>.nls beside the running program: "[name space]" lines open a section and
// "key=text" lines give its texts. The GUI store shows a message's text from the "Messages"
// section, with the message's parameters put in place of {0}, in a MessageBox with the buttons
// it was asked for, and returns the button that was pressed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SmarTeam.Std.Interop.SmarTeam.SmApplic;
using SmarTeam.Std.Interop.SmarTeam.SmGUISrv;
using SmarTeam.Std.Nls;

namespace SmarTeam.Std.Nls
{
    public class Translator
    {
        private readonly Dictionary<string, string> _Texts = new Dictionary<string, string>();

        public void Init(string iLanguage)
        {
            string section = "";
            foreach (string line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, iLanguage + ".nls")))
            {
                string text = line.Trim();
                int equalSign = text.IndexOf('=');
                if (text.StartsWith("["))
                    section = text.Trim('[', ']');
                else if (equalSign > 0 && !text.StartsWith("#"))
                    _Texts[section + "|" + text.Substring(0, equalSign)] = text.Substring(equalSign + 1);
            }
        }

        public string GetMessage(string iNameSpace, string iKey, string iAppendix, string iVersion)
        {
            string text;
            return _Texts.TryGetValue(iNameSpace + "|" + iKey, out text) ? text : "";
        }
    }
}

namespace VaultHost
{
    internal class GUIServices : ISmGUIServices, ISmGUIStore
    {
        private readonly Translator _Translator = new Translator();

        public GUIServices(string iLanguage)
        {
            _Translator.Init(iLanguage);
        }

        public ISmGUIStore GUIStore { get { return this; } }

        public SMGUI_ACTION_BUTTON DisplayMessage(int iLoadView, int iMsgCode, int iDegree, int iParent,
                                                  ISmVariantList iButtons, SmStrings iParams)
        {
            string text = string.Format(_Translator.GetMessage("Messages", iMsgCode.ToString(), "", ""), iParams.ToArray());
            ICollection<object> buttons = ((VariantList)iButtons).Values;
            MessageBoxButtons shown = MessageBoxButtons.OK;
            if (buttons.Contains((int)SMGUI_ACTION_BUTTON.SMGUI_ACTION_YES))
                shown = MessageBoxButtons.YesNo;
            else if (buttons.Contains((int)SMGUI_ACTION_BUTTON.SMGUI_ACTION_CANCEL))
                shown = MessageBoxButtons.OKCancel;
            MessageBoxIcon icon = iDegree == (int)ISM_MESSAGE_DEGREE.ISM_MESSAGE_DEGREE_ERROR ? MessageBoxIcon.Error : MessageBoxIcon.Information;
            switch (MessageBox.Show(text, "Message " + iMsgCode, shown, icon))
            {
                case DialogResult.Yes: return SMGUI_ACTION_BUTTON.SMGUI_ACTION_YES;
                case DialogResult.No: return SMGUI_ACTION_BUTTON.SMGUI_ACTION_NO;
                case DialogResult.Cancel: return SMGUI_ACTION_BUTTON.SMGUI_ACTION_CANCEL;
                default: return SMGUI_ACTION_BUTTON.SMGUI_ACTION_OK;
            }
        }
    }
}
