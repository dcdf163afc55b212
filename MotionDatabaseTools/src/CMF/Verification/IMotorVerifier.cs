/*
 * Declares a single check that takes a Motor and returns a boolean.
 */
using MotionDatabaseTools.Internal.CMF.Structures;

namespace MotionDatabaseTools.Internal.CMF.Verification
{
    internal interface IMotorVerifier
    {
        bool Verify(Motor motor);
    }
}
