// The host's part: loads the vault data file that ships beside the program and calls the plug-in
// on the object named on the command line, as the document-vault host does.
using System;
using System.IO;
using System.Linq;
using CATStiCreateWIP;
using CATStiCreateWIP.m.csproj;
using SmarTeam.Std.Interop.SmarTeam.SmApplic;
using VaultHost;

static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        if (args.Length < 3 || (args[0] == "insert" && args.Length < 4))
        {
            Console.Error.WriteLine("usage: Example.exe create|name <classId> <objectId>");
            Console.Error.WriteLine("       Example.exe insert <classId> <objectId> <wipName> [<wipKey>=<openMode>]...");
            return 2;
        }
        VaultSession session = VaultSession.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "vault.txt"));
        ISmObject smObject = session.ObjectStore.RetrieveObject(short.Parse(args[1]), int.Parse(args[2]));
        switch (args[0])
        {
            case "create":
                new CATStiWIPInterop().CreateWIP(session, smObject);
                break;
            case "name":
                Console.WriteLine(new CATStiWIPInterop().GetDisplayName(session, smObject));
                break;
            case "insert":
                // InsertComponent finds the running host and authorizes access first; both need the
                // real host, so the example starts behind them, where InsertComponent hands on.
                string[][] pairs = args.Skip(4).Select(a => a.Split('=')).ToArray();
                new CATStiWIPManager().LaunchWIPPanel(session, smObject, 1, args[3],
                    pairs.Select(p => p[0]).ToArray(), pairs.Select(p => int.Parse(p[1])).ToArray(), pairs.Length);
                break;
            default:
                Console.Error.WriteLine("unknown command: " + args[0]);
                return 2;
        }
        return 0;
    }
}
