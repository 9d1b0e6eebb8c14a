/*
 * Wraps one controller communication object. It holds a raw 32-bit integer as exchanged with the
 * device, plus flags, a KAD index and subindex, and a unit type that decides how that integer
 * converts to a physical double and to a display string. SetValue(double) and the dValue setter
 * turn a physical value into the raw Value, and the Value setter marks the object CHANGED and
 * PARAMCHANGED. GetValue, dValue and GetString convert the other way. ReadKObject and WriteKObject
 * move the raw Value to and from SGlobals.App.Device by index, raise state events, and throw the
 * exceptions from Exceptions.cs when a transfer fails.
 */
using System;
using System.Globalization;
using LanriRen.AFW.Core.Logging;

namespace TelnoTor
{
    /// <summary>
    /// Instances live in SGlobals.App.KOList, indexed by (int)ComObjectType. The 64-bit position
    /// code relies on a POSH object's lower half sitting in the next slot of that list.
    /// </summary>
    public class SObject
    {
        #region Properties
        /// <summary>
        /// String Name of the KoObject
        /// </summary>
        public string TagName;
        /// <summary>
        /// Id of the KoObject
        /// </summary>
        public ComObjectType ID;
        /// <summary>
        /// Communication data type of the KoObject
        /// </summary>
        public ComUnitType Type;
        /// <summary>
        /// Status value of the KoObject
        /// </summary>
        internal ComStatusFlags Flags;
        /// <summary>
        /// Main KAD index of this KoObject
        /// </summary>
        public short Index;
        /// <summary>
        /// Subindex of the KAD entry of this KoObject
        /// </summary>
        public byte SubIndex;
        /// <summary>
        /// String KoObject Value
        /// </summary>
        public string str;

        /// <summary>
        /// Lower clamp applied by CheckBounds, in converted physical units rather than raw device
        /// counts.
        /// </summary>
        public double MinValue;
        /// <summary>
        /// Maximal value for a KoObject
        /// </summary>
        public double MaxValue;

        /// <summary>
        /// UI Category
        /// </summary>
        public CAT Category;

        /// <summary>
        /// KoObject Value
        /// If the KoObject is changed it will set the Update flag
        /// </summary>
        private int _Value;
        /// <summary>
        /// Raw limits that ReadMinMax reads from the device straight into these ints by ref.
        /// CheckBounds does not use them; it uses MinValue and MaxValue.
        /// </summary>
        private int _minvalue;
        private int _maxvalue;

        /// <summary>
        /// Cached physical value. It is meaningful only while the DVALID flag is set, and the Value
        /// setter clears that flag whenever the raw value changes.
        /// </summary>
        private double _dValue;

        /// <summary>
        /// DataLocker guards the value fields and the conversions. Nested calls, such as the dValue
        /// setter calling SetValue, which then sets Value, take this lock again on the same thread,
        /// and C# lock (Monitor) allows that re-entry.
        /// </summary>
        private object DataLocker = new object();
        /// <summary>
        /// FlagLocker is taken only by SetFlag, ClearFlag and HasFlag.
        /// </summary>
        private object FlagLocker = new object();
        #endregion

        #region Constructors
        /// <summary>
        /// SObject Constructor
        /// Init all Variables with default values
        /// </summary>
        /// <seealso cref="InitKObject"/>
        public SObject(string TagName, int Value, ComUnitType DataType, short Index = 0, byte SubIndex = 0, ComStatusFlags Flags = ComStatusFlags.NONE,
            CAT Category = CAT.NOCATEGORY)
        {
            InitKObject(TagName, Value, DataType, Index, SubIndex, Flags, Category);
        }

        /// <summary>
        /// Init all SObject variables  with the passed values
        /// </summary>
        /// <param name="TagName">String Name of the KoObject</param>
        /// <param name="Value">Value of the KoObject</param>
        /// <param name="DataType">KoObject Data Type for communication</param>
        /// <param name="Index">KAD main Index</param>
        /// <param name="SubIndex">KAD subIndex</param>
        /// <seealso cref="SObject"/>
        public void InitKObject(string TagName, int Value, ComUnitType DataType, short Index = 0, byte SubIndex = 0, ComStatusFlags Flags = ComStatusFlags.NONE,
            CAT Category = CAT.NOCATEGORY)
        {
            // ID starts as STATUSWORD whatever the arguments are, because no parameter sets it. It
            // keeps that value until the public field is assigned.
            ID = ComObjectType.STATUSWORD;
            this.TagName = TagName;

            // Assigning through the Value property runs its change check and flag updates instead
            // of writing _Value directly.
            this.Value = Value;
            dValue = Value;
            // Limits are reset to the full double range, so CheckBounds leaves the value alone
            // until SetMinMax narrows them.
            MinValue = double.MinValue;
            MaxValue = double.MaxValue;
            Type = DataType;
            this.Index = Index;
            this.SubIndex = SubIndex;
            // Replaces the whole flag set, which discards the CHANGED, PARAMCHANGED, HASVALUE and
            // DVALID flags set by the assignments above. Unless the caller passes DVALID, the
            // first dValue read therefore recomputes from Value using the final Type.
            this.Flags = Flags;
            this.Category = Category;
        }

