/*
 * A command-line host that runs one job of MotionDatabaseToolsFactory, chosen by the first
 * argument: it imports a CMF file, exports the database to standard output, prints the import
 * history, or signs a CMF file. It first registers the OleDb factory and reads the feature flags.
 * Each job runs only after both steps are done. It exits with 0 on success, 2 on a usage error,
 * and 1 when a job throws or when signing is off.
 */
using System;
using System.Data.Common;
using System.Data.OleDb;
using System.IO;
using MotionDatabaseTools;

namespace MotionDatabaseToolsExample
{
    /// <summary>
    /// Imports, exports, signs and reports the history of the Motion Database, doing the host's
    /// part first: registering the OleDb provider and reading the feature flags.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Maps the invariant name "System.Data.OleDb" to this factory, so that
            // DbProviderFactories.GetFactory with that name can resolve it. This step sits outside
            // the try, so a failure here is not caught and turned into exit code 1.
            DbProviderFactories.RegisterFactory("System.Data.OleDb", OleDbFactory.Instance);
            MotionDatabaseHelpers.InitializeFeatures();

            try
            {
                // With no arguments the empty string falls through to the usage message. So do
                // "import" and "sign" without a file, because of their when guards.
                switch (args.Length > 0 ? args[0] : "")
                {
                    case "import" when args.Length > 1:
                        // Duplicates and errors get the second argument's answer, yes by default.
                        bool answer = args.Length < 3 || args[2] == "yes";
                        // One answer covers every duplicate and every error. For example, "import
                        // a.cmf no" declines every replacement and stops at the first error.
                        MotionDatabaseToolsFactory.GetImporter().Import(File.ReadAllText(args[1]),
                            catalogNumber => { Console.WriteLine($"Replace duplicate {catalogNumber}? {(answer ? "yes" : "no")}"); return answer; },
                            percent => Console.WriteLine($"Progress: {percent}%"),
                            error => { Console.WriteLine($"Error: {error}. Go on? {(answer ? "yes" : "no")}"); return answer; });
                        return 0;
                    case "export":
                        Console.Write(MotionDatabaseToolsFactory.GetExporter().Export());
                        return 0;
                    case "history":
                        Console.WriteLine(MotionDatabaseToolsFactory.GetExporter().GetHistory());
                        return 0;
                    case "sign" when args.Length > 1:
                        ISignatureInjector injector = MotionDatabaseToolsFactory.GetSignatureInjector();
                        Console.WriteLine(injector == null ? "Signing is off: the CMFSigning feature flag is not set." :
                            injector.InjectSignatures(File.ReadAllText(args[1])));
                        return injector == null ? 1 : 0;
                    default:
                        Console.Error.WriteLine("Usage: MotionDatabaseToolsExample import <cmf file> [yes|no] | export | history | sign <cmf file>");
                        return 2;
                }
            }
            catch (Exception e)
            {
                // Only one level of inner exception is added to the message.
                Console.Error.WriteLine(e.Message + (e.InnerException == null ? "" : " " + e.InnerException.Message));
                return 1;
            }
        }
    }
}
