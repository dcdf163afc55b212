/*
 * Converts between an XML motor file and a CustomMotorFile. Read builds the CmfFile header first,
 * because its Version is passed to every later BuildObject call. It then builds each Motor from
 * its BasicData, type-specific, FeedbackDevice and Load nodes. When the CMFSigning feature flag is
 * on, each motor's Signature node is also parsed, and the motor must pass the supplied verifier to
 * be kept. Write emits the same layout as text.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using SignatureUtils;
using MotionDatabaseTools.Internal.CMF.Verification;
using MotionDatabaseTools.Internal.CMF.Structures;
using MotionDatabaseTools.Internal.Utilities;
using MotionDatabaseTools.Internal.FormatConverter;
using MotionDatabaseTools.Internal.Exceptions;

namespace MotionDatabaseTools.Internal.CMF
{
    /// <summary>
    /// An object for reading CMF files
    /// </summary>
    internal static class CMFManager
    {
        private const string FEATUREFLAG_CMF_SIGNING = "CMFSigning";
        private const string NODE_MOTORS = "Motors";
        private const string NODE_MOTOR = "Motor";
        private const string NODE_SIGNATURE = "Signature";

        /// <summary>
        /// Returns null only when a motor fails verification and reportErrorCallback returns false,
        /// and any motors already collected are then dropped. If the callback returns true, that
        /// motor is skipped and the loop goes on.
        /// </summary>
        public static CustomMotorFile Read(XmlDocument document, IMotorVerifier motorVerifier, Func<string, Boolean> reportErrorCallback)
        {
            // Defaults to false when the flag is not set, and then no signature is parsed and no
            // motor is verified.
            var cmfSigningEnabled = FeatureFlags.GetFeatureFlagState(FEATUREFLAG_CMF_SIGNING, false);
            var rootNode = document.ChildNodes.GetRootNode();

            // The header is built with version 0, so any version-ranged members of CmfFile are
            // judged as for a version 0 file.
            var customMotorFile = new CustomMotorFile
            {
                CmfFile = CMFObjectBuilder.BuildObject(typeof(CmfFile), rootNode, 0).Cast<CmfFile>()
            };

            var motorsNode = rootNode.ChildNodes.FindNodeWithName(NODE_MOTORS);
            if (motorsNode.ChildNodes.IsNullOrEmpty())
            {
                throw new CustomMotorFileImportToolException($"{NODE_MOTORS} section is empty but should not be.");
            }

            for (var motorIndex = 0; motorIndex < motorsNode.ChildNodes.Count; motorIndex++)
            {
                var motorNode = motorsNode.ChildNodes[motorIndex];
                if (motorNode.Name != NODE_MOTOR)
                {
                    throw new CustomMotorFileImportToolException($"Unexpected node found. Expected {NODE_MOTOR} node but instead found {motorNode.Name}");
                }
                // Four children are BasicData, type-specific data, FeedbackDevice and Load, and a
                // fifth leaves room for the Signature. Only the count is checked here, not the
                // child names.
                if (motorNode.ChildNodes.Count != 4 && motorNode.ChildNodes.Count != 5)
                {
                    throw new CustomMotorFileImportToolException($"Unexpected node count. Expected 4 or 5 nodes under parent {NODE_MOTOR}. " +
                        $"Instead found {motorNode.ChildNodes.Count}");
                }

                // BasicData is built first because its MotorType selects the class, and so the
                // element name, of the type-specific section.
                var basicData = CMFObjectBuilder.BuildObject(typeof(BasicData), motorNode.ChildNodes.FindNodeWithName(nameof(BasicData)), customMotorFile.CmfFile.Version).Cast<BasicData>();
                var typeSpecificType = MotorType.GetCMFType((MotorTypeEnum)basicData.MotorType);

                var motor = new Motor()
                {
                    BasicData = basicData,
                    TypeSpecificData = CMFObjectBuilder.BuildObject(typeSpecificType, motorNode.ChildNodes.FindNodeWithName(typeSpecificType.Name), customMotorFile.CmfFile.Version),
                    FeedbackDevice = CMFObjectBuilder.BuildObject(typeof(FeedbackDevice), motorNode.ChildNodes.FindNodeWithName(nameof(FeedbackDevice)), customMotorFile.CmfFile.Version).Cast<FeedbackDevice>(),
                    Load = CMFObjectBuilder.BuildObject(typeof(Load), motorNode.ChildNodes.FindNodeWithName(nameof(Load)), customMotorFile.CmfFile.Version).Cast<Load>(),
                    Signature = cmfSigningEnabled ? GetSignature(customMotorFile, motorNode) : null
                };

                // With signing off, every motor is kept without verification. With signing on, a
                // motor with no Signature node still reaches the verifier, with a null Signature.
                if (!cmfSigningEnabled || motorVerifier.Verify(motor))
                {
                    customMotorFile.Motors.Add(motor);
                }
                else if (!reportErrorCallback($"Failed to verify motor {basicData.CatalogNumber}"))
                {
                    return null;
                }
            }

            return customMotorFile;
        }

        /// <summary>
        /// The CmfFile header is written as an open tag so that Motors nests inside it. Each motor
        /// section is written as a self-closing element with one attribute per public property.
        /// </summary>
        public static string Write(CustomMotorFile customMotorFile)
        {
            var sb = new StringBuilder();
            sb.Append(@"<?xml version=""1.0"" encoding=""ISO-8859-1""?>");

            sb.Append(CMFObjectBuilder.BuildText(customMotorFile.CmfFile, true));
            sb.Append($"<{NODE_MOTORS}>");
            foreach (var mot in customMotorFile.Motors)
            {
                sb.Append($"<{NODE_MOTOR}>");  // <Motor>
                sb.Append(CMFObjectBuilder.BuildText(mot.BasicData, false)); //  <BasicData />
                sb.Append(CMFObjectBuilder.BuildText(mot.TypeSpecificData, false)); //  <InductionRotaryData />
                sb.Append(CMFObjectBuilder.BuildText(mot.FeedbackDevice, false)); //  <FeedbackDevice />
                sb.Append(CMFObjectBuilder.BuildText(mot.Load, false)); // <Load />
                // A motor without a signature is written with four children, which Read also
                // accepts.
                if (mot.Signature != null)
                {
                    sb.Append(CMFObjectBuilder.BuildText(mot.Signature, false)); // <Signature />
                }
                sb.Append($"</{NODE_MOTOR}>");  // </Motor>
            }
            sb.Append($"</{NODE_MOTORS}>");
            // Closes the header tag opened by BuildText, so this literal must match the CmfFile
            // class name.
            sb.Append(@"</CmfFile>");

            return sb.ToString().FormatAsXML();
        }

        #region utilities
        /// <summary>
        /// Returns null when no child is named Signature, so a missing node gives a null Signature
        /// rather than an error.
        /// </summary>
        private static Signature GetSignature(CustomMotorFile cmf, XmlNode motorNode)
        {
            // Iterate on all nodes and validate pick only the signature
            foreach (var child in motorNode.ChildNodes)
            {
                var node = child as XmlNode;
                if (node != null && node.Name == NODE_SIGNATURE)
                {
                    return CMFObjectBuilder.BuildObject(typeof(Signature), node, cmf.CmfFile.Version).Cast<Signature>();
                }
            }

            return null;
        }
        #endregion
    }
}
