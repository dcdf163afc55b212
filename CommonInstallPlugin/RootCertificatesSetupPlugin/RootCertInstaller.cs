/*
 * Adds every .cer file in a folder under the current directory to the local machine's root store,
 * skipping certificates that are already present. Each outcome is logged through
 * Plugin.WriteToLog, so Plugin's callback should be set first.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.IO;

namespace CommonInstallPlugin
{
    /// <summary>
    /// Helper class that installs certificate into Root certificate store
    /// </summary>
    public class RootCertInstaller
    {
        /// <summary>
        /// Because this is static, each new instance replaces the store that every instance uses.
        /// </summary>
        private static X509Store oStore = null;

        public RootCertInstaller()
        {
            oStore = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
        }


        public bool EnsureRACertInstalledInRoot(string certPath)
        {
            oStore.Open(OpenFlags.ReadWrite);

            string path = GetPackagePath(certPath);

            string[] certs = Directory.GetFiles(path, "*.cer");

            foreach (string cert in certs)
            {
                try
                {
                    X509Certificate2 certificate = new X509Certificate2(cert);
                    // Compares against the store's existing certificates, so rerunning setup adds
                    // nothing twice.
                    if (!oStore.Certificates.Contains(certificate))
                    {   
                        oStore.Add(certificate);
                        Plugin.WriteToLog("Install Cert " + cert + " successfully.");
                    }
                    else
                    {
                        Plugin.WriteToLog(cert + " already exists.");
                    }
                }
                catch
                {
                    Plugin.WriteToLog("Install Cert " + cert + " failed.");
                }
            }
  

            return true;
        }

        private string GetPackagePath(string path)
        {
            string installerPath = System.IO.Directory.GetCurrentDirectory();
            installerPath += path;
            return installerPath;
        }
    }
}
