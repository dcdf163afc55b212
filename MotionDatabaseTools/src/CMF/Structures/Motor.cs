namespace MotionDatabaseTools.Internal.CMF.Structures
{
    // Handles parsing to the CMF format
    // Note that this structure is designed to support parsing in a copypasta way to the native code
    internal class Motor
    {
        public BasicData BasicData { get; set; }

        public FeedbackDevice FeedbackDevice { get; set; }

        public Load Load { get; set; }

        /// <summary>
        /// Holds an instance of whichever class MotorType.GetCMFType chose, so callers must cast it
        /// by motor type.
        /// </summary>
        public object TypeSpecificData { get; set; }

        /// <summary>
        /// Null when signing is disabled or the motor node has no Signature.
        /// </summary>
        public Signature Signature { get; set; }
    }
}
