/*
 * Keeps one controller parameter as a raw 32-bit integer and converts it to and from a display
 * value in the unit named by UnitType. ReadKObject and WriteKObject move the raw value over
 * SGlobals.App.Connection, using controller or CAN registers depending on Index, and report
 * failures through the application log and ComStatus. Value, the cached dValue and the
 * ComStatusFlags bits are shared state guarded by DataLocker. Any change to the raw value clears
 * DVALID, so the next dValue read recomputes the display value through GetValue. A 64-bit position
 * spans two objects with adjacent IDs: the POSH object holds the high word and the next ID the low
 * word.
 */
using System;
using System.Linq;
using Item.Ralvitia.ObjectService.Logger;
using System.Globalization;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using Item.Ralvitia.ObjectService;


namespace Item.Ralvitia.ObjectService
{
    /// <summary>
    /// Implements IXmlSerializable so the object can be written as a single element whose
    /// attributes carry ID, name and formatted value.
    /// </summary>
    public class ComObject : IXmlSerializable
    {

        /// <summary>
        /// Identifies the object within SGlobals.App.ComObjects. Adjacent IDs matter for POSH/POSL
        /// pairs, because ID + 1 and ID - 1 are used to find the partner word.
        /// </summary>
        public ComObjectType ID;

        public string Name;

        /// <summary>
        /// Chooses the scaling that GetValue, SetValue, GetString and the min/max properties apply.
        /// It can change at runtime through SetUnitType.
        /// </summary>
        public ComUnitType UnitType;

        /// <summary>
        /// Status bits such as HASVALUE, DVALID, CHANGED, VALID and MINMAXVALID. The property
        /// setters and the read/write methods below update these bits as side effects.
        /// </summary>
        internal ComStatusFlags Flags;


        /// <summary>
        /// Guards _Value, _dValue, the bounds and most flag updates. Monitor locks are reentrant,
        /// so nested calls such as dValue -&gt; SetValue -&gt; Value on the same thread do not
        /// block.
        /// </summary>
        private object DataLocker = new object();
 
  
        /// <summary>
        /// Register index on the controller. 0 means the object has no register, and values from
        /// 0x1000 upward are addressed as CAN registers.
        /// </summary>
        public short Index;

       
        public byte SubIndex;

      
        /// <summary>
        /// Cached display value. It is trusted only while DVALID is set.
        /// </summary>
        private double _dValue;

      
        /// <summary>
        /// Raw value as stored in the controller. SetPos64Value also writes it directly on the
        /// partner object, bypassing the Value setter.
        /// </summary>
        private int _Value;
        /// <summary>
        /// Converts the raw lower bound to display units with ConvertValue, reading the torque
        /// constant object on every call. A POSL object is the low half, so the high half comes
        /// from the object at ID - 1. A POSH object is the high half and takes its low half from ID
        /// + 1.
        /// </summary>
        public double MinValue
        {
            get
            {
                lock (DataLocker)
                {
                    if (UnitType == ComUnitType.POSL)
                    {
                        // The partner's iMinValue becomes the high 32 bits and this object's
                        // iMinValue the low 32 bits in ConvertValue's POSL/POSH branch.
                        ComObject kh = SGlobals.App.Get(ID - 1);
                        return ConvertValue(ComUnitType.POSL, ComUnitType.NONE, kh.iMinValue, iMinValue, SGlobals.FeedConstant, SGlobals.KOList[ComObjectType.TORQUECONSTANT].GetValue<double>());
                    }
                    else if (UnitType == ComUnitType.POSH)
                    {
                        // Here this object supplies the high word and the object at ID + 1
                        // supplies the low word.
                        ComObject kl = SGlobals.App.Get(ID + 1);
                        return ConvertValue(ComUnitType.POSH, ComUnitType.NONE, iMinValue, kl.iMinValue, SGlobals.FeedConstant, SGlobals.KOList[ComObjectType.TORQUECONSTANT].GetValue<double>());
                    }
                    else return ConvertValue(UnitType, ComUnitType.NONE, iMinValue, 0, SGlobals.FeedConstant, SGlobals.KOList[ComObjectType.TORQUECONSTANT].GetValue<double>());
                }
            }
        }

        /// <summary>
        /// Same pairing and conversion as MinValue, applied to iMaxValue.
        /// </summary>
        public double MaxValue
        {
            get
            {
                lock (DataLocker)
                {
                    if (UnitType == ComUnitType.POSL)
                    {
                        ComObject kh = SGlobals.App.Get(ID - 1);
                        return ConvertValue(ComUnitType.POSL, ComUnitType.NONE, kh.iMaxValue, iMaxValue, SGlobals.FeedConstant, SGlobals.KOList[ComObjectType.TORQUECONSTANT].GetValue<double>());
                    }
                    else if (UnitType == ComUnitType.POSH)
                    {
                        ComObject kl = SGlobals.App.Get(ID + 1);
                        return ConvertValue(ComUnitType.POSH, ComUnitType.NONE, iMaxValue, kl.iMaxValue, SGlobals.FeedConstant, SGlobals.KOList[ComObjectType.TORQUECONSTANT].GetValue<double>());
                    }
                    else return ConvertValue(UnitType, ComUnitType.NONE, iMaxValue, 0, SGlobals.FeedConstant, SGlobals.KOList[ComObjectType.TORQUECONSTANT].GetValue<double>());
                }
            }
        }

        /// <summary>
        /// Raw bounds default to the full Int32 range until InitKObject, SetMinMax or ReadMinMax
        /// narrow them.
        /// </summary>
        public int iMinValue = -2147483648;

        public int iMaxValue = 2147483647;

        /// <summary>
        /// Raw value accessor. The setter only acts when the value differs or no value has been
        /// stored yet (HASVALUE clear). It then marks the object changed and invalidates the cached
        /// display value.
        /// </summary>
        internal int Value
        {
            get
            {
                lock (DataLocker)
                {
                    return _Value;
                }
            }
            set
            {
                lock (DataLocker)
                {
                    // The HASVALUE check lets the first assignment of 0 still raise CHANGED, even
                    // though _Value already defaults to 0.
                    if ((_Value != value) ||
                         ((Flags & ComStatusFlags.HASVALUE) == 0))
                    {
                        _Value = value;
                        Flags &= ~ComStatusFlags.NOTREADABLE;
                        // Clearing DVALID forces the next dValue read to convert the new raw value
                        // again.
                        Flags &= ~ComStatusFlags.DVALID;
                        Flags |= ComStatusFlags.CHANGED;
                        Flags |= ComStatusFlags.PARAMCHANGED;
                        Flags |= ComStatusFlags.HASVALUE;
                    }
                }
            }
        }

