using System;

namespace MotionDatabaseTools.Internal.CMF.Structures
{
    // Handles parsing to the CMF format
    // Note that this structure is designed to support parsing in a copypasta way to the native code
    internal class PMRotaryData
    {
        // 00
        public Double Resistance { get; set; }
        // 01
        public Double Inductance { get; set; }
        //02
        public Double FluxSaturation1 { get; set; }
        //03
        public Double FluxSaturation2 { get; set; }
        //04
        public Double FluxSaturation3 { get; set; }
        //05
        public Double FluxSaturation4 { get; set; }
        //06
        public Double FluxSaturation5 { get; set; }
        //07
        public Double FluxSaturation6 { get; set; }
        //08
        public Double FluxSaturation7 { get; set; }
        //09
        public Double FluxSaturation8 { get; set; }
        //10
        public Double RatedTorque { get; set; }
        //11
        public Double TorqueConstant { get; set; }
        //12
        public Double VoltageConstant { get; set; }
        //13
        public bool FactoryAligned { get; set; }
        //14
        public Double CommutationOffset { get; set; }
        // 15
        public Int16 PolesPerRev { get; set; }
        // 16
        public Double Inertia { get; set; }
        // 17
        public Double MaxVelocity { get; set; }
        // 18
        public Double Acceleration { get; set; }
        // 19
        public Double RatedVelocity { get; set; }
        // 20
        public Int32 DampCoefficient { get; set; }
    }
}
