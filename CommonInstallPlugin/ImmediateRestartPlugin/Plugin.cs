/*
 * Acts as a setup plugin that, in the post-install stage only, reads the last install result and,
 * when it signals a required reboot, asks the setup callback to finish with an immediate restart.
 * The stage, callback and product are saved to static fields first, because the logging helper
 * reads the saved callback.
 */
using IFenlevioSetup;
using System.Windows;

namespace CommonInstallPlugin
{
    public class Plugin
	{
        public static IFenlevioSetupStage PluginStage;
        public static IFenlevioSetupCallback PluginCallback;
        public static IFenlevioSetupProduct PluginProduct;
        /// <summary>
        /// Windows code for success that still needs a reboot.
        /// </summary>
        public const int ERROR_SUCCESS_REBOOT_REQUIRED = 3010;

            public bool PerformFenlevioSetupAction(IFenlevioSetupStage pStage
                                                 , IFenlevioSetupCallback pCallback
                                                 , IFenlevioSetupProduct pProduct)
          {                
            PluginStage = pStage;
            PluginCallback = pCallback;
            PluginProduct = pProduct;
 
            if( pStage.IsStage_PostInstall())
            {
                WriteToLog("PostInstall stage starts.");
                uint result = pCallback.GetLastInstallResult();
                // Only exactly 3010 triggers the restart; zero or any failure code leaves
                // completion unchanged.
                if(ERROR_SUCCESS_REBOOT_REQUIRED == result)
                {
                    WriteToLog("Set an immediately restart.");
                    pCallback.SetComplete(FenlevioPluginEndState.fenlevioPluginEndState_SuccessRestartRequired_ImmediateReboot, "", "");
                }
                WriteToLog("PostInstall stage ends.");
            }

            // Every stage, including ones it ignores, returns true.
            return true;
          }


        /// <summary>
        /// Uses the static PluginCallback, so it only works after PerformFenlevioSetupAction has
        /// stored it.
        /// </summary>
        private void WriteToLog(string message)
        {
           PluginCallback.WriteToLog("[ImmediateRestartPlugin]:\t" + message);
        }
	}
}