        /// <summary>
        /// Display value with lazy conversion. The getter runs GetValue only when DVALID is clear.
        /// The setter converts the given double to raw through SetValue, which clears DVALID, and
        /// then sets DVALID again, so the cache keeps the caller's exact double rather than the
        /// rounded round-trip. Example: with VOLT, setting 1.00001 stores raw 65536 but dValue
        /// still reads 1.00001 until the raw value changes.
        /// </summary>
        internal double dValue
        {
            get
            {
                lock (DataLocker)
                {
                    if ((Flags & ComStatusFlags.DVALID) == 0)
                    {
                        _dValue = GetValue();
                        Flags |= ComStatusFlags.DVALID;
                    }
                    return _dValue;
                }
            }
            set
            {
                lock (DataLocker)
                {
                    _dValue = value;
                    SetValue(value);
                    Flags |= ComStatusFlags.DVALID;
                }
            }
        }

        /// <summary>
        /// Text form used by SetValue(string) and GetdValueFromString. GetdValueFromString rewrites
        /// it in place, and it is returned as-is for STRING units.
        /// </summary>
        internal string str;

        internal CAT Category;

        /// <summary>
        /// Lock used only by SetFlag, ClearFlag and HasFlag.
        /// </summary>
        private object FlagLocker = new object();


        /// <summary>
        /// Forwards to the application logger with the same arguments and defaults.
        /// </summary>
        private void LogEvent(string _Message, int _ErrorCode,
                        bool _ReportToUser = false, LogType _EventType = LogType.Info,
                        Exception ex = null)
        {
            SGlobals.App.LogEvent(_Message, _ErrorCode, _ReportToUser, _EventType, ex);
        }

        /// <summary>
        /// Parameterless constructor. XmlSerializer needs one to create instances before calling
        /// ReadXml.
        /// </summary>
        public ComObject()
        {
        }

        /// <summary>
        /// Delegates all setup to InitKObject, so both paths initialise the object the same way.
        /// </summary>
        internal ComObject(string TagName, int Value, ComUnitType DataType, short Index = 0, byte SubIndex = 0, ComStatusFlags Flags = 0, CAT Category = CAT.NOCATEGORY)
        {
            InitKObject(TagName, Value, DataType, Index, SubIndex, Flags, Category);
        }

        //the ID of the object is set by the constructor
        internal void InitKObject(string TagName, int Value, ComUnitType DataType, short Index = 0, byte SubIndex = 0, ComStatusFlags Flags = 0, CAT Category = CAT.NOCATEGORY)
        {
            // Every object starts as PRODNOMOTOR. The real ID has to be assigned by the caller
            // after initialisation.
            ID = ComObjectType.PRODNOMOTOR;
            Name = TagName;
            // Running the Value and dValue setters before UnitType is assigned means SetValue
            // converts using whatever UnitType the object held before, and the default ID.
            this.Value = Value; // Anzeigewert
            this.dValue = Value; // Darstellungswert
            this.UnitType = DataType;
            this.Index = Index;
            this.SubIndex = SubIndex;
            // This assignment replaces all the bits the two setters just set, such as HASVALUE,
            // CHANGED and DVALID. The object therefore starts with exactly the passed flags, and
            // dValue is recomputed on first read unless DVALID is among them.
            this.Flags = Flags;
            this.Category = Category;

            // Looks up the first extended-info entry with the same Index and SubIndex. Its
            // variable type narrows the raw bounds for unsigned registers.
            ComObjectInfo info = SGlobals.App.ComObjectExInfo.Values.Where(x => x.Index == this.Index && x.SubIndex == this.SubIndex).FirstOrDefault();
            if (info != null)
            {
                if (info.InVariableType == typeof(UInt32))
                {
                    iMinValue = 0;
                    // -1 is the Int32 bit pattern of UInt32.MaxValue, so the upper bound is kept
                    // as the same 32 bits.
                    iMaxValue = -1;
                }
                else if (info.InVariableType == typeof(UInt16))
                {
                    iMinValue = 0;
                    iMaxValue = UInt16.MaxValue;
                }
                // Byte-sized registers get the range 0..255. No match leaves the full Int32
                // defaults in place.
                if (info.InVariableType == typeof(byte))
                {
                    iMinValue = 0;
                    iMaxValue = byte.MaxValue;
                }
            }
        }

        /// <summary>
        /// Stores raw bounds directly, with no conversion or ordering check.
        /// </summary>
        internal void SetMinMax(int Min, int Max)
        {
            lock (DataLocker)
            {
                iMinValue = Min;
                iMaxValue = Max;
            }
        }

        /// <summary>
        /// Takes bounds in display units and converts them to raw with ConvertValue from NONE to
        /// this object's UnitType. Example: with VOLT, 0 and 10 become 0 and 655360.
        /// </summary>
        internal void SetMinMax(double Min, double Max)
        {
            lock (DataLocker)
            {
                // The cast to int truncates. For POSH this keeps only the high 32 bits, because
                // ConvertValue already shifts them down.
                int iMin = (int)ConvertValue(ComUnitType.NONE, UnitType, Min, 0, SGlobals.FeedConstant, SGlobals.KOList[ComObjectType.TORQUECONSTANT].GetValue<double>());
                int iMax = (int)ConvertValue(ComUnitType.NONE, UnitType, Max, 0, SGlobals.FeedConstant, SGlobals.KOList[ComObjectType.TORQUECONSTANT].GetValue<double>());
                SetMinMax(iMin, iMax);
            }
        }

        internal void CheckBounds()
        {
        }

        /// <summary>
        /// Queries the controller for the raw min and max of this register. Both NOTREADABLE bits
        /// are set first and cleared only for the read that succeeds.
        /// </summary>
        private void ReadMinMax()
        {
            lock (DataLocker)
            {
                Flags |= ComStatusFlags.MINNOTREADABLE;
                Flags |= ComStatusFlags.MAXNOTREADABLE;
                RegisterType RType = RegisterType.Controller;

                // CAN-range registers leave MINMAXVALID clear here, so ReadKObject calls this
                // method again on each read.
                if (Index >= 0x1000)
                    return;     //No min Max values reading/saving for ParamKO on CAN

                bool MinMaxRead = false;
                int tmpMinValue = Int32.MinValue;
                int tmpMaxValue = Int32.MaxValue;
                // 'N' and 'X' pass to the connection as the request kinds for the two bounds, and
                // a return of 1 means success. The temporaries start at the Int32 extremes.
                if (SGlobals.App.Connection.ReadComObjectFromController(RType, 'N', Index, SubIndex, ref tmpMinValue) == 1)
                {
                    Flags &= ~ComStatusFlags.MINNOTREADABLE;
                    MinMaxRead = true;
                }

                if (SGlobals.App.Connection.ReadComObjectFromController(RType, 'X', Index, SubIndex, ref tmpMaxValue) == 1)
                {
                    Flags &= ~ComStatusFlags.MAXNOTREADABLE;
                    MinMaxRead &= true;
                }
                // MinMaxRead decides whether the temporary bounds are stored.
                if (MinMaxRead)
                {
                    SetMinMax(tmpMinValue, tmpMaxValue);
                }
                // Marked valid whatever the reads returned, so ReadKObject does not call this
                // again for controller registers.
                Flags |= ComStatusFlags.MINMAXVALID;
            }
        }

