/*
 * Runs the plugin's work for one setup stage. Each call stores the stage, callback and product in
 * static fields, which WriteToLog and RootCertInstaller depend on. Certificates are installed only
 * in the pre-install stage.
 */
using IFenlevioSetup;


namespace CommonInstallPlugin
{
    /// <summary>
    /// Setup Plugin to install Root certificates into Windows Certificate Store
    /// </summary>
    public class Plugin
    {
        public static IFenlevioSetupStage PluginStage = null;
        public static IFenlevioSetupCallback PluginCallback = null;
        public static IFenlevioSetupProduct PluginProduct = null;

        public bool PerformFenlevioSetupAction(IFenlevioSetup.IFenlevioSetupStage pStage, IFenlevioSetup.IFenlevioSetupCallback pCallback, IFenlevioSetup.IFenlevioSetupProduct pProduct)
        {
            PluginStage = pStage;
            PluginCallback = pCallback;
            PluginProduct = pProduct;

            if (pStage.IsStage_PreInstall())
            {
                WriteToLog("PreInstall stage starts.");

                RootCertInstaller certInstaller = new RootCertInstaller();
                certInstaller.EnsureRACertInstalledInRoot(strRootCertPath);

                WriteToLog("PreInstall stage ends.");
            }

            return true;
        }

        /// <summary>
        /// The code appends this directly to the current working directory, so it must start with a
        /// separator. For example, C:\Setup becomes C:\Setup\Redist\RootCert\.
        /// </summary>
        private static string strRootCertPath = "\\Redist\\RootCert\\";

        public static void WriteToLog(string message)
        {
            // Messages logged before the first PerformFenlevioSetupAction call are dropped.
            if (null == PluginCallback)
            {
                return;
            }

            PluginCallback.WriteToLog("[RootCertificatesSetupPlugin]:\t" + message);
        }
    }
}