        #endregion
        #region LowLevel Get/Set Methods
        /// <summary>
        /// Value property
        /// </summary>
        /// <param name="value">KObject Value</param>
        /// <seealso cref="_Value"/>
        public int Value
        {
            set
            {
                lock (DataLocker)
                {
                    // The HASVALUE test makes the first assignment count as a change even when the
                    // new value equals the default 0. After that, assigning an equal value leaves
                    // every flag untouched.
                    if ((_Value != value) || ((Flags & ComStatusFlags.HASVALUE) == 0))
                    {
                        _Value = value;
                        // Invalidate the cached float value
                        Flags = Flags & ~ComStatusFlags.DVALID;
                        // Set parameter and value changed flag
                        Flags = Flags | ComStatusFlags.CHANGED | ComStatusFlags.PARAMCHANGED | ComStatusFlags.HASVALUE;
                    }
                }
            }
            // Reads take DataLocker too, so they wait for any update that another thread is making
            // under the lock.
            get
            {
                lock (DataLocker)
                {
                    return _Value;
                }
            }
        }

        /// <summary>
        /// dValue property
        /// </summary>
        /// <param name="value">value to set as float</param>
        /// <seealso cref="_dValue"/>
        public double dValue
        {
            set
            {
                lock (DataLocker)
                {
                    // The caller's double is cached as given, not the value after the round trip
                    // through the raw integer. For example, with Type GAIN, setting 1.00001 stores
                    // Value 65536 (65536.655... truncated), while dValue keeps returning 1.00001.
                    _dValue = value;
                    SetValue(value);
                    // DVALID is set after SetValue because the Value setter inside it clears
                    // DVALID whenever the raw value changes.
                    Flags = Flags | ComStatusFlags.DVALID;
                }
            }
            get
            {
                lock (DataLocker)
                {
                    // The value is recomputed from the raw Value only after DVALID has been
                    // cleared, for example after ReadKObject stores a new raw value.
                    if ((Flags & ComStatusFlags.DVALID) == 0)
                    {
                        _dValue = GetValue();
                        Flags = Flags | ComStatusFlags.DVALID;
                    }
                    return _dValue;
                }
            }
        }

        /// <summary>
        /// Min value of the current data type
        /// </summary>
        public int minvalue { get { return _minvalue; } }

        /// <summary>
        /// Max value of the current data type
        /// </summary>
        public int maxvalue { get { return _maxvalue; } }

        /// <summary>
        /// Set the minvalue and maxvalue limits
        /// </summary>
        /// <param name="Min">min value</param>
        /// <param name="Max">max value</param>
        public void SetMinMax(double Min, double Max)
        {
            lock (DataLocker)
            {
                MinValue = Min;
                MaxValue = Max;
            }
        }
        /// <summary>
        /// Check the value within our limits
        /// </summary>
        public void CheckBounds()
        {
            lock (DataLocker)
            {
                // Reading dValue may first recompute it from Value. Writing dValue back converts
                // the limit to raw form, so the stored Value is the limit after truncation. Both
                // checks always run, so if MinValue exceeds MaxValue the value ends at MaxValue.
                if (dValue < MinValue)
                {
                    dValue = MinValue;
                }
                if (dValue > MaxValue)
                {
                    dValue = MaxValue;
                }
            }
        }

