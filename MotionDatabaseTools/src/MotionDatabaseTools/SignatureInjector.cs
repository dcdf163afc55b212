/*
 * Adds signature elements to motors in custom motor file text, using an embedded resource that
 * lists catalog numbers with their digest and signature. The constructor loads the list into a
 * dictionary. InjectSignatures then parses the XML, rebuilds each unsigned motor as objects and
 * attaches its listed signature. It appends the signature to the motor node only when the verifier
 * accepts it, and returns the document re-serialized with indentation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using MotionDatabaseTools.Internal.CMF;
using MotionDatabaseTools.Internal.CMF.Structures;
using MotionDatabaseTools.Internal.CMF.Verification;
using MotionDatabaseTools.Internal.Exceptions;
using MotionDatabaseTools.Internal.Utilities;

using System.Xml;
using System.IO;
using System.Reflection;

namespace MotionDatabaseTools
{
    internal class SignatureInjector : ISignatureInjector
    {
        /// <summary>
        /// Digest and signature bytes for one catalog number, decoded from the hex lines of the
        /// resource.
        /// </summary>
        struct SignatureData
        {
            public byte[] DigestValue;
            public byte[] Signature;
        };
        private IMotorVerifier motorVerifier;
        /// <summary>
        /// Keyed by catalog number. When a catalog number appears twice in the list, the later
        /// entry overwrites the earlier one.
        /// </summary>
        private Dictionary<string, SignatureData> signatures = new Dictionary<string, SignatureData>();

        public SignatureInjector(IMotorVerifier motorVerifier)
        {
            LoadAllowedList();
            this.motorVerifier = motorVerifier;
        }

        private void LoadAllowedList()
        {
            var assembly = Assembly.GetExecutingAssembly();
            var resourceName = "MotionDatabaseTools.AllowedList";
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                // The resource is read in groups of three lines: catalog number, hex digest, hex
                // signature.
                while (!reader.EndOfStream)
                {
                    string catalogNo = reader.ReadLine();
                    string digest = reader.ReadLine();
                    string sign = reader.ReadLine();
                    SignatureData signature = new SignatureData();
                    signature.DigestValue = ConvertToByteArray(digest);
                    signature.Signature = ConvertToByteArray(sign);
                    signatures[catalogNo] = signature;
                }        
            }
        }

        private byte[] ConvertToByteArray(string value)
        {
            // Two hex characters make one byte. For example, "0aff" gives 0x0A and 0xFF.
            byte[] data = new byte[value.Length / 2];

            for (int index = 0; index < value.Length; index += 2)
            {
                string hex = value.Substring(index, 2);
                try
                {
                    data[index / 2] = Convert.ToByte(hex, 16);
                }
                catch (Exception) 
                {
                    // The position reported is a character index, so a bad third byte is reported
                    // at position 4.
                    throw new CustomMotorFileImportToolException($"BlobData is malformed. Unable to parse byte at " +
                        $"position {index}. Byte={hex}.");
                }
            }

            return data;
        }

        public string InjectSignatures(string cmfText)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(cmfText);

            // The file header is built with version 0. Its own Version then governs how each motor
            // part is built.
            XmlNode rootNode = document.ChildNodes.GetRootNode();
            CustomMotorFile cmf = new CustomMotorFile
            {
                CmfFile = CMFObjectBuilder.BuildObject(typeof(CmfFile), rootNode, 0).Cast<CmfFile>()
            };

            XmlNodeList motorNodeList = document.SelectNodes("CmfFile/Motors/Motor");

            foreach (XmlNode motorNode in motorNodeList)
            {
                if(motorNode.Name != "Motor")
                {
                    throw new CustomMotorFileImportToolException("Unexpected node found. Expected Motor node but instead found " + motorNode.Name);
                }
                // Motors that already have a Signature child are left unchanged.
                if (motorNode.SelectSingleNode("Signature") == null)
                {
                    BasicData basicData = CMFObjectBuilder.BuildObject(typeof(BasicData),
                        motorNode.ChildNodes.FindNodeWithName("BasicData"), cmf.CmfFile.Version).Cast<BasicData>();
                    // The type-specific element is found by the name of the file-format class that
                    // matches the motor's type code.
                    Type typeSpecificType = MotorType.GetCMFType((MotorTypeEnum)basicData.MotorType);
                    Motor motor = new Motor
                    {
                        BasicData = basicData,
                        TypeSpecificData = CMFObjectBuilder.BuildObject(typeSpecificType,
                        motorNode.ChildNodes.FindNodeWithName(typeSpecificType.Name), cmf.CmfFile.Version),
                        FeedbackDevice = CMFObjectBuilder.BuildObject(
                        typeof(FeedbackDevice), motorNode.ChildNodes.FindNodeWithName("FeedbackDevice"),
                        cmf.CmfFile.Version).Cast<FeedbackDevice>(),
                        Load = CMFObjectBuilder.BuildObject(typeof(Load),
                        motorNode.ChildNodes.FindNodeWithName("Load"), cmf.CmfFile.Version).Cast<Load>(),
                    };

                    string catalogNo = basicData.CatalogNumber;
                    // Motors whose catalog number is not in the list get no signature.
                    if (signatures.ContainsKey(catalogNo))
                    {
                        SignatureData signature = signatures[catalogNo];
                        motor.Signature = new Signature()
                        {
                            SignatureValue = signature.Signature,
                            Hash = signature.DigestValue,
                            Version = 0
                        };

                        // The listed signature is checked against the motor rebuilt from this
                        // file. If the verifier rejects it, for example because the file's content
                        // differs from what was signed, nothing is appended.
                        if (motorVerifier.Verify(motor))
                        {
                            string signatureText = CMFObjectBuilder.BuildText(motor.Signature, false);
                            var fragment = document.CreateDocumentFragment();
                            // Assigning InnerXml parses the signature text into nodes owned by
                            // this document, so they can be appended to the motor node.
                            fragment.InnerXml = signatureText;
                            motorNode.AppendChild(fragment);
                        }
                    }
                }
            }

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;

            using (StringWriter outString = new StringWriter())
            using (XmlWriter writer = XmlWriter.Create(outString, settings))
            {
                document.WriteTo(writer);
                // The writer buffers its output, so it must be flushed before the StringWriter is
                // read inside the using block.
                writer.Flush();
                return outString.GetStringBuilder().ToString();
            }
        }

        /// <summary>
        /// Inverse of ConvertToByteArray: each byte becomes two lowercase hex digits.
        /// </summary>
        private string ConvertToString(byte[] value)
        {
            StringBuilder builder = new StringBuilder();

            foreach (var item in value)
            {
                builder.Append(item.ToString("x2"));
            }

            return builder.ToString();
        }
    }
}
