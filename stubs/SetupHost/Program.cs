// Stand-in for the setup host: loads a plug-in DLL, runs it for one install stage and prints
// what the plug-in logs and asks of the host. The real host is an installer and is not rebuilt.
using System;
using System.Reflection;
using IFenlevioSetup;

namespace SetupHost
{
    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("Usage: SetupHost <plug-in dll> <stage name> [last install result]");
                return 2;
            }

            Host host = new Host(args[1], args.Length > 2 ? uint.Parse(args[2]) : 0);
            Type pluginType = Assembly.LoadFrom(args[0]).GetType("CommonInstallPlugin.Plugin", true);
            object plugin = Activator.CreateInstance(pluginType);
            object result = pluginType.GetMethod("PerformFenlevioSetupAction").Invoke(plugin, new object[] { host, host, host });

            Console.WriteLine("Result: " + result);
            return 0;
        }
    }

    /// <summary>
    /// The host's side of one stage: the stage name and last install result come from the
    /// command line, log lines and end states go to the console.
    /// </summary>
    public class Host : IFenlevioSetupStage, IFenlevioSetupCallback, IFenlevioSetupProduct
    {
        private readonly string stage_;
        private readonly uint lastInstallResult_;

        public Host(string stage, uint lastInstallResult)
        {
            stage_ = stage;
            lastInstallResult_ = lastInstallResult;
        }

        public bool IsStage_PreInstall() => stage_ == "PreInstall";

        public bool IsStage_PostInstall() => stage_ == "PostInstall";

        public uint GetLastInstallResult() => lastInstallResult_;

        public void WriteToLog(string message) => Console.WriteLine("Log: " + message);

        public void SetComplete(FenlevioPluginEndState endState, string message, string detail) =>
            Console.WriteLine("SetComplete: " + endState);
    }
}
