using IRockwellSetup;
using System.Windows;

namespace CommonInstallPlugin
{
    public class Plugin
	{
        public static IRockwellSetupStage PluginStage;
        public static IRockwellSetupCallback PluginCallback;
        public static IRockwellSetupProduct PluginProduct;
        /// <summary>
        /// 3010 is the Windows code for success with a reboot required; an installer result equal
        /// to it triggers the immediate restart below.
        /// </summary>
        public const int ERROR_SUCCESS_REBOOT_REQUIRED = 3010;

            public bool PerformRockwellSetupAction(IRockwellSetupStage pStage
                                                 , IRockwellSetupCallback pCallback
                                                 , IRockwellSetupProduct pProduct)
          {                
            // Stored in static fields so WriteToLog can reach the callback; these must be set
            // before any logging call.
            PluginStage = pStage;
            PluginCallback = pCallback;
            PluginProduct = pProduct;
 
            if( pStage.IsStage_PostInstall())
            {
                WriteToLog("PostInstall stage starts.");
                uint result = pCallback.GetLastInstallResult();
                if(ERROR_SUCCESS_REBOOT_REQUIRED == result)
                {
                    WriteToLog("Set an immediately restart.");
                    pCallback.SetComplete(RockwellPluginEndState.rockPluginEndState_SuccessRestartRequired_ImmediateReboot, "", "");
                }
                WriteToLog("PostInstall stage ends.");
            }

            // Always returns true, at every stage and whether or not a restart was requested.
            return true;
          }


        private void WriteToLog(string message)
        {
           PluginCallback.WriteToLog("[ImmediateRestartPlugin]:\t" + message);
        }
	}
}
