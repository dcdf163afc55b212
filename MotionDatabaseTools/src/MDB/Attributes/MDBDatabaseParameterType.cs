namespace MotionDatabaseTools.Internal.MDB.Attributes
{
    /// <summary>
    /// Types of different parameters that we support when configuring the database.
    /// </summary>
    internal enum MDBDatabaseParameterType
    {
        /// <summary>
        /// Marks a parameter whose value is raw bytes rather than text.
        /// </summary>
        BlobData,
    }
}
