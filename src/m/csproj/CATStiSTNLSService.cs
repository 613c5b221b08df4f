using SmarTeam.Std.Interop.SmarTeam.SmApplic;
using SmarTeam.Std.Nls;
using SmarTeam.Std.Interop.SmarTeam.SmGUISrv;


namespace CATStiCreateWIP.m.csproj
{
    class CATStiSTNLSService
    {
        #region Class private members

        private const string NlsNameSpace = "smarteam.std.NLS.";
        private const string controlNameSpace = "smarteam.std.NLS.Controls";
        private const string languageVersion = "1.0";
        private const string Caption = ".Caption";
        private const string controlAppendixID = "Controls";

        private static Translator Translator;
        #endregion

        #region Constructor and destructor
        /// <summary>
        /// Class constructor
        /// </summary>
        private CATStiSTNLSService()
        {
        }
        /// <summary>
        /// Class copy constructor
        /// </summary>
        /// <param name="obj">object to be copy into new instance</param>
        private CATStiSTNLSService(CATStiSTNLSService obj)
        {
        }
        #endregion

        #region Public Methods
        public static string GetCaption(ISmSession iSmSession, string iKey)
        {
            if (Translator == null)
            {
                Translator = new Translator();

                string aLanguage = iSmSession.DefaultLanguage;
                Translator.Init(aLanguage);
            }

            if (Translator == null)
            {
                return "";
            }
            string aCaption = Translator.GetMessage(controlNameSpace, iKey, controlAppendixID, languageVersion);
            return aCaption;
        }


        /// <summary>
        /// Print the error message on Top-level ribbon bar and the Error history file.
        /// </summary>
        /// <param name="iSmSession">Current ISM session.</param>
        /// <param name="iMsgDegree">ISM_MESSAGE_DEGREE enumeration values</param>
        /// <param name="iYesNoOkCancelClose">SMGUI_VIEW enumeration values</param>
        /// <param name="iMsgCode"> Error code of Error.</param>
        /// <param name="iMsgParams">Additional Message params</param>
        /// <returns>SMGUI_ACTION_BUTTON</returns>
        public static int ShowSmErrorMessage(ISmSession iSmSession, int iMsgDegree, int iYesNoOkCancelClose, int iMsgCode, string iMsgParams)
        {
            if (iSmSession == null)
                return -1;

            // Create the Message params.
            SmStrings aMsgParams = iSmSession.NewSmStrings();
            if (aMsgParams != null)
                aMsgParams.Add(iMsgParams);
            ISmGUIServices aGuiServices = (ISmGUIServices)iSmSession.GetService("SmGUISrv.SmGUIServices");
            int aLoadView = 1;
            ISmVariantList aViewMenuButtons = iSmSession.NewVariantList();
            switch (iYesNoOkCancelClose)
            {
                case 1:
                    aViewMenuButtons.set_Value("0", (int)SMGUI_ACTION_BUTTON.SMGUI_ACTION_YES);
                    aViewMenuButtons.set_Value("1", (int)SMGUI_ACTION_BUTTON.SMGUI_ACTION_NO);
                    break;
                case 2:
                    aViewMenuButtons.set_Value("0", (int)SMGUI_ACTION_BUTTON.SMGUI_ACTION_OK);
                    break;
                case 3:
                    aViewMenuButtons.set_Value("0", (int)SMGUI_ACTION_BUTTON.SMGUI_ACTION_OK);
                    aViewMenuButtons.set_Value("1", (int)SMGUI_ACTION_BUTTON.SMGUI_ACTION_CANCEL);
                    break;

            }
            // Display the default message. 
            // Message degree ISM_MESSAGE_DEGREE_ERROR (1) loge file then open message box.
            return (int)aGuiServices.GUIStore.DisplayMessage(aLoadView, iMsgCode, (int)ISM_MESSAGE_DEGREE.ISM_MESSAGE_DEGREE_ERROR, 0, aViewMenuButtons, aMsgParams);
        }
        #endregion
    }
}
