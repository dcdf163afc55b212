/*
 * Serves as a base for managers that share one IDatabase and release it at most once, on the first
 * Dispose.
 */
using MotionDatabaseTools.Internal.Utilities;
using System;

namespace MotionDatabaseTools.Internal.MDB
{
    internal abstract class MDBManager
    {
        protected IDatabase? Database { get; private set; }
        private bool isDisposed_ = false;

        public MDBManager(IDatabase database)
        {
            Database = database;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed_)
            {
                if (disposing)
                {
                    Database?.DisposeIfDisposable();
                    // Set to null so that any later use by a subclass fails instead of reaching a
                    // released database.
                    Database = null;
                }

                isDisposed_ = true;
            }
        }
    }
}