        /// <summary>
        /// ReadMinMax from the device
        /// </summary>
        private void ReadMinMax()
        {
            lock (DataLocker)
            {
                // Both not-readable flags are set first and each is cleared only when its read
                // returns 1. Any other result leaves that limit marked unreadable.
                Flags = Flags | ComStatusFlags.MINNOTREADABLE;
                Flags = Flags | ComStatusFlags.MAXNOTREADABLE;
                // 'N' and 'X' request the two limits for the same index and subindex, and the raw
                // results land directly in _minvalue and _maxvalue.
                if (SGlobals.App.Device.GetKObject('N', Index, SubIndex, ref _minvalue) == 1)
                {
                    Flags = Flags & ~ComStatusFlags.MINNOTREADABLE;
                }
                if (SGlobals.App.Device.GetKObject('X', Index, SubIndex, ref _maxvalue) == 1)
                {
                    Flags = Flags & ~ComStatusFlags.MAXNOTREADABLE;
                }
                // MINMAXVALID is set even when both reads fail, so ReadKObject asks the device for
                // limits once per object rather than on every read.
                Flags = Flags | ComStatusFlags.MINMAXVALID;
            }
        }
        #endregion
        #region Read/Write KoObject Value Methods
        /// <summary>
        /// Init this KObject from the device
        /// </summary>
        /// <returns>true if the KObject was readable from the device</returns>
        public bool ReadKObject()
        {
            // Objects with index 0, or flagged WRITEONLY, have nothing to read. They count as read
            // successfully without any device traffic.
            if ((Index == 0) || ((Flags & ComStatusFlags.WRITEONLY) != 0))
            {
                return true;
            }
            // When DEVICECOMMUNICATIONOK is not 1, no request is sent and the method falls through
            // to return false.
            if (SGlobals.App.KOList[(int)ComObjectType.DEVICECOMMUNICATIONOK].Value == 1)
            {
                int retval = 0;
                int retcode;

                retcode = SGlobals.App.Device.GetKObject('R', Index, SubIndex, ref retval);
                // A signed byte object is sign-extended through the sbyte cast, so a raw 255
                // becomes -1.
                if ((Flags.HasFlag(ComStatusFlags.SIGNEDVALUE)) && (Flags.HasFlag(ComStatusFlags.DATASIZEBYTE)))
                {
                    retval = (sbyte)retval;
                }
                // The limits are fetched before the return code is checked, so this happens even
                // when the value read itself failed.
                if ((Flags & ComStatusFlags.MINMAXVALID) == 0)
                {
                    ReadMinMax();
                }
                if (retcode == 1)
                {
                    // Going through the property sets CHANGED only when the raw value differs or
                    // this is the first value, and the notification test below depends on that.
                    Value = retval;
                    // Clear parameter changed flag
                    Flags = Flags & ~ComStatusFlags.PARAMCHANGED;
                    // A successful read also clears any NOTREADABLE flag left by an earlier failed
                    // read.
                    Flags = Flags & ~ComStatusFlags.NOTREADABLE;

                    // Notify if changed or not yet valid
                    if (((Flags & ComStatusFlags.CHANGED) != 0) || ((Flags & ComStatusFlags.VALID) == 0))
                    {
                        // Clear new and validate flag
                        Flags = Flags & ~ComStatusFlags.NEW;
                        // VALID is set before the event is raised, so handlers already see the
                        // object as valid.
                        Flags = Flags | ComStatusFlags.VALID;
                        // Raise Event
                        SGlobals.App.RaiseStateChanged(ID);
                        // update some value dependencies
                        if (ID == ComObjectType.POSITIONACCEL)
                        {
                            // POSITIONACCELDECEL receives the same raw integer, with no unit
                            // conversion, and gets its own event. POSCONTROLMAXCORRECTIONSPEED is
                            // copied from POSCONTROLPOSSPEED in the same way below.
                            SGlobals.App.KOList[(int)ComObjectType.POSITIONACCELDECEL].Value = retval;
                            SGlobals.App.RaiseStateChanged(ComObjectType.POSITIONACCELDECEL);
                        }
                        if (ID == ComObjectType.POSCONTROLPOSSPEED)
                        {
                            SGlobals.App.KOList[(int)ComObjectType.POSCONTROLMAXCORRECTIONSPEED].Value = retval;
                            SGlobals.App.RaiseStateChanged(ComObjectType.POSCONTROLMAXCORRECTIONSPEED);
                        }
                    }
                    // VALID is set on every successful read, whether or not an event was raised.
                    Flags = Flags | ComStatusFlags.VALID;
                    return true;
                }
                else if (retcode == 0)
                {
                    Flags = Flags | ComStatusFlags.NOTREADABLE;
                    // Return code 0 means the device did not answer. If communication is still
                    // flagged OK, SGlobals.App.Disconnect is called and
                    // CommunicationNoAnswerException is thrown. Otherwise the read just returns
                    // false.
                    if (SGlobals.App.KOList[(int)ComObjectType.DEVICECOMMUNICATIONOK].Value == 1)
                    {

                        SGlobals.App.Disconnect();
                        throw new CommunicationNoAnswerException(ID);
                    }
                    return false;
                }
                else if (retcode == 2)
                {
                    // Return codes 2 and 3 both fetch the device's error value and throw
                    // CommunicationErrorException carrying it.
                    ComError CommResult = (ComError)SGlobals.App.Device.GetErrorValue();
                    throw new CommunicationErrorException(ID, CommResult, "ReadKObject error");
                }
                else if (retcode == 3)
                {
                    ComError CommResult = (ComError)SGlobals.App.Device.GetErrorValue();
                    throw new CommunicationErrorException(ID, CommResult, "ReadKObject error");
                }
                else
                {
                    // Any other return code throws CommunicationFailedException. The error value
                    // is still fetched from the device but is not passed into the exception.
                    SGlobals.App.Device.GetErrorValue();
                    throw new CommunicationFailedException(ID);
                }
            }
            return false;
        }

        /// <summary>
        /// Write this KObject to the device. The member Valuemember is used.
        /// </summary>
        /// <returns>true if success</returns>
        public bool WriteKObject()
        {
            // A write is refused with false, not an exception, when the object has index 0,
            // communication is not flagged OK, or the object is READONLY.
            if ((Index == 0) || ((int)SGlobals.KOList[(int)ComObjectType.DEVICECOMMUNICATIONOK].Value != 1)
                || ((Flags.HasFlag(ComStatusFlags.READONLY))))
            {
                return false;
            }

            // Transfer width in bytes is 4 by default, 1 for DATASIZEBYTE and 2 for DATASIZEWORD.
            // The word test comes second, so it wins if both flags are set.
            byte datasize = 4;
            if ((Flags & ComStatusFlags.DATASIZEBYTE) != 0)
            {
                datasize = 1;
            }
            if ((Flags & ComStatusFlags.DATASIZEWORD) != 0)
            {
                datasize = 2;
            }

            LOGGER.LogDebug("WriteKObject", $"{ID} = {Value}");
            // The raw Value is sent as it is. Callers that want unit conversion have to set it
            // through SetValue or dValue first.
            int retcode = SGlobals.App.Device.SetKObject(Index, SubIndex, Value, datasize);

            int retval;
            if (retcode == 1)
            {

                // Only PARAMCHANGED is cleared on success; CHANGED and the other flags are left as
                // they are.
                Flags = Flags & ~ComStatusFlags.PARAMCHANGED;
                return true;
            }
            else if (retcode == 0)
            {
                // Same no-answer handling as in ReadKObject: disconnect and throw only while
                // communication is still flagged OK.
                if ((int)SGlobals.App.KOList[(int)ComObjectType.DEVICECOMMUNICATIONOK].Value == 1)
                {

                    SGlobals.App.Disconnect();
                    throw new CommunicationNoAnswerException(ID);
                }
                return false;
            }
            else if (retcode == 2)
            {
                retval = SGlobals.App.Device.GetErrorValue();
                // Error value 9 is only logged and becomes a false return. Every other error value
                // throws.
                if (retval == 9)
                {
                    LOGGER.LogDebug("WriteKObject failed. Temporary not available.", $"{ID} = {Value}");
                    return false;
                }
                throw new CommunicationErrorException(ID, (ComError)retval, "WriteKObject error");
            }
            else if (retcode == 3)
            {
                retval = SGlobals.App.Device.GetErrorValue();

                throw new CommunicationErrorException(ID, (ComError)retval, "WriteKObject error");
            }
            else
            {
                // Unknown return codes throw CommunicationWriteFailedException, which carries no
                // error value.
                throw new CommunicationWriteFailedException(ID);
            }
        }