        /// <summary>
        /// Reads the raw value from the controller and updates flags and change events. Returns
        /// true on success, and also for objects with no register (Index 0) or write-only objects.
        /// Returns false when not connected or when the read fails.
        /// </summary>
        internal bool ReadKObject()
        {
            if (Index == 0 || (Flags & ComStatusFlags.WRITEONLY) != 0)
                return true;
            // Nothing is attempted while ComStatus is anything other than CONNECTED, and the flags
            // stay as they were.
            if (SGlobals.App.ComStatus != ComStatus.CONNECTED) return false;

            RegisterType RType = RegisterType.Controller;
            // Indexes from 0x1000 upward address CAN registers; lower ones address controller
            // registers.
            if (Index >= 0x1000)
                RType = RegisterType.CAN;

           
            int NewValue = 0;
            
            int ret = SGlobals.App.Connection.ReadComObjectFromController(RType, 'R', Index, SubIndex, ref NewValue);
            // Byte-sized signed registers arrive zero-extended, so the cast to sbyte restores the
            // sign. Example: 0xFF becomes -1 instead of 255.
            if (Flags.HasFlag(ComStatusFlags.SIGNEDVALUE) && Flags.HasFlag(ComStatusFlags.DATASIZEBYTE))
                NewValue = (sbyte)NewValue;

            // Bounds are fetched lazily on the first read. Failures there are swallowed so they
            // cannot stop the value read.
            if ((Flags & ComStatusFlags.MINMAXVALID) == 0)
            {
                try
                {
                    ReadMinMax();
                }
                catch { }
            }

            // Return codes from the connection: 1 is success, 0 is a failed connection, 2 is a
            // connection error and 3 is an unknown error. Any other code is also logged as
            // unknown.
            if (ret == 1)
            {
                Value = NewValue;

                Flags &= ~ComStatusFlags.NOTARRIVED;
                Flags &= ~ComStatusFlags.ERRORVALID;

                // The Value setter sets CHANGED only when the raw value actually differs. A
                // state-changed event is therefore raised on a real change, or on the first
                // successful read while VALID is still clear.
                if ((Flags & ComStatusFlags.CHANGED) != 0 || (Flags & ComStatusFlags.VALID) == 0)
                {
                    Flags &= ~ComStatusFlags.CHANGED;
                    Flags |= ComStatusFlags.VALID;
                    // Events ausloesen
                    SGlobals.App.RaiseStateChanged(ID);

                    // Each of these two objects mirrors its value into a linked object and raises
                    // that object's event too. The linked object's Value setter runs, so its flags
                    // update as well.
                    if (ID == ComObjectType.POSITIONACCEL)
                    {
                        SGlobals.App.ComObjects[ComObjectType.POSITIONACCELDECEL].Value = NewValue;
                        SGlobals.App.RaiseStateChanged(ComObjectType.POSITIONACCELDECEL);
                    }

                    if (ID == ComObjectType.POSCONTROLPOSSPEED)
                    {
                        SGlobals.App.ComObjects[ComObjectType.POSCONTROLMAXCORRECTIONSPEED].Value = NewValue;
                        SGlobals.App.RaiseStateChanged(ComObjectType.POSCONTROLMAXCORRECTIONSPEED);
                    }
                }
                // VALID is set on every successful read, including when nothing changed.
                this.Flags |= ComStatusFlags.VALID;
                return true;
            }
            // A failed connection on a controller register logs an error and moves ComStatus to
            // TRYCONNECTION. A CAN register only gets NOTREADABLE.
            if (ret == 0)
            {
                Flags |= ComStatusFlags.NOTREADABLE;
                if (SGlobals.App.ComStatus == ComStatus.CONNECTED && RType == RegisterType.Controller)
                {
                    LogEvent(string.Format("ComObject: {0} = {1} - Unable to read - Connection failed",
                            ID, GetValue().ToString("0.0")), (int)EventCode.ERR_COMOBJECTREAD1, true, LogType.Error);
                    SGlobals.App.ComStatus = ComStatus.TRYCONNECTION;
                }
            }
            else if (ret == 2)
            {
                // The connection's last error code is cast to ComError and written into the log
                // message. GetValue is called only to show the current display value.
                ComError err = (ComError)SGlobals.App.GetConnectionErrorValue();
                LogEvent(string.Format("ComObject: {0} = {1} - Unable to read - Connection error: {2}",
                        ID, GetValue().ToString("0.0"), err.ToString()), (int)EventCode.ERR_COMOBJECTREAD2, true, LogType.Error);
            }
            else if (ret == 3)
            {
                ComError err = (ComError)SGlobals.App.GetConnectionErrorValue();
                LogEvent(string.Format("ComObject: {0} = {1} - Unable to read - Unknown error: {2}",
                        ID, GetValue().ToString("0.0"), err.ToString()), (int)EventCode.ERR_COMOBJECTREAD3, true, LogType.Error);
            }
            else
                LogEvent(string.Format("ComObject: {0} = {1} - Unable to read - Unknown error.",
                        ID, GetValue().ToString("0.0")), (int)EventCode.ERR_COMOBJECTREAD3, true, LogType.Error);

            return false;

        }

