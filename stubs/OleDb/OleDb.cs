// Stand-in for the OleDb provider and the Jet engine, which run on Windows only: it hands the
// SQL that MotionDatabaseTools builds to SQLite through Microsoft.Data.Sqlite. Only what the
// library calls is here; the host registers OleDbFactory.Instance as "System.Data.OleDb".
using System.Data.Common;
using System.Text;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public enum OleDbType
    {
        LongVarBinary,
    }

    /// <summary>
    /// A parameter bound to the next positional "?" of its command.
    /// </summary>
    public class OleDbParameter : SqliteParameter
    {
        public OleDbParameter(string name, OleDbType dataType) : base(name, SqliteType.Blob)
        {
        }
    }

    public sealed class OleDbFactory : DbProviderFactory
    {
        public static readonly OleDbFactory Instance = new OleDbFactory();

        public override DbConnection CreateConnection() => new JetConnection();
    }

    /// <summary>
    /// Opens the file that the Jet connection string's Data Source names as a SQLite database.
    /// </summary>
    internal class JetConnection : SqliteConnection
    {
        public override string ConnectionString
        {
            get => base.ConnectionString;
            set
            {
                new DbConnectionStringBuilder { ConnectionString = value }.TryGetValue("Data Source", out object dataSource);
                // Pooling is off so that a relative Data Source is resolved again on every open.
                base.ConnectionString = new SqliteConnectionStringBuilder
                {
                    DataSource = dataSource as string ?? "",
                    Pooling = false,
                }.ToString();
            }
        }

        // Every command, also those SQLite creates itself for commit and rollback, joins the open
        // transaction.
        public override SqliteCommand CreateCommand() =>
            new JetCommand { Connection = this, CommandTimeout = DefaultTimeout, Transaction = Transaction };
    }

    /// <summary>
    /// Turns the Jet dialect into SQLite's before running: each positional "?" outside quoted
    /// literals becomes a named parameter, in order, and @@IDENTITY the connection's last
    /// inserted row id.
    /// </summary>
    internal class JetCommand : SqliteCommand
    {
        // ExecuteNonQuery and ExecuteScalar run through this reader too.
        public override SqliteDataReader ExecuteReader(CommandBehavior behavior)
        {
            Translate();
            return base.ExecuteReader(behavior);
        }

        private void Translate()
        {
            StringBuilder sql = new StringBuilder();
            bool isQuoted = false;
            int parameterIndex = 0;

            foreach (char character in CommandText.Replace("@@IDENTITY", "last_insert_rowid()"))
            {
                if (character == '\'')
                {
                    isQuoted = !isQuoted;
                }

                if (character == '?' && !isQuoted)
                {
                    Parameters[parameterIndex].ParameterName = "@p" + parameterIndex;
                    sql.Append("@p" + parameterIndex++);
                }
                else
                {
                    sql.Append(character);
                }
            }

            CommandText = sql.ToString();
        }
    }
}
