// Stand-in for the maker's signing library (SignatureUtils): version 1 of the signed motor data.
// Each class holds the properties that FormatConverter.ConvertDataV1 copies into it by name.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using SignatureUtils.SigningTool;

namespace SignatureUtils.Data.MotorDataV1
{
    public class MotorData : SignedData
    {
        public Motor Motor { get; set; }
        public Load Load { get; set; }
        public FeedbackDevice FeedbackDevice { get; set; }
        public MotorTypeData MotorTypeData { get; set; }
        public List<String> MotorFamilies { get; set; } = new List<String>();
    }

    /// <summary>
    /// Base of the type-specific data; the serializer is told each derived type.
    /// </summary>
    [XmlInclude(typeof(InductionLinearMotor)), XmlInclude(typeof(InductionRotaryMotor)), XmlInclude(typeof(IPMRotaryMotor))]
    [XmlInclude(typeof(PMLinearMoverMotor)), XmlInclude(typeof(PMLinearSectionMotor)), XmlInclude(typeof(PMLinearMotor)), XmlInclude(typeof(PMRotaryMotor))]
    public abstract class MotorTypeData
    {
    }

    public class Motor
    {
        public Int16 MotorTypeID { get; set; }
        public Int32 MotorID { get; set; }
        public float MotorUnits { get; set; }
        public byte MotorPolarity { get; set; }
        public Double RatedVoltage { get; set; }
        public Double RatedCurrent { get; set; }
        public Double PeakCurrent { get; set; }
        public Double RatedPower { get; set; }
        public Double OverloadLimit { get; set; }
        public Boolean IntegralThermostat { get; set; }
        public Int32 Cthwa { get; set; }
        public Double Rthwa { get; set; }
        public Double MtrMaxWindingTemp { get; set; }
        public String CatalogNumber { get; set; }
        public Int32 LoadTypeID { get; set; }
        public Int32 OldFormatMotorID { get; set; }
        public Byte[] BlobData { get; set; }
    }

    public class Load
    {
        public string Name { get; set; }
        public Int32 TransmissionInputRevs { get; set; }
        public Int32 TransmissionOutputRevs { get; set; }
        public Boolean IntegralLimitSwitch { get; set; }
        public Double Lead { get; set; }
        public Double LoadRatio { get; set; }
    }

    public class FeedbackDevice
    {
        public String Name { get; set; }
        public Int32 FeedbackTypeID { get; set; }
        public Int32 SingleTurnResolution { get; set; }
        public Int32 MultiTurnResolution { get; set; }
        public Double DeviceLength { get; set; }
        public Int16 DataLength { get; set; }
        public Int16 LDTType { get; set; }
        public Int16 LDTRecirculations { get; set; }
        public Int16 SILRating { get; set; }
        public Int32 SafetySingleTurnResolution { get; set; }
    }

    public class InductionLinearMotor : MotorTypeData
    {
        public Double Frequency { get; set; }
        public Double FluxCurrent { get; set; }
        public Double StatorResistance { get; set; }
        public Double StatorLeakageReactance { get; set; }
        public Double MagnetizationReactance { get; set; }
        public Double RotorResistance { get; set; }
        public Double RotorLeakageReactance { get; set; }
        public Double RatedForce { get; set; }
        public Double ForceConstant { get; set; }
        public Double PolePitch { get; set; }
        public Double MovingMass { get; set; }
        public Double MaxVelocity { get; set; }
        public Double Acceleration { get; set; }
        public Double RatedVelocity { get; set; }
        public Int32 DampCoefficient { get; set; }
    }

    public class InductionRotaryMotor : MotorTypeData
    {
        public Int16 PolesPerRev { get; set; }
        public Double Inertia { get; set; }
        public Double MaxVelocity { get; set; }
        public Double Acceleration { get; set; }
        public Double RatedVelocity { get; set; }
        public Int32 DampCoefficient { get; set; }
        public Double Frequency { get; set; }
        public Double FluxCurrent { get; set; }
        public Double StatorResistance { get; set; }
        public Double StatorLeakageReactance { get; set; }
        public Double MagnetizationReactance { get; set; }
        public Double RotorResistance { get; set; }
        public Double RotorLeakageReactance { get; set; }
        public Double RatedTorque { get; set; }
        public Double TorqueConstant { get; set; }
    }