        /// <summary>
        /// Sends the current raw Value to the controller. It refuses (returns false) for Index 0,
        /// when not connected, or for READONLY objects.
        /// </summary>
        internal bool WriteKObject()
        {
            if (Index == 0 || SGlobals.App.ComStatus != ComStatus.CONNECTED || Flags.HasFlag(ComStatusFlags.READONLY))
                return false;
            // Transfer size in bytes defaults to 4. The word flag is checked after the byte flag,
            // so it wins if both are set.
            byte Size = 4;
            if ((Flags & ComStatusFlags.DATASIZEBYTE) != 0)
                Size = 1;
            if ((Flags & ComStatusFlags.DATASIZEWORD) != 0)
                Size = 2;

            RegisterType RType = RegisterType.Controller;
            // Same register split as ReadKObject: from 0x1000 upward goes to CAN.
            if (Index >= 0x1000)
                RType = RegisterType.CAN;


            // Success clears NOTARRIVED. Failure codes use the same meaning as in ReadKObject.
            int ret = SGlobals.App.Connection.WriteComObjectToController(RType, Index, SubIndex, Value, Size);

            if (ret == 1)
            {
                Flags &= ~ComStatusFlags.NOTARRIVED;
                return true;
            }
            if (ret == 0)
            {
                if (SGlobals.App.ComStatus == ComStatus.CONNECTED && RType == RegisterType.Controller)
                {
                    LogEvent(string.Format("ComObject: {0} = {1} - Unable to write - Connection failed",
                            ID, Value), (int)EventCode.ERR_COMOBJECTWRITE1, true, LogType.Error);
                    SGlobals.App.ComStatus = ComStatus.TRYCONNECTION;
                }
            }
            else if (ret == 2)
            {
                ComError err = (ComError)SGlobals.App.GetConnectionErrorValue();
                // Errors of the kind NoWrite_ValuesTemporaryOutsideValidRange are not logged.
                // Other code-2 errors are logged without reporting them to the user.
                if (err != ComError.NoWrite_ValuesTemporaryOutsideValidRange)
                    LogEvent(string.Format("ComObject: {0} = {1} - Unable to write - Error: {2}",
                                ID, Value, err.ToString()), (int)EventCode.ERR_COMOBJECTWRITE2, false, LogType.Error);

                return false;

            }
            else if (ret == 3)
            {
                ComError err = (ComError)SGlobals.App.GetConnectionErrorValue();
                LogEvent(string.Format("ComObject: {0} = {1} - Unable to write - Unknown error: {2}",
                            ID, Value, err.ToString()), (int)EventCode.ERR_COMOBJECTWRITE3, true, LogType.Error);
            }
            else
                LogEvent(string.Format("ComObject: {0} = {1} - Unable to write - Unknown error.",
                            ID, Value), (int)EventCode.ERR_COMOBJECTWRITE3, true, LogType.Error);

            return false;
        }

        /// <summary>
        /// Stores the raw value first, which sets CHANGED and clears DVALID when it differs, then
        /// sends it. The stored value stays even if the write fails.
        /// </summary>
        internal bool WriteKObject(int Value)
        {
            this.Value = Value;
            return WriteKObject();
        }        

        /// <summary>
        /// Sets, clears or tests bits under FlagLocker. HasFlag returns true if any of the given
        /// bits is set.
        /// </summary>
        public void SetFlag(ComStatusFlags Flag)
        {
            lock (FlagLocker)
            {
                Flags |= Flag;
            }
        }

        public void ClearFlag(ComStatusFlags Flag)
        {
            lock (FlagLocker)
            {
                Flags &= ~Flag;
            }
        }

        public bool HasFlag(ComStatusFlags Flag)
        {
            lock (FlagLocker)
            {
                return (Flags & Flag) != 0;
            }
        }

        /// <summary>
        /// Returns the factor for the conversion of the display value to the value stored in the controller
        /// </summary>
        /// <returns></returns>
        public double GetUnitFactor()
        {
            lock (DataLocker)
            {
                // Multiplier from display value to raw value for each unit. SetValue uses it only
                // for the SCALEAOUT objects. Example: SPEED with FeedConstant 10 gives 24576.
                // Units not listed give 1.
                switch (UnitType)
                {
                    case ComUnitType.CURRENT: return 65536;
                    case ComUnitType.CURRENTEFF: return 65536 * 1.4142136;
                    case ComUnitType.ACCEL: return 153.6;
                    case ComUnitType.SPEED: return 245760.0 / SGlobals.FeedConstant;
                    case ComUnitType.POS: return 65536.0 / SGlobals.FeedConstant;
                    case ComUnitType.POSH: return 1.0;
                    case ComUnitType.POSL: return UInt32.MaxValue;
                    case ComUnitType.TORQUE: return 4096.0;
                    case ComUnitType.VOLT: return 65536.0;
                    case ComUnitType.POWER: return 256.0;
                    case ComUnitType.GAIN: return 65536.0;
                    case ComUnitType.TIME: return 10000.0;
                    case ComUnitType.TEMP: return 16.0;
                    case ComUnitType.FACTOR: return 65536;
                    case ComUnitType.PERCENT: return 65536;
                    case ComUnitType.RESISTANCE: return 4096.0;
                    case ComUnitType.ROTORANGLE: return 65536.0 * 32768.0 / 180.0;
                    case ComUnitType.TORQUECHANGE: return 256;

                    default: return 1;
                }
            }
        }

        /// <summary>
        /// Sets the display format according to function code
        /// </summary>
        /// <param name="Function"></param>
        internal void SetUnitType(int Function)
        {
            lock (DataLocker)
            {
                // Maps function codes to units: 1-2 SPEED, 3-7 CURRENTEFF, 8-9 ROTORANGLE, 11-12
                // POS, 13 VOLT, anything else NONE (including 10 and 0). The raw value is kept,
                // and only its reading changes, which is why DVALID is cleared and CHANGED and
                // UNITCHANGED are set.
                if (Function >= 1 && Function <= 2)
                    UnitType = ComUnitType.SPEED;
                else if (Function >= 3 && Function <= 7)
                    UnitType = ComUnitType.CURRENTEFF;
                else if (Function == 8)
                    UnitType = ComUnitType.ROTORANGLE;
                else if (Function == 9)
                    UnitType = ComUnitType.ROTORANGLE;
                else if (Function >= 11 && Function <= 12)
                    UnitType = ComUnitType.POS;
                else if (Function == 13)
                    UnitType = ComUnitType.VOLT;
                else
                    UnitType = ComUnitType.NONE;
                Flags &= ~ComStatusFlags.DVALID;
                Flags |= ComStatusFlags.CHANGED;
                Flags |= ComStatusFlags.UNITCHANGED;
            }
        }