        /// <summary>
        /// Set a new value and write it to the device. Sets a new value (like SetValue(value) i.e SetValue(10)).
        /// This method calls  WriteKObject without arguments so it's always required to set the value via SetValue(value) if
        /// the Valmember member of this KObject should also be changed. This is because for checked KObject's it'll be necessary
        /// to calculate the correct internal Format from the passed value. This method ist just for convenience
        /// and indicates you what the method WriteKObject(void) does.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        /// <seealso cref="SetValue"/>
        /// <seealso cref="WriteKObject"/>
        public bool WriteKObject(int Value)
        {
            // this.Value is needed because the parameter shadows the property. The assignment is
            // raw, with no unit conversion and no bounds check.
            this.Value = Value;
            return WriteKObject();
        }
        #endregion
        #region Flag methods
        /// <summary>
        /// Set a flag of the flag variable
        /// </summary>
        /// <param name="Flag">Flag to set</param>
        public void SetFlag(ComStatusFlags Flag)
        {
            lock (FlagLocker)
            {
                Flags |= Flag;
            }
        }
        /// <summary>
        /// Clear a flag of the flag variable
        /// </summary>
        /// <param name="Flag">Flag to clear</param>
        public void ClearFlag(ComStatusFlags Flag)
        {
            lock (FlagLocker)
            {
                Flags &= ~Flag;
            }
        }
        /// <summary>
        /// Check if a flag is set
        /// </summary>
        /// <param name="Flag">Flag to check</param>
        /// <returns>true if the give flag is set</returns>
        public bool HasFlag(ComStatusFlags Flag)
        {
            lock (FlagLocker)
            {
                // Returns true if any bit of a combined mask is set, unlike Enum.HasFlag used in
                // ReadKObject, which requires all of the bits.
                return (Flags & Flag) != 0;
            }
        }
        #endregion

        /// <summary>
        /// Get the unit conversion factor for a communication data type to the
        /// physical one of the device
        /// </summary>
        /// <returns>the unit conversion factor</returns>
        public double GetUnitFactor()
        {
            lock (DataLocker)
            {
                // Returns the per-type factor for the current Type. Within this class it is used
                // only by the SCALEAOUT conversions. SPEED and POS scale with
                // SGlobals.FeedConstant; with FeedConstant 10, SPEED gives 24576 and POS gives
                // 6553.6. Types that are not listed get 1.0.
                switch (Type)
                {
                    case ComUnitType.CURRENT:
                        return 65536.0;
                    case ComUnitType.CURRENTEFF:
                        return 92681.9024896;
                    case ComUnitType.ACCEL:
                        return 153.6;
                    case ComUnitType.SPEED:
                        return 245760.0 / SGlobals.FeedConstant;
                    case ComUnitType.POS:
                        return 65536.0 / SGlobals.FeedConstant;
                    case ComUnitType.POSH:
                        return 1.0;
                    case ComUnitType.POSL:
                        return 4294967295.0;
                    case ComUnitType.TORQUE:
                        return 4096.0;
                    case ComUnitType.VOLT:
                        return 65536.0;
                    case ComUnitType.POWER:
                        return 256.0;
                    case ComUnitType.GAIN:
                        return 65536.0;
                    case ComUnitType.TIME:
                        return 10000.0;
                    case ComUnitType.TEMP:
                        return 16.0;
                    case ComUnitType.FACTOR:
                        return 65536.0;
                    case ComUnitType.PERCENT:
                        return 65536.0;
                    case ComUnitType.RESISTANCE:
                        return 4096.0;
                    case ComUnitType.ROTORANGLE:
                        return 11930465.0;
                    case ComUnitType.TORQUECHANGE:
                        return 256.0;
                }
                return 1.0;
            }
        }

        /// <summary>
        /// Set the communication data type by the AFN
        /// </summary>
        /// <param name="Function"></param>
        public void SetUnitType(int Function)
        {
            lock (DataLocker)
            {
                // Function numbers map in ranges: 1 to 2 give SPEED, 3 to 7 give CURRENTEFF, 8 and
                // 9 give ROTORANGLE, 11 to 12 give POS, and 13 gives VOLT. Anything else,
                // including 0 and 10, gives NONE, which falls to the unconverted default in
                // SetValue and GetValue.
                if ((Function >= 1) && (Function <= 2))
                {
                    // Speed
                    Type = ComUnitType.SPEED;
                }
                else if ((Function >= 3) && (Function <= 7))
                {
                    // Motor current
                    Type = ComUnitType.CURRENTEFF;
                }
                else if (Function == 8)
                {
                    // Rotor angle
                    Type = ComUnitType.ROTORANGLE;
                }
                else if (Function == 9)
                {
                    Type = ComUnitType.ROTORANGLE;
                }
                else if ((Function >= 11) && (Function <= 12))
                {
                    // Linear drive
                    Type = ComUnitType.POS;
                }
                else if (Function == 13)
                {
                    // Analog channels
                    Type = ComUnitType.VOLT;
                }
                else
                {
                    Type = ComUnitType.NONE;
                }

                // Clear update flags
                Flags = Flags & ~ComStatusFlags.NEWVALIDVALIDVALUE;
                // Set changed and unit changed flag
                Flags = Flags | ComStatusFlags.CHANGED;
                // Only the unit type changes and the raw Value is kept, so GetValue now reads the
                // same integer under the new type. UNITCHANGED is set on every call, even when
                // Type ends up the same as before.
                Flags = Flags | ComStatusFlags.UNITCHANGED;
            }
        }