    public class IPMRotaryMotor : MotorTypeData
    {
        public Double Resistance { get; set; }
        public Double LqInductance { get; set; }
        public Double LdInductance { get; set; }
        public Double LqFluxSaturation1 { get; set; }
        public Double LqFluxSaturation2 { get; set; }
        public Double LqFluxSaturation3 { get; set; }
        public Double LqFluxSaturation4 { get; set; }
        public Double LqFluxSaturation5 { get; set; }
        public Double LqFluxSaturation6 { get; set; }
        public Double LqFluxSaturation7 { get; set; }
        public Double LqFluxSaturation8 { get; set; }
        public Double LdFluxSaturation { get; set; }
        public Double RatedTorque { get; set; }
        public Double TorqueConstant { get; set; }
        public Double VoltageConstant { get; set; }
        public bool FactoryAligned { get; set; }
        public Double CommutationOffset { get; set; }
        public Int16 PolesPerRev { get; set; }
        public Double Inertia { get; set; }
        public Double MaxVelocity { get; set; }
        public Double Acceleration { get; set; }
        public Double RatedVelocity { get; set; }
        public Int32 DampCoefficient { get; set; }
    }

    public class PMLinearMoverMotor : MotorTypeData
    {
        public Double PolePitch { get; set; }
        public Double MovingMass { get; set; }
        public Double FluxSaturation1 { get; set; }
        public Double FluxSaturation2 { get; set; }
        public Double FluxSaturation3 { get; set; }
        public Double FluxSaturation4 { get; set; }
        public Double FluxSaturation5 { get; set; }
        public Double FluxSaturation6 { get; set; }
        public Double FluxSaturation7 { get; set; }
        public Double FluxSaturation8 { get; set; }
        public Double RatedForce { get; set; }
        public Double ForceConstant { get; set; }
        public Double VoltageConstant { get; set; }
        public Double RatedVelocity { get; set; }
        public Double MaxVelocity { get; set; }
        public Int32 DampCoefficient { get; set; }
        public Double Acceleration { get; set; }
        public Double CenterOfMassOffset { get; set; }
        public Double TrackMoverLength { get; set; }
    }

    public class PMLinearSectionMotor : MotorTypeData
    {
        public Double Resistance { get; set; }
        public Double Inductance { get; set; }
    }

    public class PMLinearMotor : MotorTypeData
    {
        public Double Resistance { get; set; }
        public Double Inductance { get; set; }
        public Double FluxSaturation1 { get; set; }
        public Double FluxSaturation2 { get; set; }
        public Double FluxSaturation3 { get; set; }
        public Double FluxSaturation4 { get; set; }
        public Double FluxSaturation5 { get; set; }
        public Double FluxSaturation6 { get; set; }
        public Double FluxSaturation7 { get; set; }
        public Double FluxSaturation8 { get; set; }
        public Double RatedForce { get; set; }
        public Double ForceConstant { get; set; }
        public Double VoltageConstant { get; set; }
        public Boolean FactoryAligned { get; set; }
        public Double CommutationOffset { get; set; }
        public Double PolePitch { get; set; }
        public Double MovingMass { get; set; }
        public Double MaxVelocity { get; set; }
        public Double Acceleration { get; set; }
        public Double RatedVelocity { get; set; }
        public Int32 DampCoefficient { get; set; }
    }

    public class PMRotaryMotor : MotorTypeData
    {
        public Double Resistance { get; set; }
        public Double Inductance { get; set; }
        public Double FluxSaturation1 { get; set; }
        public Double FluxSaturation2 { get; set; }
        public Double FluxSaturation3 { get; set; }
        public Double FluxSaturation4 { get; set; }
        public Double FluxSaturation5 { get; set; }
        public Double FluxSaturation6 { get; set; }
        public Double FluxSaturation7 { get; set; }
        public Double FluxSaturation8 { get; set; }
        public Double RatedTorque { get; set; }
        public Double TorqueConstant { get; set; }
        public Double VoltageConstant { get; set; }
        public bool FactoryAligned { get; set; }
        public Double CommutationOffset { get; set; }
        public Int16 PolesPerRev { get; set; }
        public Double Inertia { get; set; }
        public Double MaxVelocity { get; set; }
        public Double Acceleration { get; set; }
        public Double RatedVelocity { get; set; }
        public Int32 DampCoefficient { get; set; }
    }
}