        /// <summary>
        /// Converts a display value to raw according to UnitType and stores it through the Value
        /// setter. Most branches truncate toward zero with an (int) cast, while the default branch
        /// rounds.
        /// </summary>
        internal void SetValue(double value)
        {
            lock (DataLocker)
            {
                // NOCONVERSION objects use a fixed factor of 10000 whatever the unit. Example:
                // 1.25 becomes 12500.
                if ((Flags & ComStatusFlags.NOCONVERSION) != 0)
                {
                    Value = (int)(value * 10000.0);
                    return;
                }
                // The two SCALEAOUT objects store a reciprocal scale built from the AOUTRANGE and
                // AOUTRESOLUTION raw values. Results above Int32.MaxValue are clamped.
                if (ID == ComObjectType.SCALEAOUT0 || ID == ComObjectType.SCALEAOUT1)
                {
                    double Factor = GetUnitFactor();
                    double a_range = SGlobals.App.GetComObject(ComObjectType.AOUTRANGE).Value;
                    double res = SGlobals.App.GetComObject(ComObjectType.AOUTRESOLUTION).Value;

                    // Example: a_range 10, value 1, Factor 1 and res 10 give 10 / 10 *
                    // UInt32.MaxValue, which exceeds Int32.MaxValue and is clamped to it. A value
                    // of 0 divides by zero and produces infinity, which is also clamped.
                    value = (a_range / (value * Factor * res)) * UInt32.MaxValue;
                    if (value > Int32.MaxValue)
                        value = Int32.MaxValue;
                    Value = (int)value;
                    return;
                }


                switch (UnitType)
                {
                    // TIME stores tenths of a millisecond-like unit as an unsigned count: 0.25
                    // becomes 2500.
                    case ComUnitType.TIME:
                        double time_val = value * 10000.0;
                        // At or above UInt32.MaxValue the result is pinned to -1 (all bits set).
                        // Smaller values above Int32.MaxValue are cast through uint, so they keep
                        // their unsigned bit pattern as a negative int.
                        if (time_val >= UInt32.MaxValue)
                            Value = -1;
                        else
                            Value = (int)(uint)time_val;
                        break;
                    // Example: with FeedConstant 10, a speed of 100 gives 100 / 10 * 245760 =
                    // 2457600. Results are capped at 2048000000. Negative results are not clamped.
                    case ComUnitType.SPEED:
                        double speed_val = value / SGlobals.FeedConstant * 245760.0;
                        if (speed_val > 2048000000.0)
                            speed_val = 2048000000.0;
                        Value = (int)speed_val;
                        break;
                    case ComUnitType.SPEEDRPM:
                        Value = (int)(value * 4096.0);
                        break;
                    case ComUnitType.SPEEDMMS:
                        double speedmms_val = value / SGlobals.FeedConstant * 245760.0;
                        if (speedmms_val > 2048000000.0)
                            speedmms_val = 2048000000.0;
                        Value = (int)speedmms_val;
                        break;
                    // Uses 15360, so acceleration keeps a different scale than speed even though
                    // both divide by FeedConstant.
                    case ComUnitType.ACCEL:
                        Value = (int)(value / SGlobals.FeedConstant * 15360.0);
                        break;
                    case ComUnitType.POS:
                        Value = (int)(value * 65536.0 / SGlobals.FeedConstant);
                        break;
                    // POSH values go through SetPos64Value, which splits the 64-bit position
                    // across this object and the one at ID + 1.
                    case ComUnitType.POSH:
                        SetPos64Value(value / SGlobals.FeedConstant);
                        break;
                    case ComUnitType.POSL:
                        // Multiplies by 65536 twice, so the low word holds the fractional part:
                        // 0.5 becomes 2147483648, which the int cast does not fit.
                        Value = (int)(value * 65536.0 * 65536.0);
                        break;
                    case ComUnitType.ROTORANGLE:
                        Value = (int)(value * 65536.0 * 32768.0 / 180.0);
                        break;
                    case ComUnitType.ROTORANGLE1000:
                        Value = (int)(value * 1000.0 / SGlobals.FeedConstant);
                        break;
                    case ComUnitType.GAIN:
                        Value = (int)(value * 65536.0);
                        break;
                    case ComUnitType.VOLT:
                        Value = (int)(value * 65536.0);
                        break;
                    case ComUnitType.CURRENT:
                        Value = (int)(value * 65536.0);
                        break;
                    case ComUnitType.CURRENTEFF:
                        Value = (int)(value * 65536.0 * 1.4142136);
                        break;
                    case ComUnitType.TORQUE:
                        // Torque is scaled by 65536 and by 1.4142136 (√2), and divided by the
                        // current display value of the TORQUECONSTANT object, which must be
                        // nonzero.
                        Value = (int)(value * 65536.0 * 1.4142136 / SGlobals.KOList[ComObjectType.TORQUECONSTANT].dValue);
                        break;
                    case ComUnitType.TORQUEFEEDFORWARD:
                        Value = (int)(value * 256.0 * 65536.0);
                        break;
                    case ComUnitType.TORQUESCALE:
                        Value = (int)(value * 65536.0 * 1.4142136 / SGlobals.KOList[ComObjectType.TORQUECONSTANT].dValue);
                        break;
                    case ComUnitType.POWER:
                        Value = (int)(value * 256.0);
                        break;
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
                        Value = (int)(value * 256.0 * 1.4142136 / SGlobals.KOList[ComObjectType.TORQUECONSTANT].dValue);
                        break;

                    case ComUnitType.PERCENT:
                        // Stores percent scaled by 655.36, so 100 becomes 65536. For
                        // EINRICHTDREHZAHL the result is capped at 65535: 150 gives 98304, which
                        // is stored as 65535.
                        double percent_val = value * 655.36;
                        // Auslaufdrehzahl (50071) uneingeschraenkt auf 65535 begrenzen (Spezifikation 12.03.2018)
                        if (ID == ComObjectType.EINRICHTDREHZAHL)
                            Value = (int)Math.Min(percent_val, 65535);
                        else
                            Value = (int)(percent_val);
                        break;
                    case ComUnitType.FEEDCONSTANT:
                        Value = (int)(value * 65536.0);
                        break;
                    case ComUnitType.FACTOR:
                        Value = (int)(value * 65536.0);
                        break;
                    default:
                        // Convert.ToInt32 rounds to the nearest integer, with halves going to the
                        // even neighbour (2.5 becomes 2). It throws OverflowException outside the
                        // Int32 range.
                        Value = Convert.ToInt32(value);
                        break;
                }
            }
        }