        /// <summary>
        /// Set the value from a dValue with a special conversion factor on demand
        /// </summary>
        /// <param name="value">Value to set in a float format</param>
        public void SetValue(double value)
        {
            lock (DataLocker)
            {

                // NOCONVERSION objects ignore Type and store four decimal places: 2.5 becomes
                // Value 25000, and any digits beyond the fourth decimal are cut off by the int
                // cast.
                if ((Flags & ComStatusFlags.NOCONVERSION) != 0)
                {
                    Value = (int)(value * 10000);
                    return;
                }

                double fValue2;

                // Analog output scaling bypasses the Type switch. It divides the raw AOUTRANGE
                // value by the product of the value, the unit factor and the raw AOUTRESOLUTION
                // value, then scales the result. With a positive range, a value of 0 gives an
                // infinite quotient, which the cap below turns into 2147483647.
                if ((ID == ComObjectType.SCALEAOUT0) || (ID == ComObjectType.SCALEAOUT1))
                {
                    double UnitFactor = GetUnitFactor();
                    double RangeValue = SGlobals.App.GetSObject(ComObjectType.AOUTRANGE).Value;
                    double ResolutionValue = SGlobals.App.GetSObject(ComObjectType.AOUTRESOLUTION).Value;
                    value = (RangeValue / (value * UnitFactor * ResolutionValue)) * 4294967295.0;
                    if (value > 2147483647)
                    {
                        value = 2147483647;
                    }

                    Value = (int)value;
                    return;
                }

                // Most cases truncate toward zero through an int cast, and only TIME clamps at the
                // low end.
                switch (Type)
                {
                    case ComUnitType.TIME: // MSec * 10
                        fValue2 = value * 10000.0;

                        // Times at or above 4294967295 become -1 (all bits set), and negative
                        // times become 0. In between, the uint cast lets large times wrap into
                        // negative ints: 250000 gives 2500000000, which is stored as -1794967296,
                        // and GetValue reads it back through uint as 250000.
                        if (fValue2 >= 4294967295)
                        {
                            Value = -1;
                        }
                        else if (fValue2 < 0)
                        {
                            Value = 0;
                        }
                        else
                        {
                            Value = (int)(uint)fValue2;
                        }
                        break;

                    case ComUnitType.SPEED: // rpm bzw mm/s
                        // With FeedConstant 10, a value of 100 gives 100 / 10 * 245760 = 2457600.
                        // Results above 2048000000 are capped; negative results are not.
                        fValue2 = ((double)value / SGlobals.FeedConstant) * 245760;

                        if (fValue2 > 2048000000)
                        {
                            fValue2 = 2048000000;
                        }

                        Value = (int)fValue2;
                        break;

                    // SPEEDRPM does not use the feed constant: 1.5 gives 6144.
                    case ComUnitType.SPEEDRPM:
                        Value = (int)((double)value * 4096.0);
                        break;

                    case ComUnitType.SPEEDMMS:
                        fValue2 = ((double)value / SGlobals.FeedConstant) * 245760;
                        if (fValue2 > 2048000000)
                        {
                            fValue2 = 2048000000;
                        }

                        Value = (int)fValue2;
                        break;
                    case ComUnitType.ACCEL:
                        // With FeedConstant 10, a value of 50 gives 50 / 10 * 15360 = 76800.
                        Value = (int)(((double)value / SGlobals.FeedConstant) * 15360); /* rpm/s bzw mm/s */
                        break;

                    case ComUnitType.POS: // Unit int * FeedConstant / 65536.0
                        // With FeedConstant 10, a value of 5 gives 5 * 65536 / 10 = 32768.
                        Value = (int)((double)value * 65536.0 / SGlobals.FeedConstant);
                        break;
                    case ComUnitType.POSH: // 64Bit Unit int * FeedConstant / 65536.0
                        // The 64-bit position is split across this object and the next KOList
                        // slot, as SetPos64Value shows. FeedConstant is divided out here and
                        // multiplied back in by GetValue.
                        SetPos64Value(value / SGlobals.FeedConstant);
                        break;
                    case ComUnitType.POSL:
                        // POSL holds only a fraction of 2^32: 0.25 gives 1073741824.
                        Value = (int)((double)(value) * 4294967296.0);
                        break;

                    case ComUnitType.ROTORANGLE:
                        // A value of 90 gives 90 * 2147483648 / 180 = 1073741824.
                        Value = (int)(value * 65536.0 * 32768.0 / 180.0);
                        break;
                    case ComUnitType.ROTORANGLE1000: // Unit int * FeedConstant / 1000.0
                        // With FeedConstant 10, a value of 2 gives 2000 / 10 = 200.
                        Value = (int)((value * 1000) / SGlobals.FeedConstant);
                        break;

                    case ComUnitType.GAIN: //*65536
                        Value = (int)(value * 65536.0);
                        break;

                    case ComUnitType.VOLT: //*65536
                        Value = (int)(value * 65536.0);
                        break;

                    case ComUnitType.CURRENT: //*65536
                        Value = (int)(value * 65536.0);
                        break;
                    case ComUnitType.CURRENTEFF: // mAmps bzw Ampls eff  *92681.9024896
                        Value = (int)(value * 92681.9024896);
                        break;

                    case ComUnitType.TORQUE: // Ncm
                        // TORQUE, TORQUESCALE and TORQUECHANGE divide by the converted dValue of
                        // MOTORCONSTANT, read at call time, so the raw result follows whatever
                        // that object holds then. GetValue multiplies by the same value.
                        Value = (int)((value * 92681.9024896) / SGlobals.KOList[(int)ComObjectType.MOTORCONSTANT].dValue);
                        break;
                    case ComUnitType.TORQUEFEEDFORWARD:
                        Value = (int)(value * 16777216.0);
                        break;
                    case ComUnitType.TORQUESCALE: // Ncm
                        Value = (int)((value * 92681.9024896) / SGlobals.KOList[(int)ComObjectType.MOTORCONSTANT].dValue);
                        break;
                    case ComUnitType.POWER:
                    case ComUnitType.RESISTANCE:
                        Value = (int)(value * 256.0);
                        break;

                    case ComUnitType.TEMP:
                        Value = (int)(value * 16.0);
                        break;

                    case ComUnitType.TORQUECONSTANT:
                        Value = (int)(value * 4096.0);
                        break;

                    case ComUnitType.TORQUECHANGE:
                        Value = (int)((value * 362.0386816) / SGlobals.KOList[(int)ComObjectType.MOTORCONSTANT].dValue);
                        break;

                    case ComUnitType.PERCENT:
                        fValue2 = (value * 655.36);
                        // Only EINRICHTDREHZAHL is capped, at 65535: a value of 100 gives about
                        // 65536 and is stored as 65535.
                        if (ID == ComObjectType.EINRICHTDREHZAHL)
                        {
                            Value = (int)Math.Min(fValue2, 65535);
                            break;
                        }
                        Value = (int)fValue2;
                        break;

                    case ComUnitType.FEEDCONSTANT:
                    case ComUnitType.FACTOR:
                        Value = (int)((double)value * 65536.0);
                        break;
                    default: //keine Wandlung
                        // Types without a case, such as NONE and IPADDRESS, use Convert.ToInt32.
                        // It rounds to nearest with ties to even (2.5 gives 2, 3.5 gives 4) and
                        // throws OverflowException outside the int range.
                        Value = Convert.ToInt32(value);
                        break;
                }
            }
        }

