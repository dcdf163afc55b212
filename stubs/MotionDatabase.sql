-- Stand-in for the Motion Database (an Access .mdb file): its schema for SQLite, one table per
-- class in MotionDatabaseTools/src/MDB/Structures. Autonumber keys are INTEGER PRIMARY
-- KEY, and the columns matched by name compare without regard to case, as Access does.

CREATE TABLE DatabaseInfo (MajorRev INTEGER PRIMARY KEY, MinorRev INTEGER, HasBeenModified INTEGER);
INSERT INTO DatabaseInfo VALUES (15, 0, 0);

CREATE TABLE Motor (ID INTEGER PRIMARY KEY, MotorID INTEGER, CatalogNumber TEXT COLLATE NOCASE, MotorTypeID INTEGER,
	FeedbackDeviceID INTEGER, MotorUnits REAL, OldFormatMotorID INTEGER, MotorPolarity INTEGER, RatedVoltage REAL,
	RatedCurrent REAL, PeakCurrent REAL, RatedPower REAL, OverloadLimit REAL, IntegralThermostat INTEGER, Cthwa INTEGER,
	Rthwa REAL, LoadID INTEGER, LoadTypeID INTEGER, MtrMaxWindingTemp REAL, BlobData BLOB);

CREATE TABLE FeedbackDevice (ID INTEGER PRIMARY KEY, FeedbackTypeID INTEGER, SingleTurnResolution INTEGER,
	MultiTurnResolution INTEGER, DeviceLength REAL, DataLength INTEGER, LDTType INTEGER, LDTRecirculations INTEGER,
	Name TEXT COLLATE NOCASE, SILRating INTEGER, SafetySingleTurnResolution INTEGER);

CREATE TABLE Load (ID INTEGER PRIMARY KEY, TransmissionInputRevs INTEGER, TransmissionOutputRevs INTEGER, Lead REAL,
	IntegralLimitSwitch INTEGER, LoadRatio REAL, Name TEXT COLLATE NOCASE);

-- A family inserted twice (two motors of one file sharing a new family) affects no row.
CREATE TABLE MotorFamily (ID INTEGER PRIMARY KEY ON CONFLICT IGNORE, Name TEXT COLLATE NOCASE, IsFenlevioApproved INTEGER);
INSERT INTO MotorFamily VALUES (1, 'Standard', 1);

CREATE TABLE MotorToMotorFamily (MotorFamilyID INTEGER, MotorID INTEGER);
CREATE TABLE MotorToDriveType (MotorID INTEGER, DriveTypeID INTEGER, FirmwareMajorRev INTEGER, FirmwareMinorRev INTEGER);
CREATE TABLE MotorFamilyToDriveType (MotorFamilyID INTEGER, DriveTypeID INTEGER, FirmwareMajorRev INTEGER, FirmwareMinorRev INTEGER);
CREATE TABLE SectionMotorToMoverMotor (SectionMotorID INTEGER, MoverMotorID INTEGER);

CREATE TABLE ImportHistory (ID INTEGER PRIMARY KEY, SerialNum INTEGER, ImportTime TEXT, ImportHistory TEXT);

CREATE TABLE Signature (ID INTEGER PRIMARY KEY, Version INTEGER, Signature BLOB, DigestValue BLOB,
	CatalogNumber TEXT COLLATE NOCASE);

CREATE TABLE PMRotaryMotor (MotorID INTEGER PRIMARY KEY, PolesPerRev INTEGER, Inertia REAL, Resistance REAL, Inductance REAL,
	FluxSaturation1 REAL, FluxSaturation2 REAL, FluxSaturation3 REAL, FluxSaturation4 REAL, FluxSaturation5 REAL,
	FluxSaturation6 REAL, FluxSaturation7 REAL, FluxSaturation8 REAL, RatedTorque REAL, TorqueConstant REAL,
	VoltageConstant REAL, CommutationOffset REAL, RatedVelocity REAL, MaxVelocity REAL, DampCoefficient INTEGER,
	FactoryAligned INTEGER, Acceleration REAL);

CREATE TABLE IPMRotaryMotor (MotorID INTEGER PRIMARY KEY, PolesPerRev INTEGER, Inertia REAL, Resistance REAL,
	LdInductance REAL, LqInductance REAL, LdFluxSaturation REAL, LqFluxSaturation1 REAL, LqFluxSaturation2 REAL,
	LqFluxSaturation3 REAL, LqFluxSaturation4 REAL, LqFluxSaturation5 REAL, LqFluxSaturation6 REAL, LqFluxSaturation7 REAL,
	LqFluxSaturation8 REAL, RatedTorque REAL, TorqueConstant REAL, VoltageConstant REAL, CommutationOffset REAL,
	RatedVelocity REAL, MaxVelocity REAL, DampCoefficient INTEGER, FactoryAligned INTEGER, Acceleration REAL);

CREATE TABLE InductionRotaryMotor (MotorID INTEGER PRIMARY KEY, PolesPerRev INTEGER, Inertia REAL, Frequency REAL,
	FluxCurrent REAL, StatorResistance REAL, StatorLeakageReactance REAL, MagnetizationReactance REAL, RotorResistance REAL,
	RotorLeakageReactance REAL, TorqueConstant REAL, RatedTorque REAL, RatedVelocity REAL, MaxVelocity REAL,
	DampCoefficient INTEGER, Acceleration REAL);

CREATE TABLE InductionLinearMotor (MotorID INTEGER PRIMARY KEY, PolePitch REAL, MovingMass REAL, Frequency REAL,
	FluxCurrent REAL, StatorResistance REAL, StatorLeakageReactance REAL, MagnetizationReactance REAL, RotorResistance REAL,
	RotorLeakageReactance REAL, RatedForce REAL, ForceConstant REAL, RatedVelocity REAL, MaxVelocity REAL,
	DampCoefficient INTEGER, Acceleration REAL);

CREATE TABLE PMLinearMotor (MotorID INTEGER PRIMARY KEY, PolePitch REAL, MovingMass REAL, Resistance REAL, Inductance REAL,
	FluxSaturation1 REAL, FluxSaturation2 REAL, FluxSaturation3 REAL, FluxSaturation4 REAL, FluxSaturation5 REAL,
	FluxSaturation6 REAL, FluxSaturation7 REAL, FluxSaturation8 REAL, RatedForce REAL, ForceConstant REAL,
	VoltageConstant REAL, CommutationOffset REAL, RatedVelocity REAL, MaxVelocity REAL, DampCoefficient INTEGER,
	FactoryAligned INTEGER, Acceleration REAL);

CREATE TABLE PMLinearMoverMotor (MotorID INTEGER PRIMARY KEY, PolePitch REAL, MovingMass REAL, FluxSaturation1 REAL,
	FluxSaturation2 REAL, FluxSaturation3 REAL, FluxSaturation4 REAL, FluxSaturation5 REAL, FluxSaturation6 REAL,
	FluxSaturation7 REAL, FluxSaturation8 REAL, RatedForce REAL, ForceConstant REAL, VoltageConstant REAL,
	RatedVelocity REAL, MaxVelocity REAL, DampCoefficient INTEGER, Acceleration REAL, CenterOfMassOffset REAL,
	TrackMoverLength REAL);

CREATE TABLE PMLinearSectionMotor (MotorID INTEGER PRIMARY KEY, Resistance REAL, Inductance REAL);