        /// <summary>
        /// Converts the raw Value to a display value according to UnitType. This is the inverse of
        /// SetValue, and dValue caches its result.
        /// </summary>
        internal double GetValue()
        {
            lock (DataLocker)
            {
                // Inverse of the NOCONVERSION branch in SetValue: 12500 becomes 1.25.
                if ((Flags & ComStatusFlags.NOCONVERSION) != 0)
                    return Value / 10000.0;

                if (ID == ComObjectType.SCALEAOUT0 || ID == ComObjectType.SCALEAOUT1)
                {
                    double Factor = GetUnitFactor();
                    double a_range = SGlobals.App.GetComObject(ComObjectType.AOUTRANGE).Value;
                    double res = SGlobals.App.GetComObject(ComObjectType.AOUTRESOLUTION).Value;

                    // Same reciprocal formula as in SetValue, applied to the raw value. A raw 0
                    // divides by zero and returns infinity.
                    double ret = ((a_range / (Value * res * Factor)) * UInt32.MaxValue);

                    return ret;
                }

                switch (UnitType)
                {
                    // Reading through uint makes -1 come out as 4294967295 / 10000 = 429496.7295
                    // rather than a negative time.
                    case ComUnitType.TIME:
                        return (((uint)(Value))) / 10000.0;
                    case ComUnitType.SPEED:
                        return Value * SGlobals.FeedConstant / 245760.0;
                    case ComUnitType.SPEEDRPM:
                        return Value / 4096.0;
                    case ComUnitType.SPEEDMMS:
                        return Value * SGlobals.FeedConstant / 245760.0;
                    case ComUnitType.ACCEL:
                        return Value * SGlobals.FeedConstant / 15360.0;
                    case ComUnitType.POS:
                        return Value * SGlobals.FeedConstant / 65536.0;
                    // Combines this high word with the next object's low word, then scales by
                    // FeedConstant.
                    case ComUnitType.POSH:
                        return GetPos64Value() * SGlobals.FeedConstant;
                    case ComUnitType.POSL:
                        return Value / 65536.0 / 65536.0;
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
                        return Value / 65536.0 / 1.4142136;
                    case ComUnitType.TORQUE:
                        return Value * SGlobals.KOList[ComObjectType.TORQUECONSTANT].dValue / 65536.0 / 1.4142136;
                    case ComUnitType.TORQUESCALE:
                        return Value * SGlobals.KOList[ComObjectType.TORQUECONSTANT].dValue / 65536.0 / 1.4142136;
                    case ComUnitType.TORQUECHANGE:
                        return Value * SGlobals.KOList[ComObjectType.TORQUECONSTANT].dValue / 256.0 / 1.4142136;
                    case ComUnitType.POWER:
                        return Value / 256.0;
                    case ComUnitType.RESISTANCE:
                        return Value / 256.0;
                    case ComUnitType.TEMP:
                        return Value / 16.0;
                    case ComUnitType.TORQUECONSTANT:
                        return Value / 4096.0;

                    case ComUnitType.PERCENT:
                        return Value / 655.36;

                    case ComUnitType.FEEDCONSTANT:
                        return Value / 65536.0;
                    case ComUnitType.FACTOR:
                        return Value / 65536.0;
                    case ComUnitType.TORQUEFEEDFORWARD:
                        return Value / 16777216.0;
                    default:
                        return Value;
                }
            }
        }