        /// <summary>
        /// Convert the stored Value (08.08 etc.) into a float format
        /// </summary>
        public double GetValue()
        {
            lock (DataLocker)
            {
                // Inverse of the NOCONVERSION branch of SetValue: a raw 25000 reads back as 2.5.
                if ((Flags & ComStatusFlags.NOCONVERSION) != 0)
                {
                    return Value / 10000.0;
                }
                // Uses the same formula as SetValue because the mapping from x to range *
                // 4294967295 / (unit factor * resolution * x) is its own inverse. Feeding the
                // stored raw value back in returns the physical value, apart from truncation and
                // the cap. A raw 0 gives infinity.
                if ((ID == ComObjectType.SCALEAOUT0) || (ID == ComObjectType.SCALEAOUT1))
                {
                    double UnitFactor = GetUnitFactor();
                    double RangeValue = SGlobals.App.GetSObject(ComObjectType.AOUTRANGE).Value;
                    double ResolutionValue = SGlobals.App.GetSObject(ComObjectType.AOUTRESOLUTION).Value;
                    return (RangeValue / (Value * UnitFactor * ResolutionValue)) * 4294967295.0;
                }
                switch (Type)
                {
                    case ComUnitType.TIME:
                        // The uint cast reads the -1 written for overlong times as 4294967295,
                        // which gives 429496.7295.
                        return (uint)Value / 10000.0;
                    case ComUnitType.SPEED:
                        return Value * SGlobals.FeedConstant / 245760.0; //mm/sec bzw rpm
                    case ComUnitType.SPEEDRPM:
                        return Value / 4096.0;
                    case ComUnitType.SPEEDMMS:
                        return Value * SGlobals.FeedConstant / 245760.0; //mm/sec bzw rpm
                    case ComUnitType.ACCEL: //rpm/s bzw mm/s
                        return Value * SGlobals.FeedConstant / 15360.0;
                    case ComUnitType.POS: // mm bzw VEnc
                        return Value * SGlobals.FeedConstant / 65536.0;
                    case ComUnitType.POSH: // 64Bit mm bzw VEnc
                        // GetPos64Value returns the combined 64-bit count divided by 2^32, and
                        // multiplying by FeedConstant undoes the division done in SetValue.
                        return GetPos64Value() * SGlobals.FeedConstant;
                    case ComUnitType.POSL: // 64Bit mm bzw VEnc
                        return Value / 4294967296.0;
                    case ComUnitType.ROTORANGLE:
                        return Value / 65536.0 / 32768.0 * 180.0;
                    case ComUnitType.ROTORANGLE1000:
                        return Value * SGlobals.FeedConstant / 1000.0;
                    case ComUnitType.GAIN:
                        return Value / 65536.0;
                    case ComUnitType.VOLT:
                        return Value / 65536.0;
                    case ComUnitType.CURRENT:
                        return Value / 65536.0;
                    case ComUnitType.CURRENTEFF:
                        return Value / 92681.9024896;
                    case ComUnitType.TORQUE:
                        return Value * SGlobals.KOList[(int)ComObjectType.MOTORCONSTANT].dValue / 92681.9024896;
                    case ComUnitType.TORQUESCALE:
                        return Value * SGlobals.KOList[(int)ComObjectType.MOTORCONSTANT].dValue / 92681.9024896;
                    case ComUnitType.TORQUECHANGE:
                        return Value * SGlobals.KOList[(int)ComObjectType.MOTORCONSTANT].dValue / 362.0386816;
                    case ComUnitType.POWER:
                    case ComUnitType.RESISTANCE:
                        return Value / 256.0;
                    case ComUnitType.TEMP:
                        return Value / 16.0;
                    case ComUnitType.TORQUECONSTANT:
                        return (Value / 4096.0);
                    case ComUnitType.PERCENT:
                        return Value / 655.36;
                    case ComUnitType.FEEDCONSTANT:
                    case ComUnitType.FACTOR:
                        return Value / 65536.0;
                    case ComUnitType.TORQUEFEEDFORWARD:
                        return Value / 16777216.0;
                    default: // keine Wandlung
                        // Unconverted types return the raw integer as a double.
                        return Value;
                }
            }
        }

