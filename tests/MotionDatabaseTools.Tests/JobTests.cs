/*
 * End-to-end tests of each job, called through MotionDatabaseToolsFactory the way a host calls it.
 * Each test works inside a TestDatabase opened in a using block and checks its tables through
 * Count and Query. Import runs the importer and records what the library asks about: each
 * duplicate becomes "duplicate <catalog number>" and each error keeps its message, in the order
 * they arrive. Answers come from an optional function and default to yes. Signing tests open the
 * database with signing on and use a test RSA key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using MotionDatabaseTools.Internal.CMF;
using MotionDatabaseTools.Internal.CMF.Structures;
using MotionDatabaseTools.Internal.Utilities;
using Xunit;

namespace MotionDatabaseTools.Tests
{
    /// <summary>
    /// Each job through MotionDatabaseToolsFactory, as a host calls it, on the example's sample.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// The sample's motors in file order. Assertions on the order of duplicate prompts depend
        /// on it.
        /// </summary>
        private static readonly string[] SampleMotors = { "EX-ROT-100", "EX-TRK-SEC", "EX-TRK-MOV" };

        /// <summary>
        /// answer receives either a catalog number or an error message. A null answer means yes to
        /// both, and a null progress list drops the percentages.
        /// </summary>
        private static List<string> Import(string cmfText, Func<string, bool> answer = null, List<ushort> progress = null)
        {
            List<string> reported = new List<string>();
            MotionDatabaseToolsFactory.GetImporter().Import(cmfText,
                catalogNumber => { reported.Add("duplicate " + catalogNumber); return answer?.Invoke(catalogNumber) ?? true; },
                percent => progress?.Add(percent),
                error => { reported.Add(error); return answer?.Invoke(error) ?? true; });
            return reported;
        }

        [Fact]
        public void ImportWritesEachMotorWithItsRowsAndReportsProgress()
        {
            using (TestDatabase database = new TestDatabase())
            {
                List<ushort> progress = new List<ushort>();

                // On an empty database the sample raises no duplicate and no error.
                Assert.Empty(Import(TestDatabase.Sample, progress: progress));

                // Progress starts at 0, ends at 100 and never goes down.
                Assert.Equal(0, progress.First());
                Assert.Equal(100, progress.Last());
                Assert.Equal(progress.OrderBy(percent => percent), progress);
                Assert.Equal(3, database.Count("Motor"));
                Assert.Equal(3, database.Count("Load"));
                Assert.Equal(3, database.Count("FeedbackDevice"));
                Assert.Equal(1, database.Count("PMRotaryMotor"));
                Assert.Equal(1, database.Count("PMLinearSectionMotor"));
                Assert.Equal(1, database.Count("PMLinearMoverMotor"));
                // Standard plus the two families of the file, the track family shared by two motors.
                Assert.Equal(3, database.Count("MotorFamily"));
                Assert.Equal(3, database.Count("MotorToMotorFamily"));
                Assert.Equal(4, database.Count("MotorToDriveType"));
                // The rotary family's two drives plus one drive for the shared track family make 3
                // rows. The family-to-drive pair is stored once, even though two motors use it.
                Assert.Equal(3, database.Count("MotorFamilyToDriveType"));
                // The mover motor is linked to exactly one section motor.
                Assert.Equal(1L, database.Query("SELECT COUNT(*) FROM SectionMotorToMoverMotor s JOIN Motor m ON m.ID = s.MoverMotorID WHERE m.CatalogNumber = $catalogNumber", "EX-TRK-MOV"));
                Assert.Equal(3, database.Count("ImportHistory"));
                // Importing sets the modified flag in DatabaseInfo.
                Assert.Equal(1L, database.Query("SELECT HasBeenModified FROM DatabaseInfo", null));
            }
        }

        [Fact]
        public void ImportingAgainAsksAboutEachDuplicateAndReplacesThoseAnsweredYes()
        {
            using (TestDatabase database = new TestDatabase())
            {
                Import(TestDatabase.Sample);

                // The changed voltage appears in every motor, but only EX-ROT-100 is answered yes.
                // The other two keep 400.0.
                List<string> reported = Import(TestDatabase.Sample.Replace("RatedVoltage=\"400.0\"", "RatedVoltage=\"230.0\""),
                    catalogNumber => catalogNumber == "EX-ROT-100");

                // Each motor of the file is asked about once, in file order, and no error is
                // reported.
                Assert.Equal(SampleMotors.Select(catalogNumber => "duplicate " + catalogNumber), reported);
                Assert.Equal(3, database.Count("Motor"));
                Assert.Equal(230.0, database.Query("SELECT RatedVoltage FROM Motor WHERE CatalogNumber = $catalogNumber", "EX-ROT-100"));
                Assert.Equal(400.0, database.Query("SELECT RatedVoltage FROM Motor WHERE CatalogNumber = $catalogNumber", "EX-TRK-SEC"));
                // Declining the track motors leaves their section-to-mover link as a single row.
                Assert.Equal(1, database.Count("SectionMotorToMoverMotor"));
                Assert.Contains("Replaced Motor \"EX-ROT-100\"", MotionDatabaseToolsFactory.GetExporter().GetHistory());
            }
        }

        [Fact]
        public void ImportLinksEachFamilyToItsDrivesAndAReplacedMotorToItsNewLinks()
        {
            using (TestDatabase database = new TestDatabase())
            {
                // The track family links the drive type that the rotary family links too.
                Import(TestDatabase.Sample.Replace("DriveTypeIds=\"9\"", "DriveTypeIds=\"5\""));
                Assert.Equal(3, database.Count("MotorFamilyToDriveType"));

                // The replaced rotary motor lists a new drive and a new family before the ones it has.
                Import(TestDatabase.Sample.Replace("MotorFamilies=\"Example Rotary\" MotorFamilyId=\"100\" DriveTypeIds=\"5,7\" DriveFwMajorRevs=\"1,2\" DriveFwMinorRevs=\"0,1\"",
                    "MotorFamilies=\"New Family,Example Rotary\" MotorFamilyId=\"102,100\" DriveTypeIds=\"8,5,7\" DriveFwMajorRevs=\"1,1,2\" DriveFwMinorRevs=\"0,0,1\""),
                    catalogNumber => catalogNumber == "EX-ROT-100");

                // The replaced motor has exactly its three new drive links and two family links.
                // Its old links are replaced, not added to.
                Assert.Equal(3L, database.Query("SELECT COUNT(*) FROM MotorToDriveType l JOIN Motor m ON m.ID = l.MotorID WHERE m.CatalogNumber = $catalogNumber", "EX-ROT-100"));
                Assert.Equal(2L, database.Query("SELECT COUNT(*) FROM MotorToMotorFamily l JOIN Motor m ON m.ID = l.MotorID WHERE m.CatalogNumber = $catalogNumber", "EX-ROT-100"));
                // The new family links all three drives and the rotary family gains the new one.
                Assert.Equal(7, database.Count("MotorFamilyToDriveType"));
            }
        }

        [Fact]
        public void ExportWritesTheNonStandardMotorsAsCmfThatImportsAgain()
        {
            string exported;
            using (TestDatabase database = new TestDatabase())
            {
                // An empty database exports the empty string.
                Assert.Equal(string.Empty, MotionDatabaseToolsFactory.GetExporter().Export());

                // The rotary motor is moved into the Standard family, so the export leaves it out.
                Import(TestDatabase.Sample.Replace("MotorFamilies=\"Example Rotary\"", "MotorFamilies=\"Standard\""));
                // Numbers are written with a point on a machine whose decimal separator is a comma.
                CultureInfo culture = CultureInfo.CurrentCulture;
                // German formatting uses a comma as its decimal separator. The export must still
                // write "2.5".
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                try
                {
                    exported = MotionDatabaseToolsFactory.GetExporter().Export();
                }
                finally
                {
                    CultureInfo.CurrentCulture = culture;
                }
            }

            Assert.DoesNotContain("EX-ROT-100", exported);
            Assert.Contains("RatedCurrent=\"2.5\"", exported);
            // A fresh database receives the export. After the import it holds only the two
            // exported track motors with their link and drive rows.
            using (TestDatabase database = new TestDatabase())
            {
                Assert.Empty(Import(exported));

                Assert.Equal(2, database.Count("Motor"));
                Assert.Equal(1, database.Count("SectionMotorToMoverMotor"));
                Assert.Equal(2, database.Count("MotorToDriveType"));
            }
        }

        [Fact]
        public void HistoryListsEachImportedMotor()
        {
            using (TestDatabase database = new TestDatabase())
            {
                // A database with no history gives this fixed message rather than an empty string.
                Assert.Equal("Database has no import history.", MotionDatabaseToolsFactory.GetExporter().GetHistory());

                Import(TestDatabase.Sample);

                // The importer exposes the same history text as the exporter.
                string history = MotionDatabaseToolsFactory.GetImporter().GetHistory();
                Assert.All(SampleMotors, catalogNumber => Assert.Contains("ImportHistory_1 = Added Motor \"" + catalogNumber + "\"", history));
            }
        }

        /// <summary>
        /// Each case applies a regex to the sample and expects the exact message of the exception.
        /// Singleline lets ".*" span lines.
        /// </summary>
        [Theory]
        [InlineData("<Motors>.*</Motors>", "<Motors></Motors>", "Motors section is empty but should not be.")]
        [InlineData("(</?)Motor>", "$1Unexpected>", "Unexpected node found. Expected Motor node but instead found Unexpected")]
        [InlineData(" Cthwa=\"1200\"", "", "Cthwa is a required attribute for BasicData section")]
        [InlineData("RatedCurrent=\"2.5\"", "RatedCurrent=\"2.5x\"", "Failed to parse value=\"2.5x\" as type=\"Double\".")]
        public void MalformedFileFailsWithTheLibraryMessageAndWritesNothing(string pattern, string replacement, string message)
        {
            using (TestDatabase database = new TestDatabase())
            {
                string malformed = Regex.Replace(TestDatabase.Sample, pattern, replacement, RegexOptions.Singleline);

                // A malformed file throws out of Import rather than being passed to the error
                // callback.
                Exception exception = Assert.ThrowsAny<Exception>(() => Import(malformed));

                Assert.Equal(message, exception.Message);
                // No motor and no history row is written, so the whole file is rejected.
                Assert.Equal(0, database.Count("Motor"));
                Assert.Equal(0, database.Count("ImportHistory"));
            }
        }

        [Fact]
        public void SignAddsAllowedListSignaturesOnlyWithTheFeatureFlagOn()
        {
            using (new TestDatabase())
            {
                // With the flag off the factory returns no injector.
                Assert.Null(MotionDatabaseToolsFactory.GetSignatureInjector());
            }

            using (new TestDatabase(signing: true))
            {
                string signed = MotionDatabaseToolsFactory.GetSignatureInjector().InjectSignatures(TestDatabase.Sample);

                // Motors splits the text into motors, and only the second and third of them gain a
                // Signature element.
                Assert.Equal(new[] { false, true, true }, Motors(signed).Select(motor => motor.Contains("<Signature ")));
            }
        }

        [Fact]
        public void SignedImportTakesOnlyMotorsWhoseSignatureVerifies()
        {
            using (TestDatabase database = new TestDatabase(signing: true))
            {
                string signed = MotionDatabaseToolsFactory.GetSignatureInjector().InjectSignatures(TestDatabase.Sample);

                // The unsigned rotary motor fails verification. Answering no ends the import with
                // nothing written, even the motors that verify.
                Assert.Equal(new[] { "Failed to verify motor EX-ROT-100" }, Import(signed, error => false));
                Assert.Equal(0, database.Count("Motor"));

                // The version-0 data covers the catalog number, motor type and motor units.
                string altered = signed.Replace("MotorType=\"129\" MotorID=\"2002\" MotorUnits=\"1\"", "MotorType=\"129\" MotorID=\"2002\" MotorUnits=\"2\"");
                // Answering yes skips both motors that fail and imports only EX-TRK-SEC.
                Assert.Equal(new[] { "Failed to verify motor EX-ROT-100", "Failed to verify motor EX-TRK-MOV" }, Import(altered));
                Assert.Equal(1, database.Count("Motor"));

                // On the third run, EX-TRK-SEC is a duplicate and the mover, now intact, is
                // imported. Their two signatures are stored and exported again.
                Assert.Equal(new[] { "Failed to verify motor EX-ROT-100", "duplicate EX-TRK-SEC" }, Import(signed));
                Assert.Equal(2, database.Count("Signature"));
                Assert.Equal(2, Motors(MotionDatabaseToolsFactory.GetExporter().Export()).Count(motor => motor.Contains("<Signature ")));
            }
        }

        [Fact]
        public void SignedImportVerifiesVersionOneSignaturesOverTheWholeMotor()
        {
            string signatureText = CMFObjectBuilder.BuildText(SignVersionOne(TestDatabase.Sample), false);
            string sample = TestDatabase.Sample;
            // Places the version-1 signature directly after the rotary motor's Load element.
            string signed = sample.Insert(sample.IndexOf("/>", sample.IndexOf("<Load Name=\"EX-ROT-100 Load\"")) + 2, signatureText);

            using (TestDatabase database = new TestDatabase(signing: true))
            {
                // The rotary motor now verifies. The track motors of the unsigned sample fail.
                Assert.Equal(new[] { "Failed to verify motor EX-TRK-SEC", "Failed to verify motor EX-TRK-MOV" }, Import(signed));
                Assert.Equal(1L, database.Query("SELECT Version FROM Signature WHERE CatalogNumber = $catalogNumber", "EX-ROT-100"));
            }
        }

        /// <summary>
        /// Signs the first motor of the file at version 1 with the test key.
        /// </summary>
        internal static Signature SignVersionOne(string cmfText)
        {
            Motor motor = CMFManager.Read(XmlFileIO.ReadXml(cmfText), null, error => true).Motors[0];
            // The hash covers the whole motor as converted to version-1 data.
            byte[] hash = Internal.FormatConverter.FormatConverter.ConvertDataV1(motor).GetHash();
            using (RSA key = RSA.Create())
            {
                // The private key is read from the test output folder.
                key.ImportFromPem(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "TestPrivateKey.pem")));
                // Signs the hash that was already computed, using SHA-256 with PKCS#1 v1.5
                // padding. The Signature keeps both the hash and the signature value.
                return new Signature { Version = 1, Hash = hash, SignatureValue = key.SignHash(hash, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1) };
            }
        }

        /// <summary>
        /// Splitting on "&lt;/Motor&gt;" leaves one piece per motor plus the trailer after the last
        /// one, which SkipLast drops.
        /// </summary>
        private static IEnumerable<string> Motors(string cmfText) => cmfText.Split("</Motor>").SkipLast(1);
    }
}
