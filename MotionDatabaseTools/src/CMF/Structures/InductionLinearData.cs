using System;

namespace MotionDatabaseTools.Internal.CMF.Structures
{
    // Handles parsing to the CMF format
    // Note that this structure is designed to support parsing in a copypasta way to the native code
    internal class InductionLinearData
    {
        //00
        public Double Frequency { get; set; }
        //01
        public Double FluxCurrent { get; set; }
        //02
        public Double StatorResistance { get; set; }
        //03
        public Double StatorLeakageReactance { get; set; }
        //04
        public Double MagnetizationReactance { get; set; }
        //05
        public Double RotorResistance { get; set; }
        //06
        public Double RotorLeakageReactance { get; set; }
        //07
        public Double RatedForce { get; set; }
        //08
        public Double ForceConstant { get; set; }
        //09
        public Double PolePitch { get; set; }
        //10
        public Double MovingMass { get; set; }
        //11
        public Double MaxVelocity { get; set; }
        //12
        public Double Acceleration { get; set; }
        //13
        public Double RatedVelocity { get; set; }
        //14
        public Int32 DampCoefficient { get; set; }
    }
}