        /// <summary>
        /// Get the String from the value of the current type
        /// </summary>
        /// <remarks>
        /// Tis method doesn't need a parameter because the conversion is done by the ComObjectType of this object
        /// </remarks>
        /// <returns>a formated string for the KObject value</returns>
        public string GetString()
        {
            lock (DataLocker)
            {
                // Formats GetValue rather than the cached dValue, so the string shows the value
                // after its round trip through the raw integer. Most types use 0.0##, which gives
                // one to three decimals: 2 shows as 2.0, and 1.23456 shows as 1.235.
                switch (Type)
                {
                    case ComUnitType.TIME:
                        return string.Format(CultureInfo.InvariantCulture, "{0:0.0##}", GetValue());
                    case ComUnitType.SPEEDRPM:
                        return string.Format(CultureInfo.InvariantCulture, "{0:0.0##}", GetValue());
                    case ComUnitType.SPEEDMMS:
                        return string.Format(CultureInfo.InvariantCulture, "{0:0.0##}", GetValue());
                    case ComUnitType.SPEED:
                        return string.Format(CultureInfo.InvariantCulture, "{0:0.0##}", GetValue());
                    case ComUnitType.ACCEL:
                        return string.Format(CultureInfo.InvariantCulture, "{0:0.0##}", GetValue());
                    case ComUnitType.POS:
                        return string.Format(CultureInfo.InvariantCulture, "{0:0.0##}", GetValue());
                    case ComUnitType.POSH: // 64Bit
                        return string.Format(CultureInfo.InvariantCulture, "{0:0.0##}", GetValue());
                    case ComUnitType.POSL:
                        return string.Format(CultureInfo.InvariantCulture, "{0:0.0##}", GetValue());
                    case ComUnitType.ROTORANGLE:
                        return string.Format(CultureInfo.InvariantCulture, "{0:0.0##}", GetValue());
                    case ComUnitType.ROTORANGLE1000:
                        return string.Format(CultureInfo.InvariantCulture, "{0:0.0##}", GetValue());
                    case ComUnitType.GAIN:
                        return string.Format(CultureInfo.InvariantCulture, "{0:0.0##}", GetValue());
                    case ComUnitType.VOLT:
                        // VOLT, TORQUE, TORQUEFEEDFORWARD, FEEDCONSTANT and FACTOR always show
                        // exactly three decimals.
                        return string.Format(CultureInfo.InvariantCulture, "{0:0.000}", GetValue());
                    case ComUnitType.CURRENT:
                        return string.Format(CultureInfo.InvariantCulture, "{0:0.0##}", GetValue());
                    case ComUnitType.CURRENTEFF:
                        return string.Format(CultureInfo.InvariantCulture, "{0:0.0##}", GetValue());
                    case ComUnitType.TORQUE:
                    case ComUnitType.TORQUEFEEDFORWARD:
                        return string.Format(CultureInfo.InvariantCulture, "{0:0.000}", GetValue());
                    case ComUnitType.TORQUESCALE:
                        return string.Format(CultureInfo.InvariantCulture, "{0:0.0##}", GetValue());
                    case ComUnitType.POWER:
                    case ComUnitType.RESISTANCE:
                        // POWER, RESISTANCE and PERCENT show whole numbers only, and TEMP shows
                        // one decimal.
                        return string.Format(CultureInfo.InvariantCulture, "{0:0}", GetValue());
                    case ComUnitType.TEMP:
                        return string.Format(CultureInfo.InvariantCulture, "{0:0.0}", GetValue());
                    case ComUnitType.TORQUECONSTANT:
                        return string.Format(CultureInfo.InvariantCulture, "{0:0.0##}", GetValue());
                    case ComUnitType.TORQUECHANGE:
                        return string.Format(CultureInfo.InvariantCulture, "{0:0.0##}", GetValue());
                    case ComUnitType.PERCENT:
                        return string.Format(CultureInfo.InvariantCulture, "{0:0}", GetValue());
                    case ComUnitType.FEEDCONSTANT:
                    case ComUnitType.FACTOR:
                        return string.Format(CultureInfo.InvariantCulture, "{0:0.000}", GetValue());
                    case ComUnitType.IPADDRESS:
                        // IPADDRESS prints the raw Value as four bytes, most significant first.
                        // Masking with 0xFF keeps each part between 0 and 255 even when Value is
                        // negative.
                        return string.Format(CultureInfo.InvariantCulture, "{0:D}.{1:D}.{2:D}.{3:D}", (Value >> 24) & 0xFF, (Value >> 16) & 0xFF, (Value >> 8) & 0xFF, Value & 0xFF);
                    default: // keine Wandlung
                        // Convert.ToString without a culture follows the current culture, unlike
                        // the invariant formats above.
                        return Convert.ToString(GetValue());
                }
            }
        }

