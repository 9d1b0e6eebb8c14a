/*
 * Fills the service's registry of device communication objects. AddComObjectInfo calls
 * AddComObject once for each ComObjectType and gives each entry a raw type, a value type, status
 * flags, a unit, a device index, a sub-index, one extra integer and an XML category. The calls run
 * straight through in the order written, with no branching and no state read back, so the result
 * depends only on these literals. Entries are grouped by topic rather than sorted by index. A few
 * indices are registered twice under different object types, and a closing block passes index 0
 * throughout.
 */
using System;
using System.Management;
using log4net;
using log4net.Config;

namespace Item.Ralvitia.ObjectService
{
    public partial class ObjectService : IObjectService, IDisposable
    {
        /// <summary>
        /// Registers every entry with one AddComObject call per object type. An exception from any
        /// call stops the calls after it. Arguments keep one fixed order: object type, raw type,
        /// value type, status flags, unit, index, sub-index, an extra integer and XML category.
        /// Flags are combined with the | operator, and a literal 0 in the flags slot means no flag
        /// is set. The extra integer is nonzero for only a few entries, such as UDPPORT, the
        /// numerator and denominator pairs and REFSPEED.
        /// </summary>
        private void AddComObjectInfo()
        {
            // Indices 0x5e0 through 0x5ff form one contiguous run of 32 entries across this block
            // and the SRVCUSERDATA block below. The four product-number entries at the start carry
            // ISPART, keep int as both raw and value type, and are filed under
            // APPLICATIONPARAMETERS.
            this.AddComObject(ComObjectType.PRODNOMOTOR, typeof(int), typeof(int), ComStatusFlags.ISPART, ComUnitType.NONE, 0x5e0, 0, 0, XMLCategory.APPLICATIONPARAMETERS); 
            this.AddComObject(ComObjectType.PRODNOLINEARUNIT, typeof(int), typeof(int), ComStatusFlags.ISPART, ComUnitType.NONE, 0x5e1, 0, 0, XMLCategory.APPLICATIONPARAMETERS); 
            this.AddComObject(ComObjectType.PRODNOGEARBOX, typeof(int), typeof(int), ComStatusFlags.ISPART, ComUnitType.NONE, 0x5e2, 0, 0, XMLCategory.APPLICATIONPARAMETERS); 
            this.AddComObject(ComObjectType.PRODNOTEMPSENSOR, typeof(int), typeof(int), ComStatusFlags.ISPART, ComUnitType.NONE, 0x5e3, 0, 0, XMLCategory.APPLICATIONPARAMETERS); 
            // The three feed-constant entries share the FEEDCONSTANT unit and turn a raw int into
            // a double. Only TOTALFEEDCONSTANT is filed under APPLICATIONPARAMETERS; the CAN and
            // Profibus variants at 0x5e5 and 0x5e6 use NOCATEGORY.
            this.AddComObject(ComObjectType.TOTALFEEDCONSTANT, typeof(int), typeof(double), 0, ComUnitType.FEEDCONSTANT, 0x5e4, 0, 0, XMLCategory.APPLICATIONPARAMETERS); 
            this.AddComObject(ComObjectType.CANFEEDCONSTANT, typeof(int), typeof(double), 0, ComUnitType.FEEDCONSTANT, 0x5e5, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.PROFIBUSFEEDCONSTANT, typeof(int), typeof(double), 0, ComUnitType.FEEDCONSTANT, 0x5e6, 0, 0, XMLCategory.NOCATEGORY); 
            // The three name entries take an int raw type but a string value type. ILMUNAME1
            // passes no flags, while ILMUNAME2 and ILMUNAME3 carry ISPART, so copying one of these
            // lines to add a fourth means choosing the flag deliberately.
            this.AddComObject(ComObjectType.ILMUNAME1, typeof(int), typeof(string), 0, ComUnitType.NONE, 0x5e7, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.ILMUNAME2, typeof(int), typeof(string), ComStatusFlags.ISPART, ComUnitType.NONE, 0x5e8, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.ILMUNAME3, typeof(int), typeof(string), ComStatusFlags.ISPART, ComUnitType.NONE, 0x5e9, 0, 0, XMLCategory.NOCATEGORY); 
            // This product number keeps ISPART like those at 0x5e0-0x5e3 but is filed under
            // NOCATEGORY instead of APPLICATIONPARAMETERS.
            this.AddComObject(ComObjectType.PRODNOLIMITSWITCH, typeof(int), typeof(int), ComStatusFlags.ISPART, ComUnitType.NONE, 0x5ea, 0, 0, XMLCategory.NOCATEGORY); 
            // AXISTYPE and TRANSMISSIONPOSITION are plain int values with no flags and no unit,
            // unlike the ISPART entries on either side of them.
            this.AddComObject(ComObjectType.AXISTYPE, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x5eb, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.TRANSMISSIONPOSITION, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x5ec, 0, 0, XMLCategory.NOCATEGORY); 

            // The hex suffix of each SRVCUSERDATA name tracks its index by a fixed offset: index =
            // 0x5D0 + suffix. For example, SRVCUSERDATA1D gives 0x5D0 + 0x1D = 0x5ed, and
            // SRVCUSERDATA2F gives 0x5D0 + 0x2F = 0x5ff. All nineteen entries carry ISPART with
            // int raw and value types. A new member of this series should follow the same formula
            // and flags.
            this.AddComObject(ComObjectType.SRVCUSERDATA1D, typeof(int), typeof(int), ComStatusFlags.ISPART, ComUnitType.NONE, 0x5ed, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.SRVCUSERDATA1E, typeof(int), typeof(int), ComStatusFlags.ISPART, ComUnitType.NONE, 0x5ee, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.SRVCUSERDATA1F, typeof(int), typeof(int), ComStatusFlags.ISPART, ComUnitType.NONE, 0x5ef, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.SRVCUSERDATA20, typeof(int), typeof(int), ComStatusFlags.ISPART, ComUnitType.NONE, 0x5f0, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.SRVCUSERDATA21, typeof(int), typeof(int), ComStatusFlags.ISPART, ComUnitType.NONE, 0x5f1, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.SRVCUSERDATA22, typeof(int), typeof(int), ComStatusFlags.ISPART, ComUnitType.NONE, 0x5f2, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.SRVCUSERDATA23, typeof(int), typeof(int), ComStatusFlags.ISPART, ComUnitType.NONE, 0x5f3, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.SRVCUSERDATA24, typeof(int), typeof(int), ComStatusFlags.ISPART, ComUnitType.NONE, 0x5f4, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.SRVCUSERDATA25, typeof(int), typeof(int), ComStatusFlags.ISPART, ComUnitType.NONE, 0x5f5, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.SRVCUSERDATA26, typeof(int), typeof(int), ComStatusFlags.ISPART, ComUnitType.NONE, 0x5f6, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.SRVCUSERDATA27, typeof(int), typeof(int), ComStatusFlags.ISPART, ComUnitType.NONE, 0x5f7, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.SRVCUSERDATA28, typeof(int), typeof(int), ComStatusFlags.ISPART, ComUnitType.NONE, 0x5f8, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.SRVCUSERDATA29, typeof(int), typeof(int), ComStatusFlags.ISPART, ComUnitType.NONE, 0x5f9, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.SRVCUSERDATA2A, typeof(int), typeof(int), ComStatusFlags.ISPART, ComUnitType.NONE, 0x5fa, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.SRVCUSERDATA2B, typeof(int), typeof(int), ComStatusFlags.ISPART, ComUnitType.NONE, 0x5fb, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.SRVCUSERDATA2C, typeof(int), typeof(int), ComStatusFlags.ISPART, ComUnitType.NONE, 0x5fc, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.SRVCUSERDATA2D, typeof(int), typeof(int), ComStatusFlags.ISPART, ComUnitType.NONE, 0x5fd, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.SRVCUSERDATA2E, typeof(int), typeof(int), ComStatusFlags.ISPART, ComUnitType.NONE, 0x5fe, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.SRVCUSERDATA2F, typeof(int), typeof(int), ComStatusFlags.ISPART, ComUnitType.NONE, 0x5ff, 0, 0, XMLCategory.NOCATEGORY); 

            // From here the indices drop to low device parameter numbers. STATUSWORD combines
            // READONLY with NOREAD and VOLATILE. Together with the three entries after it, it is
            // the only group below 0x1018 that passes sub-index 1; the Profibus block further down
            // uses sub-index 4.
            this.AddComObject(ComObjectType.STATUSWORD, typeof(uint), typeof(uint), ComStatusFlags.READONLY | ComStatusFlags.NOREAD | ComStatusFlags.VOLATILE, ComUnitType.NONE, 0x0F, 0x01, 0, XMLCategory.NOCATEGORY); 
            // The entry uses sub-index 1 and is flagged neither read nor write.
            this.AddComObject(ComObjectType.REGLERFREIGABE, typeof(uint), typeof(uint), ComStatusFlags.NOREAD | ComStatusFlags.NOWRITE, ComUnitType.NONE, 0x10, 0x01, 0, XMLCategory.NOCATEGORY); 
            // WRITEONLY is combined here with both NOREAD and NOWRITE. The set and reset pair sits
            // at consecutive indices 0x11 and 0x12 with sub-index 1, the same layout as the status
            // and enable entries just above.
            this.AddComObject(ComObjectType.SETCONFIGWORD, typeof(int), typeof(int), ComStatusFlags.WRITEONLY | ComStatusFlags.NOREAD | ComStatusFlags.NOWRITE, ComUnitType.NONE, 0x11, 0x01, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.RESETCONFIGWORD, typeof(int), typeof(int), ComStatusFlags.WRITEONLY | ComStatusFlags.NOREAD | ComStatusFlags.NOWRITE, ComUnitType.NONE, 0x12, 0x01, 0, XMLCategory.NOCATEGORY); 
            // Cycle times convert a uint raw value into a double in TIME units. Only
            // CURRENTCYCLETIME is writable and filed under DEVICEPARAMETERS. The speed, position
            // and interpolator cycle times at 0x15-0x17 are READONLY and uncategorised, while the
            // three cycle factors at 0x18-0x1A stay writable uint values with no unit.
            this.AddComObject(ComObjectType.CURRENTCYCLETIME, typeof(uint), typeof(double), 0, ComUnitType.TIME, 0x14, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.SPEEDCYCLETIME, typeof(uint), typeof(double), ComStatusFlags.READONLY, ComUnitType.TIME, 0x15, 0x0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.POSCYCLETIME, typeof(uint), typeof(double), ComStatusFlags.READONLY, ComUnitType.TIME, 0x16, 0x0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.INTERPOLATORCYCLETIME, typeof(uint), typeof(double), ComStatusFlags.READONLY, ComUnitType.TIME, 0x17, 0x0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.SPEEDCYCLEFACTOR, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x18, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.POSCYCLEFACTOR, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x19, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.INTERPOLATORCYCLEFACTOR, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x1A, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            // Both motor current limits use the CURRENTEFF unit, not the CURRENT unit of the phase
            // and reactive current entries further down. Copying a current entry therefore means
            // picking the unit that matches the group.
            this.AddComObject(ComObjectType.MOTORMAXCURRENT, typeof(uint), typeof(double), 0, ComUnitType.CURRENTEFF, 0x26, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.MOTORNOMINALCURRENT, typeof(uint), typeof(double), 0, ComUnitType.CURRENTEFF, 0x27, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            // The gain and time of the current controller are the first CONTROLLERPARAMETERS
            // entries. Both take a uint raw type here, whereas SPEEDCONTROLGAIN and POSCONTROLGAIN
            // below take a signed int.
            this.AddComObject(ComObjectType.CURRENTGAIN, typeof(uint), typeof(double), 0, ComUnitType.GAIN, 0x2C, 0, 0, XMLCategory.CONTROLLERPARAMETERS); 
            this.AddComObject(ComObjectType.CURRENTTIME, typeof(uint), typeof(double), 0, ComUnitType.TIME, 0x2D, 0, 0, XMLCategory.CONTROLLERPARAMETERS); 
            // The reactive current gain and time constant are filed under SIGNALS, not
            // CONTROLLERPARAMETERS, even though they share GAIN and TIME units with the
            // current-controller pair above.
            this.AddComObject(ComObjectType.BLINDSTROMGAIN, typeof(uint), typeof(double), 0, ComUnitType.GAIN, 0x2E, 0, 0, XMLCategory.SIGNALS); 
            this.AddComObject(ComObjectType.BLINDSTROMTIMECONSTANT, typeof(uint), typeof(double), 0, ComUnitType.TIME, 0x2F, 0, 0, XMLCategory.SIGNALS); 
            // The torque comparison trio at 0x34-0x36 is filed under SIGNALS, while the matching
            // speed comparison entries at 0x82-0x85 use NOCATEGORY. The filter time is a uint in
            // TIME units, and the comparison value and window are signed ints in TORQUE units.
            this.AddComObject(ComObjectType.VERGLEICHSMOMENTFILTERZEIT, typeof(uint), typeof(double), 0, ComUnitType.TIME, 0x34, 0, 0, XMLCategory.SIGNALS); 
            this.AddComObject(ComObjectType.VERGLEICHSMOMENT, typeof(int), typeof(double), 0, ComUnitType.TORQUE, 0x35, 0, 0, XMLCategory.SIGNALS); 
            this.AddComObject(ComObjectType.VERGLEICHSMOMENTFENSTER, typeof(int), typeof(double), 0, ComUnitType.TORQUE, 0x36, 0, 0, XMLCategory.SIGNALS); 
            // BLINDSTROMSOLLWERT is writable. The run of current and power readings that follows,
            // from 0x3A to 0x46, is READONLY without VOLATILE, unlike SPEEDACTUAL and POSACTUAL
            // further down, which add VOLATILE.
            this.AddComObject(ComObjectType.BLINDSTROMSOLLWERT, typeof(int), typeof(double), 0, ComUnitType.CURRENT, 0x39, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.PHASENSTROMU, typeof(int), typeof(double), ComStatusFlags.READONLY, ComUnitType.CURRENT, 0x3A, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.PHASENSTROMV, typeof(int), typeof(double), ComStatusFlags.READONLY, ComUnitType.CURRENT, 0x3B, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.BLINDSTROMACTUAL, typeof(int), typeof(double), ComStatusFlags.READONLY, ComUnitType.CURRENT, 0x3D, 0, 0, XMLCategory.NOCATEGORY); 
            // Index 0x45 is registered again near the end as TORQUEACTUAL, with unit TORQUE and
            // the VOLATILE flag. The same index therefore appears under two object types that
            // differ in unit and flags.
            this.AddComObject(ComObjectType.CURRENTACTUAL, typeof(int), typeof(double), ComStatusFlags.READONLY, ComUnitType.CURRENT, 0x45, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.WIRKLEISTUNGACTUAL, typeof(int), typeof(double), ComStatusFlags.READONLY, ComUnitType.POWER, 0x46, 0, 0, XMLCategory.NOCATEGORY); 
            // I2TTIME is the only writable I2T entry. The load readings for the output stage and
            // motor here, and for PFC and brake chopper at 0x129 and 0x12A, are READONLY PERCENT
            // values converted from a signed int.
            this.AddComObject(ComObjectType.I2TTIME, typeof(uint), typeof(double), 0, ComUnitType.TIME, 0x49, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.I2TENDSTUFE, typeof(int), typeof(double), ComStatusFlags.READONLY, ComUnitType.PERCENT, 0x4A, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.I2TMOTOR, typeof(int), typeof(double), ComStatusFlags.READONLY, ComUnitType.PERCENT, 0x4B, 0, 0, XMLCategory.NOCATEGORY); 
            // A READONLY int status with no unit; MOTIDWSTATUS at 0x1E9 is registered with the
            // same arguments apart from its index.
            this.AddComObject(ComObjectType.MOTIDISTATUS, typeof(int), typeof(int), ComStatusFlags.READONLY, ComUnitType.NONE, 0x51, 0, 0, XMLCategory.NOCATEGORY); 
            // A bit field kept as a unitless int and filed under APPLICATIONPARAMETERS, apart from
            // the CONTROLLERPARAMETERS gains that follow. Index 0x60 is used again by
            // PROFIBUSACCELCONVERTINDEX, with sub-index 4 instead of 0.
            this.AddComObject(ComObjectType.SPEEDCONTROLBITS, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x60, 0, 0, XMLCategory.APPLICATIONPARAMETERS); 
            this.AddComObject(ComObjectType.SPEEDCONTROLGAIN, typeof(int), typeof(double), 0, ComUnitType.GAIN, 0x68, 0, 0, XMLCategory.CONTROLLERPARAMETERS); 
            this.AddComObject(ComObjectType.SPEEDCONTROLTIME, typeof(uint), typeof(double), 0, ComUnitType.TIME, 0x69, 0, 0, XMLCategory.CONTROLLERPARAMETERS); 
            // The speed following error is a READONLY SPEED reading. Its filtered counterpart at
            // 0xA8 uses the POS unit instead.
            this.AddComObject(ComObjectType.DREHZAHLSCHLEPPFEHLER, typeof(int), typeof(double), ComStatusFlags.READONLY, ComUnitType.SPEED, 0x6F, 0, 0, XMLCategory.NOCATEGORY); 
            // The positive and negative speed limits are the first SAFETYPARAMETERS entries,
            // signed ints converted to doubles in SPEED units.
            this.AddComObject(ComObjectType.DREHZAHLGRENZEPOSITIV, typeof(int), typeof(double), 0, ComUnitType.SPEED, 0x78, 0, 0, XMLCategory.SAFETYPARAMETERS); 
            this.AddComObject(ComObjectType.DREHZAHLGRENZENEGATIV, typeof(int), typeof(double), 0, ComUnitType.SPEED, 0x79, 0, 0, XMLCategory.SAFETYPARAMETERS); 
            // EINRICHTDREHZAHL uses PERCENT although the speed entries around it use SPEED, so its
            // value is scaled differently from its neighbours.
            this.AddComObject(ComObjectType.EINRICHTDREHZAHL, typeof(int), typeof(double), 0, ComUnitType.PERCENT, 0x7A, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.VERGLEICHSDREHZAHL, typeof(int), typeof(double), 0, ComUnitType.SPEED, 0x82, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.VERGLEICHSDREHZAHLFENSTER, typeof(int), typeof(double), 0, ComUnitType.SPEED, 0x83, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.VERGLEICHSDREHZAHLFILTERZEIT, typeof(uint), typeof(double), 0, ComUnitType.TIME, 0x84, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.VERGLEICHSDREHZAHLSCHWELLWERT, typeof(int), typeof(double), 0, ComUnitType.SPEED, 0x85, 0, 0, XMLCategory.NOCATEGORY); 
            // Position-controller entries occupy 0x92-0x9D. The dead ranges come as H/L pairs:
            // each H half is a signed int with unit POSH and each L half an unsigned uint with
            // unit POSL. Every H/L pair in this method follows that split, so a new pair should
            // keep it.
            this.AddComObject(ComObjectType.POSCONTROLGAIN, typeof(int), typeof(double), 0, ComUnitType.GAIN, 0x92, 0, 0, XMLCategory.CONTROLLERPARAMETERS); 
            this.AddComObject(ComObjectType.POSCONTROLPOSSPEED, typeof(int), typeof(double), 0, ComUnitType.SPEED, 0x98, 0, 0, XMLCategory.CONTROLLERPARAMETERS); 
            this.AddComObject(ComObjectType.POSCONTROLNEGSPEED, typeof(int), typeof(double), 0, ComUnitType.SPEED, 0x99, 0, 0, XMLCategory.CONTROLLERPARAMETERS); 
            this.AddComObject(ComObjectType.POSCONTROLDEADRANGEPOSH, typeof(int), typeof(double), 0, ComUnitType.POSH, 0x9A, 0, 0, XMLCategory.CONTROLLERPARAMETERS); 
            this.AddComObject(ComObjectType.POSCONTROLDEADRANGEPOSL, typeof(uint), typeof(double), 0, ComUnitType.POSL, 0x9B, 0, 0, XMLCategory.CONTROLLERPARAMETERS); 
            this.AddComObject(ComObjectType.POSCONTROLDEADRANGENEGH, typeof(int), typeof(double), 0, ComUnitType.POSH, 0x9C, 0, 0, XMLCategory.CONTROLLERPARAMETERS); 
            this.AddComObject(ComObjectType.POSCONTROLDEADRANGENEGL, typeof(uint), typeof(double), 0, ComUnitType.POSL, 0x9D, 0, 0, XMLCategory.CONTROLLERPARAMETERS); 
            // Despite its speed-related name, this READONLY entry uses the POS unit, not SPEED
            // like the unfiltered following error at 0x6F.
            this.AddComObject(ComObjectType.DREHZAHLSCHLEPPFEHLERFILTERED, typeof(int), typeof(double), ComStatusFlags.READONLY, ComUnitType.POS, 0xA8, 0, 0, XMLCategory.NOCATEGORY); 
            // Two comparison groups repeat one pattern: a NEG H/L pair, then a POS H/L pair, then
            // a uint filter time. The following-error group sits at 0xAC-0xB0 and the target group
            // at 0xB3-0xB7. In both, the NEG pair takes the lower indices.
            this.AddComObject(ComObjectType.VERGLEICHSSCHLEPPFEHLERNEGH, typeof(int), typeof(double), 0, ComUnitType.POSH, 0xAC, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.VERGLEICHSSCHLEPPFEHLERNEGL, typeof(uint), typeof(double), 0, ComUnitType.POSL, 0xAD, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.VERGLEICHSSCHLEPPFEHLERPOSH, typeof(int), typeof(double), 0, ComUnitType.POSH, 0xAE, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.VERGLEICHSSCHLEPPFEHLERPOSL, typeof(uint), typeof(double), 0, ComUnitType.POSL, 0xAF, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.VERGLEICHSSCHLEPPFEHLERFILTERZEIT, typeof(uint), typeof(double), 0, ComUnitType.TIME, 0xB0, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.VERGLEICHSZIELNEGH, typeof(int), typeof(double), 0, ComUnitType.POSH, 0xB3, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.VERGLEICHSZIELNEGL, typeof(uint), typeof(double), 0, ComUnitType.POSL, 0xB4, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.VERGLEICHSZIELPOSH, typeof(int), typeof(double), 0, ComUnitType.POSH, 0xB5, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.VERGLEICHSZIELPOSL, typeof(uint), typeof(double), 0, ComUnitType.POSL, 0xB6, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.VERGLEICHSZIELFILTERZEIT, typeof(uint), typeof(double), 0, ComUnitType.TIME, 0xB7, 0, 0, XMLCategory.NOCATEGORY); 
            // The following-error limit is the only H/L pair filed under SAFETYPARAMETERS in this
            // part of the list; the software end-switch pairs further down join it.
            this.AddComObject(ComObjectType.SCHLEPPFEHLERGRENZEH, typeof(int), typeof(double), 0, ComUnitType.POSH, 0xB8, 0, 0, XMLCategory.SAFETYPARAMETERS); 
            this.AddComObject(ComObjectType.SCHLEPPFEHLERGRENZEL, typeof(uint), typeof(double), 0, ComUnitType.POSL, 0xB9, 0, 0, XMLCategory.SAFETYPARAMETERS); 
            // POSTRIGGERCONTROL is a plain int word at 0xC0. The trigger index and bound entries
            // follow from 0xC2, skipping 0xC1.
            this.AddComObject(ComObjectType.POSTRIGGERCONTROL, typeof(int), typeof(int), 0, ComUnitType.NONE, 0xC0, 0, 0, XMLCategory.NOCATEGORY); 
            // POINTER entries come just before the ISARRAY entries beside them. The trigger
            // indices at 0xC2 and 0xC3 precede the four ISARRAY trigger bounds at 0xC4-0xC7, the
            // same layout used by the error tables and the position table further down.
            this.AddComObject(ComObjectType.POSTRIGGERINDEX, typeof(int), typeof(int), ComStatusFlags.POINTER, ComUnitType.NONE, 0xC2, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.ROTORTRIGGERINDEX, typeof(int), typeof(int), ComStatusFlags.POINTER, ComUnitType.NONE, 0xC3, 0, 0, XMLCategory.NOCATEGORY); 
            // Position bounds use the POS unit and rotor bounds the ROTORANGLE unit. All four turn
            // a raw int into a double and carry only ISARRAY, with no READONLY.
            this.AddComObject(ComObjectType.POSTRIGGERLEFT, typeof(int), typeof(double), ComStatusFlags.ISARRAY, ComUnitType.POS, 0xC4, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.POSTRIGGERRIGHT, typeof(int), typeof(double), ComStatusFlags.ISARRAY, ComUnitType.POS, 0xC5, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.ROTORTRIGGERLEFT, typeof(int), typeof(double), ComStatusFlags.ISARRAY, ComUnitType.ROTORANGLE, 0xC6, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.ROTORTRIGGERRIGHT, typeof(int), typeof(double), ComStatusFlags.ISARRAY, ComUnitType.ROTORANGLE, 0xC7, 0, 0, XMLCategory.NOCATEGORY); 
            // PFC operation and brake resistor are unitless int settings under DEVICEPARAMETERS,
            // next to the over- and undervoltage limits at 0x100 and 0x101 in VOLT.
            this.AddComObject(ComObjectType.PFCOPERATION, typeof(int), typeof(int), 0, ComUnitType.NONE, 0xF4, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.BREMSWIDERSTAND, typeof(int), typeof(int), 0, ComUnitType.NONE, 0xF5, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.OVERVOLTAGE, typeof(int), typeof(double), 0, ComUnitType.VOLT, 0x100, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.UNDERVOLTAGE, typeof(int), typeof(double), 0, ComUnitType.VOLT, 0x101, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            // These two I2T loads take the READONLY PERCENT form of the output stage and motor
            // entries at 0x4A and 0x4B.
            this.AddComObject(ComObjectType.I2TPFC, typeof(int), typeof(double), ComStatusFlags.READONLY, ComUnitType.PERCENT, 0x129, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.I2TBREMSCHOPPER, typeof(int), typeof(double), ComStatusFlags.READONLY, ComUnitType.PERCENT, 0x12A, 0, 0, XMLCategory.NOCATEGORY); 
            // The torque and speed selection entries are IOCONFIGURATION ints. Their letters do
            // not follow index order: B sits at 0x136, A at 0x138 and C at 0x13A. REFMUX10 between
            // them is uncategorised.
            this.AddComObject(ComObjectType.TORQUESELECTIONMATRIX, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x134, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.TORQUESELECTORB, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x136, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.TORQUESELECTORA, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x138, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.REFMUX10, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x139, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.TORQUESELECTORC, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x13A, 0, 0, XMLCategory.IOCONFIGURATION); 
            // The speed selectors follow the same scheme with the matrix at 0x13C, A at 0x13D and
            // then a jump to B at 0x141 and C at 0x142.
            this.AddComObject(ComObjectType.SPEEDSELECTIONMATRIX, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x13C, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.SPEEDSELECTORA, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x13D, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.SPEEDSELECTORB, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x141, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.SPEEDSELECTORC, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x142, 0, 0, XMLCategory.IOCONFIGURATION); 
            // Analog input scaling comes for three inputs: speed at 0x146-0x148 and torque at
            // 0x14C-0x14E. Position scaling exists only for AIN0, at 0x188.
            this.AddComObject(ComObjectType.SPEEDSCALEAIN0, typeof(int), typeof(double), 0, ComUnitType.SPEED, 0x146, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.SPEEDSCALEAIN1, typeof(int), typeof(double), 0, ComUnitType.SPEED, 0x147, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.SPEEDSCALEAIN2, typeof(int), typeof(double), 0, ComUnitType.SPEED, 0x148, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.TORQUESCALEAIN0, typeof(int), typeof(double), 0, ComUnitType.TORQUE, 0x14C, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.TORQUESCALEAIN1, typeof(int), typeof(double), 0, ComUnitType.TORQUE, 0x14D, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.TORQUESCALEAIN2, typeof(int), typeof(double), 0, ComUnitType.TORQUE, 0x14E, 0, 0, XMLCategory.IOCONFIGURATION); 
            // The speed setpoint uses SPEEDRPM rather than SPEED. Its filtered READONLY
            // counterpart at 0x17A uses SPEEDRPM as well, while the torque setpoint uses TORQUE.
            this.AddComObject(ComObjectType.DREHZAHLSOLLWERT, typeof(int), typeof(double), 0, ComUnitType.SPEEDRPM, 0x152, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.DREHMOMENTSOLLWERT, typeof(int), typeof(double), 0, ComUnitType.TORQUE, 0x158, 0, 0, XMLCategory.NOCATEGORY); 
            // Eight ramp entries fill consecutive indices 0x15E-0x165, speed ramps in ACCEL and
            // torque ramps in TORQUECHANGE. Each quartet runs accel positive, decel positive,
            // accel negative, decel negative, so 0x160 is the negative speed acceleration.
            this.AddComObject(ComObjectType.DREHZAHLACCELPOS, typeof(int), typeof(double), 0, ComUnitType.ACCEL, 0x15E, 0, 0, XMLCategory.RAMPPARAMETERS); 
            this.AddComObject(ComObjectType.DREHZAHLDECELPOS, typeof(int), typeof(double), 0, ComUnitType.ACCEL, 0x15F, 0, 0, XMLCategory.RAMPPARAMETERS); 
            this.AddComObject(ComObjectType.DREHZAHLACCELNEG, typeof(int), typeof(double), 0, ComUnitType.ACCEL, 0x160, 0, 0, XMLCategory.RAMPPARAMETERS); 
            this.AddComObject(ComObjectType.DREHZAHLDECELNEG, typeof(int), typeof(double), 0, ComUnitType.ACCEL, 0x161, 0, 0, XMLCategory.RAMPPARAMETERS); 
            this.AddComObject(ComObjectType.TORQUEACCELPOS, typeof(int), typeof(double), 0, ComUnitType.TORQUECHANGE, 0x162, 0, 0, XMLCategory.RAMPPARAMETERS); 
            this.AddComObject(ComObjectType.TORQUEDECELPOS, typeof(int), typeof(double), 0, ComUnitType.TORQUECHANGE, 0x163, 0, 0, XMLCategory.RAMPPARAMETERS); 
            this.AddComObject(ComObjectType.TORQUEACCELNEG, typeof(int), typeof(double), 0, ComUnitType.TORQUECHANGE, 0x164, 0, 0, XMLCategory.RAMPPARAMETERS); 
            this.AddComObject(ComObjectType.TORQUEDECELNEG, typeof(int), typeof(double), 0, ComUnitType.TORQUECHANGE, 0x165, 0, 0, XMLCategory.RAMPPARAMETERS); 
            // The end-switch and emergency-stop decelerations use ACCEL and DURCHDREHSCHUTZ uses
            // SPEED. All three are SAFETYPARAMETERS held as signed ints.
            this.AddComObject(ComObjectType.HWENDSWITCHDECEL, typeof(int), typeof(double), 0, ComUnitType.ACCEL, 0x166, 0, 0, XMLCategory.SAFETYPARAMETERS); 
            this.AddComObject(ComObjectType.NOTHALTDECEL, typeof(int), typeof(double), 0, ComUnitType.ACCEL, 0x167, 0, 0, XMLCategory.SAFETYPARAMETERS); 
            this.AddComObject(ComObjectType.DURCHDREHSCHUTZ, typeof(int), typeof(double), 0, ComUnitType.SPEED, 0x16A, 0, 0, XMLCategory.SAFETYPARAMETERS); 
            // A uint filter time in TIME units, like every TIME-unit entry in this method, all of
            // which take uint as the raw type.
            this.AddComObject(ComObjectType.SPEEDACTUALFILTER, typeof(uint), typeof(double), 0, ComUnitType.TIME, 0x16C, 0, 0, XMLCategory.CONTROLLERPARAMETERS); 
            // Index 0x179 is registered a second time near the end as SPEEDRPM with unit SPEEDRPM.
            // The same raw reading therefore appears under both the SPEED and the SPEEDRPM unit.
            this.AddComObject(ComObjectType.SPEEDACTUAL, typeof(int), typeof(double), ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, ComUnitType.SPEED, 0x179, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.DREHZAHLSOLLWERTFILTERED, typeof(int), typeof(double), ComStatusFlags.READONLY, ComUnitType.SPEEDRPM, 0x17A, 0, 0, XMLCategory.NOCATEGORY); 
            // A unitless uint selection code under DEVICEPARAMETERS, placed here by topic although
            // its index, 0x185, lies outside the resolver block at 0x1B2-0x1D8.
            this.AddComObject(ComObjectType.RESOLVER_SELECTION_ACTUALPOSITION, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x185, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.POSITIONSCALEAIN0, typeof(int), typeof(double), 0, ComUnitType.POS, 0x188, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.TIMECONSTANTSYNCHRONFILTER, typeof(uint), typeof(double), 0, ComUnitType.TIME, 0x198, 0, 0, XMLCategory.CONTROLLERPARAMETERS); 
            // The reference offset is an H/L pair filed under REFERENCE, with the same
            // signed-high, unsigned-low split as the other POSH/POSL pairs.
            this.AddComObject(ComObjectType.OFFSETREFPOSH, typeof(int), typeof(double), 0, ComUnitType.POSH, 0x19D, 0, 0, XMLCategory.REFERENCE); 
            this.AddComObject(ComObjectType.OFFSETREFPOSL, typeof(uint), typeof(double), 0, ComUnitType.POSL, 0x19E, 0, 0, XMLCategory.REFERENCE); 
            // The position setpoint is READONLY without VOLATILE, while the actual position at
            // 0x1AB adds VOLATILE, matching SPEEDACTUAL.
            this.AddComObject(ComObjectType.LAGESOLLWERT, typeof(int), typeof(double), ComStatusFlags.READONLY, ComUnitType.POS, 0x1AA, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.POSACTUAL, typeof(int), typeof(double), ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, ComUnitType.POS, 0x1AB, 0, 0, XMLCategory.NOCATEGORY); 
            // The Hall and resolver entries from 0x1B2 are DEVICEPARAMETERS. Offsets are signed
            // ints converted to ROTORANGLE doubles, while phase orders and pole pairs stay
            // unitless integers.
            this.AddComObject(ComObjectType.HALL_OFFSET, typeof(int), typeof(double), 0, ComUnitType.ROTORANGLE, 0x1B2, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.HALL_PHASEORDER, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x1B3, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.POLEPAIRS, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x1B4, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.RESOLVEROFFSET, typeof(int), typeof(double), 0, ComUnitType.ROTORANGLE, 0x1B5, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.MOTOR_PHASEORDER, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x1B6, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            // The resolver enabling, selection, setup and resolution words are unitless uint
            // values with uint as both raw and value type. The X10 variants sit one index after
            // their base entries.
            this.AddComObject(ComObjectType.RESOLVER_ENABLING, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x1B8, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.RESOLVER_SELECTION_KOMMUTIER, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x1B9, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.RESOLVER_SETUP, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x1BD, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.RESOLVER_SETUP_X10, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x1BE, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.RESOLVER_RESOLUTION, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x1C0, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.RESOLVER_RESOLUTION_X10, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x1C1, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            // The absolute position at 0x1D1 is registered between 0x1C1 and 0x1C8, a sign that
            // the list is not sorted by index. It keeps uint as its value type even though it
            // carries the POS unit.
            this.AddComObject(ComObjectType.RESOLVER_ABSOLUTE_POSITION, typeof(uint), typeof(uint), ComStatusFlags.READONLY, ComUnitType.POS, 0x1D1, 0, 0, XMLCategory.NOCATEGORY); 
            // Each of the three resolver ratios pairs a signed int numerator with an unsigned uint
            // denominator, at 0x1C8/0x1C9, 0x1CA/0x1CB and 0x1CC/0x1CD. A new ratio should keep
            // that split.
            this.AddComObject(ComObjectType.RESOLVER_NUMERATOR_X2A, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x1C8, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.RESOLVER_DENOMINATOR_X2A, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x1C9, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.RESOLVER_NUMERATOR_X2B, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x1CA, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.RESOLVER_DENOMINATOR_X2B, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x1CB, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.RESOLVER_NUMERATOR_X10, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x1CC, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.RESOLVER_DENOMINATOR_X10, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x1CD, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            // A READONLY encoder angle converted from int to a ROTORANGLE double, uncategorised
            // like the other live readings.
            this.AddComObject(ComObjectType.GEBERWINKELACTUAL, typeof(int), typeof(double), ComStatusFlags.READONLY, ComUnitType.ROTORANGLE, 0x1D8, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.MOTIDWSTATUS, typeof(int), typeof(int), ComStatusFlags.READONLY, ComUnitType.NONE, 0x1E9, 0, 0, XMLCategory.NOCATEGORY); 
            // The resolver command and status use uint on both sides. The command is WRITEONLY and
            // the status READONLY, at consecutive indices 0x1EA and 0x1EB.
            this.AddComObject(ComObjectType.RESOLVER_SENDCOMMAND, typeof(uint), typeof(uint), ComStatusFlags.WRITEONLY, ComUnitType.NONE, 0x1EA, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.RESOLVER_ENCODERSTATUS, typeof(uint), typeof(uint), ComStatusFlags.READONLY, ComUnitType.NONE, 0x1EB, 0, 0, XMLCategory.NOCATEGORY); 
            // The save and load masks are writable uint words without a category, at 0x1EC and
            // 0x1ED.
            this.AddComObject(ComObjectType.MOTOR_PARAMETER_SAVE_MASK, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x1EC, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.MOTOR_PARAMETER_LOAD_MASK, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x1ED, 0, 0, XMLCategory.NOCATEGORY); 
            // The lock status is READONLY and VOLATILE. The two configuration words after it carry
            // their own indices in their names, 0x224 and 0x225, and are writable
            // DEVICEPARAMETERS.
            this.AddComObject(ComObjectType.CONTROLLERLOCKSTATUS, typeof(uint), typeof(uint), ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, ComUnitType.NONE, 0x222, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.CONFIGWORD224, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x224, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.CONFIGWORD225, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x225, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            // The operating mode is a plain writable int with no category.
            this.AddComObject(ComObjectType.BETRIEBSART, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x234, 0, 0, XMLCategory.NOCATEGORY); 
            // The three brake times convert uint values to TIME doubles under DEVICEPARAMETERS, at
            // consecutive indices 0x23a-0x23c.
            this.AddComObject(ComObjectType.BREAKUNLOCKTIME, typeof(uint), typeof(double), 0, ComUnitType.TIME, 0x23a, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.BREAKLOCKTIME, typeof(uint), typeof(double), 0, ComUnitType.TIME, 0x23b, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.BREAKAUTOTIME, typeof(uint), typeof(double), 0, ComUnitType.TIME, 0x23c, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            // The reference method is a unitless int, the only non-H/L entry filed under
            // REFERENCE.
            this.AddComObject(ComObjectType.REFERENZMETHODE, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x23E, 0, 0, XMLCategory.REFERENCE); 
            // CLEARERRORS and CLEARWARNINGS, together with ERRORINDEX and ERRORS_SUB_ERROR_INDEX
            // below, are the four entries that carry OBSERVERALLOWED and CONTROLLERALLOWED. Both
            // clear commands are also WRITEONLY and spell out sub-index 0x0.
            this.AddComObject(ComObjectType.CLEARERRORS, typeof(int), typeof(int), ComStatusFlags.WRITEONLY | ComStatusFlags.OBSERVERALLOWED | ComStatusFlags.CONTROLLERALLOWED, ComUnitType.NONE, 0x252, 0x0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.CLEARWARNINGS, typeof(int), typeof(int), ComStatusFlags.WRITEONLY | ComStatusFlags.OBSERVERALLOWED | ComStatusFlags.CONTROLLERALLOWED, ComUnitType.NONE, 0x253, 0x0, 0, XMLCategory.NOCATEGORY); 
            // Three consecutive 32-bit words at 0x25C-0x25E. The name suffixes split 96 positions
            // into 1-32, 33-64 and 65-96, one word each. All three are READONLY and VOLATILE.
            this.AddComObject(ComObjectType.ERRORS_MAIN_1_32, typeof(int), typeof(int), ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, ComUnitType.NONE, 0x25C, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.ERRORS_MAIN_33_64, typeof(int), typeof(int), ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, ComUnitType.NONE, 0x25D, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.ERRORS_MAIN_65_96, typeof(int), typeof(int), ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, ComUnitType.NONE, 0x25E, 0, 0, XMLCategory.NOCATEGORY); 
            // The error-action tables use the POINTER and ISARRAY layout. The POINTER at 0x268
            // precedes the writable ERRORACTION array at 0x269, and the POINTER at 0x26a precedes
            // the READONLY ERRORMINACTION array at 0x26b. All four are filed under
            // ERRORMANAGEMENT.
            this.AddComObject(ComObjectType.ERRORACTIONINDEX, typeof(int), typeof(int), ComStatusFlags.POINTER, ComUnitType.NONE, 0x268, 0, 0, XMLCategory.ERRORMANAGEMENT); 
            this.AddComObject(ComObjectType.ERRORACTION, typeof(int), typeof(int), ComStatusFlags.ISARRAY, ComUnitType.NONE, 0x269, 0, 0, XMLCategory.ERRORMANAGEMENT); 
            this.AddComObject(ComObjectType.ERRORMINACTIONINDEX, typeof(int), typeof(int), ComStatusFlags.POINTER, ComUnitType.NONE, 0x26a, 0, 0, XMLCategory.ERRORMANAGEMENT); 
            this.AddComObject(ComObjectType.ERRORMINACTION, typeof(int), typeof(int), ComStatusFlags.READONLY | ComStatusFlags.ISARRAY, ComUnitType.NONE, 0x26b, 0, 0, XMLCategory.ERRORMANAGEMENT); 
            // The error buffer and sub-error list repeat the layout without a category. A POINTER
            // that also allows observer and controller access is followed by a READONLY ISARRAY
            // entry: 0x270 before 0x271, and 0x274 before 0x275. The sub-error array adds
            // VOLATILE.
            this.AddComObject(ComObjectType.ERRORINDEX, typeof(int), typeof(int), ComStatusFlags.POINTER | ComStatusFlags.OBSERVERALLOWED | ComStatusFlags.CONTROLLERALLOWED, ComUnitType.NONE, 0x270, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.ERRORBUFFER, typeof(int), typeof(int), ComStatusFlags.READONLY | ComStatusFlags.ISARRAY, ComUnitType.NONE, 0x271, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.ERRORS_SUB_ERROR_INDEX, typeof(int), typeof(int), ComStatusFlags.POINTER | ComStatusFlags.OBSERVERALLOWED | ComStatusFlags.CONTROLLERALLOWED, ComUnitType.NONE, 0x274, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.ERRORS_SUB_ERROR_0_9, typeof(int), typeof(int), ComStatusFlags.READONLY | ComStatusFlags.VOLATILE | ComStatusFlags.ISARRAY, ComUnitType.NONE, 0x275, 0, 0, XMLCategory.NOCATEGORY); 
            // The error count is READONLY and VOLATILE. The error code after it pairs READONLY
            // with NOREAD, the same combination used by STATUSWORD apart from VOLATILE.
            this.AddComObject(ComObjectType.ERRORCOUNT, typeof(int), typeof(int), ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, ComUnitType.NONE, 0x279, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.ERRORCODE, typeof(int), typeof(int), ComStatusFlags.READONLY | ComStatusFlags.NOREAD, ComUnitType.NONE, 0x27E, 0, 0, XMLCategory.NOCATEGORY); 
            // SETDEFAULT carries both NOREAD and NOWRITE, and AUTOPARAM only NOREAD. Both are
            // plain unitless ints.
            this.AddComObject(ComObjectType.SETDEFAULT, typeof(int), typeof(int), ComStatusFlags.NOREAD | ComStatusFlags.NOWRITE, ComUnitType.NONE, 0x2C2, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.AUTOPARAM, typeof(int), typeof(int), ComStatusFlags.NOREAD, ComUnitType.NONE, 0x2C8, 0, 0, XMLCategory.NOCATEGORY); 
            // READ is a separate flag from READONLY. It appears on TORQUECONSTANT, MOTIONTYPE, the
            // position, speed and acceleration numerators and denominators, GEARREDUCTION,
            // ARSTYPE, ARSVERSION and FSMSERIALNR.
            this.AddComObject(ComObjectType.TORQUECONSTANT, typeof(int), typeof(double), ComStatusFlags.READ, ComUnitType.TORQUECONSTANT, 0x2CC, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            // This status is an int under APPLICATIONPARAMETERS. The related entry at 0x509 takes
            // a uint raw type and an int value type.
            this.AddComObject(ComObjectType.INBETRIEBNAHMESTATUS, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x2D0, 0, 0, XMLCategory.APPLICATIONPARAMETERS); 
            // Serial number and controller type are READONLY uint values filed under
            // APPLICATIONPARAMETERS, unlike the uncategorised firmware entries that follow.
            this.AddComObject(ComObjectType.SERIALNUMBER, typeof(uint), typeof(uint), ComStatusFlags.READONLY, ComUnitType.NONE, 0x2D8, 0, 0, XMLCategory.APPLICATIONPARAMETERS); 
            this.AddComObject(ComObjectType.CONTROLLERTYPE, typeof(uint), typeof(uint), ComStatusFlags.READONLY, ComUnitType.NONE, 0x2D9, 0, 0, XMLCategory.APPLICATIONPARAMETERS); 
            // Firmware version, revision and sub-revision are READONLY ints at consecutive indices
            // 0x2DC-0x2DE.
            this.AddComObject(ComObjectType.FWVERSION, typeof(int), typeof(int), ComStatusFlags.READONLY, ComUnitType.NONE, 0x2DC, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.FWREVISION, typeof(int), typeof(int), ComStatusFlags.READONLY, ComUnitType.NONE, 0x2DD, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.FWSUBREVISION, typeof(int), typeof(int), ComStatusFlags.READONLY, ComUnitType.NONE, 0x2DE, 0, 0, XMLCategory.NOCATEGORY); 
            // The two technology-module type entries are READONLY ints at 0x2eb and 0x2F7, which
            // are not adjacent.
            this.AddComObject(ComObjectType.TYPTECHMODUL1, typeof(int), typeof(int), ComStatusFlags.READONLY, ComUnitType.NONE, 0x2eb, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.TYPTECHMODUL2, typeof(int), typeof(int), ComStatusFlags.READONLY, ComUnitType.NONE, 0x2F7, 0, 0, XMLCategory.NOCATEGORY); 
            // CUSTOMERID is the first MOTORIDENT entry. The rest of that category sits in the
            // identification block at 0x7E4-0x7EE.
            this.AddComObject(ComObjectType.CUSTOMERID, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x30F, 0, 0, XMLCategory.MOTORIDENT); 
            this.AddComObject(ComObjectType.REGLERFREIGABESELECTOR, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x314, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            // The UDP settings are filed under COMMPARAMETERS, the category ETHCONFIG at 0x733
            // also uses. The timeout follows the uint-to-TIME rule.
            this.AddComObject(ComObjectType.UDPTIMEOUT, typeof(uint), typeof(double), 0, ComUnitType.TIME, 0x329, 0, 0, XMLCategory.COMMPARAMETERS); 
            // The literal 0xc0a80052 exceeds int.MaxValue, so C# types it as uint. The unchecked
            // cast keeps its bits and yields a negative int; without unchecked, the constant
            // conversion would not compile. The entry stores a raw int but presents a string with
            // the IPADDRESS unit, as the subnet mask and gateway below do with 0 as their extra
            // value.
            this.AddComObject(ComObjectType.UDPIPADDRESS, typeof(int), typeof(string), 0, ComUnitType.IPADDRESS, 0x32A, 0, unchecked((int)0xc0a80052), XMLCategory.COMMPARAMETERS); 
            // The port passes 8802 in the extra-integer slot as a plain decimal int, with no unit.
            this.AddComObject(ComObjectType.UDPPORT, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x32B, 0, 8802, XMLCategory.COMMPARAMETERS); 
            this.AddComObject(ComObjectType.UDPSUBNETMASK, typeof(int), typeof(string), 0, ComUnitType.IPADDRESS, 0x32C, 0, 0, XMLCategory.COMMPARAMETERS); 
            this.AddComObject(ComObjectType.UDPGATEWAY, typeof(int), typeof(string), 0, ComUnitType.IPADDRESS, 0x32D, 0, 0, XMLCategory.COMMPARAMETERS); 
            // The motion type carries the READ flag and stays a plain int under
            // APPLICATIONPARAMETERS.
            this.AddComObject(ComObjectType.MOTIONTYPE, typeof(int), typeof(int), ComStatusFlags.READ, ComUnitType.NONE, 0x336, 0, 0, XMLCategory.APPLICATIONPARAMETERS); 
            // The three numerator and denominator pairs pass nonzero extra values: 1 over 100 for
            // position, 60 over 100 for speed and 1 over 100 for acceleration. Read as ratios,
            // these give 0.01, 0.6 and 0.01. No denominator here passes 0.
            this.AddComObject(ComObjectType.POSNUMERATOR, typeof(int), typeof(int), ComStatusFlags.READ, ComUnitType.NONE, 0x33A, 0, 0x01, XMLCategory.APPLICATIONPARAMETERS); 
            this.AddComObject(ComObjectType.POSDENOMINATOR, typeof(int), typeof(int), ComStatusFlags.READ, ComUnitType.NONE, 0x33B, 0, 100, XMLCategory.APPLICATIONPARAMETERS); 
            this.AddComObject(ComObjectType.SPEEDNUMERATOR, typeof(int), typeof(int), ComStatusFlags.READ, ComUnitType.NONE, 0x33F, 0, 60, XMLCategory.APPLICATIONPARAMETERS); 
            this.AddComObject(ComObjectType.SPEEDDENOMINATOR, typeof(int), typeof(int), ComStatusFlags.READ, ComUnitType.NONE, 0x340, 0, 100, XMLCategory.APPLICATIONPARAMETERS); 
            this.AddComObject(ComObjectType.ACCELNUMERATOR, typeof(int), typeof(int), ComStatusFlags.READ, ComUnitType.NONE, 0x344, 0, 0x01, XMLCategory.APPLICATIONPARAMETERS); 
            this.AddComObject(ComObjectType.ACCELDENOMINATOR, typeof(int), typeof(int), ComStatusFlags.READ, ComUnitType.NONE, 0x345, 0, 100, XMLCategory.APPLICATIONPARAMETERS); 
            // The CANopen device settings sit at 0x355-0x35A under DEVICEPARAMETERS. The node ID
            // at 0x359 is READONLY and uncategorised, and 0x358 is skipped.
            this.AddComObject(ComObjectType.CANOPENCOMM, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x355, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.CANOPENBAUDRATE, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x356, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.CANOPENNODEBASE, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x357, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.CANOPENNODEID, typeof(uint), typeof(uint), ComStatusFlags.READONLY, ComUnitType.NONE, 0x359, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.CANOPENOPTIONS, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x35A, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            // PROFICOMM passes 0x010000, which is 65536 in decimal, as its extra value. The other
            // Profibus words here pass 0.
            this.AddComObject(ComObjectType.PROFICOMM, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x375, 0, 0x010000, XMLCategory.DEVICEPARAMETERS); 
            // The baud rate is READONLY but still filed under DEVICEPARAMETERS, while the READONLY
            // address at 0x379 is uncategorised.
            this.AddComObject(ComObjectType.PROFIBAUDRATE, typeof(uint), typeof(uint), ComStatusFlags.READONLY, ComUnitType.NONE, 0x376, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.PROFIADDRESSBASE, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x377, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.PROFIADDRESS, typeof(uint), typeof(uint), ComStatusFlags.READONLY, ComUnitType.NONE, 0x379, 0, 0, XMLCategory.NOCATEGORY); 
            // PROFINETDIP uses index 0x772, far from the other ProfiNet entries at 0x39C-0x3AA.
            this.AddComObject(ComObjectType.PROFINETDIP, typeof(int), typeof(int), ComStatusFlags.READONLY, ComUnitType.NONE, 0x772, 0, 0, XMLCategory.NOCATEGORY); 
            // The name POINTER has a string value type. The entry after it is a plain writable int
            // without ISARRAY, and PROFINETDEVICENAME near the end is a separate string entry at
            // index 0.
            this.AddComObject(ComObjectType.PROFINETNAMEPOINTER, typeof(int), typeof(string), ComStatusFlags.POINTER, ComUnitType.NONE, 0x3A8, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.PROFINETNAMEDATA, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x3A9, 0, 0, XMLCategory.NOCATEGORY); 
            // The protocol at 0x3AA and ProfiEnergy at 0x39C are listed together by topic although
            // their indices are far apart.
            this.AddComObject(ComObjectType.PROFINETPROTOCOLL, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x3AA, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.PROFINETPROFIENERGY, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x39C, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            // The ProfiNet IP address, subnet mask and gateway follow the UDP pattern of int raw,
            // string value and IPADDRESS unit. Unlike the UDP entries, they are filed under
            // DEVICEPARAMETERS.
            this.AddComObject(ComObjectType.PROFINETIPADDRESS, typeof(int), typeof(string), 0, ComUnitType.IPADDRESS, 0x3A4, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.PROFINETSUBNETMASK, typeof(int), typeof(string), 0, ComUnitType.IPADDRESS, 0x3A5, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.PROFINETGATEWAY, typeof(int), typeof(string), 0, ComUnitType.IPADDRESS, 0x3A6, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            // Three MAC addresses, for the bus and ports 1 and 2, are each split into H and L
            // halves across 0x39E-0x3A3. Unlike the POSH/POSL pairs, both halves are signed
            // READONLY ints with no unit.
            this.AddComObject(ComObjectType.PROFINETMACBUSH, typeof(int), typeof(int), ComStatusFlags.READONLY, ComUnitType.NONE, 0x39E, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.PROFINETMACBUSL, typeof(int), typeof(int), ComStatusFlags.READONLY, ComUnitType.NONE, 0x39F, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.PROFINETMACPORT1H, typeof(int), typeof(int), ComStatusFlags.READONLY, ComUnitType.NONE, 0x3A0, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.PROFINETMACPORT1L, typeof(int), typeof(int), ComStatusFlags.READONLY, ComUnitType.NONE, 0x3A1, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.PROFINETMACPORT2H, typeof(int), typeof(int), ComStatusFlags.READONLY, ComUnitType.NONE, 0x3A2, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.PROFINETMACPORT2L, typeof(int), typeof(int), ComStatusFlags.READONLY, ComUnitType.NONE, 0x3A3, 0, 0, XMLCategory.NOCATEGORY); 
            // The SERCOS settings occupy 0x395-0x39b and skip 0x399. Only the address is READONLY
            // and uncategorised; the rest are writable DEVICEPARAMETERS ints.
            this.AddComObject(ComObjectType.SERCOSCOMM, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x395, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.SERCOSBAUDRATE, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x396, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.SERCOSADDRESSBASE, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x397, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.SERCOSLIGHTPOWER, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x398, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.SERCOSADDRESS, typeof(int), typeof(int), ComStatusFlags.READONLY, ComUnitType.NONE, 0x39a, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.SERCOSOPTIONS, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x39b, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            // IOHCONTROLBITS is a unitless uint bit word under DEVICEPARAMETERS.
            this.AddComObject(ComObjectType.IOHCONTROLBITS, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x3B0, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            // The three analog input readings and the DC-link voltage at 0x3C3 share one form:
            // READONLY, int raw, double value, VOLT unit.
            this.AddComObject(ComObjectType.AIN0ACTUALVALUE, typeof(int), typeof(double), ComStatusFlags.READONLY, ComUnitType.VOLT, 0x3C0, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.AIN1ACTUALVALUE, typeof(int), typeof(double), ComStatusFlags.READONLY, ComUnitType.VOLT, 0x3C1, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.AIN2ACTUALVALUE, typeof(int), typeof(double), ComStatusFlags.READONLY, ComUnitType.VOLT, 0x3C2, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.VOLTZWISCHENKREIS, typeof(int), typeof(double), ComStatusFlags.READONLY, ComUnitType.VOLT, 0x3C3, 0, 0, XMLCategory.NOCATEGORY); 
            // The analog input offsets are writable VOLT values for inputs 0-2. Only AIN0 also has
            // a filter time at 0x420 and a save-zero value at 0x421.
            this.AddComObject(ComObjectType.OFFSETAIN0, typeof(int), typeof(double), 0, ComUnitType.VOLT, 0x408, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.OFFSETAIN1, typeof(int), typeof(double), 0, ComUnitType.VOLT, 0x409, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.OFFSETAIN2, typeof(int), typeof(double), 0, ComUnitType.VOLT, 0x40A, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.FILTERTIMEAIN0, typeof(uint), typeof(double), 0, ComUnitType.TIME, 0x420, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.SAVEZEROAIN0, typeof(int), typeof(double), 0, ComUnitType.VOLT, 0x421, 0, 0, XMLCategory.IOCONFIGURATION); 
            // Output range and resolution are READONLY VOLT values that the output entries below
            // sit beside.
            this.AddComObject(ComObjectType.AOUTRANGE, typeof(int), typeof(double), ComStatusFlags.READONLY, ComUnitType.VOLT, 0x428, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.AOUTRESOLUTION, typeof(int), typeof(double), ComStatusFlags.READONLY, ComUnitType.VOLT, 0x429, 0, 0, XMLCategory.NOCATEGORY); 
            // The two analog outputs each get a function, a scale, a fixed voltage, a number entry
            // and a READONLY actual value, at paired indices 0x42A-0x433. The scales are doubles
            // with unit NONE, not VOLT.
            this.AddComObject(ComObjectType.FUNCTIONAOUT0, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x42A, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.FUNCTIONAOUT1, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x42B, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.SCALEAOUT0, typeof(int), typeof(double), 0, ComUnitType.NONE, 0x42C, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.SCALEAOUT1, typeof(int), typeof(double), 0, ComUnitType.NONE, 0x42D, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.FIXEDVOLTAGEAOUT0, typeof(int), typeof(double), 0, ComUnitType.VOLT, 0x42E, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.FIXEDVOLTAGEAOUT1, typeof(int), typeof(double), 0, ComUnitType.VOLT, 0x42F, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.AOUT0KONR, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x430, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.AOUT1KONR, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x431, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.AOUT0ACTUALVALUE, typeof(int), typeof(double), ComStatusFlags.READONLY, ComUnitType.VOLT, 0x432, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.AOUT1ACTUALVALUE, typeof(int), typeof(double), ComStatusFlags.READONLY, ComUnitType.VOLT, 0x433, 0, 0, XMLCategory.NOCATEGORY); 
            // The digital outputs are VOLATILE but writable, while the digital inputs at 0x44C are
            // READONLY and VOLATILE.
            this.AddComObject(ComObjectType.DIGITALOUTPUTS, typeof(int), typeof(int), ComStatusFlags.VOLATILE, ComUnitType.NONE, 0x438, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.DIGITALOUTFUNCTIONS, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x444, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.DIGITALINPUTS, typeof(int), typeof(int), ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, ComUnitType.NONE, 0x44C, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.IOPINSUSED, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x454, 0, 0, XMLCategory.IOCONFIGURATION); 
            // The eight position-select inputs fill 0x456-0x45D. The other input function
            // assignments continue to 0x45F, skip 0x460-0x464 and resume at 0x465 up to 0x470. All
            // are unitless IOCONFIGURATION ints.
            this.AddComObject(ComObjectType.DIGINPOSSEL0, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x456, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.DIGINPOSSEL1, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x457, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.DIGINPOSSEL2, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x458, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.DIGINPOSSEL3, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x459, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.DIGINPOSSEL4, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x45A, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.DIGINPOSSEL5, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x45B, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.DIGINPOSSEL6, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x45C, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.DIGINPOSSEL7, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x45D, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.DIGINSAMPLE, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x45E, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.DIGINSTARTPOS, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x45F, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.DIGINDIGITALHALT, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x465, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.DIGINTIPPZURUECK, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x466, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.DIGINTIPPVOR, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x467, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.DIGINREFSTART, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x468, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.DIGINHOME, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x469, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.DIGINNEXT1, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x46A, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.DIGINNEXT2, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x46B, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.DIGINSTART, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x46C, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.DIGINSTOP, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x46D, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.DIGINSTARTSTOP, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x46E, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.DIGINREFSWITCH, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x46F, 0, 0, XMLCategory.IOCONFIGURATION); 
            this.AddComObject(ComObjectType.DIGINEINRICHTEN, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x470, 0, 0, XMLCategory.IOCONFIGURATION); 
            // The temperature thresholds are TEMP values under DEVICEPARAMETERS. The four
            // resistance points that follow use RESISTANCE, have no category, and skip index
            // 0x479.
            this.AddComObject(ComObjectType.TEMPWARNSCHWELLE, typeof(int), typeof(double), 0, ComUnitType.TEMP, 0x473, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.TEMPSCHWELLE, typeof(int), typeof(double), 0, ComUnitType.TEMP, 0x474, 0, 0, XMLCategory.DEVICEPARAMETERS); 
            this.AddComObject(ComObjectType.TEMPRES25, typeof(int), typeof(double), 0, ComUnitType.RESISTANCE, 0x477, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.TEMPRES100, typeof(int), typeof(double), 0, ComUnitType.RESISTANCE, 0x478, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.TEMPRESBREAK, typeof(int), typeof(double), 0, ComUnitType.RESISTANCE, 0x47A, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.TEMPRESSHORT, typeof(int), typeof(double), 0, ComUnitType.RESISTANCE, 0x47B, 0, 0, XMLCategory.NOCATEGORY); 
            // The motor, power stage and capacitor temperatures are live readings, READONLY and
            // VOLATILE in TEMP units.
            this.AddComObject(ComObjectType.TEMPMOTOR, typeof(int), typeof(double), ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, ComUnitType.TEMP, 0x47C, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.TEMPLEISTUNG, typeof(int), typeof(double), ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, ComUnitType.TEMP, 0x47D, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.TEMPKONDENSATOR, typeof(int), typeof(double), ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, ComUnitType.TEMP, 0x47E, 0, 0, XMLCategory.NOCATEGORY); 
            // The trigger-function pointer, source and mask are writable ints without the POINTER
            // flag, and the status at 0x4A3 is READONLY.
            this.AddComObject(ComObjectType.TRIGFUNCPTR, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x4A0, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.TRIGFUNCSRC, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x4A1, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.TRIGFUNCMASK, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x4A2, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.TRIGFUNCSTATUS, typeof(int), typeof(int), ComStatusFlags.READONLY, ComUnitType.NONE, 0x4A3, 0, 0, XMLCategory.NOCATEGORY); 
            // Although named a pointer, TEMPCURVEPOINTER is READONLY rather than POINTER. The
            // resistance and temperature entries after it carry no ISARRAY flag.
            this.AddComObject(ComObjectType.TEMPCURVEPOINTER, typeof(int), typeof(int), ComStatusFlags.READONLY, ComUnitType.NONE, 0x4A4, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.TEMPCURVEENTRY_R, typeof(int), typeof(double), 0, ComUnitType.RESISTANCE, 0x4A5, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.TEMPCURVEENTRY_T, typeof(int), typeof(double), 0, ComUnitType.TEMP, 0x4A6, 0, 0, XMLCategory.NOCATEGORY); 
            // The geometry values at 0x501-0x507 convert uint raw values into POS doubles under
            // APPLICATIONPARAMETERS. GEARREDUCTION among them uses FACTOR and the READ flag
            // instead.
            this.AddComObject(ComObjectType.TOTALDISTANCE, typeof(uint), typeof(double), 0, ComUnitType.POS, 0x501, 0, 0, XMLCategory.APPLICATIONPARAMETERS); 
            this.AddComObject(ComObjectType.SECURITYDISTANCE, typeof(uint), typeof(double), 0, ComUnitType.POS, 0x502, 0, 0, XMLCategory.APPLICATIONPARAMETERS); 
            this.AddComObject(ComObjectType.GEARREDUCTION, typeof(uint), typeof(double), ComStatusFlags.READ, ComUnitType.FACTOR, 0x503, 0, 0, XMLCategory.APPLICATIONPARAMETERS); 
            this.AddComObject(ComObjectType.HWENDSWITCH0, typeof(uint), typeof(double), 0, ComUnitType.POS, 0x504, 0, 0, XMLCategory.APPLICATIONPARAMETERS); 
            this.AddComObject(ComObjectType.HWENDSWITCH1, typeof(uint), typeof(double), 0, ComUnitType.POS, 0x505, 0, 0, XMLCategory.APPLICATIONPARAMETERS); 
            this.AddComObject(ComObjectType.HWREFSWITCH, typeof(uint), typeof(double), 0, ComUnitType.POS, 0x506, 0, 0, XMLCategory.APPLICATIONPARAMETERS); 
            this.AddComObject(ComObjectType.USABLEDISTANCE, typeof(uint), typeof(double), 0, ComUnitType.POS, 0x507, 0, 0, XMLCategory.APPLICATIONPARAMETERS); 
            // This is one of the two entries flagged NOCONVERSION; REFSPEED near the end is the
            // other. It also takes a uint raw type, while other TORQUE entries take int.
            this.AddComObject(ComObjectType.LINEARUNITMAXIMUMTORQUE, typeof(uint), typeof(double), ComStatusFlags.NOCONVERSION, ComUnitType.TORQUE, 0x508, 0, 0, XMLCategory.APPLICATIONPARAMETERS); 
            // The raw type is uint but the value type is int, one of the few entries here where
            // raw and value integer types differ in sign.
            this.AddComObject(ComObjectType.INBETRIEBNAHMESTATUSITEM, typeof(uint), typeof(int), 0, ComUnitType.NONE, 0x509, 0, 0, XMLCategory.APPLICATIONPARAMETERS); 
            // SYNCMODE is a uint word under APPLICATIONPARAMETERS. The start and home position
            // data at 0x528 and 0x529 are the first POSITIONING entries.
            this.AddComObject(ComObjectType.SYNCMODE, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x523, 0, 0, XMLCategory.APPLICATIONPARAMETERS); 
            this.AddComObject(ComObjectType.STARTPOSITIONDATA, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x528, 0, 0, XMLCategory.POSITIONING); 
            this.AddComObject(ComObjectType.HOMEPOSITIONDATA, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x529, 0, 0, XMLCategory.POSITIONING); 
            // The software end-switch maximum and minimum are H/L pairs under SAFETYPARAMETERS at
            // 0x530-0x533, followed by their ACCEL deceleration at 0x534.
            this.AddComObject(ComObjectType.SWENDSWITCHMAXIMUMH, typeof(int), typeof(double), 0, ComUnitType.POSH, 0x530, 0, 0, XMLCategory.SAFETYPARAMETERS); 
            this.AddComObject(ComObjectType.SWENDSWITCHMAXIMUML, typeof(uint), typeof(double), 0, ComUnitType.POSL, 0x531, 0, 0, XMLCategory.SAFETYPARAMETERS); 
            this.AddComObject(ComObjectType.SWENDSWITCHMINIMUMH, typeof(int), typeof(double), 0, ComUnitType.POSH, 0x532, 0, 0, XMLCategory.SAFETYPARAMETERS); 
            this.AddComObject(ComObjectType.SWENDSWITCHMINIMUML, typeof(uint), typeof(double), 0, ComUnitType.POSL, 0x533, 0, 0, XMLCategory.SAFETYPARAMETERS); 
            this.AddComObject(ComObjectType.SWENDSWITCHMINDECEL, typeof(int), typeof(double), 0, ComUnitType.ACCEL, 0x534, 0, 0, XMLCategory.SAFETYPARAMETERS); 
            // The reference search range is an H/L pair under REFERENCE, keeping the signed H and
            // unsigned L split.
            this.AddComObject(ComObjectType.REFSUCHBEREICHH, typeof(int), typeof(double), 0, ComUnitType.POSH, 0x538, 0, 0, XMLCategory.REFERENCE); 
            this.AddComObject(ComObjectType.REFSUCHBEREICHL, typeof(uint), typeof(double), 0, ComUnitType.POSL, 0x539, 0, 0, XMLCategory.REFERENCE); 
            // The two zero-pulse entries are the only ones that use ROTORANGLE1000. The measured
            // distance is READONLY, and the minimum distance is writable.
            this.AddComObject(ComObjectType.NULLIMPULSDISTANCE, typeof(int), typeof(double), ComStatusFlags.READONLY, ComUnitType.ROTORANGLE1000, 0x53B, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.NULLIMPULSMINDISTANCE, typeof(int), typeof(double), 0, ComUnitType.ROTORANGLE1000, 0x53C, 0, 0, XMLCategory.NOCATEGORY); 
            // OVERRIDE is a PERCENT value filed under SAFETYPARAMETERS.
            this.AddComObject(ComObjectType.OVERRIDE, typeof(int), typeof(double), 0, ComUnitType.PERCENT, 0x53D, 0, 0, XMLCategory.SAFETYPARAMETERS); 
            // REVDISTANCE at 0x560 is listed before POSITIONPOINTER at 0x555, another place where
            // list order differs from index order.
            this.AddComObject(ComObjectType.REVDISTANCE, typeof(uint), typeof(double), 0, ComUnitType.POS, 0x560, 0, 0, XMLCategory.POSITIONING); 
            // The POINTER at 0x555 precedes the position table at 0x590-0x5a5. All table entries
            // carry ISARRAY, and the indices skip 0x59c-0x59f and 0x5a1.
            this.AddComObject(ComObjectType.POSITIONPOINTER, typeof(int), typeof(int), ComStatusFlags.POINTER, ComUnitType.NONE, 0x555, 0, 0, XMLCategory.POSITIONING); 
            // The control word is writable under POSITIONING. The status word beside it is
            // READONLY and uncategorised.
            this.AddComObject(ComObjectType.POSITIONCONTROLWORD, typeof(uint), typeof(uint), ComStatusFlags.ISARRAY, ComUnitType.NONE, 0x590, 0, 0, XMLCategory.POSITIONING); 
            this.AddComObject(ComObjectType.POSITIONSTATUSWORD, typeof(uint), typeof(uint), ComStatusFlags.READONLY | ComStatusFlags.ISARRAY, ComUnitType.NONE, 0x591, 0, 0, XMLCategory.NOCATEGORY); 
            // POSITIONCURRENTGAIN is the only entry that uses the TORQUEFEEDFORWARD unit.
            this.AddComObject(ComObjectType.POSITIONCURRENTGAIN, typeof(uint), typeof(double), ComStatusFlags.ISARRAY, ComUnitType.TORQUEFEEDFORWARD, 0x592, 0, 0, XMLCategory.POSITIONING); 
            this.AddComObject(ComObjectType.POSITIONSUCCESSOR, typeof(uint), typeof(uint), ComStatusFlags.ISARRAY, ComUnitType.NONE, 0x593, 0, 0, XMLCategory.POSITIONING); 
            // The target position is an H/L pair inside the array table. Both halves carry ISARRAY
            // and keep the int/uint split.
            this.AddComObject(ComObjectType.POSITIONENDH, typeof(int), typeof(double), ComStatusFlags.ISARRAY, ComUnitType.POSH, 0x594, 0, 0, XMLCategory.POSITIONING); 
            this.AddComObject(ComObjectType.POSITIONENDL, typeof(uint), typeof(double), ComStatusFlags.ISARRAY, ComUnitType.POSL, 0x595, 0, 0, XMLCategory.POSITIONING); 
            this.AddComObject(ComObjectType.POSITIONSPEED, typeof(int), typeof(double), ComStatusFlags.ISARRAY, ComUnitType.SPEED, 0x596, 0, 0, XMLCategory.POSITIONING); 
            this.AddComObject(ComObjectType.POSITIONENDSPEED, typeof(int), typeof(double), ComStatusFlags.ISARRAY, ComUnitType.SPEED, 0x597, 0, 0, XMLCategory.POSITIONING); 
            // Index 0x598 is registered again near the end as POSITIONACCELDECEL, without ISARRAY
            // and under NOCATEGORY.
            this.AddComObject(ComObjectType.POSITIONACCEL, typeof(int), typeof(double), ComStatusFlags.ISARRAY, ComUnitType.ACCEL, 0x598, 0, 0, XMLCategory.POSITIONING); 
            this.AddComObject(ComObjectType.POSITIONDECEL, typeof(int), typeof(double), ComStatusFlags.ISARRAY, ComUnitType.ACCEL, 0x599, 0, 0, XMLCategory.POSITIONING); 
            // The remaining-distance trigger uses POS and the remaining-time trigger uses TIME.
            // Both take a uint raw type.
            this.AddComObject(ComObjectType.POSITIONRESTWEGTRIGGER, typeof(uint), typeof(double), ComStatusFlags.ISARRAY, ComUnitType.POS, 0x59a, 0, 0, XMLCategory.POSITIONING); 
            this.AddComObject(ComObjectType.POSITIONRESTZEITTRIGGER, typeof(uint), typeof(double), ComStatusFlags.ISARRAY, ComUnitType.TIME, 0x59b, 0, 0, XMLCategory.POSITIONING); 
            this.AddComObject(ComObjectType.POSITIONANFAHRVERZOEGERUNG, typeof(uint), typeof(double), ComStatusFlags.ISARRAY, ComUnitType.TIME, 0x5a0, 0, 0, XMLCategory.POSITIONING); 
            this.AddComObject(ComObjectType.POSITIONRUCKFREI, typeof(uint), typeof(double), ComStatusFlags.ISARRAY, ComUnitType.TIME, 0x5a2, 0, 0, XMLCategory.POSITIONING); 
            // A second control word at 0x5a3 in the table, a uint with no unit like
            // POSITIONCONTROLWORD.
            this.AddComObject(ComObjectType.POSITIONCONTROLWORD2, typeof(uint), typeof(uint), ComStatusFlags.ISARRAY, ComUnitType.NONE, 0x5a3, 0, 0, XMLCategory.POSITIONING); 
            this.AddComObject(ComObjectType.POSITIONDREHMOMENTSCHWELLE, typeof(int), typeof(double), ComStatusFlags.ISARRAY, ComUnitType.TORQUE, 0x5a4, 0, 0, XMLCategory.POSITIONING); 
            this.AddComObject(ComObjectType.POSITIONTOLERANZZEIT, typeof(uint), typeof(double), ComStatusFlags.ISARRAY, ComUnitType.TIME, 0x5a5, 0, 0, XMLCategory.POSITIONING); 
            // ETHCONFIG shares the COMMPARAMETERS category with the UDP entries, though its index,
            // 0x733, is far from theirs.
            this.AddComObject(ComObjectType.ETHCONFIG, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x733, 0, 0, XMLCategory.COMMPARAMETERS); 
            // The FSM control word is WRITEONLY and the status at 0x751 is READONLY and VOLATILE.
            // Only the discrepancy time and the type are SAFETYPARAMETERS.
            this.AddComObject(ComObjectType.FSMCONTROL, typeof(int), typeof(int), ComStatusFlags.WRITEONLY, ComUnitType.NONE, 0x750, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.FSMSTATUS, typeof(int), typeof(int), ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, ComUnitType.NONE, 0x751, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.FSMDISKREPANZZEIT, typeof(uint), typeof(double), 0, ComUnitType.TIME, 0x752, 0, 0, XMLCategory.SAFETYPARAMETERS); 
            this.AddComObject(ComObjectType.FSMINPUTS, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x75E, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.FSMTYP, typeof(int), typeof(int), ComStatusFlags.READONLY, ComUnitType.NONE, 0x763, 0, 0, XMLCategory.SAFETYPARAMETERS); 
            // The FSM serial number is split across three READONLY ints at 0x764-0x766. A separate
            // string entry, FSMSERIALNR, is registered at index 0 near the end.
            this.AddComObject(ComObjectType.FSMSERIALNRHI, typeof(int), typeof(int), ComStatusFlags.READONLY, ComUnitType.NONE, 0x764, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.FSMSERIALNRMID, typeof(int), typeof(int), ComStatusFlags.READONLY, ComUnitType.NONE, 0x765, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.FSMSERIALNRLO, typeof(int), typeof(int), ComStatusFlags.READONLY, ComUnitType.NONE, 0x766, 0, 0, XMLCategory.NOCATEGORY); 
            // The hardware revision is filed under SAFETYPARAMETERS, while the software revision
            // at 0x768 is uncategorised.
            this.AddComObject(ComObjectType.FSMHWREVISION, typeof(int), typeof(int), ComStatusFlags.READONLY, ComUnitType.NONE, 0x767, 0, 0, XMLCategory.SAFETYPARAMETERS); 
            this.AddComObject(ComObjectType.FSMSWREVISION, typeof(int), typeof(int), ComStatusFlags.READONLY, ComUnitType.NONE, 0x768, 0, 0, XMLCategory.NOCATEGORY); 
            // The identification control is WRITEONLY and the two identification statuses are
            // READONLY. The parameters that follow are MOTORIDENT entries between 0x7E4 and 0x7EE.
            this.AddComObject(ComObjectType.IDENTCONTROL, typeof(int), typeof(int), ComStatusFlags.WRITEONLY, ComUnitType.NONE, 0x7E0, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.IDENTSTATUS, typeof(int), typeof(int), ComStatusFlags.READONLY, ComUnitType.NONE, 0x7E1, 0, 0, XMLCategory.NOCATEGORY); 
            this.AddComObject(ComObjectType.IDENTMOKSTATUS, typeof(int), typeof(int), ComStatusFlags.READONLY, ComUnitType.NONE, 0x7E2, 0, 0, XMLCategory.NOCATEGORY); 
            // The travel distance is an H/L pair with the usual int/uint split under MOTORIDENT.
            this.AddComObject(ComObjectType.IDENTTRAVELDISTH, typeof(int), typeof(double), 0, ComUnitType.POSH, 0x7E4, 0, 0, XMLCategory.MOTORIDENT); 
            this.AddComObject(ComObjectType.IDENTTRAVELDISTL, typeof(uint), typeof(double), 0, ComUnitType.POSL, 0x7E5, 0, 0, XMLCategory.MOTORIDENT); 
            this.AddComObject(ComObjectType.IDENTTRAVELSPEED, typeof(int), typeof(double), 0, ComUnitType.SPEED, 0x7E6, 0, 0, XMLCategory.MOTORIDENT); 
            this.AddComObject(ComObjectType.IDENTBLOCKDETECTTIME, typeof(uint), typeof(double), 0, ComUnitType.TIME, 0x7E7, 0, 0, XMLCategory.MOTORIDENT); 
            this.AddComObject(ComObjectType.IDENTMOVINGTIMEOUT, typeof(uint), typeof(double), 0, ComUnitType.TIME, 0x7E8, 0, 0, XMLCategory.MOTORIDENT); 
            this.AddComObject(ComObjectType.IDENTDIRACNREF, typeof(int), typeof(double), 0, ComUnitType.SPEED, 0x7EA, 0, 0, XMLCategory.MOTORIDENT); 
            this.AddComObject(ComObjectType.IDENTDIRACDURATION, typeof(uint), typeof(double), 0, ComUnitType.TIME, 0x7EB, 0, 0, XMLCategory.MOTORIDENT); 
            // The min and max detection values are READONLY PERCENT yet still filed under
            // MOTORIDENT.
            this.AddComObject(ComObjectType.IDENTZDETECTMIN, typeof(int), typeof(double), ComStatusFlags.READONLY, ComUnitType.PERCENT, 0x7ED, 0, 0, XMLCategory.MOTORIDENT); 
            this.AddComObject(ComObjectType.IDENTZDETECTMAX, typeof(int), typeof(double), ComStatusFlags.READONLY, ComUnitType.PERCENT, 0x7ee, 0, 0, XMLCategory.MOTORIDENT);
            // This reuses index 0x45 from CURRENTACTUAL but registers TORQUE and adds VOLATILE.
            this.AddComObject(ComObjectType.TORQUEACTUAL, typeof(int), typeof(double), ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, ComUnitType.TORQUE, 0x45, 0, 0, XMLCategory.NOCATEGORY);
            // This reuses index 0x179 from SPEEDACTUAL with unit SPEEDRPM instead of SPEED.
            this.AddComObject(ComObjectType.SPEEDRPM, typeof(int), typeof(double), ComStatusFlags.READONLY | ComStatusFlags.VOLATILE, ComUnitType.SPEEDRPM, 0x179, 0, 0, XMLCategory.NOCATEGORY);
            // This reuses index 0x598 from POSITIONACCEL but without ISARRAY and under NOCATEGORY.
            this.AddComObject(ComObjectType.POSITIONACCELDECEL, typeof(int), typeof(double), 0, ComUnitType.ACCEL, 0x598, 0, 0, XMLCategory.NOCATEGORY);
            // The first entry above the 0x1000 range, READONLY with sub-index 1, starts the block
            // of entries filed under CANOPEN.
            this.AddComObject(ComObjectType.CAN_VENDORID, typeof(uint), typeof(uint), ComStatusFlags.READONLY, ComUnitType.NONE, 0x1018, 1, 0, XMLCategory.CANOPEN);
            // The raw types in this block are byte and sbyte, narrower than the 32-bit raw types
            // used elsewhere. The decimals entries are sbyte, so they can hold negative values.
            // CANACCELDECIMALS follows the same rule and is declared as sbyte.
            this.AddComObject(ComObjectType.CANPOLARITYFLAGS, typeof(byte), typeof(uint), 0, ComUnitType.NONE, 0x607E, 0, 0, XMLCategory.CANOPEN);
            this.AddComObject(ComObjectType.CANPOSDECIMALS, typeof(sbyte), typeof(int), 0, ComUnitType.NONE, 0x6089, 0, 0, XMLCategory.CANOPEN);
            // The three units entries pass extra values 2, 208 and 224, all within the 0-255 range
            // of their byte raw type. The speed units value type is int, while the position and
            // acceleration units use uint.
            this.AddComObject(ComObjectType.CANPOSUNITS, typeof(byte), typeof(uint), 0, ComUnitType.NONE, 0x608A, 0, 2, XMLCategory.CANOPEN);
            this.AddComObject(ComObjectType.CANSPEEDDECIMALS, typeof(sbyte), typeof(int), 0, ComUnitType.NONE, 0x608B, 0, 0, XMLCategory.CANOPEN);
            this.AddComObject(ComObjectType.CANSPEEDUNITS, typeof(byte), typeof(int), 0, ComUnitType.NONE, 0x608C, 0, 208, XMLCategory.CANOPEN);
            this.AddComObject(ComObjectType.CANACCELDECIMALS, typeof(sbyte), typeof(int), 0, ComUnitType.NONE, 0x608D, 0, 0, XMLCategory.CANOPEN);
            this.AddComObject(ComObjectType.CANACCELUNITS, typeof(byte), typeof(uint), 0, ComUnitType.NONE, 0x608E, 0, 224, XMLCategory.CANOPEN);
            // From 0x6091 each index carries a pair at sub-indices 1 and 2, and every pair passes
            // 1 in both halves. The indices used are 0x6091-0x6094 and 0x6097, skipping 0x6095 and
            // 0x6096.
            this.AddComObject(ComObjectType.CANANTRIEB, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x6091, 0x01, 0x01, XMLCategory.CANOPEN);
            this.AddComObject(ComObjectType.CANABTRIEB, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x6091, 0x02, 0x01, XMLCategory.CANOPEN);
            // The feed constant and the position, speed and acceleration factors follow the same
            // numerator-then-divisor order, with uint on both sides.
            this.AddComObject(ComObjectType.CANFEEDCONSTANTNUMERATOR, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x6092, 0x01, 0x01, XMLCategory.CANOPEN);
            this.AddComObject(ComObjectType.CANFEEDCONSTANTDIVISOR, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x6092, 0x02, 0x01, XMLCategory.CANOPEN);
            this.AddComObject(ComObjectType.CANPOSFACTORNUMERATOR, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x6093, 0x01, 0x01, XMLCategory.CANOPEN);
            this.AddComObject(ComObjectType.CANPOSFACTORDIVISOR, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x6093, 0x02, 0x01, XMLCategory.CANOPEN);
            this.AddComObject(ComObjectType.CANSPEEDFACTORNUMERATOR, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x6094, 0x01, 0x01, XMLCategory.CANOPEN);
            this.AddComObject(ComObjectType.CANSPEEDFACTORDIVISOR, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x6094, 0x02, 0x01, XMLCategory.CANOPEN);
            this.AddComObject(ComObjectType.CANACCELFACTORNUMERATOR, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x6097, 0x01, 0x01, XMLCategory.CANOPEN);
            this.AddComObject(ComObjectType.CANACCELFACTORDIVISOR, typeof(uint), typeof(uint), 0, ComUnitType.NONE, 0x6097, 0x02, 0x01, XMLCategory.CANOPEN);
            // The Profibus block uses sub-index 4 on indices 0x40-0x60. Index 0x60 is also
            // SPEEDCONTROLBITS with sub-index 0, so only the sub-index tells those two apart.
            this.AddComObject(ComObjectType.PROFIBUSCONTROLWORD, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x40, 4, 0, XMLCategory.NOCATEGORY);
            this.AddComObject(ComObjectType.PROFIBUSSTATUSWORD, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x41, 4, 0, XMLCategory.NOCATEGORY);
            // The gear and feed-constant numerators and divisors pass 1 as their extra value and
            // are filed under PROFIBUS, while the control and status words above use NOCATEGORY.
            this.AddComObject(ComObjectType.PROFIBUSGEARNUMERATOR, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x055, 4, 1, XMLCategory.PROFIBUS);
            this.AddComObject(ComObjectType.PROFIBUSGEARDIVISOR, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x056, 4, 1, XMLCategory.PROFIBUS);
            this.AddComObject(ComObjectType.PROFIBUSFEEDCONSTANTNUMERATOR, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x057, 4, 1, XMLCategory.PROFIBUS);
            this.AddComObject(ComObjectType.PROFIBUSFEEDCONSTANTDIVISOR, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x058, 4, 1, XMLCategory.PROFIBUS);
            // From 0x59 to 0x60, each index entry is followed by its convert-index entry, for feed
            // constant, position, speed and acceleration. Every entry passes 0.
            this.AddComObject(ComObjectType.PROFIBUSFEEDCONSTANTINDEX, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x059, 4, 0, XMLCategory.PROFIBUS);
            this.AddComObject(ComObjectType.PROFIBUSFEEDCONSTANTCONVERTINDEX, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x5A, 4, 0, XMLCategory.PROFIBUS);
            this.AddComObject(ComObjectType.PROFIBUSPOSITIONINDEX, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x5B, 4, 0, XMLCategory.PROFIBUS);
            this.AddComObject(ComObjectType.PROFIBUSPOSITIONCONVERTINDEX, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x5C, 4, 0, XMLCategory.PROFIBUS);
            this.AddComObject(ComObjectType.PROFIBUSSPEEDINDEX, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x5D, 4, 0, XMLCategory.PROFIBUS);
            this.AddComObject(ComObjectType.PROFIBUSSPEEDCONVERTINDEX, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x5E, 4, 0, XMLCategory.PROFIBUS);
            this.AddComObject(ComObjectType.PROFIBUSACCELINDEX, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x5F, 4, 0, XMLCategory.PROFIBUS);
            this.AddComObject(ComObjectType.PROFIBUSACCELCONVERTINDEX, typeof(int), typeof(int), 0, ComUnitType.NONE, 0x60, 4, 0, XMLCategory.PROFIBUS);
            // Every entry from here to the end passes 0 in both the index and sub-index slots.
            // Except for the string entries, each is a signed int, converted to double where a
            // unit is given.
            this.AddComObject(ComObjectType.DREHZAHL, typeof(int), typeof(double), 0, ComUnitType.SPEEDRPM, 0, 0, 0, XMLCategory.NOCATEGORY);
            // REFSPEED is the only entry in this index-0 block with a nonzero extra value, 100000.
            // It is also one of the two NOCONVERSION entries.
            this.AddComObject(ComObjectType.REFSPEED, typeof(int), typeof(double), ComStatusFlags.NOCONVERSION, ComUnitType.SPEED, 0, 0, 100000, XMLCategory.NOCATEGORY);
            this.AddComObject(ComObjectType.DREHMOMENT, typeof(int), typeof(double), 0, ComUnitType.TORQUE, 0, 0, 0, XMLCategory.NOCATEGORY);
            this.AddComObject(ComObjectType.DREHZAHLGRENZE, typeof(int), typeof(double), 0, ComUnitType.SPEEDRPM, 0, 0, 0, XMLCategory.NOCATEGORY);
            this.AddComObject(ComObjectType.DREHZAHLACCEL, typeof(int), typeof(double), 0, ComUnitType.ACCEL, 0, 0, 0, XMLCategory.NOCATEGORY);
            this.AddComObject(ComObjectType.DREHMOMENTBEGRENZUNG, typeof(int), typeof(double), 0, ComUnitType.TORQUE, 0, 0, 0, XMLCategory.NOCATEGORY);
            this.AddComObject(ComObjectType.ANFAHRMOMENT, typeof(int), typeof(double), 0, ComUnitType.TORQUE, 0, 0, 0, XMLCategory.NOCATEGORY);
            this.AddComObject(ComObjectType.POSCONTROLMAXCORRECTIONSPEED, typeof(int), typeof(double), 0, ComUnitType.SPEED, 0, 0, 0, XMLCategory.NOCATEGORY);
            // The four selectors are unitless ints at index 0, separate from the indexed selector
            // entries at 0x134-0x142.
            this.AddComObject(ComObjectType.TORQUESELECTOR, typeof(int), typeof(int), 0, ComUnitType.NONE, 0, 0, 0, XMLCategory.NOCATEGORY);
            this.AddComObject(ComObjectType.SPEEDLIMITSELECTOR, typeof(int), typeof(int), 0, ComUnitType.NONE, 0, 0, 0, XMLCategory.NOCATEGORY);
            this.AddComObject(ComObjectType.SPEEDSELECTOR, typeof(int), typeof(int), 0, ComUnitType.NONE, 0, 0, 0, XMLCategory.NOCATEGORY);
            this.AddComObject(ComObjectType.TORQUELIMITSELECTOR, typeof(int), typeof(int), 0, ComUnitType.NONE, 0, 0, 0, XMLCategory.NOCATEGORY);
            this.AddComObject(ComObjectType.AOUTMONITOR, typeof(int), typeof(int), 0, ComUnitType.NONE, 0, 0, 0, XMLCategory.NOCATEGORY);
            this.AddComObject(ComObjectType.DREHZAHLGRENZEACTIVE, typeof(int), typeof(int), 0, ComUnitType.NONE, 0, 0, 0, XMLCategory.NOCATEGORY);
            this.AddComObject(ComObjectType.CHECKDREHMOMENTACTIVE, typeof(int), typeof(int), 0, ComUnitType.NONE, 0, 0, 0, XMLCategory.NOCATEGORY);
            // The ARS type and version and the FSM serial number are READ strings with the STRING
            // unit, taking an int raw type.
            this.AddComObject(ComObjectType.ARSTYPE, typeof(int), typeof(string), ComStatusFlags.READ, ComUnitType.STRING, 0, 0, 0, XMLCategory.NOCATEGORY);
            this.AddComObject(ComObjectType.ARSVERSION, typeof(int), typeof(string), ComStatusFlags.READ, ComUnitType.STRING, 0, 0, 0, XMLCategory.NOCATEGORY);
            this.AddComObject(ComObjectType.FSMSERIALNR, typeof(int), typeof(string), ComStatusFlags.READ, ComUnitType.STRING, 0, 0, 0, XMLCategory.NOCATEGORY);
            this.AddComObject(ComObjectType.VARIABLE, typeof(int), typeof(int), 0, ComUnitType.NONE, 0, 0, 0, XMLCategory.NOCATEGORY);
            this.AddComObject(ComObjectType.REFERENZFLAGS, typeof(int), typeof(int), 0, ComUnitType.NONE, 0, 0, 0, XMLCategory.NOCATEGORY);
            // PROFINETDEVICENAME is the only index-0 entry filed under a category other than
            // NOCATEGORY, namely DEVICEPARAMETERS.
            this.AddComObject(ComObjectType.PROFINETDEVICENAME, typeof(int), typeof(string), 0, ComUnitType.STRING, 0, 0, 0, XMLCategory.DEVICEPARAMETERS);
        }

    }
}
