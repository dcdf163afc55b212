/*
 * Checks two setup plug-ins that share the type name CommonInstallPlugin.Plugin, so each is
 * reached through its own extern alias. RecordingHost stands in for the stage, callback and
 * product interfaces all at once, answers stage queries from a string, and records every log line
 * and requested end state. The restart plug-in acts only in PostInstall and asks for an immediate
 * reboot only when the last install result is 3010, the case the test name calls reboot required.
 * The root certificate tests build a Redist/RootCert folder in a temporary working directory
 * holding one valid and one invalid file. After each test the working directory is restored and
 * the test certificate is removed from the LocalMachine Root store.
 */
extern alias restart;
extern alias rootcert;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using IFenlevioSetup;
using Xunit;

namespace SetupPlugins.Tests
{
    /// <summary>
    /// Plays the host for one stage and records what the plug-in logs and asks for.
    /// </summary>
    class RecordingHost : IFenlevioSetupStage, IFenlevioSetupCallback, IFenlevioSetupProduct
    {
        /// <summary>
        /// Compared with "PreInstall" and "PostInstall"; any other string answers false to both.
        /// </summary>
        private readonly string stage_;
        /// <summary>
        /// Returned unchanged to the plug-in as the result of the install step.
        /// </summary>
        private readonly uint lastInstallResult_;

        public List<string> Log { get; } = new List<string>();
        public List<FenlevioPluginEndState> EndStates { get; } = new List<FenlevioPluginEndState>();

        public RecordingHost(string stage, uint lastInstallResult)
        {
            stage_ = stage;
            lastInstallResult_ = lastInstallResult;
        }

        public bool IsStage_PreInstall() => stage_ == "PreInstall";
        public bool IsStage_PostInstall() => stage_ == "PostInstall";
        public uint GetLastInstallResult() => lastInstallResult_;
        public void WriteToLog(string message) => Log.Add(message);
        /// <summary>
        /// Only the end state is kept; message and detail are dropped, so the tests can check only
        /// which end state was requested.
        /// </summary>
        public void SetComplete(FenlevioPluginEndState endState, string message, string detail) => EndStates.Add(endState);
    }

    public class ImmediateRestartPluginTests
    {
        private static RecordingHost Run(string stage, uint lastInstallResult)
        {
            RecordingHost host = new RecordingHost(stage, lastInstallResult);
            // The same host fills all three roles, and the plug-in reports true in every case
            // tested here.
            Assert.True(new restart::CommonInstallPlugin.Plugin().PerformFenlevioSetupAction(host, host, host));
            return host;
        }

        [Fact]
        public void PostInstallAfterRebootRequiredAsksForImmediateReboot()
        {
            RecordingHost host = Run("PostInstall", 3010);

            // Exactly one end state must be requested, and it must be the immediate reboot.
            Assert.Equal(FenlevioPluginEndState.fenlevioPluginEndState_SuccessRestartRequired_ImmediateReboot, Assert.Single(host.EndStates));
            // Three lines here against two in the other-result case, so the reboot request adds
            // one log line.
            Assert.Equal(3, host.Log.Count);
            Assert.All(host.Log, line => Assert.StartsWith("[ImmediateRestartPlugin]:\t", line));
        }

        [Fact]
        public void OtherResultOrStageAsksForNoReboot()
        {
            RecordingHost otherResult = Run("PostInstall", 0);
            Assert.Empty(otherResult.EndStates);
            // Any result other than 3010 gives only the start and end lines and no end state.
            Assert.Equal(new[] { "[ImmediateRestartPlugin]:\tPostInstall stage starts.", "[ImmediateRestartPlugin]:\tPostInstall stage ends." }, otherResult.Log);

            RecordingHost otherStage = Run("PreInstall", 3010);
            Assert.Empty(otherStage.EndStates);
            // In PreInstall the plug-in writes nothing to the log, not even the start line.
            Assert.Empty(otherStage.Log);
        }
    }

    /// <summary>
    /// Runs the plug-in in a folder holding Redist/RootCert and takes the test certificate out of
    /// the LocalMachine Root store again afterwards.
    /// </summary>
    public class RootCertificatesSetupPluginTests : IDisposable
    {
        private readonly string previousDirectory_ = Directory.GetCurrentDirectory();
        private readonly string workingDirectory_ = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        /// <summary>
        /// Loaded once from the output folder; it provides the bytes written for the plug-in, the
        /// thumbprint checked in IsInstalled and the entry removed in Dispose.
        /// </summary>
        private readonly X509Certificate2 certificate_ = new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestRootCertificate.cer"));

        public RootCertificatesSetupPluginTests()
        {
            string certificateFolder = Path.Combine(workingDirectory_, "Redist", "RootCert");
            Directory.CreateDirectory(certificateFolder);
            File.WriteAllBytes(Path.Combine(certificateFolder, "TestRootCertificate.cer"), certificate_.RawData);
            // A file with the right extension but no certificate in it, to show that one bad file
            // does not stop the run.
            File.WriteAllText(Path.Combine(certificateFolder, "NotACertificate.cer"), "not a certificate");
            // Switched only after both files exist, so the plug-in sees a complete folder.
            Directory.SetCurrentDirectory(workingDirectory_);
        }

        public void Dispose()
        {
            // The previous directory is restored first, because the temporary folder is the
            // current directory until this line.
            Directory.SetCurrentDirectory(previousDirectory_);
            Directory.Delete(workingDirectory_, true);
            using (X509Store store = OpenRootStore())
            {
                // Taking the certificate out after every test keeps
                // OtherStageLeavesTheStoreUntouched valid whatever order the tests run in.
                store.Remove(certificate_);
            }
        }

        private static X509Store OpenRootStore()
        {
            X509Store store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadWrite);
            return store;
        }

        private bool IsInstalled()
        {
            using (X509Store store = OpenRootStore())
            {
                // validOnly is false, so the certificate counts even though nothing vouches for
                // it.
                return store.Certificates.Find(X509FindType.FindByThumbprint, certificate_.Thumbprint, false).Count == 1;
            }
        }

        private static RecordingHost Run(string stage)
        {
            // The last install result is fixed at 0; only the stage varies in these tests.
            RecordingHost host = new RecordingHost(stage, 0);
            Assert.True(new rootcert::CommonInstallPlugin.Plugin().PerformFenlevioSetupAction(host, host, host));
            return host;
        }

        [Fact]
        public void PreInstallAddsEachCertificateOnceAndGoesOnPastAFailedFile()
        {
            RecordingHost first = Run("PreInstall");

            Assert.True(IsInstalled());
            Assert.Contains(first.Log, line => line.StartsWith("[RootCertificatesSetupPlugin]:\tInstall Cert ") && line.EndsWith("TestRootCertificate.cer successfully."));
            Assert.Contains(first.Log, line => line.EndsWith("NotACertificate.cer failed."));

            // A second run on the same folder finds the certificate already in the store and adds
            // nothing, so no line may end with "successfully."
            RecordingHost second = Run("PreInstall");

            Assert.Contains(second.Log, line => line.EndsWith("TestRootCertificate.cer already exists."));
            Assert.DoesNotContain(second.Log, line => line.EndsWith("successfully."));
        }

        [Fact]
        public void OtherStageLeavesTheStoreUntouched()
        {
            // In PostInstall the plug-in neither installs nor logs anything.
            RecordingHost host = Run("PostInstall");

            Assert.False(IsInstalled());
            Assert.Empty(host.Log);
        }
    }
}
