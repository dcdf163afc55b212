/*
 * Holds optional inclusive bounds on a uint, where a missing bound leaves that end open.
 */
namespace MotionDatabaseTools.Internal.MDB
{
    internal class InclusiveRange
    {
        public InclusiveRange(uint? min, uint? max)
        {
            Min = min;
            Max = max;
        }

        public uint? Min { get; set; }
        public uint? Max { get; set; }

        public override string ToString()
        {
            // A missing Min prints as 0 and a missing Max as ∞, so (null, 10) shows "[0,10]".
            return "[" + (Min.HasValue ? Min.Value.ToString() : "0") + "," + (Max.HasValue ? Max.Value.ToString() : "∞") + "]";
        }

        public bool IsInRange(uint value)
        {
            return (!Min.HasValue || Min.Value <= value) &&
                   (!Max.HasValue || Max.Value >= value);
        }
    }
}
