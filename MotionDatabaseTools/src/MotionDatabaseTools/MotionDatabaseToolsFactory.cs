using System;

using MotionDatabaseTools.Internal;
using MotionDatabaseTools.Internal.CMF.Verification;
using MotionDatabaseTools.Internal.Exceptions;
using MotionDatabaseTools.Internal.MDB;
using MotionDatabaseTools.Internal.Utilities;
using System.IO;

namespace MotionDatabaseTools
{
    public static class MotionDatabaseToolsFactory
    {
        /// <summary>
        /// Relative to CommonApplicationData. This is the fallback location checked second in
        /// GetAccessDatabasePath.
        /// </summary>
        private const string NonAdminMotionDatabaseAccessDatabasePath = @"Fenlevio Automation\RSLogix 5000\MotionDatabase.mdb";
        private const string AdminMotionDatabaseAccessDatabasePath = @"Fenlevio\Motion\MotionDatabase.mdb";
        /// <summary>
        /// This function returns IExporter interface to get access to export functionality.
        /// </summary>
        /// <returns>
        /// The instance of the MotionDatabaseTools.IExporter interface.
        /// </returns>
        public static IExporter GetExporter()
        {
            return new Exporter(GetMDBReadManager());
        }
        /// <summary>
        /// This function returns IImporter interface to get access to import functionality.
        /// </summary>
        /// <returns>
        /// The instance of the MotionDatabaseTools.IImporter interface.
        /// </returns>
        public static IImporter GetImporter()
        {
            // The read and write managers each get their own AccessDatabase. The path is resolved
            // on every call, so a missing database throws here rather than later.
            return new Importer(GetMDBReadManager(), GetMDBWriteManager(), GetMotorVerifier());
        }
        /// <summary>
        /// This function returns ISignatureInjector interface to get access to signature injection functionality.
        /// </summary>
        /// <returns>
        /// The instance of the MotionDatabaseTools.ISignatureInjector interface.
        /// </returns>
        public static ISignatureInjector GetSignatureInjector()
        {
            return SignatureInjector();
        }
        private static MDBReadManager GetMDBReadManager()
        {
            return new MDBReadManager(GetAccessDatabase());
        }
        private static MDBWriteManager GetMDBWriteManager()
        {
            return new MDBWriteManager(GetAccessDatabase());
        }

        private static IMotorVerifier GetMotorVerifier()
        {
            // Signing is off unless the "CMFSigning" flag is set. With it off, the importer
            // receives a null verifier.
            if (!FeatureFlags.GetFeatureFlagState("CMFSigning", false))
            {
                return null;
            }
            return new SignatureMotorVerifier();
        }

        private static ISignatureInjector SignatureInjector()
        {
            // With the flag off, GetSignatureInjector returns null, so callers must check before
            // use. The same flag is checked again inside GetMotorVerifier.
            if (!FeatureFlags.GetFeatureFlagState("CMFSigning", false))
            {
                return null;
            }
            return new SignatureInjector(GetMotorVerifier());
        }

        private static IDatabase GetAccessDatabase()
        {
            return new AccessDatabase(GetAccessDatabasePath());
        }

        private static string GetAccessDatabasePath()
        {
            // The CommonProgramFiles copy wins when both files exist.
            string admin = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) + @"\" + AdminMotionDatabaseAccessDatabasePath;
            string nonAdmin = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\" + NonAdminMotionDatabaseAccessDatabasePath;

            if (File.Exists(admin))
            {
                return admin;
            }
            else if (File.Exists(nonAdmin)) 
            {
                return nonAdmin;
            }
            // Thrown only when neither location holds the file.
            throw new CustomMotorFileImportToolException("Database cannot be found at expected locations. Please ensure the Motion Database is installed.");
        }
    }
}
