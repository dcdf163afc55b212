using MotionDatabaseTools.Internal.CMF.Structures;
using MotionDatabaseTools.Internal.Exceptions;
using MotionDatabaseTools.Internal.MDB.Structures;
using System;
using System.Collections.Generic;

namespace MotionDatabaseTools.Internal.Utilities
{
    /// <summary>
    /// Class to assist in retrieving the correct type for a MotorTypeEnum
    /// </summary>
    static class MotorType
    {
        /// <summary>
        /// Lookup of MDB and Cmf types based off MotorTypeEnum values
        /// </summary>
        private static readonly Dictionary<MotorTypeEnum, (Type MDBStruct, Type CmfStruct)> motorTypeEnumToType = new Dictionary<MotorTypeEnum, (Type MDBStruct, Type CmfStruct)>()
        {
            { MotorTypeEnum.INDUCTION_LINEAR, (typeof(InductionLinearMotor), typeof(InductionLinearData)) },
            { MotorTypeEnum.INDUCTION_ROTARY, (typeof(InductionRotaryMotor), typeof(InductionRotaryData)) },
            { MotorTypeEnum.IPM_ROTARY, (typeof(IPMRotaryMotor), typeof(IPMRotaryData)) },
            { MotorTypeEnum.LINEAR_TRACK_MOVER, (typeof(PMLinearMoverMotor), typeof(PMLinearMoverData)) },
            { MotorTypeEnum.LINEAR_TRACK_SECTION, (typeof(PMLinearSectionMotor), typeof(PMLinearSectionData)) },
            { MotorTypeEnum.PM_LINEAR, (typeof(PMLinearMotor), typeof(PMLinearData)) },
            { MotorTypeEnum.PM_ROTARY, (typeof(PMRotaryMotor), typeof(PMRotaryData)) }
        };

        /// <summary>
        /// Given a MotorTypeEnum, retrieve the mapped MDB struct type
        /// </summary>
        /// <param name="motorTypeEnum"></param>
        /// <returns></returns>
        public static Type GetMDBType(MotorTypeEnum motorTypeEnum)
        {
            return GetTypeForEnum(motorTypeEnum).MDBStruct;
        }

        /// <summary>
        /// Given a MotorTypeEnum, retrieve the mapped Cmf struct type
        /// </summary>
        /// <param name="motorTypeEnum"></param>
        /// <returns></returns>
        public static Type GetCMFType(MotorTypeEnum motorTypeEnum)
        {
            return GetTypeForEnum(motorTypeEnum).CmfStruct;
        }

        /// <summary>
        /// Return if motor is track motor mover or section
        /// </summary>
        /// <param name="motorTypeEnum"></param>
        /// <returns></returns>
        public static bool IsTrackBased(MotorTypeEnum motorTypeEnum)
        {
            // Only mover and section count as track based; PM_LINEAR does not.
            return (motorTypeEnum == MotorTypeEnum.LINEAR_TRACK_MOVER || motorTypeEnum == MotorTypeEnum.LINEAR_TRACK_SECTION);
        }

        /// <summary>
        /// Retreives the tuple corresponding to a MotoryTypeEnum, which conversts to the corresponding MDB and Cmf types.
        /// Throws a CustomMotorFileImportToolException if the enum does not exist in the lookup.
        /// </summary>
        /// <param name="motorTypeEnum"></param>
        /// <returns></returns>
        /// <exception cref="CustomMotorFileImportToolException"></exception>
        private static (Type MDBStruct, Type CmfStruct) GetTypeForEnum(MotorTypeEnum motorTypeEnum)
        {
            // Unmapped enum values throw the import tool exception with the value in the message
            // rather than returning null.
            if (!motorTypeEnumToType.TryGetValue(motorTypeEnum, out var motorStructTypeTuple))
            {
                string errorMessageTemplate = "Provided MotorTypeEnum does not have a corresponding {0}. {1}=\"{2}\"";
                string errorMessage = string.Format(errorMessageTemplate, "Type", nameof(motorTypeEnum), motorTypeEnum);
                throw new MotionDatabaseTools.Internal.Exceptions.CustomMotorFileImportToolException(errorMessage);
            }

            return motorStructTypeTuple;
        }
    }
}
