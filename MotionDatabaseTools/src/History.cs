/*
 * Shared base of the exporter and importer. It holds the database read manager they both use and
 * returns that manager's import history text. Disposing it disposes the manager and clears the
 * reference to it.
 */
using System;

using MotionDatabaseTools.Internal.MDB;

namespace MotionDatabaseTools.Internal
{
    /// <summary>
    /// Class that handles retrieval of History from the MDB.
    /// </summary>
    internal abstract class History : IHistory
    {
        private bool isDisposed_ = false;

        protected MDBReadManager MDBReadManager { get; private set; }

        public History(MDBReadManager mdbManager)
        {
            this.MDBReadManager = mdbManager;
        }
        /// <inheritdoc/>
        public string GetHistory()
        {
            return this.MDBReadManager.GetHistory();
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing after the first.
            if (!isDisposed_)
            {
                if (disposing)
                {
                    MDBReadManager?.Dispose();
                    // Once it is cleared, a later GetHistory call dereferences null rather than
                    // using a disposed manager.
                    MDBReadManager = null;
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
