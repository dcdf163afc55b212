// Stand-in for the setup host's interface assembly: only the members that the two setup
// plug-ins call. The real host is an installer and is not rebuilt here.
namespace IFenlevioSetup
{
    /// <summary>
    /// The install stage the host is in when it calls a plug-in.
    /// </summary>
    public interface IFenlevioSetupStage
    {
        bool IsStage_PreInstall();
        bool IsStage_PostInstall();
    }

    /// <summary>
    /// What a plug-in may ask of the host: logging, the last install result and an end state.
    /// </summary>
    public interface IFenlevioSetupCallback
    {
        void WriteToLog(string message);
        uint GetLastInstallResult();
        void SetComplete(FenlevioPluginEndState endState, string message, string detail);
    }

    /// <summary>
    /// The product being installed; the plug-ins read nothing from it.
    /// </summary>
    public interface IFenlevioSetupProduct
    {
    }

    public enum FenlevioPluginEndState
    {
        fenlevioPluginEndState_SuccessRestartRequired_ImmediateReboot,
    }
}
