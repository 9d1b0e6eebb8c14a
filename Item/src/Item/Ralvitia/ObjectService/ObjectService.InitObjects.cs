/*
 * Builds the service's lookup tables in one pass. InitKObjects writes a display string for each
 * CAT value into Category, then stores one ComObject under each ComObjectType key it assigns in
 * ComObjects. Each entry gets a name string or null, a second numeric argument, a unit, a number,
 * a fifth qualifier, a bitwise set of ComStatusFlags and a CAT. Only after every entry exists does
 * the method narrow the ranges of six CAN entries, stamp each stored object's ID with its own key,
 * put placeholder text into three name entries and fill PositionData with numbered PositionInfo
 * slots. CheckObjects runs last and sees the finished table; moving any later step above the entry
 * it touches would look up a key not yet stored.
 */
using System;
using System.ComponentModel;
using System.Management;
using USBIOCOMLib;

namespace Item.Ralvitia.ObjectService
{
    public partial class ObjectService : IObjectService, IDisposable
    {
        //----- Init functions ------------------------------------------------------------------------------------

        void InitKObjects()
        {
            // AddComObjectInfo is called before any Category string or ComObjects entry in this
            // method is assigned, so it cannot read anything stored below. Code that needs the
            // finished table belongs after the final loop, next to CheckObjects.
            AddComObjectInfo();

            // Category is indexed by the integer value of each CAT member, so every string goes to
            // the slot numbered like its enum member. The same CAT members are the last
            // constructor argument of the entries below. NOCATEGORY is the one used by every entry
            // flagged VOLATILE and by every entry whose name string is null.
            Category[(int)CAT.NOCATEGORY] = "NoCategory";
            Category[(int)CAT.ORDERINFO] = "OrderInfo";
            // COMMPARAMETERS is used in this table by the five UDP entries numbered 809 to 813 and
            // by EthernetConfig at 1843. The Profinet address entries are also IPADDRESS-typed but
            // are filed under DEVICEPARAMETERS instead.
            Category[(int)CAT.COMMPARAMETERS] = "CommunicationParameters";
            // APPLICATIONPARAMETERS gathers the factor numerators and denominators, the distance
            // and end-switch positions, the product numbers and the RALVITIAName entries. It also
            // holds AxisType, TransmissionPosition, the two initialization-state entries,
            // SerialNumber, ControllerType, SynchronizationMode and the entry numbered 96.
            Category[(int)CAT.APPLICATIONPARAMETERS] = "ApplicationParameters";
            // SAFETYPARAMETERS covers the positive and negative speed limits, the shutdown
            // following-error pair and the hardware-limit, quick-stop and positioning-range
            // decelerations. It also covers OverSpeedProtection, the software end-switch pairs,
            // Override and three FSM entries: the discrepancy time, FSMTyp and FSMHWRevision.
            Category[(int)CAT.SAFETYPARAMETERS] = "SafetyParameters";
            // DEVICEPARAMETERS is the widest group: cycle-time factors, motor currents, I2t time,
            // resolver and Hall settings, brake delays, config words, voltage limits and
            // temperature thresholds. It also holds the bus settings for CANopen, Profibus,
            // Profinet and Sercos, while their node ID, address and MAC entries stay NOCATEGORY.
            Category[(int)CAT.DEVICEPARAMETERS] = "DeviceParameters";
            // RAMPPARAMETERS is used only by the eight speed and torque accel/decel entries
            // numbered 350 to 357. The other ACCEL-typed entries here are filed under
            // SAFETYPARAMETERS, POSITIONING or NOCATEGORY.
            Category[(int)CAT.RAMPPARAMETERS] = "RampParameters";
            // IOCONFIGURATION holds the torque and speed selection matrices and selectors,
            // analogue-input scaling, offset and filter entries, analogue-output settings and
            // digital-input function assignments. Measured input and output values sit under
            // NOCATEGORY.
            Category[(int)CAT.IOCONFIGURATION] = "IOConfiguration";
            // CONTROLLERPARAMETERS covers the current, speed and position controller gains and
            // time constants, the correction speeds and dead ranges numbered 152 to 157, the
            // speed-actual and synchronous filters, and ARSType from the unnumbered block.
            Category[(int)CAT.CONTROLLERPARAMETERS] = "ControllerParameters";
            Category[(int)CAT.RAMPPARAMETERS] = "RampParameters";
            // POSITIONING is used by the start and home position data, RevDistance,
            // PositionPointer and the position array entries numbered 1424 to 1445.
            // PositionStatusword is the exception and stays NOCATEGORY.
            Category[(int)CAT.POSITIONING] = "Positioning";
            // REFERENCE is used by five entries: the OffsetStartposition high/low pair,
            // HomingMethod at 574 and the SearchRange high/low pair.
            Category[(int)CAT.REFERENCE] = "Reference";
            // SIGNALS is used only by the three compare-torque entries numbered 52 to 54. The
            // compare-speed, compare-following-error and compare-destination entries are
            // NOCATEGORY.
            Category[(int)CAT.SIGNALS] = "Signals";
            // ERRORMANAGEMENT is used only by the two index/array pairs numbered 616 to 619.
            Category[(int)CAT.ERRORMANAGEMENT] = "ErrorManagement";
            // MOTORIDENT is used by CustomerID at 783 and by the Ident entries from 2020 to 2030.
            // IdentControl, IdentStatus and IdentMOKStatus are not in it; they are NOCATEGORY.
            Category[(int)CAT.MOTORIDENT] = "MotorIdent";
            // CANOPEN is used by CAN_VENDORID and the entries numbered 24702 to 24727. The
            // CANOpenComm, baud rate, node and options entries in the 850s use DEVICEPARAMETERS or
            // NOCATEGORY instead.
            Category[(int)CAT.CANOPEN] = "CANOpen";
            Category[(int)CAT.CANOPEN] = "CANOpen"; 
            // PROFIBUS is used only by the twelve entries numbered 85 to 96 with fifth argument 4.
            // The Profibus control and status words share that fifth argument but stay NOCATEGORY.
            Category[(int)CAT.PROFIBUS] = "ProfiBus";

            // Flags are OR-ed into one ComStatusFlags value, so an entry carries a set of bits,
            // here READONLY, NOREAD and VOLATILE at once, and must be tested bit by bit rather
            // than compared for equality. The trailing comments repeat the fourth argument, called
            // the entry's number below. Numbers 15 to 18 are the entries in this opening run with
            // fifth argument 1 instead of 0.
            ComObjects[ComObjectType.STATUSWORD] =
                new ComObject("Statusword", 0, ComUnitType.NONE, 15, 1, ComStatusFlags.READONLY | ComStatusFlags.NOREAD | ComStatusFlags.VOLATILE, CAT.NOCATEGORY); // 15
            
            // The key and the first argument are independent. Lookups go through the ComObjectType
            // key REGLERFREIGABE, while ControllerEnable is separate text, so renaming one does
            // not rename the other. Numbers 16, 17 and 18 share the flag set WRITEONLY, NOREAD and
            // NOWRITE.
            ComObjects[ComObjectType.REGLERFREIGABE] =
                new ComObject("ControllerEnable", 0, ComUnitType.NONE, 16, 1, ComStatusFlags.WRITEONLY | ComStatusFlags.NOREAD | ComStatusFlags.NOWRITE, CAT.NOCATEGORY); // 16
            
            ComObjects[ComObjectType.SETCONFIGWORD] =
                new ComObject("SetConfigword", 0, ComUnitType.NONE, 17, 1, ComStatusFlags.WRITEONLY | ComStatusFlags.NOREAD | ComStatusFlags.NOWRITE, CAT.NOCATEGORY); // 17
            
            ComObjects[ComObjectType.RESETCONFIGWORD] =
                new ComObject("ResetConfigword", 0, ComUnitType.NONE, 18, 1, ComStatusFlags.WRITEONLY | ComStatusFlags.NOREAD | ComStatusFlags.NOWRITE, CAT.NOCATEGORY); // 18
            
            // CurrentCycleTime is the cycle-time entry here that is writable and categorized. The
            // speed, position and interpolator cycle times at 21 to 23 are READONLY and
            // NOCATEGORY, while the factors at 24 to 26 are writable DEVICEPARAMETERS.
            ComObjects[ComObjectType.CURRENTCYCLETIME] =
                new ComObject("CurrentCycleTime", 0, ComUnitType.TIME, 20, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 20

            ComObjects[ComObjectType.SPEEDCYCLETIME] =
                new ComObject("SpeedCycleTime", 0, ComUnitType.TIME, 21, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 21

            ComObjects[ComObjectType.POSCYCLETIME] =
                new ComObject("PosCycleTime", 0, ComUnitType.TIME, 22, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 22

            ComObjects[ComObjectType.INTERPOLATORCYCLETIME] =
                new ComObject("InterpolatorCycleTime", 0, ComUnitType.TIME, 23, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 23
            
            // The three factors keep the speed, position, interpolator order of the cycle times
            // above, three numbers apart: 21 lines up with 24, 22 with 25 and 23 with 26.
            ComObjects[ComObjectType.SPEEDCYCLEFACTOR] =
                new ComObject("SpeedCycleFactor", 0, ComUnitType.NONE, 24, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 24
            
            ComObjects[ComObjectType.POSCYCLEFACTOR] =
                new ComObject("PosCycleFactor", 0, ComUnitType.NONE, 25, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 25
            
            ComObjects[ComObjectType.INTERPOLATORCYCLEFACTOR] =
                new ComObject("InterpolatorCycleFactor", 0, ComUnitType.NONE, 26, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 26
            
            // The two motor current limits use CURRENTEFF, the same unit as the MDATAMAXCURRENT
            // and MDATANOMINALCURRENT entries near the end. The phase, reactive and actual
            // currents use CURRENT instead.
            ComObjects[ComObjectType.MOTORMAXCURRENT] =
                new ComObject("MotorMaximumCurrent", 0, ComUnitType.CURRENTEFF, 38, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 38
            
            ComObjects[ComObjectType.MOTORNOMINALCURRENT] =
                new ComObject("MotorNominalCurrent", 0, ComUnitType.CURRENTEFF, 39, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 39
            
            // Controller settings come as gain/time pairs one number apart: CurrentGain 44 with
            // 45, and SpeedGain 104 with 105. Gains use GAIN and time constants use TIME.
            // PosControlGain at 146 has no time-constant partner in this table.
            ComObjects[ComObjectType.CURRENTGAIN] =
                new ComObject("CurrentGain", 0, ComUnitType.GAIN, 44, 0, ComStatusFlags.NONE, CAT.CONTROLLERPARAMETERS); // 44
            
            ComObjects[ComObjectType.CURRENTTIME] =
                new ComObject("CurrentTimeConstant", 0, ComUnitType.TIME, 45, 0, ComStatusFlags.NONE, CAT.CONTROLLERPARAMETERS); // 45
            
            // The compare-torque filter time uses TIME, while the torque value and window at 53
            // and 54 use TORQUE; all three are writable.
            ComObjects[ComObjectType.VERGLEICHSMOMENTFILTERZEIT] =
                new ComObject("CompTorqueFilterTimeConstant", 0, ComUnitType.TIME, 52, 0, ComStatusFlags.NONE, CAT.SIGNALS); // 52
            
            ComObjects[ComObjectType.VERGLEICHSMOMENT] =
                new ComObject("CompTorqueTorque", 0, ComUnitType.TORQUE, 53, 0, ComStatusFlags.NONE, CAT.SIGNALS); // 53
            
            ComObjects[ComObjectType.VERGLEICHSMOMENTFENSTER] =
                new ComObject("CompTorqueSignalWindow", 0, ComUnitType.TORQUE, 54, 0, ComStatusFlags.NONE, CAT.SIGNALS); // 54
            
            // Reactive current has a writable setpoint at 57 and a READONLY actual value at 61.
            // Both stay NOCATEGORY and use CURRENT.
            ComObjects[ComObjectType.BLINDSTROMSOLLWERT] =
                new ComObject("ReactiveCurrentSetpoint", 0, ComUnitType.CURRENT, 57, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 57
            
            // Phase currents are listed for U and V only, at 58 and 59. Both are READONLY but not
            // VOLATILE.
            ComObjects[ComObjectType.PHASENSTROMU] =
                new ComObject("PhaseCurrentU", 0, ComUnitType.CURRENT, 58, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 58
            
            ComObjects[ComObjectType.PHASENSTROMV] =
                new ComObject("PhaseCurrentV", 0, ComUnitType.CURRENT, 59, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 59
            
            ComObjects[ComObjectType.BLINDSTROMACTUAL] =
                new ComObject("ReactiveCurrentActual", 0, ComUnitType.CURRENT, 61, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 61
            
            // CurrentActual and TorqueActual both carry number 69 and the same flags, differing
            // only in unit, CURRENT versus TORQUE. A change to the number of one has to be
            // mirrored in the other, or the two keys stop sharing a number.
            ComObjects[ComObjectType.CURRENTACTUAL] =
                new ComObject("CurrentActual",                 0, ComUnitType.CURRENT,  69, 0, ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, CAT.NOCATEGORY); // 69
            
            ComObjects[ComObjectType.TORQUEACTUAL] =
                new ComObject("TorqueActual",                  0, ComUnitType.TORQUE,  69, 0, ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, CAT.NOCATEGORY); // 69
            
            // EffectivePowerActual at 70 uses POWER, a unit no other entry in this table uses.
            ComObjects[ComObjectType.WIRKLEISTUNGACTUAL] =
                new ComObject("EffectivePowerActual",          0, ComUnitType.POWER,   70, 0, ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, CAT.NOCATEGORY); // 70

            // Among the I2t entries only I2tTime is writable and categorized. I2tPowerStage,
            // I2tMotor, I2tPFC and I2tBremschopper are READONLY PERCENT values, and of those only
            // I2tMotor is also VOLATILE.
            ComObjects[ComObjectType.I2TTIME] =
                new ComObject("I2tTime", 0, ComUnitType.TIME, 73, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 73
            
            ComObjects[ComObjectType.I2TENDSTUFE] =
                new ComObject("I2tPowerStage", 0, ComUnitType.PERCENT, 74, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 74
            
            ComObjects[ComObjectType.I2TMOTOR] =
                new ComObject("I2tMotor", 0, ComUnitType.PERCENT, 75, 0, ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, CAT.NOCATEGORY); // 75
            
            // MOTIDIStatus at 81 is read-only, as is MOTIDWStatus further down at 489; neither has
            // a unit.
            ComObjects[ComObjectType.MOTIDISTATUS] =
                new ComObject("MOTIDIStatus", 0, ComUnitType.NONE, 81, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 81

            // Number 96 appears twice in this table: here with fifth argument 0, and again for
            // PROFIBUSACCELCONVERTINDEX with fifth argument 4. The number alone therefore does not
            // identify an entry.
            ComObjects[ComObjectType.SPEEDCONTROLBITS] =
                new ComObject("HoldingTorqueCompensation", 0, ComUnitType.NONE, 96, 0, ComStatusFlags.NONE, CAT.APPLICATIONPARAMETERS); // 96
            
            ComObjects[ComObjectType.SPEEDCONTROLGAIN] =
                new ComObject("SpeedGain", 0, ComUnitType.GAIN, 104, 0, ComStatusFlags.NONE, CAT.CONTROLLERPARAMETERS); // 104
            
            ComObjects[ComObjectType.SPEEDCONTROLTIME] =
                new ComObject("SpeedTimeConstant", 0, ComUnitType.TIME, 105, 0, ComStatusFlags.NONE, CAT.CONTROLLERPARAMETERS); // 105
            
            ComObjects[ComObjectType.DREHZAHLSCHLEPPFEHLER] =
                new ComObject("SpeedFollowingError", 0, ComUnitType.SPEED, 111, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 111
            
            // The positive and negative speed limits are separate writable SAFETYPARAMETERS at 120
            // and 121 in SPEED. The unnumbered DREHZAHLGRENZE, MDATADREHZAHLGRENZE and
            // MOTORDREHZAHLGRENZE entries use SPEEDRPM instead.
            ComObjects[ComObjectType.DREHZAHLGRENZEPOSITIV] =
                new ComObject("SpeedLimitPositive", 0, ComUnitType.SPEED, 120, 0, ComStatusFlags.NONE, CAT.SAFETYPARAMETERS); // 120
            
            ComObjects[ComObjectType.DREHZAHLGRENZENEGATIV] =
                new ComObject("SpeedLimitNegative", 0, ComUnitType.SPEED, 121, 0, ComStatusFlags.NONE, CAT.SAFETYPARAMETERS); // 121
            
            // InstallSpeed uses PERCENT rather than SPEED even though it sits among the speed
            // entries.
            ComObjects[ComObjectType.EINRICHTDREHZAHL] =
                new ComObject("InstallSpeed", 0, ComUnitType.PERCENT, 122, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 122
            
            // The compare-speed entries 130 to 133 form a writable NOCATEGORY group. The value,
            // window and threshold are in SPEED and the filter time is in TIME.
            ComObjects[ComObjectType.VERGLEICHSDREHZAHL] =
                new ComObject("CompareSpeed", 0, ComUnitType.SPEED, 130, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 130
            
            ComObjects[ComObjectType.VERGLEICHSDREHZAHLFENSTER] =
                new ComObject("CompareSpeedMeldefenster", 0, ComUnitType.SPEED, 131, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 131
            
            ComObjects[ComObjectType.VERGLEICHSDREHZAHLFILTERZEIT] =
                new ComObject("CompareSpeedFiltertime", 0, ComUnitType.TIME, 132, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 132
            
            ComObjects[ComObjectType.VERGLEICHSDREHZAHLSCHWELLWERT] =
                new ComObject("CompareSpeedThreshold", 0, ComUnitType.SPEED, 133, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 133
            
            ComObjects[ComObjectType.POSCONTROLGAIN] =
                new ComObject("PosControlGain", 0, ComUnitType.GAIN, 146, 0, ComStatusFlags.NONE, CAT.CONTROLLERPARAMETERS); // 146
            
            // The positive and negative correction speeds at 152 and 153 are writable
            // CONTROLLERPARAMETERS. The unnumbered POSCONTROLMAXCORRECTIONSPEED near the end has
            // number 0 and NOCATEGORY.
            ComObjects[ComObjectType.POSCONTROLPOSSPEED] =
                new ComObject("MaxCorrectionSpeedPos", 0, ComUnitType.SPEED, 152, 0, ComStatusFlags.NONE, CAT.CONTROLLERPARAMETERS); // 152
            
            ComObjects[ComObjectType.POSCONTROLNEGSPEED] =
                new ComObject("MaxCorrectionSpeedNeg", 0, ComUnitType.SPEED, 153, 0, ComStatusFlags.NONE, CAT.CONTROLLERPARAMETERS); // 153
            
            // Position values are split into High and Low entries one number apart, the High half
            // with POSH and the Low half with POSL. Here 154/155 hold the positive dead range and
            // 156/157 the negative one. Every High/Low position pair in this table follows the
            // same POSH/POSL pattern.
            ComObjects[ComObjectType.POSCONTROLDEADRANGEPOSH] =
                new ComObject("DeadRangePositiveHigh", 0, ComUnitType.POSH, 154, 0, ComStatusFlags.NONE, CAT.CONTROLLERPARAMETERS); // 154
            
            ComObjects[ComObjectType.POSCONTROLDEADRANGEPOSL] =
                new ComObject("DeadRangePositiveLow", 0, ComUnitType.POSL, 155, 0, ComStatusFlags.NONE, CAT.CONTROLLERPARAMETERS); // 155
            
            ComObjects[ComObjectType.POSCONTROLDEADRANGENEGH] =
                new ComObject("DeadRangeNegativeHigh", 0, ComUnitType.POSH, 156, 0, ComStatusFlags.NONE, CAT.CONTROLLERPARAMETERS); // 156
            
            ComObjects[ComObjectType.POSCONTROLDEADRANGENEGL] =
                new ComObject("DeadRangeNegativeLow", 0, ComUnitType.POSL, 157, 0, ComStatusFlags.NONE, CAT.CONTROLLERPARAMETERS); // 157

            ComObjects[ComObjectType.DREHZAHLSCHLEPPFEHLERFILTERED] =
                new ComObject("SpeedFollowingError", 0, ComUnitType.POS, 168, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 168


            // The compare-following-error entries run negative high/low at 172/173, then positive
            // high/low at 174/175, then the filter time at 176. The compare-destination block at
            // 179 to 183 repeats this layout.
            ComObjects[ComObjectType.VERGLEICHSSCHLEPPFEHLERNEGH] =
                new ComObject("CompareFollowingErrorNegativeHigh", 0, ComUnitType.POSH, 172, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 172
            
            ComObjects[ComObjectType.VERGLEICHSSCHLEPPFEHLERNEGL] =
                new ComObject("CompareFollowingErrorNegativeLow", 0, ComUnitType.POSL, 173, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 173
            
            ComObjects[ComObjectType.VERGLEICHSSCHLEPPFEHLERPOSH] =
                new ComObject("CompareFollowingErrorPositiveHigh", 0, ComUnitType.POSH, 174, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 174
            
            ComObjects[ComObjectType.VERGLEICHSSCHLEPPFEHLERPOSL] =
                new ComObject("CompareFollowingErrorPositiveLow", 0, ComUnitType.POSL, 175, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 175
            
            ComObjects[ComObjectType.VERGLEICHSSCHLEPPFEHLERFILTERZEIT] =
                new ComObject("CompareFollowingErrorFiltertime", 0, ComUnitType.TIME, 176, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 176
            
            ComObjects[ComObjectType.VERGLEICHSZIELNEGH] =
                new ComObject("ComapreDestinationNegativeHigh", 0, ComUnitType.POSH, 179, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 179
            
            ComObjects[ComObjectType.VERGLEICHSZIELNEGL] =
                new ComObject("ComapreDestinationNegativeLow", 0, ComUnitType.POSL, 180, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 180
            
            ComObjects[ComObjectType.VERGLEICHSZIELPOSH] =
                new ComObject("ComapreDestinationPositiveHigh", 0, ComUnitType.POSH, 181, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 181
            
            ComObjects[ComObjectType.VERGLEICHSZIELPOSL] =
                new ComObject("ComapreDestinationPositiveLow", 0, ComUnitType.POSL, 182, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 182
            
            ComObjects[ComObjectType.VERGLEICHSZIELFILTERZEIT] =
                new ComObject("ComapreDestinationFiltertime", 0, ComUnitType.TIME, 183, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 183
            
            // The shutdown following-error pair 184/185 is filed under SAFETYPARAMETERS, unlike
            // the compare pairs just above.
            ComObjects[ComObjectType.SCHLEPPFEHLERGRENZEH] =
                new ComObject("ShutdownFollowingErrorHigh", 0, ComUnitType.POSH, 184, 0, ComStatusFlags.NONE, CAT.SAFETYPARAMETERS); // 184
            
            ComObjects[ComObjectType.SCHLEPPFEHLERGRENZEL] =
                new ComObject("ShutdownFollowingErrorLow", 0, ComUnitType.POSL, 185, 0, ComStatusFlags.NONE, CAT.SAFETYPARAMETERS); // 185
            
            // PostriggerControl at 192 carries no flags, unlike the index and array entries that
            // follow.
            ComObjects[ComObjectType.POSTRIGGERCONTROL] =
                new ComObject("PostriggerControl", 0, ComUnitType.NONE, 192, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 192
            
            // POINTER entries here sit next to ISARRAY entries: the position trigger index at 194
            // beside left/right at 196/197, and the rotor trigger index at 195 beside 198/199. The
            // same pairing appears for sub-errors (628/629), error actions (616 to 619) and
            // positions (1365 with 1424 onward).
            ComObjects[ComObjectType.POSTRIGGERINDEX] =
                new ComObject("PostriggerIndex", 0, ComUnitType.NONE, 194, 0, ComStatusFlags.POINTER, CAT.NOCATEGORY); // 194
            
            ComObjects[ComObjectType.ROTORTRIGGERINDEX] =
                new ComObject("RotortriggerIndex", 0, ComUnitType.NONE, 195, 0, ComStatusFlags.POINTER, CAT.NOCATEGORY); // 195
            
            // The position trigger arrays use POS while the rotor trigger arrays use ROTORANGLE,
            // so the left/right pairs differ in unit even though their flags match.
            ComObjects[ComObjectType.POSTRIGGERLEFT] =
                new ComObject("PostriggerLeft", 0, ComUnitType.POS, 196, 0, ComStatusFlags.ISARRAY, CAT.NOCATEGORY); // 196
            
            ComObjects[ComObjectType.POSTRIGGERRIGHT] =
                new ComObject("PostriggerRight", 0, ComUnitType.POS, 197, 0, ComStatusFlags.ISARRAY, CAT.NOCATEGORY); // 197
            
            ComObjects[ComObjectType.ROTORTRIGGERLEFT] =
                new ComObject("RotortriggerLeft", 0, ComUnitType.ROTORANGLE, 198, 0, ComStatusFlags.ISARRAY, CAT.NOCATEGORY); // 198
            
            ComObjects[ComObjectType.ROTORTRIGGERRIGHT] =
                new ComObject("RotortriggerRight", 0, ComUnitType.ROTORANGLE, 199, 0, ComStatusFlags.ISARRAY, CAT.NOCATEGORY); // 199

            // PowerFactorCorrection and BrakingResistorExt at 244/245 are plain writable
            // DEVICEPARAMETERS. The related I2t entries are read-only at 297 and 298.
            ComObjects[ComObjectType.PFCOPERATION] =
                new ComObject("PowerFactorCorrection", 0, ComUnitType.NONE, 244, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 244

            ComObjects[ComObjectType.BREMSWIDERSTAND] =
                new ComObject("BrakingResistorExt", 0, ComUnitType.NONE, 245, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 245

            // The overvoltage and undervoltage limits at 256/257 use VOLT and are writable
            // DEVICEPARAMETERS.
            ComObjects[ComObjectType.OVERVOLTAGE] =
                new ComObject("Overvoltage", 0, ComUnitType.VOLT, 256, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 256
            
            ComObjects[ComObjectType.UNDERVOLTAGE] =
                new ComObject("Undervoltage", 0, ComUnitType.VOLT, 257, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 257

            ComObjects[ComObjectType.I2TPFC] =
                new ComObject("I2tPFC", 0, ComUnitType.PERCENT, 297, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 297

            ComObjects[ComObjectType.I2TBREMSCHOPPER] =
                new ComObject("I2tBremschopper", 0, ComUnitType.PERCENT, 298, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 298

            // Selector numbers do not follow the A, B, C naming: TorqueSelectorB is 310, A is 312
            // and C is 314, with Refmux10 at 313 between them as NOCATEGORY. On the speed side, A
            // is 317, B is 321 and C is 322.
            ComObjects[ComObjectType.TORQUESELECTIONMATRIX] =
                new ComObject("TorqueSelectionMatrix", 0, ComUnitType.NONE, 308, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 308

            ComObjects[ComObjectType.TORQUESELECTORB] =
                new ComObject("TorqueSelectorB", 0, ComUnitType.NONE, 310, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 310

            ComObjects[ComObjectType.TORQUESELECTORA] =
                new ComObject("TorqueSelectorA", 0, ComUnitType.NONE, 312, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 312

            ComObjects[ComObjectType.REFMUX10] =
                new ComObject("Refmux10", 0, ComUnitType.NONE, 313, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 313

            ComObjects[ComObjectType.TORQUESELECTORC] =
                new ComObject("TorqueSelectorC", 0, ComUnitType.NONE, 314, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 314

            ComObjects[ComObjectType.SPEEDSELECTIONMATRIX] =
                new ComObject("SpeedSelectionMatrix", 0, ComUnitType.NONE, 316, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 316

            ComObjects[ComObjectType.SPEEDSELECTORA] =
                new ComObject("SpeedSelectorA", 0, ComUnitType.NONE, 317, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 317

            ComObjects[ComObjectType.SPEEDSELECTORB] =
                new ComObject("SpeedSelectorB", 0, ComUnitType.NONE, 321, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 321

            ComObjects[ComObjectType.SPEEDSELECTORC] =
                new ComObject("SpeedSelectorC", 0, ComUnitType.NONE, 322, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 322

            // The resolver selection entries are spread out. Speed-RPM selection at 324 and
            // commutation selection at 441 are DEVICEPARAMETERS, while actual-position selection
            // at 389 is NOCATEGORY.
            ComObjects[ComObjectType.RESOLVER_SELECTION_SPEEDRPM] =
                new ComObject("ResolverSelSpeedRPM", 0, ComUnitType.NONE, 324, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 324

            // Analogue-input scaling exists for three inputs in speed (326 to 328) and in torque
            // (332 to 334), but only for AIN0 in position (392). Each entry uses the unit of the
            // quantity it scales.
            ComObjects[ComObjectType.SPEEDSCALEAIN0] =
                new ComObject("SpeedSetpointAIN0", 0, ComUnitType.SPEED, 326, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 326

            ComObjects[ComObjectType.SPEEDSCALEAIN1] =
                new ComObject("SpeedSetpointAIN1", 0, ComUnitType.SPEED, 327, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 327

            ComObjects[ComObjectType.SPEEDSCALEAIN2] =
                new ComObject("SpeedSetpointAIN2", 0, ComUnitType.SPEED, 328, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 328

            ComObjects[ComObjectType.TORQUESCALEAIN0] =
                new ComObject("TorqueSetpointAIN0", 0, ComUnitType.TORQUE, 332, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 332

            ComObjects[ComObjectType.TORQUESCALEAIN1] =
                new ComObject("TorqueSetpointAIN1", 0, ComUnitType.TORQUE, 333, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 333

            ComObjects[ComObjectType.TORQUESCALEAIN2] =
                new ComObject("TorqueSetpointAIN2", 0, ComUnitType.TORQUE, 334, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 334
            
            // SpeedSetpoint uses SPEEDRPM while TorqueSetpoint uses TORQUE. The READONLY
            // SpeedSetpointIN at 378 also uses SPEEDRPM, not SPEED.
            ComObjects[ComObjectType.DREHZAHLSOLLWERT] =
                new ComObject("SpeedSetpoint",                 0, ComUnitType.SPEEDRPM, 338, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 338
            
            ComObjects[ComObjectType.DREHMOMENTSOLLWERT] =
                new ComObject("TorqueSetpoint",                0, ComUnitType.TORQUE,   344, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 344

            // The eight ramp entries 350 to 357 follow a fixed order: accel before decel and
            // positive before negative. Speed entries use ACCEL and come before the torque
            // entries, which use TORQUECHANGE.
            ComObjects[ComObjectType.DREHZAHLACCELPOS] =
                new ComObject("SpeedPositiveAccel",            0, ComUnitType.ACCEL,    350, 0, ComStatusFlags.NONE, CAT.RAMPPARAMETERS); // 350
            
            ComObjects[ComObjectType.DREHZAHLDECELPOS] =
                new ComObject("SpeedPositiveDecel",            0, ComUnitType.ACCEL,    351, 0, ComStatusFlags.NONE, CAT.RAMPPARAMETERS); // 351
            
            ComObjects[ComObjectType.DREHZAHLACCELNEG] =
                new ComObject("SpeedNegativeAccel",            0, ComUnitType.ACCEL,    352, 0, ComStatusFlags.NONE, CAT.RAMPPARAMETERS); // 352
            
            ComObjects[ComObjectType.DREHZAHLDECELNEG] =
                new ComObject("SpeedNegativeDecel",            0, ComUnitType.ACCEL,    353, 0, ComStatusFlags.NONE, CAT.RAMPPARAMETERS); // 353
            
            ComObjects[ComObjectType.TORQUEACCELPOS] =
                new ComObject("TorquePositiveAccel",           0, ComUnitType.TORQUECHANGE, 354, 0, ComStatusFlags.NONE, CAT.RAMPPARAMETERS); // 354
            
            ComObjects[ComObjectType.TORQUEDECELPOS] =
                new ComObject("TorquePositiveDecel",           0, ComUnitType.TORQUECHANGE, 355, 0, ComStatusFlags.NONE, CAT.RAMPPARAMETERS); // 355
            
            ComObjects[ComObjectType.TORQUEACCELNEG] =
                new ComObject("TorqueNegativeAccel",           0, ComUnitType.TORQUECHANGE, 356, 0, ComStatusFlags.NONE, CAT.RAMPPARAMETERS); // 356
            
            ComObjects[ComObjectType.TORQUEDECELNEG] =
                new ComObject("TorqueNegativeDecel",           0, ComUnitType.TORQUECHANGE, 357, 0, ComStatusFlags.NONE, CAT.RAMPPARAMETERS); // 357

            // These three safety entries at 358, 359 and 362 share SAFETYPARAMETERS but not a
            // unit: the two decelerations use ACCEL and OverSpeedProtection uses SPEED.
            ComObjects[ComObjectType.HWENDSWITCHDECEL] =
                new ComObject("HWLimitswitchDecel",            0, ComUnitType.ACCEL,    358, 0, ComStatusFlags.NONE, CAT.SAFETYPARAMETERS); // 358

            ComObjects[ComObjectType.NOTHALTDECEL] =
                new ComObject("QuickStopDecel",                0, ComUnitType.ACCEL,    359, 0, ComStatusFlags.NONE, CAT.SAFETYPARAMETERS); // 359

            ComObjects[ComObjectType.DURCHDREHSCHUTZ] =
                new ComObject("OverSpeedProtection",           0, ComUnitType.SPEED,    362, 0, ComStatusFlags.NONE, CAT.SAFETYPARAMETERS); // 362

            // SpeedActualFilter at 364 is a TIME value under CONTROLLERPARAMETERS, separate from
            // the READONLY speed readings at 377.
            ComObjects[ComObjectType.SPEEDACTUALFILTER] =
                new ComObject("SpeedActualFilter",             0, ComUnitType.TIME,     364, 0, ComStatusFlags.NONE, CAT.CONTROLLERPARAMETERS); // 364
            
            // SpeedActual and SpeedRPM both carry 377 with identical flags and differ only in
            // unit, SPEED versus SPEEDRPM. This is the same pattern as the two entries at 69.
            ComObjects[ComObjectType.SPEEDACTUAL] =
                new ComObject("SpeedActual",                   0, ComUnitType.SPEED,    377, 0, ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, CAT.NOCATEGORY); // 377
            
            ComObjects[ComObjectType.SPEEDRPM] =
                new ComObject("SpeedRPM",                      0, ComUnitType.SPEEDRPM, 377, 0, ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, CAT.NOCATEGORY); // 377
            
            ComObjects[ComObjectType.DREHZAHLSOLLWERTFILTERED] =
                new ComObject("SpeedSetpointIN",               0, ComUnitType.SPEEDRPM, 378, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 378

            ComObjects[ComObjectType.RESOLVER_SELECTION_ACTUALPOSITION] =
                new ComObject("ResolverSelActualPosition",     0, ComUnitType.NONE, 389, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 389

            ComObjects[ComObjectType.POSITIONSCALEAIN0] =
                new ComObject("PositionSetpointAIN0",          0, ComUnitType.POS,      392, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 392


            // TimeConstantSynchronousFilter at 408 is the only controller parameter numbered in
            // the 400s.
            ComObjects[ComObjectType.TIMECONSTANTSYNCHRONFILTER] =
                new ComObject("TimeConstantSynchronousFilter", 0, ComUnitType.TIME, 408, 0, ComStatusFlags.NONE, CAT.CONTROLLERPARAMETERS); // 408


            // The reference start-position offset is split into a POSH high half at 413 and a POSL
            // low half at 414, both under REFERENCE.
            ComObjects[ComObjectType.OFFSETREFPOSH] =
                new ComObject("OffsetStartpositionHigh",       0, ComUnitType.POSH,    413, 0, ComStatusFlags.NONE, CAT.REFERENCE); // 413
            
            ComObjects[ComObjectType.OFFSETREFPOSL] =
                new ComObject("OffsetStartpositionLow",        0, ComUnitType.POSL,    414, 0, ComStatusFlags.NONE, CAT.REFERENCE); // 414

            // PositionSetpoint at 426 and PositionActual at 427 are both READONLY POS values, but
            // only the actual value is flagged VOLATILE.
            ComObjects[ComObjectType.LAGESOLLWERT] =
                new ComObject("PositionSetpoint",              0, ComUnitType.POS,      426, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 426
            
            ComObjects[ComObjectType.POSACTUAL] =
                new ComObject("PositionActual",                0, ComUnitType.POS,      427, 0, ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, CAT.NOCATEGORY); // 427


            // Hall offset, Hall phase order, pole pairs, resolver offset and motor phase order
            // occupy 434 to 438 as writable DEVICEPARAMETERS. Only ResolverOffset has a unit,
            // ROTORANGLE, which MDATARESOLVEROFFSET near the end also uses.
            ComObjects[ComObjectType.HALL_OFFSET] =
                new ComObject("HallOffset",                    0, ComUnitType.NONE,    434, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 434
            
            ComObjects[ComObjectType.HALL_PHASEORDER] =
                new ComObject("HallPhaseOrder",                0, ComUnitType.NONE,    435, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 435
            
            ComObjects[ComObjectType.POLEPAIRS] =
                new ComObject("Polepairs",                     0, ComUnitType.NONE,    436, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 436
            
            ComObjects[ComObjectType.RESOLVEROFFSET] =
                new ComObject("ResolverOffset",                0, ComUnitType.ROTORANGLE, 437, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 437
            
            ComObjects[ComObjectType.MOTOR_PHASEORDER] =
                new ComObject("MotorPhaseOrder",               0, ComUnitType.NONE,    438, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 438

            // Resolver enabling and commutation selection at 440/441 are writable DEVICEPARAMETERS
            // with no unit.
            ComObjects[ComObjectType.RESOLVER_ENABLING] =
                new ComObject("ResolverEnabling",              0, ComUnitType.NONE,    440, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 440
            
            ComObjects[ComObjectType.RESOLVER_SELECTION_KOMMUTIER] =
                new ComObject("ResolverSelKommutier",          0, ComUnitType.NONE,    441, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 441
            
            // Setup and resolution each have a plain entry and an _X10 entry one number apart
            // (445/446 and 448/449), all writable DEVICEPARAMETERS without a unit.
            ComObjects[ComObjectType.RESOLVER_SETUP] =
                new ComObject("ResolverSetup",                 0, ComUnitType.NONE,    445, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 445
            
            ComObjects[ComObjectType.RESOLVER_SETUP_X10] =
                new ComObject("ResolverSetup_X10",             0, ComUnitType.NONE,    446, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 446

            ComObjects[ComObjectType.RESOLVER_RESOLUTION] =
                new ComObject("ResolverResolution",            0, ComUnitType.NONE,    448, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 448
            
            ComObjects[ComObjectType.RESOLVER_RESOLUTION_X10] =
                new ComObject("ResolverResolution_X10",        0, ComUnitType.NONE,    449, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 449

            // The numerator/denominator pairs for X2A, X2B and X10 occupy 456 to 461 in order,
            // numerator first. Unlike the application factor pairs from 826 onward, their second
            // argument is 0.
            ComObjects[ComObjectType.RESOLVER_NUMERATOR_X2A] =
                new ComObject("ResolverNumeratorX2A",          0, ComUnitType.NONE,    456, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 456

            ComObjects[ComObjectType.RESOLVER_DENOMINATOR_X2A] =
                new ComObject("ResolverDenominatorX2A",        0, ComUnitType.NONE,    457, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 457
            
            ComObjects[ComObjectType.RESOLVER_NUMERATOR_X2B] =
                new ComObject("ResolverNumeratorX2B",          0, ComUnitType.NONE,    458, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 458
            
            ComObjects[ComObjectType.RESOLVER_DENOMINATOR_X2B] =
                new ComObject("ResolverDenominatorX2B",        0, ComUnitType.NONE,    459, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 459
            
            ComObjects[ComObjectType.RESOLVER_NUMERATOR_X10] =
                new ComObject("ResolverNumeratorX10",          0, ComUnitType.NONE,    460, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 460
            
            ComObjects[ComObjectType.RESOLVER_DENOMINATOR_X10] =
                new ComObject("ResolverDenominatorX10",        0, ComUnitType.NONE,    461, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 461

            // ResolverAbsolutePosition at 465 is a READONLY POS value and, unlike PositionActual,
            // is not flagged VOLATILE.
            ComObjects[ComObjectType.RESOLVER_ABSOLUTE_POSITION] =
                new ComObject("ResolverAbsolutePosition",      0, ComUnitType.POS,     465, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 465
            
            // GEBERWINKELACTUAL uses ROTORANGLE and is READONLY; its name string is EncoderOffset,
            // which differs from its key.
            ComObjects[ComObjectType.GEBERWINKELACTUAL] =
                new ComObject("EncoderOffset",                 0, ComUnitType.ROTORANGLE, 472, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 472

            ComObjects[ComObjectType.MOTIDWSTATUS] =
                new ComObject("MOTIDWStatus",                  0, ComUnitType.NONE,    489, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 489

            // ResolverSendCommand at 490 is WRITEONLY and ResolverEncoderStatus at 491 is
            // READONLY. FSM (1872/1873) and Ident (2016/2017) use the same layout of a write-only
            // command beside a read-only status.
            ComObjects[ComObjectType.RESOLVER_SENDCOMMAND] =
                new ComObject("ResolverSendCommand",           0, ComUnitType.NONE,    490, 0, ComStatusFlags.WRITEONLY, CAT.NOCATEGORY); // 490

            ComObjects[ComObjectType.RESOLVER_ENCODERSTATUS] =
                new ComObject("ResolverEncoderStatus",         0, ComUnitType.NONE,    491, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 491
            
            // The two motor-parameter masks at 492/493 are writable and NOCATEGORY. Their name
            // strings use the same upper-case form as their keys.
            ComObjects[ComObjectType.MOTOR_PARAMETER_SAVE_MASK] =
                new ComObject("MOTOR_PARAMETER_SAVE_MASK",     0, ComUnitType.NONE,    492, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 492
            
            ComObjects[ComObjectType.MOTOR_PARAMETER_LOAD_MASK] =
                new ComObject("MOTOR_PARAMETER_LOAD_MASK",     0, ComUnitType.NONE,    493, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 493

            ComObjects[ComObjectType.CONTROLLERLOCKSTATUS] =
                new ComObject("ControllerLockStatus",          0, ComUnitType.NONE,    546, 0, ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, CAT.NOCATEGORY); // 546

            // The config words at 548/549 are writable DEVICEPARAMETERS. They are separate entries
            // from the write-only SetConfigword and ResetConfigword at 17/18.
            ComObjects[ComObjectType.CONFIGWORD224] =
                new ComObject("ConfigWord224",                 0, ComUnitType.NONE,    548, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 548
            
            ComObjects[ComObjectType.CONFIGWORD225] =
                new ComObject("ConfigWord225",                 0, ComUnitType.NONE,    549, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 549

            // OperationMode carries VOLATILE without READONLY. It is one of three such entries,
            // with DigitalOutputs at 1080 and FSMInputs at 1886.
            ComObjects[ComObjectType.BETRIEBSART] =
                new ComObject("OperationMode",                 0, ComUnitType.NONE,    564, 0, ComStatusFlags.VOLATILE, CAT.NOCATEGORY); // 564

            // The brake timing entries 570 to 572 all use TIME and are writable DEVICEPARAMETERS.
            // Their name strings are RunDelay, StopDelay and AutomaticBreak.
            ComObjects[ComObjectType.BREAKUNLOCKTIME] =
                new ComObject("RunDelay",                      0, ComUnitType.TIME,    570, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 570

            ComObjects[ComObjectType.BREAKLOCKTIME] =
                new ComObject("StopDelay",                     0, ComUnitType.TIME,    571, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 571

            ComObjects[ComObjectType.BREAKAUTOTIME] =
                new ComObject("AutomaticBreak",                0, ComUnitType.TIME,    572, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 572
            
            // HomingMethod at 574 has no unit and sits under REFERENCE with the start-position
            // offset and search range.
            ComObjects[ComObjectType.REFERENZMETHODE] =
                new ComObject("HomingMethod",                  0, ComUnitType.NONE,    574, 0, ComStatusFlags.NONE, CAT.REFERENCE); // 574

            // ClearErrors and ClearWarnings at 594/595 are WRITEONLY with no other flag.
            ComObjects[ComObjectType.CLEARERRORS] =
                new ComObject("ClearErrors",                   0, ComUnitType.NONE,    594, 0, ComStatusFlags.WRITEONLY, CAT.NOCATEGORY); // 594

            ComObjects[ComObjectType.CLEARWARNINGS] =
                new ComObject("ClearWarnings",                 0, ComUnitType.NONE,    595, 0, ComStatusFlags.WRITEONLY, CAT.NOCATEGORY); // 595
            
            // Three READONLY VOLATILE error words follow in sequence at 604 to 606. Their keys
            // name the ranges 1-32, 33-64 and 65-96, so 3 words of 32 cover 96 in total.
            ComObjects[ComObjectType.ERRORS_MAIN_1_32] =
                new ComObject("Errors1",                       0, ComUnitType.NONE,    604, 0, ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, CAT.NOCATEGORY); // 604
            
            ComObjects[ComObjectType.ERRORS_MAIN_33_64] =
                new ComObject("Errors2",                       0, ComUnitType.NONE,    605, 0, ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, CAT.NOCATEGORY); // 605
            
            ComObjects[ComObjectType.ERRORS_MAIN_65_96] =
                new ComObject("Errors3",                       0, ComUnitType.NONE,    606, 0, ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, CAT.NOCATEGORY); // 606

            // SubErrorsIndex at 628 is WRITEONLY and POINTER. The SubErrors array at 629 combines
            // READONLY, VOLATILE and ISARRAY, three flags on one entry.
            ComObjects[ComObjectType.ERRORS_SUB_ERROR_INDEX] =
                new ComObject("SubErrorsIndex",                0, ComUnitType.NONE,    628, 0, ComStatusFlags.WRITEONLY | ComStatusFlags.POINTER, CAT.NOCATEGORY); // 628

            ComObjects[ComObjectType.ERRORS_SUB_ERROR_0_9] =
                new ComObject("SubErrors",                     0, ComUnitType.NONE,    629, 0, ComStatusFlags.READONLY | ComStatusFlags.VOLATILE | ComStatusFlags.ISARRAY, CAT.NOCATEGORY); // 629

            // Error actions come as two index/array pairs, 616/617 and 618/619. The ErrorAction
            // array is writable while the ErrorMinAction array is READONLY.
            ComObjects[ComObjectType.ERRORACTIONINDEX] =
                new ComObject("ErrorActionIndex",              0, ComUnitType.NONE,    616, 0, ComStatusFlags.POINTER, CAT.ERRORMANAGEMENT); // 616

            ComObjects[ComObjectType.ERRORACTION] =
                new ComObject("ErrorAction",                   0, ComUnitType.NONE,    617, 0, ComStatusFlags.ISARRAY, CAT.ERRORMANAGEMENT); // 617

            ComObjects[ComObjectType.ERRORMINACTIONINDEX] =
                new ComObject("ErrorMinActionIndex",           0, ComUnitType.NONE,    618, 0, ComStatusFlags.POINTER, CAT.ERRORMANAGEMENT); // 618

            ComObjects[ComObjectType.ERRORMINACTION] =
                new ComObject("ErrorMinAction",                0, ComUnitType.NONE,    619, 0, ComStatusFlags.READONLY | ComStatusFlags.ISARRAY, CAT.ERRORMANAGEMENT); // 619

            // ErrorCount at 633 is READONLY and VOLATILE, while ErrorCode at 638 is READONLY with
            // NOREAD instead of VOLATILE.
            ComObjects[ComObjectType.ERRORCOUNT] =
                new ComObject("ErrorCount",                    0, ComUnitType.NONE,    633, 0, ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, CAT.NOCATEGORY); // 633

            ComObjects[ComObjectType.ERRORCODE] =
                new ComObject("ErrorCode",                     0, ComUnitType.NONE,    638, 0, ComStatusFlags.READONLY | ComStatusFlags.NOREAD, CAT.NOCATEGORY); // 638

            // SetDefault carries NOREAD and NOWRITE but not WRITEONLY, unlike the entries at 16 to
            // 18, which combine all three. AutoParam below has NOREAD only.
            ComObjects[ComObjectType.SETDEFAULT] =
                new ComObject("SetDefault",                    0, ComUnitType.NONE,    706, 0, ComStatusFlags.NOREAD | ComStatusFlags.NOWRITE, CAT.NOCATEGORY); // 706

            ComObjects[ComObjectType.AUTOPARAM] =
                new ComObject("AutoParam",                     0, ComUnitType.NONE,    712, 0, ComStatusFlags.NOREAD, CAT.NOCATEGORY); // 712

            // READ is a different ComStatusFlags member from READONLY. TorqueConstant uses it, as
            // do MotionType, the application factor pairs at 826 to 837, GearReduction and the
            // ARSType, ARSVersion and FSMSerialNumber strings.
            ComObjects[ComObjectType.TORQUECONSTANT] =
                new ComObject("TorqueConstant",                0, ComUnitType.TORQUECONSTANT, 716, 0, ComStatusFlags.READ, CAT.DEVICEPARAMETERS); // 716

            // The initialization state exists twice: at 720 here and as InitializationstateItem at
            // 1289. Both are writable APPLICATIONPARAMETERS without a unit.
            ComObjects[ComObjectType.INBETRIEBNAHMESTATUS] =
                new ComObject("Initializationstate",           0, ComUnitType.NONE,    720, 0, ComStatusFlags.NONE, CAT.APPLICATIONPARAMETERS); // 720

            // SerialNumber and ControllerType at 728/729 are READONLY yet filed under
            // APPLICATIONPARAMETERS, unlike the firmware entries that follow, which are
            // NOCATEGORY.
            ComObjects[ComObjectType.SERIALNUMBER] =
                new ComObject("SerialNumber",                  0, ComUnitType.NONE,    728, 0, ComStatusFlags.READONLY, CAT.APPLICATIONPARAMETERS); // 728

            ComObjects[ComObjectType.CONTROLLERTYPE] =
                new ComObject("ControllerType",                0, ComUnitType.NONE,    729, 0, ComStatusFlags.READONLY, CAT.APPLICATIONPARAMETERS); // 729

            // Firmware version, revision and sub-revision are three READONLY numbers at 732 to
            // 734. A separate ARSVersion STRING entry in the unnumbered block has number 0.
            ComObjects[ComObjectType.FWVERSION] =
                new ComObject("FWVersion",                     0, ComUnitType.NONE,    732, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 732

            ComObjects[ComObjectType.FWREVISION] =
                new ComObject("FWRevision",                    0, ComUnitType.NONE,    733, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 733

            ComObjects[ComObjectType.FWSUBREVISION] =
                new ComObject("FWSubRevision",                 0, ComUnitType.NONE,    734, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 734

            // The two technology-module type entries are not adjacent: they sit at 747 and 759,
            // both READONLY.
            ComObjects[ComObjectType.TYPTECHMODUL1] =
                new ComObject("TypTechnoModul1",               0, ComUnitType.NONE,    747, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 747
            
            ComObjects[ComObjectType.TYPTECHMODUL2] =
                new ComObject("TypTechnoModul2",               0, ComUnitType.NONE,    759, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 759

            // CustomerID is writable and grouped with the Ident entries under MOTORIDENT, although
            // its number, 783, is far from theirs.
            ComObjects[ComObjectType.CUSTOMERID] =
                new ComObject("CustomerID",                    0, ComUnitType.NONE,    783, 0, ComStatusFlags.NONE, CAT.MOTORIDENT); // 783

            // ControllerEnableLogic at 788 is a writable DEVICEPARAMETERS entry. The
            // ControllerEnable entry at 16 is WRITEONLY and NOCATEGORY.
            ComObjects[ComObjectType.REGLERFREIGABESELECTOR] =
                new ComObject("ControllerEnableLogic",         0, ComUnitType.NONE,    788, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 788

            // The UDP block 809 to 813 mixes units: timeout in TIME, address, subnet mask and
            // gateway in IPADDRESS, and port with no unit. All five are writable COMMPARAMETERS.
            ComObjects[ComObjectType.UDPTIMEOUT] =
                new ComObject("UDPTimeout",                    0, ComUnitType.TIME,    809, 0, ComStatusFlags.NONE, CAT.COMMPARAMETERS); // 809

            ComObjects[ComObjectType.UDPIPADDRESS] =
                new ComObject("UDPIPAddress",                  0, ComUnitType.IPADDRESS,   810, 0, ComStatusFlags.NONE, CAT.COMMPARAMETERS); // 810

            ComObjects[ComObjectType.UDPPORT] =
                new ComObject("UDPPort",                       0, ComUnitType.NONE,    811, 0, ComStatusFlags.NONE, CAT.COMMPARAMETERS); // 811

            ComObjects[ComObjectType.UDPSUBNETMASK] =
                new ComObject("UDPSubnetMask",                 0, ComUnitType.IPADDRESS,   812, 0, ComStatusFlags.NONE, CAT.COMMPARAMETERS); // 812

            ComObjects[ComObjectType.UDPGATEWAY] =
                new ComObject("UDPGateway",                    0, ComUnitType.IPADDRESS,   813, 0, ComStatusFlags.NONE, CAT.COMMPARAMETERS); // 813

            // MotionType carries READ rather than READONLY and has no unit.
            ComObjects[ComObjectType.MOTIONTYPE] =
                new ComObject("MotionType",                    0, ComUnitType.NONE,    822, 0, ComStatusFlags.READ, CAT.APPLICATIONPARAMETERS); // 822

            // The application factor pairs use nonzero second arguments: position 1 over 100,
            // speed 60 over 100 and acceleration 1 over 100. No denominator here gets 0 as its
            // second argument, unlike the resolver pairs at 456 to 461.
            ComObjects[ComObjectType.POSNUMERATOR] =
                new ComObject("PosFactorNumerator",            1, ComUnitType.NONE,    826, 0, ComStatusFlags.READ, CAT.APPLICATIONPARAMETERS); // 826

            ComObjects[ComObjectType.POSDENOMINATOR] =
                new ComObject("PosFactorDenominator",      100, ComUnitType.NONE,    827, 0, ComStatusFlags.READ, CAT.APPLICATIONPARAMETERS); // 827

            ComObjects[ComObjectType.SPEEDNUMERATOR] =
                new ComObject("SpeedFactorNumerator",      60, ComUnitType.NONE,    831, 0, ComStatusFlags.READ, CAT.APPLICATIONPARAMETERS); // 831

            ComObjects[ComObjectType.SPEEDDENOMINATOR] =
                new ComObject("SpeedFactorDenominator",    100, ComUnitType.NONE,    832, 0, ComStatusFlags.READ, CAT.APPLICATIONPARAMETERS); // 832

            ComObjects[ComObjectType.ACCELNUMERATOR] =
                new ComObject("AccelFactorNumerator",          1, ComUnitType.NONE,    836, 0, ComStatusFlags.READ, CAT.APPLICATIONPARAMETERS); // 836

            ComObjects[ComObjectType.ACCELDENOMINATOR] =
                new ComObject("AccelFactorDenominator",       100, ComUnitType.NONE,    837, 0, ComStatusFlags.READ, CAT.APPLICATIONPARAMETERS); // 837
            
            // The CANopen communication, baud rate, node base and options entries at 853 to 858
            // are writable DEVICEPARAMETERS. The node ID at 857 is READONLY and NOCATEGORY, and
            // the CANOPEN category is reserved for the 24702 to 24727 block.
            ComObjects[ComObjectType.CANOPENCOMM] =
                new ComObject("CANOpenComm",                    0, ComUnitType.NONE,    853, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 853
            
            ComObjects[ComObjectType.CANOPENBAUDRATE] =
                new ComObject("CANOpenBaudrate",                0, ComUnitType.NONE,    854, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 854
            
            ComObjects[ComObjectType.CANOPENNODEBASE] =
                new ComObject("CANOpenNodeBase",                0, ComUnitType.NONE,    855, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 855

            ComObjects[ComObjectType.CANOPENNODEID] =
                new ComObject("CANOpenNodeID",                  0, ComUnitType.NONE,    857, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 857
            
            ComObjects[ComObjectType.CANOPENOPTIONS] =
                new ComObject("CANOpenOptions",                 0, ComUnitType.NONE,    858, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 858
            
            ComObjects[ComObjectType.PROFICOMM] =
                new ComObject("ProfibusComm",                   65536, ComUnitType.NONE,    885, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 885
            
            // ProfibusBaudrate is READONLY, while the CANopen and Sercos baud rate entries are
            // writable.
            ComObjects[ComObjectType.PROFIBAUDRATE] =
                new ComObject("ProfibusBaudrate",               0, ComUnitType.NONE,    886, 0, ComStatusFlags.READONLY, CAT.DEVICEPARAMETERS); // 886
            
            ComObjects[ComObjectType.PROFIADDRESSBASE] =
                new ComObject("ProfibusAddressBase",            0, ComUnitType.NONE,    887, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 887
            
            // Bus addressing splits the same way across protocols: a writable base entry under
            // DEVICEPARAMETERS and a READONLY address or node ID under NOCATEGORY. The pairs are
            // 855/857, 887/889 and 919/922.
            ComObjects[ComObjectType.PROFIADDRESS] =
                new ComObject("ProfibusAddress",                0, ComUnitType.NONE,    889, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 889


            // ProfinetDIP is numbered 1906 although it is listed among the 9xx Profinet entries.
            // Each entry is stored and found by its key, so the order of these assignments does
            // not affect lookup.
            ComObjects[ComObjectType.PROFINETDIP] =
                new ComObject("ProfinetDIP",                    0, ComUnitType.NONE,    1906, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 1906

            // The Profinet name uses a POINTER entry at 936 and a plain data entry at 937 with no
            // ISARRAY flag. The ProfinetDeviceName STRING entry at the end has number 0.
            ComObjects[ComObjectType.PROFINETNAMEPOINTER] =
                new ComObject("ProfinetNamePointer",            0, ComUnitType.NONE,    936, 0, ComStatusFlags.POINTER, CAT.NOCATEGORY); // 936

            ComObjects[ComObjectType.PROFINETNAMEDATA] =
                new ComObject("ProfinetNameData",               0, ComUnitType.NONE,    937, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 937

            ComObjects[ComObjectType.PROFINETPROTOCOLL] =
                new ComObject("ProfinetProtocoll",              0, ComUnitType.NONE,    938, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 938

            // ProfinetProfiEnergy at 924 and ProfinetProtocoll at 938 are writable
            // DEVICEPARAMETERS, listed out of numeric order.
            ComObjects[ComObjectType.PROFINETPROFIENERGY] =
                new ComObject("ProfinetProfiEnergy",            0, ComUnitType.NONE,    924, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 924

            // The Profinet IP address, subnet mask and gateway at 932 to 934 use IPADDRESS like
            // the UDP entries at 810, 812 and 813. They are filed under DEVICEPARAMETERS rather
            // than COMMPARAMETERS.
            ComObjects[ComObjectType.PROFINETIPADDRESS] =
                new ComObject("ProfinetIPAddress",              0, ComUnitType.IPADDRESS,   932, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 932

            ComObjects[ComObjectType.PROFINETSUBNETMASK] =
                new ComObject("ProfinetSubnetmask",             0, ComUnitType.IPADDRESS,   933, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 933

            ComObjects[ComObjectType.PROFINETGATEWAY] =
                new ComObject("ProfinetGateway",                0, ComUnitType.IPADDRESS,   934, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 934

            // The MAC addresses come as three READONLY high/low pairs, for the bus and two ports,
            // at 926 to 931. They use no unit, not POSH/POSL.
            ComObjects[ComObjectType.PROFINETMACBUSH] =
                new ComObject("ProfinetMACBusH",                0, ComUnitType.NONE,    926, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 926

            ComObjects[ComObjectType.PROFINETMACBUSL] =
                new ComObject("ProfinetMACBusL",                0, ComUnitType.NONE,    927, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 927

            ComObjects[ComObjectType.PROFINETMACPORT1H] =
                new ComObject("ProfinetMACPort1H",              0, ComUnitType.NONE,    928, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 928

            ComObjects[ComObjectType.PROFINETMACPORT1L] =
                new ComObject("ProfinetMACPort1L",              0, ComUnitType.NONE,    929, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 929

            ComObjects[ComObjectType.PROFINETMACPORT2H] =
                new ComObject("ProfinetMACPort2H",              0, ComUnitType.NONE,    930, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 930

            ComObjects[ComObjectType.PROFINETMACPORT2L] =
                new ComObject("ProfinetMACPort2L",              0, ComUnitType.NONE,    931, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 931


            // The Sercos entries 917 to 923 follow the CANopen pattern. Communication, baud rate,
            // address base, light power and options are writable DEVICEPARAMETERS, while the
            // address at 922 is READONLY and NOCATEGORY.
            ComObjects[ComObjectType.SERCOSCOMM] =
                new ComObject("SercosComm",                     0, ComUnitType.NONE,    917, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 917

            ComObjects[ComObjectType.SERCOSBAUDRATE] =
                new ComObject("SercosBaudrate",                 0, ComUnitType.NONE,    918, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 918

            ComObjects[ComObjectType.SERCOSADDRESSBASE] =
                new ComObject("SercosAddressBase",              0, ComUnitType.NONE,    919, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 919

            ComObjects[ComObjectType.SERCOSLIGHTPOWER] =
                new ComObject("SercosLightpower",               0, ComUnitType.NONE,    920, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 920

            ComObjects[ComObjectType.SERCOSADDRESS] =
                new ComObject("SercosAddress",                  0, ComUnitType.NONE,    922, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 922

            ComObjects[ComObjectType.SERCOSOPTIONS] =
                new ComObject("SercosOptions",                  0, ComUnitType.NONE,    923, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 923
            
            // IOHControlBits at 944 is a writable DEVICEPARAMETERS entry with no unit.
            ComObjects[ComObjectType.IOHCONTROLBITS] =
                new ComObject("IOHControlBits",                 0, ComUnitType.NONE,    944, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 944

            // The three analogue input values at 960 to 962 are READONLY VOLT entries without
            // VOLATILE. DCLinkVoltage right after them adds VOLATILE.
            ComObjects[ComObjectType.AIN0ACTUALVALUE] =
                new ComObject("AIN0ActualValue",                0, ComUnitType.VOLT,    960, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 960
            
            ComObjects[ComObjectType.AIN1ACTUALVALUE] =
                new ComObject("AIN1ActualValue",                0, ComUnitType.VOLT,    961, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 961

            ComObjects[ComObjectType.AIN2ACTUALVALUE] =
                new ComObject("AIN2ActualValue",                0, ComUnitType.VOLT,    962, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 962

            ComObjects[ComObjectType.VOLTZWISCHENKREIS] =
                new ComObject("DCLinkVoltage",                  0, ComUnitType.VOLT,    963, 0, ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, CAT.NOCATEGORY); // 963

            // Offsets for all three analogue inputs exist at 1032 to 1034 in VOLT. Filter time and
            // safe zero, at 1056/1057, exist only for AIN0.
            ComObjects[ComObjectType.OFFSETAIN0] =
                new ComObject("OffsetAIN0",                     0, ComUnitType.VOLT,   1032, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1032

            ComObjects[ComObjectType.OFFSETAIN1] =
                new ComObject("OffsetAIN1",                     0, ComUnitType.VOLT,   1033, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1033

            ComObjects[ComObjectType.OFFSETAIN2] =
                new ComObject("OffsetAIN2",                     0, ComUnitType.VOLT,   1034, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1034

            ComObjects[ComObjectType.FILTERTIMEAIN0] =
                new ComObject("FilterTimeAIN0",                 0, ComUnitType.TIME,   1056, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1056

            ComObjects[ComObjectType.SAVEZEROAIN0] =
                new ComObject("SafeZeroAIN0",                   0, ComUnitType.VOLT,   1057, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1057

            // AnalogueOutRange and AnalogueOutResolution at 1064/1065 are READONLY VOLT values
            // under NOCATEGORY. The output settings that follow are writable IOCONFIGURATION.
            ComObjects[ComObjectType.AOUTRANGE] =
                new ComObject("AnalogueOutRange",               0, ComUnitType.VOLT,   1064, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 1064

            ComObjects[ComObjectType.AOUTRESOLUTION] =
                new ComObject("AnalogueOutResolution",          0, ComUnitType.VOLT,   1065, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 1065

            // Analogue output settings come as AOUT0/AOUT1 pairs at 1066 to 1073: function, scale,
            // fixed voltage and KO number. Only the fixed voltages carry a unit, VOLT.
            ComObjects[ComObjectType.FUNCTIONAOUT0] =
                new ComObject("AnalogueMonitorAOUT0",           0, ComUnitType.NONE,   1066, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1066

            ComObjects[ComObjectType.FUNCTIONAOUT1] =
                new ComObject("AnaloguemonitorAOUT1",           0, ComUnitType.NONE,   1067, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1067

            ComObjects[ComObjectType.SCALEAOUT0] =
                new ComObject("AnaloguemonitorScaleAOUT0",      0, ComUnitType.NONE,   1068, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1068

            ComObjects[ComObjectType.SCALEAOUT1] =
                new ComObject("AnaloguemonitorScaleAOUT1",      0, ComUnitType.NONE,   1069, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1069

            ComObjects[ComObjectType.FIXEDVOLTAGEAOUT0] =
                new ComObject("FixedVoltageAOUT0",              0, ComUnitType.VOLT,   1070, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1070

            ComObjects[ComObjectType.FIXEDVOLTAGEAOUT1] =
                new ComObject("FixedVoltageAOUT1",              0, ComUnitType.VOLT,   1071, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1071

            ComObjects[ComObjectType.AOUT0KONR] =
                new ComObject("AOUT0KONumber",                  0, ComUnitType.NONE,   1072, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1072

            ComObjects[ComObjectType.AOUT1KONR] =
                new ComObject("AOUT1KONumber",                  0, ComUnitType.NONE,   1073, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1073

            // The output actual values at 1074/1075 are READONLY VOLT and NOCATEGORY.
            ComObjects[ComObjectType.AOUT0ACTUALVALUE] =
                new ComObject("AOUT0ActualValue",               0, ComUnitType.VOLT,   1074, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 1074

            ComObjects[ComObjectType.AOUT1ACTUALVALUE] =
                new ComObject("AOUT1ActualValue",               0, ComUnitType.VOLT,   1075, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 1075

            // DigitalOutputs at 1080 is writable and VOLATILE, and DigitalInputs at 1100 is
            // READONLY and VOLATILE. DigitalOutputFunctions at 1092 is writable but NOCATEGORY,
            // unlike the digital-input assignments below.
            ComObjects[ComObjectType.DIGITALOUTPUTS] =
                new ComObject("DigitalOutputs",                 0, ComUnitType.NONE,   1080, 0, ComStatusFlags.VOLATILE, CAT.NOCATEGORY); // 1080

            ComObjects[ComObjectType.DIGITALOUTFUNCTIONS] =
                new ComObject("DigitalOutputFunctions",         0, ComUnitType.NONE,   1092, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 1092

            ComObjects[ComObjectType.DIGITALINPUTS] =
                new ComObject("DigitalInputs",                  0, ComUnitType.NONE,   1100, 0, ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, CAT.NOCATEGORY); // 1100

            // IOPinsUsed at 1108 and the digital-input assignments from 1110 to 1136 are writable
            // IOCONFIGURATION entries with no unit.
            ComObjects[ComObjectType.IOPINSUSED] =
                new ComObject("IOPinsUsed",                     0, ComUnitType.NONE,   1108, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1108

            // The eight position-select bits are numbered 1110 plus the bit: DiginPosBit0 is 1110,
            // DiginPosBit5 is 1110 + 5 = 1115, and DiginPosBit7 is 1117.
            ComObjects[ComObjectType.DIGINPOSSEL0] =
                new ComObject("DiginPosBit0",                   0, ComUnitType.NONE,   1110, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1110

            ComObjects[ComObjectType.DIGINPOSSEL1] =
                new ComObject("DiginPosBit1",                   0, ComUnitType.NONE,   1111, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1111

            ComObjects[ComObjectType.DIGINPOSSEL2] =
                new ComObject("DiginPosBit2",                   0, ComUnitType.NONE,   1112, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1112

            ComObjects[ComObjectType.DIGINPOSSEL3] =
                new ComObject("DiginPosBit3",                   0, ComUnitType.NONE,   1113, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1113

            ComObjects[ComObjectType.DIGINPOSSEL4] =
                new ComObject("DiginPosBit4",                   0, ComUnitType.NONE,   1114, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1114

            ComObjects[ComObjectType.DIGINPOSSEL5] =
                new ComObject("DiginPosBit5",                   0, ComUnitType.NONE,   1115, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1115

            ComObjects[ComObjectType.DIGINPOSSEL6] =
                new ComObject("DiginPosBit6",                   0, ComUnitType.NONE,   1116, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1116

            ComObjects[ComObjectType.DIGINPOSSEL7] =
                new ComObject("DiginPosBit7",                   0, ComUnitType.NONE,   1117, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1117

            // The remaining digital-input functions run from 1118 to 1136. Numbers 1120 to 1124
            // are not assigned in this table.
            ComObjects[ComObjectType.DIGINSAMPLE] =
                new ComObject("DiginSampleInput",               0, ComUnitType.NONE,   1118, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1118

            ComObjects[ComObjectType.DIGINSTARTPOS] =
                new ComObject("DiginStartPositioning",          0, ComUnitType.NONE,   1119, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1119

            ComObjects[ComObjectType.DIGINDIGITALHALT] =
                new ComObject("DigitalHalt",                    0, ComUnitType.NONE,   1125, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1125

            ComObjects[ComObjectType.DIGINTIPPZURUECK] =
                new ComObject("DiginJogNegative",               0, ComUnitType.NONE,   1126, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1126

            ComObjects[ComObjectType.DIGINTIPPVOR] =
                new ComObject("DiginJogPositive",               0, ComUnitType.NONE,   1127, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1127

            ComObjects[ComObjectType.DIGINREFSTART] =
                new ComObject("DiginRefStart",                  0, ComUnitType.NONE,   1128, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1128

            ComObjects[ComObjectType.DIGINHOME] =
                new ComObject("DiginGotoHome",                  0, ComUnitType.NONE,   1129, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1129

            ComObjects[ComObjectType.DIGINNEXT1] =
                new ComObject("DiginNEXT1",                     0, ComUnitType.NONE,   1130, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1130

            ComObjects[ComObjectType.DIGINNEXT2] =
                new ComObject("DiginNEXT2",                     0, ComUnitType.NONE,   1131, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1131

            ComObjects[ComObjectType.DIGINSTART] =
                new ComObject("DiginGotoStart",                 0, ComUnitType.NONE,   1132, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1132

            ComObjects[ComObjectType.DIGINSTOP] =
                new ComObject("DiginStop",                      0, ComUnitType.NONE,   1133, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1133

            ComObjects[ComObjectType.DIGINSTARTSTOP] =
                new ComObject("DiginStartStop",                 0, ComUnitType.NONE,   1134, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1134

            ComObjects[ComObjectType.DIGINREFSWITCH] =
                new ComObject("DiginRefSwitch",                 0, ComUnitType.NONE,   1135, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1135

            ComObjects[ComObjectType.DIGINEINRICHTEN] =
                new ComObject("DiginSetupMode",                 0, ComUnitType.NONE,   1136, 0, ComStatusFlags.NONE, CAT.IOCONFIGURATION); // 1136

            // The temperature warn and max thresholds at 1139/1140 are writable TEMP
            // DEVICEPARAMETERS.
            ComObjects[ComObjectType.TEMPWARNSCHWELLE] =
                new ComObject("TempWarnThreshold",              0, ComUnitType.TEMP,   1139, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 1139

            ComObjects[ComObjectType.TEMPSCHWELLE] =
                new ComObject("TempMaxThreshold",               0, ComUnitType.TEMP,   1140, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS); // 1140

            // Four sensor resistance entries use RESISTANCE and are NOCATEGORY: 1143, 1144, 1146
            // and 1147. Number 1145 is not assigned here.
            ComObjects[ComObjectType.TEMPRES25] =
                new ComObject("TempResistance25",               0, ComUnitType.RESISTANCE,   1143, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 1143

            ComObjects[ComObjectType.TEMPRES100] =
                new ComObject("TempResistance100",              0, ComUnitType.RESISTANCE,   1144, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 1144

            ComObjects[ComObjectType.TEMPRESBREAK] =
                new ComObject("TempResistanceBreak",            0, ComUnitType.RESISTANCE,   1146, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 1146

            ComObjects[ComObjectType.TEMPRESSHORT] =
                new ComObject("TempResistanceShort",            0, ComUnitType.RESISTANCE,   1147, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 1147

            // The motor, power stage and condenser temperatures at 1148 to 1150 are READONLY
            // VOLATILE TEMP values, while the thresholds above are writable.
            ComObjects[ComObjectType.TEMPMOTOR] =
                new ComObject("TempMotorActual",                0, ComUnitType.TEMP,   1148, 0, ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, CAT.NOCATEGORY); // 1148

            ComObjects[ComObjectType.TEMPLEISTUNG] =
                new ComObject("TempPowerstageActual"    ,       0, ComUnitType.TEMP,   1149, 0, ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, CAT.NOCATEGORY); // 1149

            ComObjects[ComObjectType.TEMPKONDENSATOR] =
                new ComObject("TempCondensator",                0, ComUnitType.TEMP,   1150, 0, ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, CAT.NOCATEGORY); // 1150

            // The trigger function block 1184 to 1187 is NOCATEGORY. Pointer, source and mask are
            // writable and only the status at 1187 is READONLY; TriggerFunctionPointer carries no
            // POINTER flag.
            ComObjects[ComObjectType.TRIGFUNCPTR] =
                new ComObject("TriggerFunctionPointer",         0, ComUnitType.NONE,   1184, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 1184

            ComObjects[ComObjectType.TRIGFUNCSRC] =
                new ComObject("TriggerFunctionSource",          0, ComUnitType.NONE,   1185, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 1185

            ComObjects[ComObjectType.TRIGFUNCMASK] =
                new ComObject("TriggerFunctionMask",            0, ComUnitType.NONE,   1186, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 1186

            ComObjects[ComObjectType.TRIGFUNCSTATUS] =
                new ComObject("TriggerFunctionStatus",          0, ComUnitType.NONE,   1187, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 1187

            // TempCurvePointer at 1188 is READONLY and has no POINTER flag. The curve entries
            // after it pair a writable RESISTANCE value at 1189 with a writable TEMP value at
            // 1190.
            ComObjects[ComObjectType.TEMPCURVEPOINTER] =
                new ComObject("TempCurvePointer",               0, ComUnitType.NONE,   1188, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 1188

            ComObjects[ComObjectType.TEMPCURVEENTRY_R] =
                new ComObject("curve_entry_R",                  0, ComUnitType.RESISTANCE,   1189, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 1189

            ComObjects[ComObjectType.TEMPCURVEENTRY_T] =
                new ComObject("curve_entry_T",                  0, ComUnitType.TEMP,   1190, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 1190

            // The application distance entries 1281 to 1287 are writable POS values under
            // APPLICATIONPARAMETERS. GearReduction at 1283, which uses FACTOR and READ, sits in
            // the middle of them.
            ComObjects[ComObjectType.TOTALDISTANCE] =
                new ComObject("TotalDistance",                  0, ComUnitType.POS,     1281, 0, ComStatusFlags.NONE, CAT.APPLICATIONPARAMETERS); // 1281

            ComObjects[ComObjectType.SECURITYDISTANCE] =
                new ComObject("SecurityDistance",               0, ComUnitType.POS,     1282, 0, ComStatusFlags.NONE, CAT.APPLICATIONPARAMETERS); // 1282

            ComObjects[ComObjectType.GEARREDUCTION] =
                new ComObject("GearReduction",                  0, ComUnitType.FACTOR, 1283, 0, ComStatusFlags.READ, CAT.APPLICATIONPARAMETERS); // 1283

            ComObjects[ComObjectType.HWENDSWITCH0] =
                new ComObject("HWEndswitch0",                   0, ComUnitType.POS,     1284, 0, ComStatusFlags.NONE, CAT.APPLICATIONPARAMETERS); // 1284

            ComObjects[ComObjectType.HWENDSWITCH1] =
                new ComObject("HWEndswitch1",                   0, ComUnitType.POS,     1285, 0, ComStatusFlags.NONE, CAT.APPLICATIONPARAMETERS); // 1285

            ComObjects[ComObjectType.HWREFSWITCH] =
                new ComObject("HWRefswitch",                    0, ComUnitType.POS,     1286, 0, ComStatusFlags.NONE, CAT.APPLICATIONPARAMETERS); // 1286

            ComObjects[ComObjectType.USABLEDISTANCE] =
                new ComObject("UsableDistance",                 0, ComUnitType.POS,     1287, 0, ComStatusFlags.NONE, CAT.APPLICATIONPARAMETERS); // 1287

            // NOCONVERSION appears on four entries: LinearUnitMaximumTorque here and the
            // unnumbered RefSpeed, LMUMAXIMUMSPEED and LMUMAXIMUMACCEL.
            ComObjects[ComObjectType.LINEARUNITMAXIMUMTORQUE] =
                new ComObject("LinearUnitMaximumTorque",        0, ComUnitType.TORQUE,  1288, 0, ComStatusFlags.NOCONVERSION, CAT.APPLICATIONPARAMETERS); // 1288

            ComObjects[ComObjectType.INBETRIEBNAHMESTATUSITEM] =
                new ComObject("InitializationstateItem",        0, ComUnitType.NONE,    1289, 0, ComStatusFlags.NONE, CAT.APPLICATIONPARAMETERS); // 1289

            // SynchronizationMode at 1315 is a writable APPLICATIONPARAMETERS entry with no unit.
            ComObjects[ComObjectType.SYNCMODE] =
                new ComObject("SynchronizationMode",            0, ComUnitType.NONE,    1315, 0, ComStatusFlags.NONE, CAT.APPLICATIONPARAMETERS); // 1315
            
            // StartPositionData and HomePositionData at 1320/1321 are writable POSITIONING entries
            // with neither a unit nor an array flag.
            ComObjects[ComObjectType.STARTPOSITIONDATA] =
                new ComObject("StartPositionData",              0, ComUnitType.NONE,    1320, 0, ComStatusFlags.NONE, CAT.POSITIONING); // 1320
            
            ComObjects[ComObjectType.HOMEPOSITIONDATA] =
                new ComObject("HomePositionData",               0, ComUnitType.NONE,    1321, 0, ComStatusFlags.NONE, CAT.POSITIONING); // 1321

            // The software end-switch limits are two POSH/POSL pairs, maximum at 1328/1329 and
            // minimum at 1330/1331, under SAFETYPARAMETERS. Their deceleration at 1332 uses ACCEL.
            ComObjects[ComObjectType.SWENDSWITCHMAXIMUMH] =
                new ComObject("SWEndswitchMaximumHigh",         0, ComUnitType.POSH,    1328, 0, ComStatusFlags.NONE, CAT.SAFETYPARAMETERS); // 1328
            
            ComObjects[ComObjectType.SWENDSWITCHMAXIMUML] =
                new ComObject("SWEndswitchMaximumLow",          0, ComUnitType.POSL,    1329, 0, ComStatusFlags.NONE, CAT.SAFETYPARAMETERS); // 1329
            
            ComObjects[ComObjectType.SWENDSWITCHMINIMUMH] =
                new ComObject("SWEndswitchMinimumHigh",         0, ComUnitType.POSH,    1330, 0, ComStatusFlags.NONE, CAT.SAFETYPARAMETERS); // 1330
            
            ComObjects[ComObjectType.SWENDSWITCHMINIMUML] =
                new ComObject("SWEndswitchMinimumLow",          0, ComUnitType.POSL,    1331, 0, ComStatusFlags.NONE, CAT.SAFETYPARAMETERS); // 1331

            ComObjects[ComObjectType.SWENDSWITCHMINDECEL] =
                new ComObject("PositioningRangeDecel",          0, ComUnitType.ACCEL,   1332, 0, ComStatusFlags.NONE, CAT.SAFETYPARAMETERS); // 1332

            // The reference search range is one POSH/POSL pair at 1336/1337 under REFERENCE.
            ComObjects[ComObjectType.REFSUCHBEREICHH] =
                new ComObject("SearchRangeHigh",                0, ComUnitType.POSH,    1336, 0, ComStatusFlags.NONE, CAT.REFERENCE); // 1336
            
            ComObjects[ComObjectType.REFSUCHBEREICHL] =
                new ComObject("SearchRangeLow",                 0, ComUnitType.POSL,    1337, 0, ComStatusFlags.NONE, CAT.REFERENCE); // 1337

            // The index pulse entries use ROTORANGLE1000, a unit no other entry here uses. The
            // measured distance at 1339 is READONLY while the minimum distance at 1340 is
            // writable.
            ComObjects[ComObjectType.NULLIMPULSDISTANCE] =
                new ComObject("IndexPulseDistance",             0, ComUnitType.ROTORANGLE1000,    1339, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 1339
            
            ComObjects[ComObjectType.NULLIMPULSMINDISTANCE] =
                new ComObject("IndexPulseMinDistance",          0, ComUnitType.ROTORANGLE1000,    1340, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 1340

            // Override at 1341 uses PERCENT and is filed under SAFETYPARAMETERS.
            ComObjects[ComObjectType.OVERRIDE] =
                new ComObject("Override",                       0, ComUnitType.PERCENT,    1341, 0, ComStatusFlags.NONE, CAT.SAFETYPARAMETERS); // 1341

            // RevDistance is numbered 1376 but is assigned before PositionPointer at 1365. Entries
            // are found by key, so this listing order has no effect on lookup.
            ComObjects[ComObjectType.REVDISTANCE] =
                new ComObject("RevDistance",                    0, ComUnitType.POS,    1376, 0, ComStatusFlags.NONE, CAT.POSITIONING); // 1376

            // PositionPointer carries POINTER, and the array entries listed after it from 1424 to
            // 1445 all carry ISARRAY.
            ComObjects[ComObjectType.POSITIONPOINTER] =
                new ComObject("PositionPointer",                0, ComUnitType.NONE,   1365, 0, ComStatusFlags.POINTER, CAT.POSITIONING); // 1365

            // Numbers in the position block are not contiguous: 1424 to 1435, then 1440 and 1442
            // to 1445. Numbers 1436 to 1439 and 1441 are unassigned here.
            ComObjects[ComObjectType.POSITIONCONTROLWORD] =
                new ComObject("PositionControlword",            0, ComUnitType.NONE,   1424, 0, ComStatusFlags.ISARRAY, CAT.POSITIONING); // 1424
                
            // PositionStatusword is the only READONLY array in the position block and the only one
            // there filed under NOCATEGORY.
            ComObjects[ComObjectType.POSITIONSTATUSWORD] =
                new ComObject("PositionStatusword",                0, ComUnitType.NONE,   1425, 0, ComStatusFlags.READONLY | ComStatusFlags.ISARRAY, CAT.NOCATEGORY); // 1425
                
            // PositionCurrentGain uses TORQUEFEEDFORWARD, a unit that appears only on this entry.
            ComObjects[ComObjectType.POSITIONCURRENTGAIN] =
                new ComObject("PositionCurrentGain",            0, ComUnitType.TORQUEFEEDFORWARD,   1426, 0, ComStatusFlags.ISARRAY, CAT.POSITIONING); // 1426
                
            ComObjects[ComObjectType.POSITIONSUCCESSOR] =
                new ComObject("PositionSuccessor",                0, ComUnitType.NONE,   1427, 0, ComStatusFlags.ISARRAY, CAT.POSITIONING); // 1427
                
            // The end position is a POSH/POSL pair at 1428/1429, and both halves are also flagged
            // ISARRAY.
            ComObjects[ComObjectType.POSITIONENDH] =
                new ComObject("PositionEndposHigh",                0, ComUnitType.POSH,   1428, 0, ComStatusFlags.ISARRAY, CAT.POSITIONING); // 1428
                
            ComObjects[ComObjectType.POSITIONENDL] =
                new ComObject("PositionEndposLow",                0, ComUnitType.POSL,   1429, 0, ComStatusFlags.ISARRAY, CAT.POSITIONING); // 1429
                
            // Speed and end speed at 1430/1431 use SPEED. Acceleration and deceleration at
            // 1432/1433 use ACCEL.
            ComObjects[ComObjectType.POSITIONSPEED] =
                new ComObject("PositionSpeed",                    0, ComUnitType.SPEED,   1430, 0, ComStatusFlags.ISARRAY, CAT.POSITIONING); // 1430
                
            ComObjects[ComObjectType.POSITIONENDSPEED] =
                new ComObject("PositionEndspeed",                0, ComUnitType.SPEED,   1431, 0, ComStatusFlags.ISARRAY, CAT.POSITIONING); // 1431
                
            // Number 1432 is shared with POSITIONACCELDECEL in the unnumbered block, which has no
            // ISARRAY flag and is NOCATEGORY. Keep the two numbers in step if either changes.
            ComObjects[ComObjectType.POSITIONACCEL] =
                new ComObject("PositionAccel",                    0, ComUnitType.ACCEL,   1432, 0, ComStatusFlags.ISARRAY, CAT.POSITIONING); // 1432
                
            ComObjects[ComObjectType.POSITIONDECEL] =
                new ComObject("PositionDecel",                    0, ComUnitType.ACCEL,   1433, 0, ComStatusFlags.ISARRAY, CAT.POSITIONING); // 1433
                
            // The two trigger conditions differ by unit: remaining distance at 1434 uses POS and
            // remaining time at 1435 uses TIME.
            ComObjects[ComObjectType.POSITIONRESTWEGTRIGGER] =
                new ComObject("PositionTriggerRemainingDistance",            0, ComUnitType.POS,   1434, 0, ComStatusFlags.ISARRAY, CAT.POSITIONING); // 1434
                
            ComObjects[ComObjectType.POSITIONRESTZEITTRIGGER] =
                new ComObject("PositionTriggerRemainingTime",                0, ComUnitType.TIME,   1435, 0, ComStatusFlags.ISARRAY, CAT.POSITIONING); // 1435
            
            // The start delay, jerk-free time and tolerance time at 1440, 1442 and 1445 all use
            // TIME.
            ComObjects[ComObjectType.POSITIONANFAHRVERZOEGERUNG] =
                new ComObject("PositionStartDelay",                0, ComUnitType.TIME,   1440, 0, ComStatusFlags.ISARRAY, CAT.POSITIONING); // 1440

            ComObjects[ComObjectType.POSITIONRUCKFREI] =
                new ComObject("PositionJerkFree",                0, ComUnitType.TIME,   1442, 0, ComStatusFlags.ISARRAY, CAT.POSITIONING); // 1442

            // PositionControlword2 at 1443 is an array of its own, separate from
            // PositionControlword at 1424.
            ComObjects[ComObjectType.POSITIONCONTROLWORD2] =
                new ComObject("PositionControlword2",            0, ComUnitType.NONE,   1443, 0, ComStatusFlags.ISARRAY, CAT.POSITIONING); // 1443

            // PositionTorqueThreshold at 1444 is the only TORQUE-unit entry in the position block.
            ComObjects[ComObjectType.POSITIONDREHMOMENTSCHWELLE] =
                new ComObject("PositionTorqueThreshold",         0, ComUnitType.TORQUE,   1444, 0, ComStatusFlags.ISARRAY, CAT.POSITIONING); // 1444

            ComObjects[ComObjectType.POSITIONTOLERANZZEIT] =
                new ComObject("PositionToleranceTime",           0, ComUnitType.TIME,   1445, 0, ComStatusFlags.ISARRAY, CAT.POSITIONING); // 1445
            
            // ISPART marks entries such as the product numbers, RALVITIAName2/3 and the SrvcUserData
            // block. RALVITIAName1 is flagged NONE while its continuation entries are flagged ISPART.
            ComObjects[ComObjectType.PRODNOMOTOR] =
                new ComObject("prodno_motor",                   0, ComUnitType.NONE,   1504, 0, ComStatusFlags.ISPART, CAT.APPLICATIONPARAMETERS); // 1504
            
            // The product-number entries are 1504 to 1507 and then 1514 for the limit switch, all
            // ISPART APPLICATIONPARAMETERS with no unit. The feed constants and names sit between
            // them.
            ComObjects[ComObjectType.PRODNOLINEARUNIT] =
                new ComObject("prodno_linearunit",              0, ComUnitType.NONE,   1505, 0, ComStatusFlags.ISPART, CAT.APPLICATIONPARAMETERS); // 1505
            
            ComObjects[ComObjectType.PRODNOGEARBOX] =
                new ComObject("prodno_gearbox",                 0, ComUnitType.NONE,   1506, 0, ComStatusFlags.ISPART, CAT.APPLICATIONPARAMETERS); // 1506
            
            ComObjects[ComObjectType.PRODNOTEMPSENSOR] =
                new ComObject("prodno_tempsensor",              0, ComUnitType.NONE,   1507, 0, ComStatusFlags.ISPART, CAT.APPLICATIONPARAMETERS); // 1507
            
            // The three feed constants at 1508 to 1510 use FEEDCONSTANT with 1 as second argument.
            // CANFeedConstant also gets the range 0.01 to 1000.0 once the table is complete.
            ComObjects[ComObjectType.TOTALFEEDCONSTANT] =
                new ComObject("TotalFeedConstant",              1, ComUnitType.FEEDCONSTANT,   1508, 0, ComStatusFlags.NONE, CAT.APPLICATIONPARAMETERS); // 1508
            
            ComObjects[ComObjectType.CANFEEDCONSTANT] =
                new ComObject("CANFeedConstant",                1, ComUnitType.FEEDCONSTANT,   1509, 0, ComStatusFlags.NONE, CAT.APPLICATIONPARAMETERS); // 1509
            
            ComObjects[ComObjectType.PROFIBUSFEEDCONSTANT] =
                new ComObject("ProfibusFeedConstant",           1, ComUnitType.FEEDCONSTANT,   1510, 0, ComStatusFlags.NONE, CAT.APPLICATIONPARAMETERS); // 1510

            // The three name entries use STRING. FileType, ARSType, ARSVersion, FSMSerialNumber,
            // ProfinetDeviceName and the four current-name entries near the end use the same unit.
            ComObjects[ComObjectType.ILMUNAME1] =
                new ComObject("RALVITIAName1",                      0, ComUnitType.STRING,   1511, 0, ComStatusFlags.NONE, CAT.APPLICATIONPARAMETERS); // 1511
            
            ComObjects[ComObjectType.ILMUNAME2] =
                new ComObject("RALVITIAName2",                      0, ComUnitType.STRING,   1512, 0, ComStatusFlags.ISPART, CAT.APPLICATIONPARAMETERS); // 1512
            
            ComObjects[ComObjectType.ILMUNAME3] =
                new ComObject("RALVITIAName3",                      0, ComUnitType.STRING,   1513, 0, ComStatusFlags.ISPART, CAT.APPLICATIONPARAMETERS); // 1513

            ComObjects[ComObjectType.PRODNOLIMITSWITCH] =
                new ComObject("prodno_limitswitch",             0, ComUnitType.NONE,   1514, 0, ComStatusFlags.ISPART, CAT.APPLICATIONPARAMETERS); // 1514

            // AxisType and TransmissionPosition at 1515/1516 are writable APPLICATIONPARAMETERS
            // without ISPART.
            ComObjects[ComObjectType.AXISTYPE] =
                new ComObject("AxisType",                       0, ComUnitType.NONE,   1515, 0, ComStatusFlags.NONE, CAT.APPLICATIONPARAMETERS); // 1515

            ComObjects[ComObjectType.TRANSMISSIONPOSITION] =
                new ComObject("TransmissionPosition",           0, ComUnitType.NONE,   1516, 0, ComStatusFlags.NONE, CAT.APPLICATIONPARAMETERS); // 1516

            // SrvcUserData1D to SrvcUserData2F are nineteen consecutive entries numbered 1517 to
            // 1535, all ISPART and NOCATEGORY, with no unit.
            ComObjects[ComObjectType.SRVCUSERDATA1D] =
                new ComObject("SrvcUserData1D",                 0, ComUnitType.NONE,   1517, 0, ComStatusFlags.ISPART, CAT.NOCATEGORY); // 1517
            
            ComObjects[ComObjectType.SRVCUSERDATA1E] =
                new ComObject("SrvcUserData1E",                 0, ComUnitType.NONE,   1518, 0, ComStatusFlags.ISPART, CAT.NOCATEGORY); // 1518
            
            ComObjects[ComObjectType.SRVCUSERDATA1F] =
                new ComObject("SrvcUserData1F",                 0, ComUnitType.NONE,   1519, 0, ComStatusFlags.ISPART, CAT.NOCATEGORY); // 1519
            
            ComObjects[ComObjectType.SRVCUSERDATA20] =
                new ComObject("SrvcUserData20",                 0, ComUnitType.NONE,   1520, 0, ComStatusFlags.ISPART, CAT.NOCATEGORY); // 1520
            
            ComObjects[ComObjectType.SRVCUSERDATA21] =
                new ComObject("SrvcUserData21",                 0, ComUnitType.NONE,   1521, 0, ComStatusFlags.ISPART, CAT.NOCATEGORY); // 1521
            
            ComObjects[ComObjectType.SRVCUSERDATA22] =
                new ComObject("SrvcUserData22",                 0, ComUnitType.NONE,   1522, 0, ComStatusFlags.ISPART, CAT.NOCATEGORY); // 1522
            
            ComObjects[ComObjectType.SRVCUSERDATA23] =
                new ComObject("SrvcUserData23",                 0, ComUnitType.NONE,   1523, 0, ComStatusFlags.ISPART, CAT.NOCATEGORY); // 1523
            
            ComObjects[ComObjectType.SRVCUSERDATA24] =
                new ComObject("SrvcUserData24",                 0, ComUnitType.NONE,   1524, 0, ComStatusFlags.ISPART, CAT.NOCATEGORY); // 1524
            
            ComObjects[ComObjectType.SRVCUSERDATA25] =
                new ComObject("SrvcUserData25",                 0, ComUnitType.NONE,   1525, 0, ComStatusFlags.ISPART, CAT.NOCATEGORY); // 1525
            
            ComObjects[ComObjectType.SRVCUSERDATA26] =
                new ComObject("SrvcUserData26",                 0, ComUnitType.NONE,   1526, 0, ComStatusFlags.ISPART, CAT.NOCATEGORY); // 1526
            
            ComObjects[ComObjectType.SRVCUSERDATA27] =
                new ComObject("SrvcUserData27",                 0, ComUnitType.NONE,   1527, 0, ComStatusFlags.ISPART, CAT.NOCATEGORY); // 1527
            
            ComObjects[ComObjectType.SRVCUSERDATA28] =
                new ComObject("SrvcUserData28",                 0, ComUnitType.NONE,   1528, 0, ComStatusFlags.ISPART, CAT.NOCATEGORY); // 1528
            
            ComObjects[ComObjectType.SRVCUSERDATA29] =
                new ComObject("SrvcUserData29",                 0, ComUnitType.NONE,   1529, 0, ComStatusFlags.ISPART, CAT.NOCATEGORY); // 1529
            
            ComObjects[ComObjectType.SRVCUSERDATA2A] =
                new ComObject("SrvcUserData2A",                 0, ComUnitType.NONE,   1530, 0, ComStatusFlags.ISPART, CAT.NOCATEGORY); // 1530
            
            ComObjects[ComObjectType.SRVCUSERDATA2B] =
                new ComObject("SrvcUserData2B",                 0, ComUnitType.NONE,   1531, 0, ComStatusFlags.ISPART, CAT.NOCATEGORY); // 1531
            
            ComObjects[ComObjectType.SRVCUSERDATA2C] =
                new ComObject("SrvcUserData2C",                 0, ComUnitType.NONE,   1532, 0, ComStatusFlags.ISPART, CAT.NOCATEGORY); // 1532
            
            ComObjects[ComObjectType.SRVCUSERDATA2D] =
                new ComObject("SrvcUserData2D",                 0, ComUnitType.NONE,   1533, 0, ComStatusFlags.ISPART, CAT.NOCATEGORY); // 1533
            
            ComObjects[ComObjectType.SRVCUSERDATA2E] =
                new ComObject("SrvcUserData2E",                 0, ComUnitType.NONE,   1534, 0, ComStatusFlags.ISPART, CAT.NOCATEGORY); // 1534
            
            ComObjects[ComObjectType.SRVCUSERDATA2F] =
                new ComObject("SrvcUserData2F",                 0, ComUnitType.NONE,   1535, 0, ComStatusFlags.ISPART, CAT.NOCATEGORY); // 1535
            
            // EthernetConfig at 1843 is the one COMMPARAMETERS entry outside the UDP block.
            ComObjects[ComObjectType.ETHCONFIG] =
                new ComObject("EthernetConfig",                 0, ComUnitType.NONE,   1843, 0, ComStatusFlags.NONE, CAT.COMMPARAMETERS); // 1843
            
            // FSMControl at 1872 is WRITEONLY and FSMStatus at 1873 is READONLY and VOLATILE.
            // FSMDiscrepancyTime at 1874 is a writable TIME value under SAFETYPARAMETERS.
            ComObjects[ComObjectType.FSMCONTROL] =
                new ComObject("FSMControl",                     0, ComUnitType.NONE,   1872, 0, ComStatusFlags.WRITEONLY, CAT.NOCATEGORY); // 1872
            
            ComObjects[ComObjectType.FSMSTATUS] =
                new ComObject("FSMStatus",                      0, ComUnitType.NONE,   1873, 0, ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, CAT.NOCATEGORY); // 1873
            
            ComObjects[ComObjectType.FSMDISKREPANZZEIT] =
                new ComObject("FSMDiscrepancyTime",             0, ComUnitType.TIME,  1874, 0, ComStatusFlags.NONE, CAT.SAFETYPARAMETERS); // 1874
            
            ComObjects[ComObjectType.FSMINPUTS] =
                new ComObject("FSMInputs",                      0, ComUnitType.NONE,   1886, 0, ComStatusFlags.VOLATILE, CAT.NOCATEGORY); // 1886
            
            ComObjects[ComObjectType.FSMTYP] =
                new ComObject("FSMTyp",                         0, ComUnitType.NONE,   1891, 0, ComStatusFlags.READONLY, CAT.SAFETYPARAMETERS); // 1891
            
            // The FSM serial number is held as three READONLY numeric parts at 1892 to 1894, high,
            // mid and low. A separate FSMSerialNumber STRING entry with number 0 sits in the
            // unnumbered block.
            ComObjects[ComObjectType.FSMSERIALNRHI] =
                new ComObject("FSMSerialNumberHigh",            0, ComUnitType.NONE,   1892, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 1892
            
            ComObjects[ComObjectType.FSMSERIALNRMID] =
                new ComObject("FSMSerialNumberMid",         0, ComUnitType.NONE,   1893, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 1893
            
            ComObjects[ComObjectType.FSMSERIALNRLO] =
                new ComObject("FSMSerialNumberLow",         0, ComUnitType.NONE,   1894, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 1894
            
            // Both FSM revision entries are READONLY, but FSMHWRevision is filed under
            // SAFETYPARAMETERS while FSMSWRevision at 1896 is NOCATEGORY.
            ComObjects[ComObjectType.FSMHWREVISION] =
                new ComObject("FSMHWRevision",                  0, ComUnitType.NONE,   1895, 0, ComStatusFlags.READONLY, CAT.SAFETYPARAMETERS); // 1895
            
            ComObjects[ComObjectType.FSMSWREVISION] =
                new ComObject("FSMSWRevision",                  0, ComUnitType.NONE,   1896, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 1896
            
            // IdentControl at 2016 is WRITEONLY, and IdentStatus and IdentMOKStatus at 2017/2018
            // are READONLY. None of the three is under MOTORIDENT.
            ComObjects[ComObjectType.IDENTCONTROL] =
                new ComObject("IdentControl",                   0, ComUnitType.NONE,   2016, 0, ComStatusFlags.WRITEONLY, CAT.NOCATEGORY); // 2016
            
            ComObjects[ComObjectType.IDENTSTATUS] =
                new ComObject("IdentStatus",                    0, ComUnitType.NONE,   2017, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 2017
            
            ComObjects[ComObjectType.IDENTMOKSTATUS] =
                new ComObject("IdentMOKStatus",                 0, ComUnitType.NONE,   2018, 0, ComStatusFlags.READONLY, CAT.NOCATEGORY); // 2018
            
            // The ident travel distance is a POSH/POSL pair at 2020/2021. Speed, block-detect time
            // and moving timeout follow at 2022 to 2024.
            ComObjects[ComObjectType.IDENTTRAVELDISTH] =
                new ComObject("IdentTravelDistHigh",            0, ComUnitType.POSH,    2020, 0, ComStatusFlags.NONE, CAT.MOTORIDENT); // 2020
            
            ComObjects[ComObjectType.IDENTTRAVELDISTL] =
                new ComObject("IdentTravelDistLow",             0, ComUnitType.POSL,    2021, 0, ComStatusFlags.NONE, CAT.MOTORIDENT); // 2021
            
            ComObjects[ComObjectType.IDENTTRAVELSPEED] =
                new ComObject("IdentTravelSpeed",               0, ComUnitType.SPEED,    2022, 0, ComStatusFlags.NONE, CAT.MOTORIDENT); // 2022
            
            ComObjects[ComObjectType.IDENTBLOCKDETECTTIME] =
                new ComObject("IdentBlockDetectTime",           0, ComUnitType.TIME,  2023, 0, ComStatusFlags.NONE, CAT.MOTORIDENT); // 2023
            
            ComObjects[ComObjectType.IDENTMOVINGTIMEOUT] =
                new ComObject("IdentMovingTimeout",             0, ComUnitType.TIME,  2024, 0, ComStatusFlags.NONE, CAT.MOTORIDENT); // 2024

            // IdentDiracnRef uses SPEED and IdentDiracDuration uses TIME. Numbers 2025 and 2028
            // are not assigned here.
            ComObjects[ComObjectType.IDENTDIRACNREF] =
                new ComObject("IdentDiracnRef",                 0, ComUnitType.SPEED,    2026, 0, ComStatusFlags.NONE, CAT.MOTORIDENT); // 2026
            
            ComObjects[ComObjectType.IDENTDIRACDURATION] =
                new ComObject("IdentDiracDuration",             0, ComUnitType.TIME,  2027, 0, ComStatusFlags.NONE, CAT.MOTORIDENT); // 2027

            // IdentZDetectMin and IdentZDetectMax at 2029/2030 are READONLY PERCENT values, yet
            // they are still filed under MOTORIDENT.
            ComObjects[ComObjectType.IDENTZDETECTMIN] =
                new ComObject("IdentZDetectMin",                0, ComUnitType.PERCENT,    2029, 0, ComStatusFlags.READONLY, CAT.MOTORIDENT); // 2029
            
            ComObjects[ComObjectType.IDENTZDETECTMAX] =
                new ComObject("IdentZDetectMax",                0, ComUnitType.PERCENT,    2030, 0, ComStatusFlags.READONLY, CAT.MOTORIDENT); // 2030

            // CAN_VENDORID is the one entry numbered in the 4000s and uses fifth argument 1.
            ComObjects[ComObjectType.CAN_VENDORID] =
                new ComObject("CAN_VENDORID",                   0, ComUnitType.NONE,    4120, 1, ComStatusFlags.NONE, CAT.CANOPEN); // 4120

            // The CAN factor entries come in pairs that share one number and are told apart by the
            // fifth argument, 1 for the numerator and 2 for the divisor. The pairs are position
            // 24723, speed 24724 and acceleration 24727, and each entry takes 1 as second
            // argument.
            ComObjects[ComObjectType.CANPOSFACTORNUMERATOR] =
                new ComObject("CANPositionFactorNumerator",     1, ComUnitType.NONE,    24723, 1, ComStatusFlags.NONE, CAT.CANOPEN); // 24723

            ComObjects[ComObjectType.CANPOSFACTORDIVISOR] =
                new ComObject("CANPositionFactorDivisor",       1, ComUnitType.NONE,    24723, 2, ComStatusFlags.NONE, CAT.CANOPEN); // 24723

            ComObjects[ComObjectType.CANSPEEDFACTORNUMERATOR] =
                new ComObject("CANSpeedFactorNumerator",        1, ComUnitType.NONE,    24724, 1, ComStatusFlags.NONE, CAT.CANOPEN); // 24724

            ComObjects[ComObjectType.CANSPEEDFACTORDIVISOR] =
                new ComObject("CANSpeedFactorDivisor",          1, ComUnitType.NONE,    24724, 2, ComStatusFlags.NONE, CAT.CANOPEN); // 24724

            ComObjects[ComObjectType.CANACCELFACTORNUMERATOR] =
                new ComObject("CANAccelFactorNumerator",        1, ComUnitType.NONE,    24727, 1, ComStatusFlags.NONE, CAT.CANOPEN); // 24727

            ComObjects[ComObjectType.CANACCELFACTORDIVISOR] =
                new ComObject("CANAccelFactorDivisor",          1, ComUnitType.NONE,    24727, 2, ComStatusFlags.NONE, CAT.CANOPEN); // 24727

            // The polarity, units and decimals entries use fifth argument 0 and DATASIZEBYTE.
            // DATASIZEBYTE appears only on these seven CANopen entries.
            ComObjects[ComObjectType.CANPOLARITYFLAGS] =
                new ComObject("CANPolarityFlags",               0, ComUnitType.NONE,   24702, 0, ComStatusFlags.DATASIZEBYTE, CAT.CANOPEN); // 24702

            // The three units entries carry nonzero second arguments, 2, 208 and 224. The decimals
            // entries further down use 0.
            ComObjects[ComObjectType.CANPOSUNITS] =
                new ComObject("CANPositionUnits",               2, ComUnitType.NONE,   24714, 0, ComStatusFlags.DATASIZEBYTE, CAT.CANOPEN); // 24714

            ComObjects[ComObjectType.CANSPEEDUNITS] =
                new ComObject("CANSpeedUnits",                208, ComUnitType.NONE,   24716, 0, ComStatusFlags.DATASIZEBYTE, CAT.CANOPEN); // 24716

            ComObjects[ComObjectType.CANACCELUNITS] =
                new ComObject("CANAccelUnits",                224, ComUnitType.NONE,   24718, 0, ComStatusFlags.DATASIZEBYTE, CAT.CANOPEN); // 24718

            // Only the decimals entries add SIGNEDVALUE. They are also the three entries whose
            // range is later set to -6 to 0, the only negative lower bounds in this method.
            ComObjects[ComObjectType.CANPOSDECIMALS] =
                new ComObject("CANPositionDecimals",            0, ComUnitType.NONE,   24713, 0, ComStatusFlags.DATASIZEBYTE | ComStatusFlags.SIGNEDVALUE, CAT.CANOPEN); // 24713

            ComObjects[ComObjectType.CANSPEEDDECIMALS] =
                new ComObject("CANSpeedDecimals",               0, ComUnitType.NONE,   24715, 0, ComStatusFlags.DATASIZEBYTE | ComStatusFlags.SIGNEDVALUE, CAT.CANOPEN); // 24715

            ComObjects[ComObjectType.CANACCELDECIMALS] =
                new ComObject("CANAccelDecimals",               0, ComUnitType.NONE,   24717, 0, ComStatusFlags.DATASIZEBYTE | ComStatusFlags.SIGNEDVALUE, CAT.CANOPEN); // 24717

            // The ingoing and outgoing shaft entries share 24721 with fifth arguments 1 and 2.
            // Both get the range 1 to 1000 after the table is built, and their second argument, 1,
            // sits at the bottom of that range.
            ComObjects[ComObjectType.CANANTRIEB] =
                new ComObject("CANIngoingShaft",                1, ComUnitType.NONE,   24721, 1, ComStatusFlags.NONE, CAT.CANOPEN); // 24721

            ComObjects[ComObjectType.CANABTRIEB] =
                new ComObject("CANOutgoingShaft",               1, ComUnitType.NONE,   24721, 2, ComStatusFlags.NONE, CAT.CANOPEN); // 24721

            // The CAN feed constant numerator and divisor share 24722 in the same 1/2 layout and
            // both take 1 as second argument. No range is set for them.
            ComObjects[ComObjectType.CANFEEDCONSTANTNUMERATOR] =
                new ComObject("CANFeedConstantNumerator",       1, ComUnitType.NONE,   24722, 1, ComStatusFlags.NONE, CAT.CANOPEN); // 24722

            ComObjects[ComObjectType.CANFEEDCONSTANTDIVISOR] =
                new ComObject("CANFeedConstantDivisor",         1, ComUnitType.NONE,   24722, 2, ComStatusFlags.NONE, CAT.CANOPEN); // 24722

            // The Profibus entries use fifth argument 4. The control and status words at 64/65 are
            // READONLY and VOLATILE and are the only entries with DATASIZEWORD.
            ComObjects[ComObjectType.PROFIBUSCONTROLWORD] =
                new ComObject("ProfibusControlWord",            0, ComUnitType.NONE,   64, 4, ComStatusFlags.READONLY | ComStatusFlags.VOLATILE | ComStatusFlags.DATASIZEWORD, CAT.NOCATEGORY); // 64

            ComObjects[ComObjectType.PROFIBUSSTATUSWORD] =
                new ComObject("ProfibusStatusWord",             0, ComUnitType.NONE,   65, 4, ComStatusFlags.READONLY | ComStatusFlags.VOLATILE | ComStatusFlags.DATASIZEWORD, CAT.NOCATEGORY); // 65

            // The gear and feed-constant numerator/divisor entries at 85 to 88 take 1 as second
            // argument, like the CAN factor pairs. They keep numerator and divisor at separate
            // numbers rather than sharing one.
            ComObjects[ComObjectType.PROFIBUSGEARNUMERATOR] =
                new ComObject("ProfibusGearNumerator",          1, ComUnitType.NONE,   85, 4, ComStatusFlags.NONE, CAT.PROFIBUS); // 85

            ComObjects[ComObjectType.PROFIBUSGEARDIVISOR] =
                new ComObject("ProfibusGearDivisor",            1, ComUnitType.NONE,   86, 4, ComStatusFlags.NONE, CAT.PROFIBUS); // 86

            ComObjects[ComObjectType.PROFIBUSFEEDCONSTANTNUMERATOR] =
                new ComObject("ProfibusFeedConstantNumerator",  1, ComUnitType.NONE,   87, 4, ComStatusFlags.NONE, CAT.PROFIBUS); // 87

            ComObjects[ComObjectType.PROFIBUSFEEDCONSTANTDIVISOR] =
                new ComObject("ProfibusFeedConstantDivisor",    1, ComUnitType.NONE,   88, 4, ComStatusFlags.NONE, CAT.PROFIBUS); // 88

            // Numbers 89 to 96 alternate between a plain index and a convert index for feed
            // constant, position, speed and acceleration, each with second argument 0.
            ComObjects[ComObjectType.PROFIBUSFEEDCONSTANTINDEX] =
                new ComObject("ProfibusFeedConstantIndex",      0, ComUnitType.NONE,   89, 4, ComStatusFlags.NONE, CAT.PROFIBUS); // 89

            ComObjects[ComObjectType.PROFIBUSFEEDCONSTANTCONVERTINDEX] =
                new ComObject("ProfibusFeedConstantConvertIndex",0,ComUnitType.NONE,   90, 4, ComStatusFlags.NONE, CAT.PROFIBUS); // 90

            ComObjects[ComObjectType.PROFIBUSPOSITIONINDEX] =
                new ComObject("ProfibusPositionIndex",          0, ComUnitType.NONE,   91, 4, ComStatusFlags.NONE, CAT.PROFIBUS); // 91

            ComObjects[ComObjectType.PROFIBUSPOSITIONCONVERTINDEX] =
                new ComObject("ProfibusPositionConvertIndex",   0, ComUnitType.NONE,   92, 4, ComStatusFlags.NONE, CAT.PROFIBUS); // 92

            ComObjects[ComObjectType.PROFIBUSSPEEDINDEX] =
                new ComObject("ProfibusSpeedIndex",             0, ComUnitType.NONE,   93, 4, ComStatusFlags.NONE, CAT.PROFIBUS); // 93

            ComObjects[ComObjectType.PROFIBUSSPEEDCONVERTINDEX] =
                new ComObject("ProfibusSpeedConvertIndex",      0, ComUnitType.NONE,   94, 4, ComStatusFlags.NONE, CAT.PROFIBUS); // 94

            ComObjects[ComObjectType.PROFIBUSACCELINDEX] =
                new ComObject("ProfibusAccelIndex",             0, ComUnitType.NONE,   95, 4, ComStatusFlags.NONE, CAT.PROFIBUS); // 95

            ComObjects[ComObjectType.PROFIBUSACCELCONVERTINDEX] =
                new ComObject("ProfibusAccelConvertIndex",      0, ComUnitType.NONE,   96, 4, ComStatusFlags.NONE, CAT.PROFIBUS); // 96

            //----------------------------------------------------------------------------------

            ComObjects[ComObjectType.FILETYPE] =
                new ComObject("FileType",                       0, ComUnitType.STRING,   0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            // Entries in this final block use number 0, except POSITIONACCELDECEL at 1432, which
            // is also the only one with a trailing number comment. FeedConstant uses FEEDCONSTANT,
            // like the three numbered feed constants at 1508 to 1510.
            ComObjects[ComObjectType.FEEDCONSTANT] =
                new ComObject("FeedConstant",                   0, ComUnitType.FEEDCONSTANT, 0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            // Speed and SpeedLimit use SPEEDRPM. SpeedLimitPositive and SpeedLimitNegative at
            // 120/121 use SPEED.
            ComObjects[ComObjectType.DREHZAHL] =
                new ComObject("Speed",                          0, ComUnitType.SPEEDRPM, 0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            // RefSpeed takes 10 as second argument, the only literal nonzero value in this block;
            // MAXPOSITIONS passes a constant. It is also one of the four NOCONVERSION entries.
            ComObjects[ComObjectType.REFSPEED] =
                new ComObject("RefSpeed",                      10, ComUnitType.SPEED,    0, 0, ComStatusFlags.NOCONVERSION, CAT.NOCATEGORY);

            // Torque, TorqueLimit and StartingTorque all use TORQUE with number 0 and no flags.
            ComObjects[ComObjectType.DREHMOMENT] =
                new ComObject("Torque",                         0, ComUnitType.TORQUE,   0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            ComObjects[ComObjectType.DREHZAHLGRENZE] =
                new ComObject("SpeedLimit",                     0, ComUnitType.SPEEDRPM, 0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            ComObjects[ComObjectType.DREHZAHLACCEL] =
                new ComObject("SpeedAccel",                     0, ComUnitType.ACCEL,    0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            ComObjects[ComObjectType.DREHMOMENTBEGRENZUNG] =
                new ComObject("TorqueLimit",                    0, ComUnitType.TORQUE,   0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            ComObjects[ComObjectType.ANFAHRMOMENT] =
                new ComObject("StartingTorque",                 0, ComUnitType.TORQUE,   0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            ComObjects[ComObjectType.POSCONTROLMAXCORRECTIONSPEED] =
                new ComObject("MaxCorrectionSpeed",             0, ComUnitType.SPEED,    0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            // The four selector entries and AOutMonitor have neither a unit nor flags.
            ComObjects[ComObjectType.TORQUESELECTOR] =
                new ComObject("Torqueselector",                 0, ComUnitType.NONE,     0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            ComObjects[ComObjectType.SPEEDLIMITSELECTOR] =
                new ComObject("SpeedlimitSelector",             0, ComUnitType.NONE,     0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            ComObjects[ComObjectType.SPEEDSELECTOR] =
                new ComObject("SpeedSelector",                  0, ComUnitType.NONE,     0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            ComObjects[ComObjectType.TORQUELIMITSELECTOR] =
                new ComObject("TorqueLimitselector",            0, ComUnitType.NONE,     0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            ComObjects[ComObjectType.AOUTMONITOR] =
                new ComObject("AOutMonitor",                    0, ComUnitType.NONE,     0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            // SpeedLimitActive and CheckTorqueActive also carry no unit or flags.
            ComObjects[ComObjectType.DREHZAHLGRENZEACTIVE] =
                new ComObject("SpeedLimitActive",               0, ComUnitType.NONE,     0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            ComObjects[ComObjectType.CHECKDREHMOMENTACTIVE] =
                new ComObject("CheckTorqueActive",              0, ComUnitType.NONE,     0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            // POSITIONACCELDECEL shares 1432 with POSITIONACCEL but uses NONE flags and
            // NOCATEGORY, so it lacks the ISARRAY flag the other entry carries.
            ComObjects[ComObjectType.POSITIONACCELDECEL] =
                new ComObject("PositionAccelDecel",             0, ComUnitType.ACCEL,   1432, 0, ComStatusFlags.NONE, CAT.NOCATEGORY); // 1432

            // ComRepeatTime and OfflineEdit have no unit and no flags, so ComRepeatTime is not
            // TIME-typed like the timing entries above.
            ComObjects[ComObjectType.COMREPEATTIME] =
                new ComObject("ComRepeatTime",                  0, ComUnitType.NONE,     0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            ComObjects[ComObjectType.OFFLINEEDIT] =
                new ComObject("OfflineEdit",                    0, ComUnitType.NONE,     0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            // ARSType is the one entry in this block filed under CONTROLLERPARAMETERS.
            // ProfinetDeviceName, under DEVICEPARAMETERS, is the only other categorized entry
            // here.
            ComObjects[ComObjectType.ARSTYPE] =
                new ComObject("ARSType",                        0, ComUnitType.STRING,   0, 0, ComStatusFlags.READ, CAT.CONTROLLERPARAMETERS);

            ComObjects[ComObjectType.ARSVERSION] =
                new ComObject("ARSVersion",                     0, ComUnitType.STRING,   0, 0, ComStatusFlags.READ, CAT.NOCATEGORY);

            ComObjects[ComObjectType.FSMSERIALNR] =
                new ComObject("FSMSerialNumber",                0, ComUnitType.STRING,   0, 0, ComStatusFlags.READ, CAT.NOCATEGORY);

            ComObjects[ComObjectType.LANGUAGE] =
                new ComObject("Language",                       0, ComUnitType.NONE,     0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            // The MDATA entries pass null as the name string and differ only in unit. Every
            // null-named entry in this method is NOCATEGORY with number 0.
            ComObjects[ComObjectType.MDATATORQUECONSTANT] =
                new ComObject(null,                             0, ComUnitType.TORQUECONSTANT, 0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            ComObjects[ComObjectType.MDATANOMINALCURRENT] =
                new ComObject(null,                             0, ComUnitType.CURRENTEFF, 0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            ComObjects[ComObjectType.MDATAMAXCURRENT] =
                new ComObject(null,                             0, ComUnitType.CURRENTEFF, 0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            ComObjects[ComObjectType.MDATADREHZAHLGRENZE] =
                new ComObject(null,                             0, ComUnitType.SPEEDRPM, 0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            // MOTORDREHZAHLGRENZE uses SPEEDRPM, the same unit as MDATADREHZAHLGRENZE just above.
            ComObjects[ComObjectType.MOTORDREHZAHLGRENZE] =
                new ComObject(null,                             0, ComUnitType.SPEEDRPM, 0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            ComObjects[ComObjectType.MDATARESOLVEROFFSET] =
                new ComObject(null,                             0, ComUnitType.ROTORANGLE, 0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            // The four current-name entries are null-named STRING entries. The first three get
            // their str text set to N/A after the ID loop.
            ComObjects[ComObjectType.CURRENTMOTORNAME] =
                new ComObject(null,                             0, ComUnitType.STRING,   0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            ComObjects[ComObjectType.CURRENTGBOXNAME] =
                new ComObject(null,                             0, ComUnitType.STRING,   0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            ComObjects[ComObjectType.CURRENTLMUNAME] =
                new ComObject(null,                             0, ComUnitType.STRING,   0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            ComObjects[ComObjectType.CURRENTLIMITSWITCHNAME] =
                new ComObject(null,                             0, ComUnitType.STRING,   0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            // LMUMAXIMUMSPEED and LMUMAXIMUMACCEL are the null-named NOCONVERSION entries, in
            // SPEED and ACCEL.
            ComObjects[ComObjectType.LMUMAXIMUMSPEED] =
                new ComObject(null,                             0, ComUnitType.SPEED,    0, 0, ComStatusFlags.NOCONVERSION, CAT.NOCATEGORY);

            ComObjects[ComObjectType.LMUMAXIMUMACCEL] =
                new ComObject(null,                             0, ComUnitType.ACCEL,    0, 0, ComStatusFlags.NOCONVERSION, CAT.NOCATEGORY);

            // VARIABLE is a null-named entry with no unit, flags or category.
            ComObjects[ComObjectType.VARIABLE] =
                new ComObject(null,                             0, ComUnitType.NONE,     0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            // MAXPOSITIONS is passed as the second argument, and the same constant bounds the
            // PositionData loop at the end of this method, so the stored value and the slot count
            // come from one source.
            ComObjects[ComObjectType.MAXPOSITIONS] =
                new ComObject(null,                  MAXPOSITIONS, ComUnitType.NONE,     0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            // REFERENZFLAGS is another null-named entry with no unit or flags.
            ComObjects[ComObjectType.REFERENZFLAGS] =
                new ComObject(null,                             0, ComUnitType.NONE,     0, 0, ComStatusFlags.NONE, CAT.NOCATEGORY);

            // ProfinetDeviceName is a named STRING entry with number 0; the Profinet name pointer
            // and data at 936/937 are separate entries.
            ComObjects[ComObjectType.PROFINETDEVICENAME] =
                new ComObject("ProfinetDeviceName",             0, ComUnitType.STRING,   0, 0, ComStatusFlags.NONE, CAT.DEVICEPARAMETERS);

            // Ranges are set only after every entry is stored, because each call looks up its key
            // in ComObjects; placed above the assignments, the lookup would find no entry for that
            // key. The shaft entries get 1 to 1000.
            ComObjects[ComObjectType.CANANTRIEB].SetMinMax(1, 1000);
            ComObjects[ComObjectType.CANABTRIEB].SetMinMax(1, 1000);
            // The feed constant range uses double literals, so its lower bound is the fraction
            // 0.01 while the other five ranges here are whole numbers. Its second argument, 1,
            // lies inside 0.01 to 1000.0.
            ComObjects[ComObjectType.CANFEEDCONSTANT].SetMinMax(0.01,1000.0);
            // The three decimals entries get -6 to 0, and their second argument, 0, is the upper
            // end of that range. These are the entries flagged SIGNEDVALUE.
            ComObjects[ComObjectType.CANPOSDECIMALS].SetMinMax(-6, 0);
            ComObjects[ComObjectType.CANSPEEDDECIMALS].SetMinMax(-6, 0);
            ComObjects[ComObjectType.CANACCELDECIMALS].SetMinMax(-6, 0);

            // Stamps each stored ComObject with the key it is stored under, so an object knows its
            // own ComObjectType; it runs after every assignment above, so none of them is skipped.
            // Writing v.Value.ID inside foreach changes the object, not the collection, so
            // enumeration continues. It compiles because ComObject is a reference type; a member
            // of a struct value could not be assigned this way.
            foreach(var v in ComObjects)
                v.Value.ID=v.Key;


            // Only the motor, gearbox and linear-unit name entries get the N/A text.
            // CURRENTLIMITSWITCHNAME keeps whatever str its constructor gave it.
            ComObjects[ComObjectType.CURRENTMOTORNAME].str = "N/A";
            ComObjects[ComObjectType.CURRENTGBOXNAME].str = "N/A";
            ComObjects[ComObjectType.CURRENTLMUNAME].str = "N/A";
            
            // Creates one PositionInfo for each slot from 0 to MAXPOSITIONS - 1, so PositionData
            // must hold at least MAXPOSITIONS slots. For a limit of 4, slots 0, 1, 2 and 3 are
            // filled, and each slot's Index equals its position.
            for (int idxPosition = 0; idxPosition < MAXPOSITIONS; idxPosition++)
            {
                // A new object is created on each pass, so no two slots share a PositionInfo, and
                // a change to one slot leaves the others untouched.
                PositionInfo posInfo = new PositionInfo();
                // Index is set before the object is stored, so every stored slot already carries
                // its own position when the loop ends.
                posInfo.Index = idxPosition;
                PositionData[idxPosition] = posInfo;
            }
                        
            // CheckObjects runs last, after the IDs, ranges, N/A texts and position slots are in
            // place, so whatever it examines sees the completed table.
            CheckObjects();
        }
    }
}