        /// <summary>
        /// Static two-stage conversion. The first switch turns Value from raw in unit From into a
        /// display value (NONE passes it through). The second turns that into raw in unit To (NONE
        /// returns the display value unchanged). Feed and torque constants are passed in, so no
        /// global object is read. Example: From VOLT 98304 To NONE gives 1.5, and From NONE 1.5 To
        /// VOLT gives 98304.
        /// </summary>
        internal static double ConvertValue(ComUnitType From, ComUnitType To, double Value, double ValueLow = 0, double FeedConstant = 1, double TorqueConstant = 1)
        {
            double tmpValue;
            switch (From)
            {
                case ComUnitType.TIME:
                    tmpValue = (((uint)(Value))) / 10000.0;
                    break;
                case ComUnitType.SPEED:
                    tmpValue = Value * FeedConstant / 245760.0;
                    break;
                case ComUnitType.SPEEDRPM:
                    tmpValue = Value / 4096.0;
                    break;
                case ComUnitType.SPEEDMMS:
                    tmpValue = Value * FeedConstant / 245760.0;
                    break;
                case ComUnitType.ACCEL:
                    tmpValue = Value * FeedConstant / 15360.0;
                    break;
                case ComUnitType.POS:
                    tmpValue = Value * FeedConstant / 65536.0;
                    break;
                case ComUnitType.POSL:
                case ComUnitType.POSH:
                    // Value is the high 32 bits and ValueLow the low 32 bits. The low part is
                    // reinterpreted as unsigned before being joined with the high part.
                    Int64 l64Value = ((Int64)Value << 32) | ((UInt32)ValueLow);
                    // Int32.MaxValue * 2.0 + 2.0 equals 2^32, so the joined value is divided into
                    // a whole-plus-fraction position. Example: high 1, low 2147483648 gives 1.5,
                    // then times FeedConstant.
                    tmpValue = l64Value / (Int32.MaxValue * 2.0 + 2.0) * FeedConstant;
                    break;
                case ComUnitType.ROTORANGLE:
                    tmpValue = Value / 65536.0 / 32768.0 * 180.0;
                    break;
                case ComUnitType.ROTORANGLE1000:
                    tmpValue = Value * FeedConstant / 1000.0;
                    break;
                case ComUnitType.GAIN:
                    tmpValue = Value / 65536.0;
                    break;
                case ComUnitType.VOLT:
                    tmpValue = Value / 65536.0;
                    break;
                case ComUnitType.CURRENT:
                    tmpValue = Value / 65536.0;
                    break;
                case ComUnitType.CURRENTEFF:
                    tmpValue = Value / 65536.0 / 1.4142136;
                    break;
                case ComUnitType.TORQUE:
                    tmpValue = Value * TorqueConstant / 65536.0 / 1.4142136;
                    break;
                case ComUnitType.TORQUESCALE:
                    tmpValue = Value * TorqueConstant / 65536.0 / 1.4142136;
                    break;
                case ComUnitType.TORQUECHANGE:
                    tmpValue = Value * TorqueConstant / 256.0 / 1.4142136;
                    break;
                case ComUnitType.POWER:
                    tmpValue = Value / 256.0;
                    break;
                case ComUnitType.RESISTANCE:
                    tmpValue = Value / 256.0;
                    break;
                case ComUnitType.TEMP:
                    tmpValue = Value / 16.0;
                    break;
                case ComUnitType.TORQUECONSTANT:
                    tmpValue = Value / 4096.0;
                    break;
                case ComUnitType.PERCENT:
                    tmpValue = Value / 655.36;
                    break;
                case ComUnitType.FEEDCONSTANT:
                case ComUnitType.FACTOR:
                    tmpValue = Value / 65536.0;
                    break;
                case ComUnitType.TORQUEFEEDFORWARD:
                    tmpValue = Value / 16777216.0;
                    break;
                case ComUnitType.NONE:
                default:
                    tmpValue = Value;
                    break;
            }
            double convertedValue;
            // Integer results are truncated with (int) casts but returned as double. The caller
            // must cast again to store them.
            switch (To)
            {
                case ComUnitType.TIME:
                    double time_val = tmpValue * 10000.0;
                    if (time_val >= UInt32.MaxValue)
                        convertedValue = -1;
                    else
                        convertedValue = (int)(uint)time_val;
                    break;
                case ComUnitType.SPEED:
                    double speed_val = tmpValue / FeedConstant * 245760.0;
                    if (speed_val > 2048000000.0)
                        speed_val = 2048000000.0;
                    convertedValue = (int)speed_val;
                    break;
                case ComUnitType.SPEEDRPM:
                    convertedValue = (int)(tmpValue * 4096.0);
                    break;
                case ComUnitType.SPEEDMMS:
                    double speedmms_val = tmpValue / FeedConstant * 245760.0;
                    if (speedmms_val > 2048000000.0)
                        speedmms_val = 2048000000.0;
                    convertedValue = (int)speedmms_val;
                    break;
                case ComUnitType.ACCEL:
                    convertedValue=(int)(tmpValue / FeedConstant * 15360.0);
                    break;
                case ComUnitType.POS:
                    convertedValue = (int)(tmpValue * 65536.0 / FeedConstant);
                    break;
                case ComUnitType.POSH:
                    // To POSH, the scaled position is turned into a 64-bit fixed-point value and
                    // only its high 32 bits are kept. Example: 1.5 with FeedConstant 1 gives
                    // 6442450944, shifted to 1.
                    Int64 posh = Convert.ToInt64((tmpValue / FeedConstant * (Int32.MaxValue * 2.0 + 2.0)));
                    convertedValue = posh >> 32;
                    break;
                case ComUnitType.POSL:
                    // To POSL, the int cast keeps only the low 32 bits of the same 64-bit value.
                    // For 1.5 that is 2147483648, which becomes -2147483648.
                    Int64 posl = Convert.ToInt64(tmpValue / FeedConstant * (Int32.MaxValue * 2.0 + 2.0));
                    convertedValue = (int)posl;
                    break;
                case ComUnitType.ROTORANGLE:
                    convertedValue=(int)(tmpValue * 65536.0 * 32768.0 / 180.0);
                    break;
                case ComUnitType.ROTORANGLE1000:
                    convertedValue = (int)(tmpValue * 1000.0 / FeedConstant);
                    break;
                case ComUnitType.GAIN:
                    convertedValue=(int)(tmpValue * 65536.0);
                    break;
                case ComUnitType.VOLT:
                    convertedValue=(int)(tmpValue * 65536.0);
                    break;
                case ComUnitType.CURRENT:
                    convertedValue=(int)(tmpValue * 65536.0);
                    break;
                case ComUnitType.CURRENTEFF:
                    convertedValue=(int)(tmpValue * 65536.0 * 1.4142136);
                    break;
                case ComUnitType.TORQUE:
                    convertedValue = (int)(tmpValue * 65536.0 * 1.4142136 / TorqueConstant);
                    break;
                case ComUnitType.TORQUEFEEDFORWARD:
                    convertedValue=(int)(tmpValue * 256.0 * 65536.0);
                    break;
                case ComUnitType.TORQUESCALE:
                    convertedValue = (int)(tmpValue * 65536.0 * 1.4142136 / TorqueConstant);
                    break;
                case ComUnitType.POWER:
                    convertedValue=(int)(tmpValue * 256.0);
                    break;
                case ComUnitType.RESISTANCE:
                    convertedValue=(int)(tmpValue * 256.0);
                    break;
                case ComUnitType.TEMP:
                    convertedValue=(int)(tmpValue * 16.0);
                    break;
                case ComUnitType.TORQUECONSTANT:
                    convertedValue=(int)(tmpValue * 4096.0);
                    break;
                case ComUnitType.TORQUECHANGE:
                    convertedValue = (int)(tmpValue * 256.0 * 1.4142136 / TorqueConstant);
                    break;
                case ComUnitType.PERCENT:
                    double percent_val = tmpValue * 655.36;
                    convertedValue = (int)percent_val;
                    break;
                case ComUnitType.FEEDCONSTANT:
                case ComUnitType.FACTOR:
                    convertedValue=(int)(tmpValue * 65536.0);
                    break;
                // NONE as the target returns the intermediate display value without rounding.
                case ComUnitType.NONE:
                default:
                    convertedValue = tmpValue;
                    break;
            }
            return convertedValue;
        }


        /// <summary>
        /// Typed accessor. double gives the converted display value, Int32 and UInt32 give the raw
        /// Value, and string gives str. Any other type yields default(T).
        /// </summary>
        public T GetValue<T>()
        {
            if (typeof(T) == typeof(double))
                return (T)(dynamic)GetValue();
            if (typeof(T) == typeof(Int32))
                return (T)(dynamic)Value;
            if (typeof(T) == typeof(UInt32))
                return (T)(dynamic)Value;
            if (typeof(T) == typeof(string))
                return (T)(dynamic)str;

            // bool is true only for a raw value of exactly 1, so 2 reads as false.
            if (typeof(T) == typeof(bool))
                return (T)(dynamic)(Value == 1);
            return default(T);
        }

        /// <summary>
        /// Formats the display value for the UI with the invariant culture, so the decimal
        /// separator is always a dot. "0.0##" keeps one to three decimals: 2 gives "2.0" and
        /// 1.23456 gives "1.235".
        /// </summary>
        internal string GetString()
        {
            lock (DataLocker)
            {
                switch (UnitType)
                {
                    case ComUnitType.STRING:
                        return str;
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
                    case ComUnitType.POSH:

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

                        // Volts, torque and factors always show three decimals: 1.5 gives "1.500".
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

                        // Prints the raw value as four dot-separated bytes, most significant
                        // first. This is the reverse of the packing done in GetdValueFromString.
                        return string.Format(CultureInfo.InvariantCulture, "{0:D}.{1:D}.{2:D}.{3:D}",
                        (Value >> 24) & 0xff, (Value >> 16) & 0xff, (Value >> 8) & 0xff, Value & 0xff);
                    default:
                        // Units not listed fall back to Convert.ToString, which uses the current
                        // culture, unlike the branches above.
                        return Convert.ToString(GetValue());
                }
            }
        }

