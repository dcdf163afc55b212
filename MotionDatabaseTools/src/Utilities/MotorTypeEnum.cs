/*
 * Lists motor kinds numbered from zero; the track kinds are 128 and 129, so values 6 to 127 go
 * unused.
 */
namespace MotionDatabaseTools.Internal.Utilities
{
    internal enum MotorTypeEnum
    {
        UNDEFINED,
        PM_ROTARY,
        INDUCTION_ROTARY,
        PM_LINEAR,
        INDUCTION_LINEAR,

        IPM_ROTARY,
        LINEAR_TRACK_SECTION = 128,
        LINEAR_TRACK_MOVER,
    };
}
