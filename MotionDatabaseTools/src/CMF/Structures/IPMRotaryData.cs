using System;

namespace MotionDatabaseTools.Internal.CMF.Structures
{
    // Handles parsing to the CMF format
    // Note that this structure is designed to support parsing in a copypasta way to the native code
    internal class IPMRotaryData
    {
        // 00
        public Double Resistance { get; set; }
        // 01
        public Double LqInductance { get; set; }
        //02
        public Double LdInductance { get; set; }
        //03
        public Double LqFluxSaturation1 { get; set; }
        //04
        public Double LqFluxSaturation2 { get; set; }
        //05
        public Double LqFluxSaturation3 { get; set; }
        //06
        public Double LqFluxSaturation4 { get; set; }
        //07
        public Double LqFluxSaturation5 { get; set; }
        //08
        public Double LqFluxSaturation6 { get; set; }
        //09
        public Double LqFluxSaturation7 { get; set; }
        //10
        public Double LqFluxSaturation8 { get; set; }
        //11
        public Double LdFluxSaturation { get; set; }
        //12
        public Double RatedTorque { get; set; }
        //13
        public Double TorqueConstant { get; set; }
        //14
        public Double VoltageConstant { get; set; }
        //15
        public bool FactoryAligned { get; set; }
        //16
        public Double CommutationOffset { get; set; }
        // 17
        public Int16 PolesPerRev { get; set; }
        // 18
        public Double Inertia { get; set; }
        // 19
        public Double MaxVelocity { get; set; }
        // 20
        public Double Acceleration { get; set; }
        // 21
        public Double RatedVelocity { get; set; }
        // 22
        public Int32 DampCoefficient { get; set; }
    }
}
