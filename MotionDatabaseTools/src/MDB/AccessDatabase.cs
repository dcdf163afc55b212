/*
 * Wraps one OLE DB connection to an Access file, opened through the Jet provider in the
 * constructor and kept open until disposal. Read, QueryAndReturnNumberOfAffectedRows and
 * InsertWithValueReturn all go through CreateAndExecuteCommand, which builds a command, attaches
 * any active transaction and the parameters, and hands the command to a callback that runs it.
 * ExecuteInTransaction keeps its transaction in a shared field so that every command issued by the
 * wrapped action joins it. It then commits, or rolls back and rethrows, and clears the field.
 */
using MotionDatabaseTools.Internal.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;

namespace MotionDatabaseTools.Internal.MDB
{
    internal class AccessDatabase : IDatabase, IDisposable
    {
        /// <summary>
        /// GetFactory throws if no provider is registered under this invariant name.
        /// </summary>
        private const string DatabaseProviderName = "System.Data.OleDb";
        /// <summary>
        /// The path replaces {0} inside double quotes, so a path with spaces or semicolons stays
        /// one Data Source value.
        /// </summary>
        private const string ConnectionStringTemplate = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=""{0}""";
        private IDbConnection? databaseConnection_ = null;
        private IDbTransaction? transaction_ = null;
        private bool isDisposed_ = false;

        public AccessDatabase(string pathToDatabase)
        {
            DbProviderFactory factory = DbProviderFactories.GetFactory(DatabaseProviderName);

            databaseConnection_ = factory.CreateConnection();
            databaseConnection_.ConnectionString = String.Format(ConnectionStringTemplate, pathToDatabase);

            databaseConnection_.Open();
        }

        /// <summary>
        /// Each result row becomes a dictionary from column name to value, so a query returning ID
        /// and Name gives rows like { ID: 5, Name: "A" }, with database nulls as DBNull.Value; no
        /// parameters can be passed.
        /// </summary>
        public List<Dictionary<string, object>> Read(string query)
        {
            List<Dictionary<string, object>> data = new List<Dictionary<string, object>>();

            CreateAndExecuteCommand(query, new List<OleDbParameter>(), (command) =>
            {
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Dictionary<string, object> row = new Dictionary<string, object>();

                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            // Add throws if two result columns share a name.
                            row.Add(reader.GetName(i), reader.GetValue(i));
                        }

                        data.Add(row);
                    }
                }
            });

            return data;
        }

        public uint QueryAndReturnNumberOfAffectedRows(string query, List<OleDbParameter> parameters)
        {
            uint numberOfAffectedRows = 0;

            CreateAndExecuteCommand(query, parameters, (command) =>
            {
                numberOfAffectedRows = (uint)command.ExecuteNonQuery();
            });

            return numberOfAffectedRows;
        }

        public object? InsertWithValueReturn(string query, List<OleDbParameter> parameters)
        {
            object? toReturn = null;

            CreateAndExecuteCommand(query, parameters, (command) =>
            {
                toReturn = command.ExecuteScalar();
            });

            return toReturn;
        }

        public void ExecuteInTransaction(Action functionToWrap)
        {
            transaction_ = databaseConnection_.BeginTransaction();

            try
            {
                functionToWrap.Invoke();
                transaction_.Commit();
            }
            catch(Exception e)
            {
                transaction_?.Rollback();
                // Any failure, including one from Commit, surfaces as a single
                // ApplicationException with the cause as InnerException.
                throw new ApplicationException("Database transaction failed. Canceling transaction. See Inner Exception.", e);
            }
            finally
            {
                transaction_?.Dispose();
                // Cleared so that later commands outside the wrapper do not pick up a disposed
                // transaction.
                transaction_ = null;
            }
        }

        private void CreateAndExecuteCommand(string query, List<OleDbParameter> parameters, Action<IDbCommand> executeAction)
        {
            using (IDbCommand command = databaseConnection_.CreateCommand())
            {
                command.CommandText = query;
                // OLE DB will not run a command on a connection with a pending transaction unless
                // the command carries that transaction, so this line lets the wrapped action's
                // commands run.
                command.Transaction = transaction_;

                if (!parameters.IsNullOrEmpty())
                {
                    foreach (var param in parameters)
                    {
                        // OLE DB binds these by position to the ? markers, so list order must
                        // match the query; a parameter object already held by another command's
                        // collection cannot be added again.
                        command.Parameters.Add(param);
                    }
                }

                executeAction.Invoke(command);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed_)
            {
                if (disposing)
                {
                    transaction_?.Dispose();
                    transaction_ = null;
                    databaseConnection_?.Close();
                    databaseConnection_?.Dispose();
                    databaseConnection_ = null;
                }

                isDisposed_ = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