        /// <summary>
        /// Appends the unit text that the application returns for this ID, separated by one space.
        /// </summary>
        public override string ToString()
        {
            return GetString() + " " + SGlobals.App.GetComObjectUnit(ID);
        }
        

        /// <summary>
        /// Parses str into a display value. It normalises the separator, drops everything from the
        /// first space onward (the unit), and parses with the invariant culture. str is overwritten
        /// with the trimmed text as a side effect.
        /// </summary>
        internal double GetdValueFromString()
        {
            lock (DataLocker)
            {
                try
                {
                    // Empty or whitespace-only text parses as 0.
                    if (String.IsNullOrWhiteSpace(str))
                        return 0;

                    // Turns a decimal comma into a dot, so "1,5 V" becomes "1.5 V" and then "1.5"
                    // after trimming.
                    str = str.Replace(',', '.');
                    int pos = str.IndexOf(' ');
                    //Trimme die Einheit
                    if (pos >= 0)
                        str = str.Substring(0, pos);

                    switch (UnitType)
                    {
                        case ComUnitType.IPADDRESS:
                            // IP Wert vorbereiten
                            string[] sVal = str.Split(new char[] { '.' }, 4);
                            // Each part is cast to byte without a range check, so 300 becomes 44.
                            // Fewer than four parts throws, and the catch below rethrows it.
                            byte val1 = (byte)Convert.ToInt32(sVal[0]);
                            byte val2 = (byte)Convert.ToInt32(sVal[1]);
                            byte val3 = (byte)Convert.ToInt32(sVal[2]);
                            byte val4 = (byte)Convert.ToInt32(sVal[3]);
                            // Packs the four bytes with the first part in the top byte. A first
                            // part of 128 or more makes the int negative, and SetValue's default
                            // branch stores that same int back.
                            return (val1 << 24) | (val2 << 16) | (val3 << 8) | val4;

                        default:
                            // Parsing throws FormatException for text that is not a number.
                            return Convert.ToDouble(str, CultureInfo.InvariantCulture);
                    }
                }
                catch
                {
                    // Unparsable text is passed on to the caller, so SetValue stores no value for it.
                    throw;
                }
            }
        }


        /// <summary>
        /// Keeps the caller's text in str, then stores its parsed value through SetValue(double).
        /// If parsing throws, str has already been replaced and the raw value is left as it was.
        /// </summary>
        internal void SetValue(string str)
        {
            lock (DataLocker)
            {
                this.str = str;
                SetValue(GetdValueFromString());
            }
        }

        #region PosMemory
        /// <summary>
        /// Returns the 64-bit position of a POSH object as a double: the high word from this
        /// object, the low word from ID + 1 read as unsigned, divided by 2^32. Objects of any other
        /// unit return 0.
        /// </summary>
        internal double GetPos64Value()
        {
            lock (DataLocker)
            {
                if (this.UnitType == ComUnitType.POSH)
                {
                    ComObject next = SGlobals.App.ComObjects[this.ID + 1];
                    UInt32 _Value = (UInt32)next.Value;
                    // Example: high 1 and low -2147483648 (0x80000000 as unsigned) give
                    // 6442450944, which divided by 2^32 is 1.5.
                    Int64 ll = ((Int64)this.Value) << 32 | _Value;
                    double media = ll / (Int32.MaxValue * 2.0 + 2.0);
                    return media;
                }
                return 0;
            }
        }



        /// <summary>
        /// Splits a position (already divided by FeedConstant in SetValue) into a 64-bit
        /// fixed-point value, writes the low word to the object at ID + 1 and the high word to this
        /// object. Only POSH objects act.
        /// </summary>
        internal void SetPos64Value(double value)
        {
            lock (DataLocker)
            {
                if (this.UnitType == ComUnitType.POSH)
                {
                    //Catch Null or inf Exceptions
                    Int64 ll;
                    try
                    {
                        // Convert.ToInt64 throws OverflowException for NaN, infinity or values
                        // outside the Int64 range. The catch then stores position 0, resets the
                        // cache and marks the object changed.
                        ll = Convert.ToInt64(value * (Int32.MaxValue * 2.0 + 2.0));
                    }
                    catch (Exception) { 
                       ll =0;
                       this._dValue = 0;
                       this.Flags |= ComStatusFlags.CHANGED;
                    }
                    
                    // Example: 1.5 gives 6442450944, so high becomes 1 and low becomes
                    // -2147483648.
                    int high = (int)(ll >> 32);
                    int low = (int)ll;
                    ComObject next = SGlobals.App.ComObjects[this.ID + 1];
                    // The low word is written straight into the partner's field, so its HASVALUE,
                    // CHANGED and DVALID bits are left alone and only PARAMCHANGED is raised.
                    if (next._Value != low)
                    {
                        next._Value = low;
                        next.Flags |= ComStatusFlags.PARAMCHANGED;
                        // Setting _Value to high + 1 makes the following setter see a difference,
                        // so CHANGED, PARAMCHANGED and the DVALID reset happen whenever only the
                        // low word changed.
                        this._Value = high+1;
                    }
                    // Goes through the setter so the high word's flags follow the normal change
                    // rules.
                    this.Value = high;
                }
            }
        }
        #endregion
        #region Serialization

        /// <summary>
        /// Writes ID as its number, Name as the enum name of ID (not the Name field), and Value as
        /// the formatted display text without a unit.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteAttributeString("ID", ((int)this.ID).ToString());
            writer.WriteAttributeString("Name", this.ID.ToString());
            writer.WriteAttributeString("Value", this.GetString());
        }

        /// <summary>
        /// Consumes one element from the reader without changing this object. The attribute values
        /// are read into locals and then discarded, and parsing errors are swallowed.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            // The empty-element check has to happen before Read, because Read moves the reader to
            // the next node.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();

            if (wasEmpty)
                return;

            // Die folgenden Werte werden beim Laden nicht beruecksichtigt um Konvertierungsfehler zu vermeiden.            
            if (reader.HasAttributes)
            {
                try
                {
                    int ID = int.Parse(reader.GetAttribute("ID"));
                    string Name = reader.GetAttribute("Name");
                    string VALUEW = reader.GetAttribute("Value");
                }
                catch { }
            }

            // Moves past the element's content to its end tag and consumes it, leaving the reader
            // on the next sibling.
            reader.Read(); // read end of element
            reader.MoveToContent();
            reader.ReadEndElement();
        }

        /// <summary>
        /// Returns null, the usual value for IXmlSerializable when no schema is supplied.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        #endregion
    }
}