        /// <summary>
        /// Convert the KObject String to a float number
        /// </summary>
        /// <returns>converted float in local systems format</returns>
        public double GetdValueFromString()
        {
            lock (DataLocker)
            {
                // Any failure, including a null str or text that Convert rejects, reaches the
                // caller through the rethrow below.
                try
                {
                    //Always use . as nummber delimiter
                    int xxx = str.IndexOf(',');
                    // Every comma becomes a dot, and this rewrites the str field itself. A comma
                    // decimal separator therefore parses, but '1,000' becomes '1.000' and parses
                    // as 1.
                    if (xxx >= 0)
                    {
                        str = str.Replace(',', '.');
                    }
                    xxx = str.IndexOf(' ');
                    // Everything from the first space onward is dropped, so '12.5 mm' parses as
                    // 12.5.
                    if (xxx >= 0)
                    {
                        str = str.Substring(0, xxx);
                    }

                    switch (Type)
                    {
                        case ComUnitType.IPADDRESS:

                            byte a1, a2, a3, a4;
                            // Splitting with a limit of 4 keeps any extra dots inside the last
                            // part, which Convert.ToInt32 then rejects.
                            string[] x = str.Split(new char[] { '.' }, 4);
                            a1 = (byte)Convert.ToInt32(x[0]);
                            a2 = (byte)Convert.ToInt32(x[1]);
                            a3 = (byte)Convert.ToInt32(x[2]);
                            a4 = (byte)Convert.ToInt32(x[3]);
                            // Each part is cast to byte, so 256 wraps to 0. A string with fewer
                            // than four parts throws.
                            return (a1 << 24) + (a2 << 16) + (a3 << 8) + a4;
                        default:
                            // Parsing uses the invariant culture, so after the comma replacement a
                            // dot is the only decimal separator accepted.
                            return Convert.ToDouble(str, CultureInfo.InvariantCulture);
                    }
                }
                catch
                {
                    //Wandlungsfehler: passed on, so SetValue stores no value for it
                    throw;
                }
            }
        }

        /// <summary>
        /// Set a String format value of type specific format and convert it to the internal format
        /// </summary>
        /// <param name="str"></param>
        public void SetValue(string str)
        {
            lock (DataLocker)
            {
                // str is stored before parsing, so it keeps the new text even when parsing throws
                // and Value stays unchanged.
                this.str = str;
                SetValue(GetdValueFromString());
            }
        }

        /// <summary>
        /// Get the 64Bit Pos Value
        /// </summary>
        public double GetPos64Value()
        {
            lock (DataLocker)
            {
                if (Type == ComUnitType.POSH)
                {
                    // The lower 32 bits live in the object at the next KOList index and are read
                    // as unsigned, while this object's _Value is the signed upper half. Upper 1
                    // and lower 2147483648 give (4294967296 + 2147483648) / 4294967296 = 1.5.
                    SObject HLValueLower = SGlobals.App.KOList[(int)ID + 1];
                    int HLValueUpper = _Value;
                    uint HLValueBottom = (uint)HLValueLower.Value;
                    return (double)(((long)HLValueUpper << 32) + HLValueBottom) / 4294967296.0;
                }
                // Any type other than POSH yields 0.
                return 0;
            }
        }

        /// <summary>
        /// Set the 64Bit Pos Value
        /// </summary>
        public void SetPos64Value(double value)
        {
            lock (DataLocker)
            {
                // Does nothing for types other than POSH.
                if (Type == ComUnitType.POSH)
                {
                    long HLValue;
                    try
                    {
                        // Convert.ToInt64 rounds to nearest and throws OverflowException beyond
                        // the long range. The catch then uses 0 and marks the object CHANGED.
                        HLValue = Convert.ToInt64(value * 4294967296.0);
                    }
                    catch (Exception)
                    {
                        HLValue = 0;
                        _dValue = 0;
                        Flags |= ComStatusFlags.CHANGED;
                    }
                    // With 1.5, HLValue is 6442450944: the upper half is 1 and the lower half is
                    // 2147483648, which the int cast stores as -2147483648.
                    int usValue = (int)(HLValue >> 32);
                    int lsValue = (int)HLValue;

                    SObject HLValueLower = SGlobals.App.KOList[(int)ID + 1];
                    // A changed lower half is written straight into that object's field, bypassing
                    // its Value setter, and only PARAMCHANGED is set on it. _Value is then forced
                    // one away from the new upper half, so the property assignment below always
                    // sees a change. That marks this object CHANGED and PARAMCHANGED even when
                    // only the lower half moved.
                    if (HLValueLower._Value != lsValue)
                    {
                        HLValueLower._Value = lsValue;
                        HLValueLower.Flags |= ComStatusFlags.PARAMCHANGED;
                        _Value = usValue + 1;
                    }
                    Value = usValue;
                }
            }
        }
        /// <summary>
        /// Shared logger for the Communication category, used by WriteKObject for debug output.
        /// </summary>
        static AfwLogger LOGGER = AfwLogger.Create("Communication");
    }
}
