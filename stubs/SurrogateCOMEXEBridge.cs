// Stand-in for the CAD program that opens a WIP. It takes the WIP that the panel hands over, in the
// form the plug-in's InsertComponent takes one (parallel arrays and a count), prints one line for
// each component and keeps the last WIP it got.
using System;

namespace CADHost
{
    public class SurrogateCOMEXEBridge
    {
        public static SurrogateCOMEXEBridge LastWIP;

        public string WIPName;
        public string[] WIPKeys;
        public string[] FileShortNames;
        public string[] FileTypes;
        public int[] OpenModes;
        public int[] IsCFO;
        public int[] IsAlreadyInWIP;
        public int Count;

        public void OpenWIP(string iWIPName, string[] iWIPKeys, string[] iFileShortNames, string[] iFileTypes,
                            int[] iOpenModes, int[] iIsCFO, int[] iIsAlreadyInWIP, int iCount)
        {
            WIPName = iWIPName;
            WIPKeys = iWIPKeys;
            FileShortNames = iFileShortNames;
            FileTypes = iFileTypes;
            OpenModes = iOpenModes;
            IsCFO = iIsCFO;
            IsAlreadyInWIP = iIsAlreadyInWIP;
            Count = iCount;
            LastWIP = this;
            Console.WriteLine("WIP \"{0}\": {1} component(s)", iWIPName, iCount);
            for (int i = 0; i < iCount; i++)
                Console.WriteLine("  key={0} file={1} type={2} mode={3} cfo={4} alreadyInWIP={5}",
                                  iWIPKeys[i], iFileShortNames[i], iFileTypes[i], iOpenModes[i], iIsCFO[i], iIsAlreadyInWIP[i]);
        }
    }
}
