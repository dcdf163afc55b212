using MotionDatabaseTools.Internal.MDB.Attributes;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using Record = System.Collections.Generic.Dictionary<string, object>;

namespace MotionDatabaseTools.Internal.MDB
{
    public interface IDatabase
    {
        /// <summary>
        /// Issues a database read using the provided query and returns the result.
        /// </summary>
        List<Record> Read(string query);

        /// <summary>
        /// Generates a queue marker that marks a series of queued queries to either fail or succeed as a group.
        /// This is useful since Microsoft Access does not properly support begin and rollback transactions.
        /// </summary>
        void ExecuteInTransaction(Action functionToWrap);

        /// <summary>
        /// Executes a parameterized query against the database and returns the number of rows affected.
        /// This operation is asynchronous and does not commit until either the commit / rollback function
        /// or the end transaction function is called.
        /// </summary>
        uint QueryAndReturnNumberOfAffectedRows(string query, List<OleDbParameter> parameters);

        /// <summary>
        /// Inserts data using the provided query. All "?" are mapped in order.
        /// </summary>
        object InsertWithValueReturn(string query, List<OleDbParameter> parameters);
    }
}
