/*
 * Unit tests of CMF sections, run through CMFObjectBuilder, and of the conversion of CMF motors
 * into database rows, run through FormatConverter. Build parses an XML string and builds the
 * requested section type from the root element at a given format version. Message captures the
 * text of whatever exception an action throws. Most assertions compare that text word for word, so
 * a change to a library message breaks them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using MotionDatabaseTools.Internal.CMF;
using MotionDatabaseTools.Internal.CMF.Attributes;
using MotionDatabaseTools.Internal.CMF.Structures;
using MotionDatabaseTools.Internal.MDB.Structures;
using MotionDatabaseTools.Internal.Utilities;
using Xunit;
using Motor = MotionDatabaseTools.Internal.CMF.Structures.Motor;
using FeedbackDevice = MotionDatabaseTools.Internal.CMF.Structures.FeedbackDevice;
using Load = MotionDatabaseTools.Internal.CMF.Structures.Load;
using Signature = MotionDatabaseTools.Internal.CMF.Structures.Signature;

namespace MotionDatabaseTools.Tests
{
    /// <summary>
    /// Reading and writing CMF sections, and converting CMF motors to database rows.
    /// </summary>
    public class CmfTests
    {
        /// <summary>
        /// Version 5 is the default. Attributes that only exist from version 4 on, such as the
        /// safety fields, are therefore read unless a test asks for an older version.
        /// </summary>
        private static T Build<T>(string xml, uint version = 5)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            return (T)CMFObjectBuilder.BuildObject(typeof(T), document.DocumentElement, version);
        }

        /// <summary>
        /// ThrowsAny accepts any exception type, so only the message is pinned.
        /// </summary>
        private static string Message(Action action) => Assert.ThrowsAny<Exception>(action).Message;

        [Fact]
        public void RequiredAttributesMustHoldValuesWhileOptionalOnesKeepTheirDefaults()
        {
            // An absent optional attribute (Date) and an empty one (Producer) both come back as
            // the empty string.
            CmfFile cmfFile = Build<CmfFile>("<CmfFile Version=\"3\" SerialNum=\"7\" ZKey=\"0\" Producer=\"\" />");
            Assert.Equal(3, cmfFile.Version);
            Assert.Equal(string.Empty, cmfFile.Date);
            Assert.Equal(string.Empty, cmfFile.Producer);

            // A missing required attribute, a required attribute that is present but empty, and a
            // root element whose name does not match the section each fail with their own message.
            Assert.Equal("ZKey is a required attribute for CmfFile section", Message(() => Build<CmfFile>("<CmfFile Version=\"3\" SerialNum=\"7\" />")));
            Assert.Equal("Failed to parse value=\"\" as type=\"Int16\". Value is empty.", Message(() => Build<CmfFile>("<CmfFile Version=\"3\" SerialNum=\"\" ZKey=\"0\" />")));
            Assert.Equal("Node is not for required section \"CmfFile\".", Message(() => Build<CmfFile>("<CmfFiles Version=\"3\" SerialNum=\"7\" ZKey=\"0\" />")));
        }

        [Fact]
        public void SafetyFieldsAreReadFromVersionFourAndConvertedBeforeIt()
        {
            const string Device = "<FeedbackDevice Name=\"{0}\" FeedbackTypeID=\"1\" SingleTurnResolution=\"1024\" MultiTurnResolution=\"0\" DeviceLength=\"0\" DataLength=\"0\" LDTType=\"0\" LDTRecirculations=\"0\" {1}/>";

            // Before version 4 the safety fields are derived. This named device gets SIL 2 and
            // safety resolution 512. Any other device gets SIL 0 and its SingleTurnResolution,
            // here 1024.
            FeedbackDevice named = Build<FeedbackDevice>(string.Format(Device, "Stegmann EKM SIL2", ""), 3);
            Assert.Equal((2, 512), (named.SILRating, named.SafetySingleTurnRes));
            FeedbackDevice other = Build<FeedbackDevice>(string.Format(Device, "Other", ""), 3);
            Assert.Equal((0, 1024), (other.SILRating, other.SafetySingleTurnRes));

            FeedbackDevice current = Build<FeedbackDevice>(string.Format(Device, "Stegmann EKM SIL2", "SILRating=\"3\" SafetySingleTurnRes=\"77\" "), 4);
            Assert.Equal((3, 77), (current.SILRating, current.SafetySingleTurnRes));
            // From version 4 the safety attributes are required, even for a device whose values
            // could be derived.
            Assert.Equal("SILRating is a required attribute for FeedbackDevice section", Message(() => Build<FeedbackDevice>(string.Format(Device, "Other", ""), 4)));
        }

        [Fact]
        public void BlobDataAndCompatibleIdsParseAndWriteBack()
        {
            // Hex parses in either letter case, so "0aFF" gives 0x0a, 0xff. BuildText writes the
            // bytes back in lowercase, with no space before "/>".
            Signature signature = Build<Signature>("<Signature SignatureValue=\"0aFF\" Hash=\"00\" Version=\"1\" />");
            Assert.Equal(new byte[] { 0x0a, 0xff }, signature.SignatureValue);
            Assert.Equal("<Signature SignatureValue=\"0aff\" Hash=\"00\" Version=\"1\"/>", CMFObjectBuilder.BuildText(signature, false));

            Assert.Equal("BlobData is malformed. Expected an even number of values but length provided is odd.", Message(() => Build<Signature>("<Signature SignatureValue=\"0aF\" Hash=\"00\" Version=\"1\" />")));
            // The position is the character offset of the bad pair, here 2 in "00zz".
            Assert.Equal("BlobData is malformed. Unable to parse byte at position 2. Byte=zz.", Message(() => Build<Signature>("<Signature SignatureValue=\"00zz\" Hash=\"00\" Version=\"1\" />")));

            // The ID list keeps its order and its duplicates.
            PMLinearSectionData section = Build<PMLinearSectionData>("<PMLinearSectionData Resistance=\"1.5\" Inductance=\"2\" CompatibleMoverMtrIds=\"3,4,3\" />");
            Assert.Equal(new List<int> { 3, 4, 3 }, section.CompatibleMoverMtrIds);
            // A whole double is written with ".0", so "2" comes back as "2.0", while "1.5" stays
            // as it is.
            Assert.Equal("<PMLinearSectionData Resistance=\"1.5\" Inductance=\"2.0\" CompatibleMoverMtrIds=\"3,4,3\"/>", CMFObjectBuilder.BuildText(section, false));
            // An empty entry between two commas is rejected, and the message shows it as
            // "SubString=".
            Assert.Equal("Compatible Motor ID list is malformed. Expected integer values only in list. SubString=.", Message(() => Build<PMLinearSectionData>("<PMLinearSectionData Resistance=\"1\" Inductance=\"2\" CompatibleMoverMtrIds=\"1,,2\" />")));
        }

        [Fact]
        public void StringsLongerThanTheirMaximumAreRejected()
        {
            const string Load = "<Load Name=\"{0}\" TransmissionInputRevs=\"1\" TransmissionOutputRevs=\"1\" IntegralLimitSwitch=\"true\" Lead=\"0.000031\" LoadRatio=\"2\" />";

            // A Load Name of 50 characters is accepted and written back unchanged. One of 51
            // characters is rejected.
            Load load = Build<Load>(string.Format(Load, new string('a', 50)));
            Assert.Equal("<Load Name=\"" + load.Name + "\" TransmissionInputRevs=\"1\" TransmissionOutputRevs=\"1\" IntegralLimitSwitch=\"true\" Lead=\"0.000031\" LoadRatio=\"2\"/>", CMFObjectBuilder.BuildText(load, false));
            Assert.StartsWith("valueToSet length is greater then the maximum allowed", Message(() => Build<Load>(string.Format(Load, new string('a', 51)))));

            // Without a limit of its own the attribute allows 95 characters; it checks strings only.
            CMFValidateMaxStringLengthAttribute defaultLimit = new CMFValidateMaxStringLengthAttribute();
            Assert.True(defaultLimit.IsLengthValid(new string('a', 95)));
            Assert.False(defaultLimit.IsLengthValid(new string('a', 96)));
            // A value that is not a string passes whatever its size.
            Assert.True(defaultLimit.IsLengthValid(96));
        }

        [Fact]
        public void FamiliesAndDriveLinksConvertToDatabaseRows()
        {
            // Reads the shared sample with a null second argument and an error callback that
            // always says yes, then takes the first motor.
            Motor motor = CMFManager.Read(XmlFileIO.ReadXml(TestDatabase.Sample), null, error => true).Motors[0];
            motor.BasicData.MotorFamilies = "Standard,Servo";
            motor.BasicData.MotorFamilyId = "5";

            MotorContainer container = Internal.FormatConverter.FormatConverter.ConvertTo(new List<Motor> { motor }).Single();

            MotorFamily family = Assert.Single(container.MotorFamilies);
            // "Standard" yields no MotorFamily row but is still linked as family 1. The other name
            // takes the given ID 5.
            Assert.Equal((5, "Servo"), (family.ID, family.Name));
            Assert.Equal(new[] { 1, 5 }, container.MotorToMotorFamilies.Select(link => link.MotorFamilyID));
            // The sample's drive lists are paired by position: types 5,7, major revisions 1,2 and
            // minor revisions 0,1 give (5,1,0) and (7,2,1). Only family 5 gets these
            // family-to-drive rows.
            Assert.Equal(new[] { (5, 5, 1, 0), (5, 7, 2, 1) }, container.MotorFamilyToDriveTypes.Select(link => (link.MotorFamilyID, link.DriveTypeID, link.FirmwareMajorRev, link.FirmwareMinorRev)));
            Assert.Equal(new[] { (5, 1, 0), (7, 2, 1) }, container.MotorToDriveTypes.Select(link => (link.DriveTypeID, link.FirmwareMajorRev, link.FirmwareMinorRev)));

            // Empty lists, as written for a motor with no families or drives, give no rows.
            motor.BasicData.MotorFamilies = motor.BasicData.MotorFamilyId = motor.BasicData.DriveTypeIds = "";
            container = Internal.FormatConverter.FormatConverter.ConvertTo(new List<Motor> { motor }).Single();
            Assert.Empty(container.MotorToMotorFamilies);
            Assert.Empty(container.MotorToDriveTypes);
        }
    }
}
