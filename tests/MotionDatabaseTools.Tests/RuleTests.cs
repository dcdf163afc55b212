/*
 * Checks the rules the Motion Database jobs rest on: the SQL text QueryBuilder writes, how many
 * records MDBObjectGetter accepts, how feature flag lines are parsed, and when
 * SignatureMotorVerifier rejects a motor. The getter tests run against FixedRowsDatabase, which
 * answers every read with the same rows whatever the query says, so only the row count decides the
 * result. The feature flag test changes process-wide state and puts it back in a finally block.
 * The verifier test signs nothing; it changes one field of the motor's signature per step and
 * checks the verdict after each.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using MotionDatabaseTools.Internal.CMF;
using MotionDatabaseTools.Internal.CMF.Verification;
using MotionDatabaseTools.Internal.MDB;
using MotionDatabaseTools.Internal.MDB.Structures;
using MotionDatabaseTools.Internal.Utilities;
using Xunit;
using Motor = MotionDatabaseTools.Internal.CMF.Structures.Motor;
using Signature = MotionDatabaseTools.Internal.CMF.Structures.Signature;

namespace MotionDatabaseTools.Tests
{
    /// <summary>
    /// The query, lookup, feature flag and verification rules the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Answers every read with the same rows.
        /// </summary>
        private class FixedRowsDatabase : IDatabase
        {
            /// <summary>
            /// The rows returned for every query; constructing with no arguments gives an empty
            /// array, so reads return an empty list.
            /// </summary>
            private readonly Dictionary<string, object>[] rows_;

            public FixedRowsDatabase(params Dictionary<string, object>[] rows)
            {
                rows_ = rows;
            }

            /// <summary>
            /// Each row is copied into a new dictionary, so a caller that edits a returned row
            /// leaves the rows for later reads unchanged.
            /// </summary>
            public List<Dictionary<string, object>> Read(string query) => rows_.Select(row => new Dictionary<string, object>(row)).ToList();
            /// <summary>
            /// The write members throw, so a test fails at once if the code under test tries to
            /// write.
            /// </summary>
            public void ExecuteInTransaction(Action functionToWrap) => throw new NotSupportedException();
            public uint QueryAndReturnNumberOfAffectedRows(string query, List<OleDbParameter> parameters) => throw new NotSupportedException();
            public object InsertWithValueReturn(string query, List<OleDbParameter> parameters) => throw new NotSupportedException();
        }

        /// <summary>
        /// Only ID differs between rows, so an assertion on ID shows which row the getter picked.
        /// </summary>
        private static Dictionary<string, object> LoadRow(long id) => new Dictionary<string, object>
        {
            { "ID", id }, { "TransmissionInputRevs", 1L }, { "TransmissionOutputRevs", 1L }, { "Lead", 0.0 },
            { "IntegralLimitSwitch", 0L }, { "LoadRatio", 1.0 }, { "Name", "Load A" },
        };

        [Fact]
        public void QueryBuilderQuotesTextAndLeavesPlaceholdersBare()
        {
            // The text value has its single quote doubled and is wrapped in quotes, the number
            // stays bare, and "?" stays unquoted as an OleDb placeholder; columns keep the
            // dictionary's order.
            Assert.Equal("INSERT INTO Load ([Name], [Lead], [BlobData]) VALUES ('O''Brien', 1.5, ?);",
                QueryBuilder.GetInsertQuery(typeof(Load), new Dictionary<string, object> { { "Name", "O'Brien" }, { "Lead", 1.5 }, { "BlobData", "?" } }));
            // Each condition is wrapped in parentheses and the conditions are joined with AND, in
            // dictionary order.
            Assert.Equal("SELECT * FROM Load WHERE (Name = 'A') AND (ID = 3);",
                QueryBuilder.GetSelectWhereQuery(typeof(Load), new Dictionary<string, object> { { "Name", "A" }, { "ID", 3 } }));
        }

        [Fact]
        public void ObjectGetterChecksTheNumberOfRecords()
        {
            Load load = new Load { Name = "Load A" };

            // With version 15, zero rows give null, one row gives that record, and two rows throw;
            // GetOne throws on zero rows instead of returning null.
            Assert.Null(MDBObjectGetter.GetOneOrLessWhereFindByNameMatches(load, 15, new FixedRowsDatabase()));
            Assert.Equal(4, ((Load)MDBObjectGetter.GetOneOrLessWhereFindByNameMatches(load, 15, new FixedRowsDatabase(LoadRow(4)))).ID);
            Assert.Throws<ApplicationException>(() => MDBObjectGetter.GetOneOrLessWhereFindByNameMatches(load, 15, new FixedRowsDatabase(LoadRow(4), LoadRow(5))));
            Assert.Throws<ApplicationException>(() => MDBObjectGetter.GetOne(typeof(Load), 15, new FixedRowsDatabase()));

            // The Signature table exists from version 15 on; before it nothing is read.
            Assert.Empty(MDBObjectGetter.GetAll(typeof(Internal.MDB.Structures.Signature), 14, null));
        }

        [Fact]
        public void FeatureFlagsTakeTheLastValidLineOfEachName()
        {
            // The later "CMFSigning=false" overrides the earlier true; "Broken=maybe" and
            // "Split=a=true" are not taken, so their lookups fall back to the default passed in.
            FeatureFlags.Initialize(string.Join(Environment.NewLine, "CMFSigning=true", "Broken=maybe", "Split=a=true", "CMFSigning=false"));
            try
            {
                Assert.False(FeatureFlags.GetFeatureFlagState("CMFSigning", true));
                Assert.True(FeatureFlags.GetFeatureFlagState("Broken", true));
                Assert.True(FeatureFlags.GetFeatureFlagState("Split", true));
                // A name with no line and no default passed reads as false.
                Assert.False(FeatureFlags.GetFeatureFlagState("Missing"));
            }
            finally
            {
                // Runs even when an assertion fails, so the flags set here never reach other
                // tests.
                FeatureFlags.Initialize("");
            }
        }

        [Fact]
        public void VerifierRejectsMissingMismatchedAndUnverifiedSignatures()
        {
            Motor motor = CMFManager.Read(XmlFileIO.ReadXml(TestDatabase.Sample), null, error => true).Motors[0];
            // The expected hash comes from the motor's V0 conversion, which is the value a
            // matching signature must carry.
            byte[] hash = Internal.FormatConverter.FormatConverter.ConvertDataV0(motor).GetHash();
            SignatureMotorVerifier verifier = new SignatureMotorVerifier();

            // A motor without a signature is rejected.
            Assert.False(verifier.Verify(motor));

            // A signature whose hash differs from the computed one is rejected.
            motor.Signature = new Signature { Version = 0, Hash = new byte[32], SignatureValue = new byte[256] };
            Assert.False(verifier.Verify(motor));

            // With the hash now matching, the check still fails because the signature value does
            // not verify.
            motor.Signature.Hash = hash;
            Assert.False(verifier.Verify(motor));

            // An unknown version throws with this message instead of returning false.
            motor.Signature.Version = 2;
            Assert.Equal("Unsupported version of the signature.", Assert.ThrowsAny<Exception>(() => verifier.Verify(motor)).Message);
        }
    }
}
