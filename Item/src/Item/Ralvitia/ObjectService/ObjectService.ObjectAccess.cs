/*
 * Keeps a table of com objects keyed by ComObjectType in step with the device connection and tells
 * listeners when they change. Reads go through GetComObject, which refreshes connection-backed
 * objects when connected and not in offline edit, or computes derived values such as the feed
 * constants. Writes run SetSObject (store locally and adjust dependent objects), then SendSObject
 * (push to the connection), then RaiseEvent (report and clear the CHANGED/UNITCHANGED flags). The
 * indexed overloads hold PointerAccessLocker so that moving a pointer object and reading or
 * writing the object it selects happen as one step. While PauseUpdating is in effect, state-change
 * notifications are queued and ResumeUpdating replays them. The file also parses serial telegram
 * strings and hands out the product catalog lists.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Globalization;
using Item.Ralvitia.ObjectService.Logger;
using System.Security;

namespace Item.Ralvitia.ObjectService
{
    public partial class ObjectService : IObjectService
    {
        #region public methods


        /// <summary>
        /// An empty or whitespace name returns without writing, so the previous name stays.
        /// Otherwise the name is cut to 12 characters and converted to an integer array. Each of
        /// the three name objects gets one element, or 0 when the array is shorter, so a short name
        /// also clears the later parts left by a longer one.
        /// </summary>
        private void WriteRALVITIAIdentification(string Name)
        {
            if (string.IsNullOrWhiteSpace(Name))
                return;

            // Max String Length is 12
            if (Name.Length > 12)
                Name = Name.Substring(0, 12);

            // convert string to array of unsigned integer
            int[] values = ConvertToIntegerArray(Name);

            // copy array to object buffer
            if (values.Length > 0)
                WriteComObject(ComObjectType.ILMUNAME1, values[0]);
            else
                WriteComObject(ComObjectType.ILMUNAME1, 0);

            if (values.Length > 1)
                WriteComObject(ComObjectType.ILMUNAME2, values[1]);
            else
                WriteComObject(ComObjectType.ILMUNAME2, 0);

            if (values.Length > 2)
                WriteComObject(ComObjectType.ILMUNAME3, values[2]);
            else
                WriteComObject(ComObjectType.ILMUNAME3, 0);

            // The whole (truncated) name is stored as text on all three objects, so any one of
            // them yields the full string.
            ComObjects[ComObjectType.ILMUNAME1].str = Name;
            ComObjects[ComObjectType.ILMUNAME2].str = Name;
            ComObjects[ComObjectType.ILMUNAME3].str = Name;

            // One extra state change is raised on ILMUNAME1 after the texts are set, so listeners
            // see the text together with the written values.
            RaiseStateChanged(ComObjectType.ILMUNAME1);
        }


        /// <summary>
        /// The flag is set under the backlog lock, so every later RaiseStateChanged call adds to
        /// the backlog instead of calling the handler.
        /// </summary>
        private void PauseUpdating()
        {
            lock (UpdateBacklogLocker)
            {
            IsUpdatingInhibited = true;
            }
        }

        /// <summary>
        /// The flag must be cleared before the replay. Otherwise each replayed RaiseStateChanged
        /// would find its id already queued and return without reaching the handler. The flag is
        /// cleared outside the lock, so a notification raised on another thread just after the
        /// clear can reach the handler ahead of the queued ones.
        /// </summary>
        private void ResumeUpdating()
        {
            IsUpdatingInhibited = false;
            lock (UpdateBacklogLocker)
            {
                // The backlog holds each id at most once, so the replay raises one event per
                // object in the order of its first change, however often it changed while paused.
                foreach (var backLogItem in UpdateBacklog)
                {
                    RaiseStateChanged(backLogItem);
                }
                UpdateBacklog.Clear();
            }
        }

        /// <summary>
        /// Each flag is cleared before its event is raised, so a handler that triggers another
        /// RaiseEvent on the same object does not report the same change twice. Both events can
        /// fire for one call.
        /// </summary>
        private void RaiseEvent(ComObjectType ID)
        {
            ComObject obj = ComObjects[ID];
            if ((obj.Flags & ComStatusFlags.CHANGED) != 0)
            {
                obj.Flags &= ~(ComStatusFlags.CHANGED);
                RaiseStateChanged(obj.ID);
            }
            if ((obj.Flags & ComStatusFlags.UNITCHANGED) != 0)
            {
                obj.Flags &= ~(ComStatusFlags.UNITCHANGED);
                RaiseUnitChanged(obj.ID);
            }
        }

        /// <summary>
        /// Raises a state change for every object regardless of its flags and leaves the flags
        /// untouched. Ids from POSITIONDATA_AUX_1 to POSITIONDATA_AUX_15, both ends included, are
        /// skipped.
        /// </summary>
        private void RaiseEventForAllComObjects()
        {
            foreach (var obj in ComObjects.Values)
            {
                if (!(obj.ID >= ComObjectType.POSITIONDATA_AUX_1 && obj.ID <= ComObjectType.POSITIONDATA_AUX_15))
                {
                    RaiseStateChanged(obj.ID);
                }
            }
        }

        /// <summary>
        /// While updating is inhibited, the id is only queued for ResumeUpdating. Otherwise the
        /// current handler gets the object's present state.
        /// </summary>
        internal void RaiseStateChanged(ComObjectType objectId)
        {
            if (IsUpdatingInhibited)
            {
                lock (UpdateBacklogLocker)
                {
                    if (!UpdateBacklog.Contains(objectId))
                    {
                        UpdateBacklog.Add(objectId);
                    }
                }
                return;
            }
            // The handler is copied to a local so that an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            var handler = RegisterChanged;
            if (handler != null)
            {
                ComObject obj = ComObjects[objectId];
                handler(this, obj);
            }
        }

        /// <summary>
        /// Unit changes are not subject to PauseUpdating. They go straight to the handler and are
        /// never queued.
        /// </summary>
        private void RaiseUnitChanged(ComObjectType objectId)
        {
            var handler = RegisterUnitChanged;
            if (handler != null)
            {
                ComObject obj = ComObjects[objectId];
                handler(this, obj);
            }
        }


        /// <summary>
        /// ToList builds a new list, but its elements are the stored ComObject instances
        /// themselves. Changes made through them act on the live table, unlike the other getters,
        /// which pass each entry through Clone.
        /// </summary>
        public List<ComObject> GetComObjectList()
        {
            return ComObjects.Values.ToList<ComObject>();
        }

        /// <summary>
        /// Each element is the result of Clone on a stored entry, not the entry itself.
        /// </summary>
        public List<PositionInfo> GetPositionDataList()
        {

            return PositionData.Values.Select(x => x.Clone()).ToList();
        }


        /// <summary>
        /// The motor, sensor, linear unit, gearbox and limit switch getters all use the same
        /// pattern: a fresh list filled with Clone of each catalog entry, in catalog order.
        /// </summary>
        public List<MotorData> GetMotorList()
        {
            List<MotorData> list = new List<MotorData>();
            foreach (MotorData motorData in itemProducts.MotorList)
            {
                list.Add(motorData.Clone());
            }
            return list;
        }

        public List<TempSensorData> GetTempSensorList()
        {
            List<TempSensorData> list = new List<TempSensorData>();

            foreach (TempSensorData sensorData in itemProducts.SensorList)
            {
                list.Add(sensorData.Clone());
            }
            return list;
        }

        public List<LinearUnitData> GetLinearUnitList()
        {
            List<LinearUnitData> list = new List<LinearUnitData>();
            foreach (LinearUnitData linearUnitData in itemProducts.LinearUnitList)
            {
                list.Add(linearUnitData.Clone());
            }
            return list;
        }

        public List<GearboxUnitData> GetGearboxList()
        {
            List<GearboxUnitData> list = new List<GearboxUnitData>();
            foreach (GearboxUnitData gearboxData in itemProducts.GearboxUnitList)
            {
                list.Add(gearboxData.Clone());
            }
            return list;
        }

        public List<LimitSwitchData> GetLimitSwitchList()
        {
            List<LimitSwitchData> list = new List<LimitSwitchData>();
            foreach (LimitSwitchData limitSwitchData in itemProducts.LimitSwitchList)
            {
                list.Add(limitSwitchData.Clone());
            }
            return list;
        }

        /// <summary>
        /// gets the latest telegram data
        /// </summary>
        /// <returns></returns>
        public bool ReadTelegramData()
        {
            // Both strings start empty because they are passed by ref and must be definitely
            // assigned before the call.
            string dataToLMU = "";
            string dataFromLMU = "";

            // request the telegram data from the connection
            int result = SGlobals.App.Connection.GetTelegramData(ref dataToLMU, ref dataFromLMU);

            // check if the data was retrieved, if so, convert it to telegrams
            if (!string.IsNullOrWhiteSpace(dataToLMU) || !string.IsNullOrWhiteSpace(dataFromLMU))
            {
                // A telegram is built when either direction has data. An outgoing string is
                // decoded only for the E0 or E1 prefix, and an incoming one only for F0. Any other
                // prefix leaves that side of the telegram unset, but the event is still raised.
                TelegramData telegram = new TelegramData();

                if (dataToLMU.StartsWith("E0"))
                {
                    TelegramE0 telegramDataToLMU = ConvertToTelegramData_E0(dataToLMU);
                    telegram.TelegramFromSPS = telegramDataToLMU;
                    LogEvent(telegramDataToLMU.ToShortString(), 0, false, LogType.Debug, null);
                }

                else if (dataToLMU.StartsWith("E1"))
                {
                    TelegramE1 telegramDataToLMU = ConvertToTelegramData_E1(dataToLMU);
                    telegram.TelegramFromSPS = telegramDataToLMU;
                    LogEvent(telegramDataToLMU.ToShortString(), 0, false, LogType.Debug, null);
                }
             

                if (dataFromLMU.StartsWith("F0"))
                {
                    TelegramF0 telegramDataFromLMU = ConvertToTelegramData_F0(dataFromLMU);
                    telegram.TelegramFromController = telegramDataFromLMU;
                    LogEvent(telegramDataFromLMU.ToShortString(), 0, false, LogType.Debug, null);

                    telegram.TelegramFromController = ConvertToTelegramData_F0(dataFromLMU);
                }

                var handler = TelegramDataSend;
                if (handler != null)
                    handler(this, telegram);
            }
            // Only a connection result of 1 counts as success. Any other result returns false,
            // whether or not data was delivered to the handler above.
            if (result == 1)
            {
                return true;
            }
            else
            {
                // On a failed read over a connection other than RS232 or USB, the telegram
                // subscription is dropped and warning 41 is logged. A failure on a serial
                // connection just returns false.
                if ((ComDevice != ComDeviceType.RS232) && (ComDevice != ComDeviceType.USB))
                {
                    UnsubscribeFromTelegram();
                    LogEvent("Telegram Data can only be read with a serial connection.", 41, true, LogType.Warn, null);
                }
                return false;
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Fixed-width hex fields: characters 0–1 are the magic byte, 2–3 reserved, 4–7 the control
        /// word, 8–15 the target position, 16–23 the speed and 24–31 the acceleration, so 32
        /// characters are needed. HexNumber parsing yields two's-complement values, so "FFFFFFFF"
        /// gives -1. A short or non-hex string throws inside the try. Fields parsed before that
        /// point keep their values and the rest stay at their defaults. For example, with 20
        /// characters, speed and acceleration stay unset because Substring(16, 8) needs 24.
        /// DataString is set first, so it is always kept.
        /// </summary>
        private TelegramE0 ConvertToTelegramData_E0(string data)
        {
            TelegramE0 telegram = new TelegramE0();
            try
            {
                telegram.DataString = data;
                telegram.MagicByte = Byte.Parse(data.Substring(0, 2), NumberStyles.HexNumber);
                telegram.Reserved = Byte.Parse(data.Substring(2, 2), NumberStyles.HexNumber);
                telegram.ControlWord1 = Int16.Parse(data.Substring(4, 4), NumberStyles.HexNumber);
                telegram.TargetPosition = Int32.Parse(data.Substring(8, 8), NumberStyles.HexNumber);
                telegram.Speed = Int32.Parse(data.Substring(16, 8), NumberStyles.HexNumber);
                telegram.Acceleration = Int32.Parse(data.Substring(24, 8), NumberStyles.HexNumber);
            }
            catch (Exception)
            {
            }
            return telegram;
        }

        /// <summary>
        /// Same scheme as the E0 telegram, but 24 characters long: target RPM at characters 8–15
        /// and acceleration at 16–23. Missing or bad fields stay at their defaults.
        /// </summary>
        private TelegramE1 ConvertToTelegramData_E1(string data)
        {
            TelegramE1 telegram = new TelegramE1();

            try
            {
                telegram.DataString = data;
                telegram.MagicByte = Byte.Parse(data.Substring(0, 2), NumberStyles.HexNumber);
                telegram.Reserved = Byte.Parse(data.Substring(2, 2), NumberStyles.HexNumber);
                telegram.ControlWord1 = Int16.Parse(data.Substring(4, 4), NumberStyles.HexNumber);
                telegram.TargetRPM = Int32.Parse(data.Substring(8, 8), NumberStyles.HexNumber);
                telegram.Acceleration = Int32.Parse(data.Substring(16, 8), NumberStyles.HexNumber);
            }
            catch (Exception)
            {
            }
            return telegram;
        }

        /// <summary>
        /// Needs 40 characters: magic 0–1, mode 2–3, status word 4–7, current position 8–15,
        /// current RPM 16–23, effective current 24–31 and digital IO 32–39. Parsing stops at the
        /// first bad or missing field, as in the other converters.
        /// </summary>
        private TelegramF0 ConvertToTelegramData_F0(string data)
        {
            TelegramF0 telegram = new TelegramF0();

            try
            {
                telegram.DataString = data;
                telegram.MagicByte = Byte.Parse(data.Substring(0, 2), NumberStyles.HexNumber);
                telegram.Mode = Byte.Parse(data.Substring(2, 2), NumberStyles.HexNumber);
                telegram.StatusWord1 = Int16.Parse(data.Substring(4, 4), NumberStyles.HexNumber);
                telegram.CurrentPosition = Int32.Parse(data.Substring(8, 8), NumberStyles.HexNumber);
                telegram.CurrentRPM = Int32.Parse(data.Substring(16, 8), NumberStyles.HexNumber);
                telegram.EffectiveCurrent = Int32.Parse(data.Substring(24, 8), NumberStyles.HexNumber);
                telegram.DigitalIO = Int32.Parse(data.Substring(32, 8), NumberStyles.HexNumber);
            }
            catch (Exception)
            {
            }
            return telegram;
        }

        /// <summary>
        /// Write Value of ObjectNr to com-object structure according to it's type.
        /// </summary>
        /// <param name="ObjectNr"></param>
        internal void WriteComObject(ComObjectType ObjectNr)
        {
            // Ids at or above MAXOBJECTS are ignored. This overload writes the stored value
            // without running SetSObject side effects or raising events.
            if ((int)ObjectNr < MAXOBJECTS)
            {
                ComObjects[ObjectNr].WriteKObject();
            }
        }

        /// <summary>
        /// The read goes through GetComObject, so the object is refreshed first. Unlike the generic
        /// overload, no change event is raised. Returns null for an id at or above MAXOBJECTS.
        /// </summary>
        public object GetComObjectValue(ComObjectType ObjectType)
        {
            var obj = GetComObject(ObjectType);
            if (obj != null)
            {
                return obj.GetValue();

            }
            return null;
        }

        /// <summary>
        /// After the refresh, RaiseEvent reports any change the read picked up. double maps to
        /// dValue, Int32 and UInt32 to Value, and string to GetString. Boolean is true only when
        /// Value is exactly 1, so a Value of 2 gives false. Any other T, or an out-of-range id,
        /// returns default(T).
        /// </summary>
        public T GetComObjectValue<T>(ComObjectType ObjectType)
        {
            var obj = GetComObject(ObjectType);
            if (obj != null)
            {
                RaiseEvent(obj.ID);
                if (typeof(T) == typeof(double))
                    return (T)(dynamic)obj.dValue;
                else if (typeof(T) == typeof(Int32))
                    return (T)(dynamic)obj.Value;
                else if (typeof(T) == typeof(UInt32))
                    return (T)(dynamic)obj.Value;
                else if (typeof(T) == typeof(string))
                    return (T)(object)obj.GetString();
                else if (typeof(T) == typeof(Boolean))
                    return (T)(object)(obj.Value == 1);
            }
            return default(T);
        }


        public string GetComObjectText(ComObjectType ObjectType)
        {
            return GetComObjectValue<string>(ObjectType);
        }

        /// <summary>
        /// Under PointerAccessLocker the index is stored in the pointer object, sent to the
        /// connection and reported; only then is the target read. The lock keeps another indexed
        /// call from moving the pointer between these steps. For example, with POSITIONPOINTER and
        /// index 3, SetSObject also loads the position objects for 3 and invalidates the position
        /// data before the read.
        /// </summary>
        public object GetComObjectValue(ComObjectType ObjectIndex, int index, ComObjectType ObjectNr)
        {

            lock (PointerAccessLocker)
            {
                SetSObject(ObjectIndex, index);
                SendSObject(ObjectIndex);
                RaiseEvent(ObjectIndex);

                var obj = GetComObject(ObjectNr);
                if (obj != null)
                {
                    return obj.GetValue();
                }
                return null;
            }
        }


        /// <summary>
        /// Same pointer sequence as the untyped indexed read, followed by the typed conversion of
        /// the generic single-object overload, including its RaiseEvent on the target.
        /// </summary>
        public T GetComObjectValue<T>(ComObjectType ObjectIndex, int index, ComObjectType ObjectType)
        {
            lock (PointerAccessLocker)
            {
                SetSObject(ObjectIndex, index);
                SendSObject(ObjectIndex);
                RaiseEvent(ObjectIndex);
                var obj = GetComObject(ObjectType);
                if (obj != null)
                {
                    RaiseEvent(obj.ID);
                    if (typeof(T) == typeof(double))
                        return (T)(dynamic)obj.dValue;
                    else if (typeof(T) == typeof(Int32))
                        return (T)(dynamic)obj.Value;
                    else if (typeof(T) == typeof(UInt32))
                        return (T)(dynamic)obj.Value;
                    else if (typeof(T) == typeof(string))
                        return (T)(object)obj.GetString();
                    else if (typeof(T) == typeof(Boolean))
                        return (T)(object)(obj.Value == 1);
                }
                return default(T);
            }
        }

        public string GetComObjectText(ComObjectType ObjectIndex, int index, ComObjectType ObjectType)
        {
            return GetComObjectValue<string>(ObjectIndex, index, ObjectType);
        }

        /// <summary>
        /// Gets the value of a com-object in the desired unit
        /// </summary>
        /// <param name="ObjectNr">com-object</param>
        /// <param name="Type">desired unit</param>
        /// <returns></returns>
        private double GetSObjectValue(ComObjectType ObjectNr, ComUnitType Type)
        {
            if ((int)ObjectNr >= MAXOBJECTS)
            {
                return 0;
            }

            double Value;
            ComObject Entry = ComObjects[ObjectNr];
            if (Type != Entry.UnitType)
            {
                //calculate value in desired unit
                ComUnitType TmpType = Entry.UnitType;
                Entry.UnitType = Type;
                Value = Entry.GetValue();
                Entry.UnitType = TmpType;
            }
            else
            {
                Value = Entry.dValue;
            }

            return Value;
        }

        /// <summary>
        /// Bounds-checked lookup with no refresh, no derived-value calculation and no events. It
        /// returns null at or above MAXOBJECTS.
        /// </summary>
        internal ComObject Get(ComObjectType ObjectType)
        {
            if ((int)ObjectType >= MAXOBJECTS)
            {
                return null;
            }
            ComObject Object = ComObjects[ObjectType];
            return Object;
        }

        public ComObject GetComObject(ComObjectType ObjectType)
        {
            if ((int)ObjectType >= MAXOBJECTS)
            {
                return null;
            }
            ComObject Object = ComObjects[ObjectType];
            // A nonzero Index marks an object backed by the connection. It is re-read only while
            // connected and OFFLINEEDIT is 0; otherwise the stored value is returned. Objects with
            // unit type POSH are paired with the next id, which is read too, matching the pair
            // write in SendSObject.
            if (Object.Index != 0)
            {
                if (IsConnected && ComObjects[ComObjectType.OFFLINEEDIT].Value == 0)
                {
                    Object.ReadKObject();
                    if (Object.UnitType == ComUnitType.POSH)
                    {
                        ComObjects[ObjectType + 1].ReadKObject();
                    }
                    // The unit type of the scale object (SCALEAOUTx) follows the selected output
                    // function, so it is updated on every read.
                    if (ObjectType == ComObjectType.FUNCTIONAOUT0 || ObjectType == ComObjectType.FUNCTIONAOUT1)
                    {
                        ComObject FkObject = ComObjects[(ObjectType == ComObjectType.FUNCTIONAOUT0) ? ComObjectType.SCALEAOUT0 : ComObjectType.SCALEAOUT1];
                        FkObject.SetUnitType(Object.Value);
                        RaiseEvent(FkObject.ID);
                    }
                }
            }
            else
            {
                switch (ObjectType)
                {
                    // TOTALFEEDCONSTANT is POSDENOMINATOR divided by POSNUMERATOR, with a zero
                    // numerator guarded. A zero result falls back to 100. For example, denominator
                    // 1000 over numerator 4 gives 250. A numerator of 0, or a denominator of 0,
                    // gives 100.
                    case ComObjectType.TOTALFEEDCONSTANT:
                        double TFC = 0;
                        if (ComObjects[ComObjectType.POSNUMERATOR].Value != 0)
                        {
                            TFC = (double)ComObjects[ComObjectType.POSDENOMINATOR].Value / (double)ComObjects[ComObjectType.POSNUMERATOR].Value;
                        }
                        if (TFC == 0)
                        {
                            TFC = 100.0;
                        }
                        Object.dValue = TFC;
                        break;
                    case ComObjectType.FEEDCONSTANT:
                        // Uses the stored TOTALFEEDCONSTANT without recomputing it. Read
                        // TOTALFEEDCONSTANT first if the numerator or denominator may have
                        // changed. For example, 250 with a gear reduction of 2 gives 500.
                        double FC = ComObjects[ComObjectType.TOTALFEEDCONSTANT].dValue * ComObjects[ComObjectType.GEARREDUCTION].dValue;
                        Object.dValue = FC;
                        break;
                    //ALL METHODS WITH REFRENCERUN
                    case ComObjectType.REFERENZFLAGS:
                        // REFERENZMETHODE is fetched only when its VALID flag is clear and offline
                        // edit is off. Its value is then translated into the flags stored on
                        // REFERENZFLAGS.
                        ComObject RefMethode = ComObjects[ComObjectType.REFERENZMETHODE];
                        if (((RefMethode.Flags & ComStatusFlags.VALID) == 0) && (ComObjects[ComObjectType.OFFLINEEDIT].Value == 0))
                        {
                            RefMethode.ReadKObject();
                        }
                        ComObjects[ComObjectType.REFERENZFLAGS].Value = GetReferenzFlags(RefMethode.Value);
                        break;


                    //READ PROFINET DEVICENAME ONLY WHEN THERE IS NO OFFLINE EDIT
                    case ComObjectType.PROFINETDEVICENAME:
                        // In offline edit the stored text is kept and VALID is left as it is.
                        if (ComObjects[ComObjectType.OFFLINEEDIT].Value == 0)
                        {
                            Object.str = ReadProfinetDevicename(ComObjectType.PROFINETNAMEPOINTER, ComObjectType.PROFINETNAMEDATA);
                            Object.Flags |= ComStatusFlags.VALID;
                        }
                        break;

                    // The safety module's serial number is the ASCII text of FSMSERIALNRHI/MID/LO,
                    // read like the objects above.
                    case ComObjectType.FSMSERIALNR:
                        if (IsConnected && ComObjects[ComObjectType.OFFLINEEDIT].Value == 0)
                            Object.str = ReadASCIIObject(ComObjectType.FSMSERIALNRHI);
                        break;
                }
            }
            // Index-0 ids not handled in the switch come back as stored, with no refresh.
            return Object;
        }


        /// <summary>
        /// Transfers the value of an index-pointer-com-object to the connection
        /// </summary>
        /// <param name="ObjectNr">Index-pointer-com-object</param>
        private void SendSObjectValue(ComObjectType ObjectNr, double Value)
        {
            // The pointer's current Value is saved, the new value goes through the full write path
            // to the connection, and then the old Value is put back locally and marked RESTORE.
            // Side effects SetSObject ran for the new value are not undone by the restore.
            if ((int)ObjectNr >= MAXOBJECTS)
            {
                return;
            }
            ComObject IndexObject = ComObjects[ObjectNr];
            int IndexPointerValue = IndexObject.Value;
            WriteComObject(ObjectNr, Value);
            //Write back PointerValue auf KLib Level musst get and set in one step (but press directly into Textbox)
            IndexObject.Value = IndexPointerValue;
            IndexObject.Flags |= ComStatusFlags.RESTORE;
        }

        private void SetSObject(ComObjectType ObjectNr, double dValue)
        {
            if ((int)ObjectNr >= MAXOBJECTS)
            {
                return;
            }

            // Two switches run around the store. The first does work that must happen before the
            // new value is stored, such as zero fallbacks and dependent feed constants. The second
            // reacts to the stored value after CheckBounds.
            ComObject Object = ComObjects[ObjectNr];

            switch (ObjectNr)
            {

                // 0 becomes 100. The nested TOTALFEEDCONSTANT call sets FEEDCONSTANT back to total
                // times gear, and the store after this switch then sets the entered value again.
                // For example, 500 with gear 2 stores a total of 250.
                case ComObjectType.FEEDCONSTANT:
                    if (dValue == 0) dValue = 100;
                    Object.dValue = dValue;
                    SetSObject(ComObjectType.TOTALFEEDCONSTANT, dValue / ComObjects[ComObjectType.GEARREDUCTION].dValue);
                    SetFeedConstant();//intern

                    // While updating is paused, these recalculations are skipped. ResumeUpdating
                    // replays only state-change notifications, not these updates.
                    if (!IsUpdatingInhibited)
                    {
                        UpdateFeedConstant();//ASS Feed (value)
                        UpdateMotionObjects();
                    }
                    RaiseStateChanged(ComObjectType.TOTALFEEDCONSTANT);
                    break;

                // 0 becomes 1. The gear value is stored before the nested call, so the
                // TOTALFEEDCONSTANT case multiplies by the new gear. For example, a feed constant
                // of 500 with gear 4 gives a total of 125, and FEEDCONSTANT stays 125 × 4 = 500.
                case ComObjectType.GEARREDUCTION:
                    if (dValue == 0) dValue = 1;
                    Object.dValue = dValue;
                    SetSObject(ComObjectType.TOTALFEEDCONSTANT, ComObjects[ComObjectType.FEEDCONSTANT].dValue / dValue);
                    SetFeedConstant();
                    if (!IsUpdatingInhibited)
                    {
                        UpdateFeedConstant();//ASS Feed (value)
                        UpdateMotionObjects();
                    }
                    RaiseStateChanged(ComObjectType.TOTALFEEDCONSTANT);
                    break;

                // 0 becomes 100. FEEDCONSTANT is recalculated as total times gear, stored locally
                // only.
                case ComObjectType.TOTALFEEDCONSTANT:
                    if (dValue == 0) dValue = 100;
                    Object.dValue = dValue;
                    ComObjects[ComObjectType.FEEDCONSTANT].dValue = dValue * ComObjects[ComObjectType.GEARREDUCTION].dValue;
                    SetFeedConstant();
                    if (!IsUpdatingInhibited)
                    {
                        UpdateFeedConstant();//ASS Feed (value)
                        UpdateMotionObjects();
                    }
                    RaiseStateChanged(ComObjectType.FEEDCONSTANT);
                    break;

                // Zero is replaced by 1 before the torque objects are updated from the new
                // constant.
                case ComObjectType.TORQUECONSTANT:
                    if (dValue == 0)
                    {
                        dValue = 1;
                    }
                    Object.dValue = dValue;
                    UpdateTorqueObjects();
                    break;

                // Moving an index clears VALID on the value or values it selects, so they are
                // marked stale.
                case ComObjectType.ERRORACTIONINDEX:
                    ComObjects[ComObjectType.ERRORACTION].ClearFlag(ComStatusFlags.VALID);
                    break;

                case ComObjectType.ERRORMINACTIONINDEX:
                    ComObjects[ComObjectType.ERRORMINACTION].ClearFlag(ComStatusFlags.VALID);
                    break;

                case ComObjectType.POSTRIGGERINDEX:
                    ComObjects[ComObjectType.POSTRIGGERLEFT].ClearFlag(ComStatusFlags.VALID);
                    ComObjects[ComObjectType.POSTRIGGERRIGHT].ClearFlag(ComStatusFlags.VALID);
                    break;

                case ComObjectType.ROTORTRIGGERINDEX:
                    ComObjects[ComObjectType.ROTORTRIGGERLEFT].ClearFlag(ComStatusFlags.VALID);
                    ComObjects[ComObjectType.ROTORTRIGGERRIGHT].ClearFlag(ComStatusFlags.VALID);
                    break;

                //ALL METHODS WITH REFRENCERUN
                case ComObjectType.REFERENZFLAGS:
                    // The flags are turned back into a reference method, which is written straight
                    // to REFERENZMETHODE.
                    ComObjects[ComObjectType.REFERENZMETHODE].WriteKObject(GetReferenzMethode((int)dValue));
                    break;
                //Ramp
                case ComObjectType.DREHZAHLACCEL:
                    break;
            }
            Object.dValue = dValue;
            Object.CheckBounds();

            switch (ObjectNr)
            {
                case ComObjectType.MOTIONTYPE:
                    SetFeedConstant();
                    if (!IsUpdatingInhibited)
                    {
                        UpdateMotionObjects();
                    }
                    break;

                case ComObjectType.MOTORDREHZAHLGRENZE:
                case ComObjectType.LMUMAXIMUMSPEED:
                    // Either speed limit triggers the same recalculation.
                    SetDrehzahlGrenze(true);
                    break;

                case ComObjectType.FUNCTIONAOUT0:
                case ComObjectType.FUNCTIONAOUT1:
                    // The scale object's unit type follows the selected output function, as in
                    // GetComObject.
                    ComObject FkObject = ComObjects[(ObjectNr == ComObjectType.FUNCTIONAOUT0) ? ComObjectType.SCALEAOUT0 : ComObjectType.SCALEAOUT1];
                    FkObject.SetUnitType(Object.Value);
                    break;

                case ComObjectType.POSITIONPOINTER:
                    // The position objects are loaded for the new pointer, and the cached position
                    // data is invalidated.
                    SetPositionObjects(Object.Value);
                    InvalidatePositionData();
                    break;

                case ComObjectType.CANFEEDCONSTANT:
                case ComObjectType.CANPOSUNITS:
                case ComObjectType.CANSPEEDUNITS:
                case ComObjectType.CANACCELUNITS:
                case ComObjectType.CANPOSDECIMALS:
                case ComObjectType.CANSPEEDDECIMALS:
                case ComObjectType.CANACCELDECIMALS:
                case ComObjectType.CANANTRIEB:
                case ComObjectType.CANABTRIEB:
                    // A change to any of these CAN settings recomputes the whole factor group.
                    SetCANFactorGroup(); //only set on keys later one time
                    break;

                case ComObjectType.PROFIBUSFEEDCONSTANT:
                    WriteProfiBusFeedConstant(Object.dValue);
                    break;

                case ComObjectType.POSITIONACCELDECEL:
                    //Case Abbremsrampe = Beschleunigungsrampe
                    ComObjects[ComObjectType.POSITIONACCEL].dValue = Object.dValue;
                    ComObjects[ComObjectType.POSITIONDECEL].dValue = Object.dValue;
                    ComObjects[ComObjectType.POSITIONACCEL].WriteKObject();
                    ComObjects[ComObjectType.POSITIONDECEL].WriteKObject();
                    RaiseEvent(ComObjectType.POSITIONACCEL);
                    RaiseEvent(ComObjectType.POSITIONDECEL);
                    break;

                case ComObjectType.POSCONTROLMAXCORRECTIONSPEED:
                    //Case max Drehzahlabweichung von Referez darf nur im Bereich von +/- eingestellt werden 0-x/100-x = +/-x
                    ComObjects[ComObjectType.POSCONTROLPOSSPEED].dValue = Object.dValue;
                    ComObjects[ComObjectType.POSCONTROLNEGSPEED].dValue = -Object.dValue;
                    ComObjects[ComObjectType.POSCONTROLPOSSPEED].WriteKObject();
                    ComObjects[ComObjectType.POSCONTROLNEGSPEED].WriteKObject();
                    RaiseEvent(ComObjectType.POSCONTROLPOSSPEED);
                    RaiseEvent(ComObjectType.POSCONTROLNEGSPEED);
                    break;

                case ComObjectType.LANGUAGE:
                    break;

                default:
                    // Editing any auxiliary position object re-reads the position objects for the
                    // current POSITIONPOINTER.
                    if (ObjectNr >= ComObjectType.POSITIONDATA_AUX_1 && ObjectNr <= ComObjectType.POSITIONDATA_AUX_15)
                    {
                        GetPositionObjects(ComObjects[ComObjectType.POSITIONPOINTER].Value);
                    }
                    break;
            }
        }


        /// <summary>
        /// Transfers the name of the com-object-structure to the connection
        /// </summary>
        /// <param name="ObjectNr"></param>
        private void SendSObject(ComObjectType ObjectNr)
        {
            if ((int)ObjectNr >= MAXOBJECTS)
            {
                return;
            }
            ComObject Object = ComObjects[ObjectNr];
            // Connection-backed objects are written. POSH objects also write the next id as their
            // pair, after the dead-range adjustment below.
            if (Object.Index != 0)
            {
                if (Object.UnitType == ComUnitType.POSH)
                {
                    //SPECIALCASE Setting PosControlDeadRange to 0 Value gets -1 for a better UI ApearenceSPECIALCASE
                    if (Object.ID == ComObjectType.POSCONTROLDEADRANGENEGH && Object.Value == 0 && ComObjects[ObjectNr + 1].Value == 0)
                    {
                        Object.Value = -1;
                        ComObjects[ObjectNr + 1].Value = -1;
                    }

                    Object.WriteKObject();
                    ComObjects[ObjectNr + 1].WriteKObject();
                }
                else
                {
                    Object.WriteKObject();
                }
            }
            else
            {
                // Among objects with Index 0, only the Profinet device name has a write path,
                // through the pointer/data pair. Other local objects are not sent.
                if (ObjectNr == ComObjectType.PROFINETDEVICENAME)
                    WriteProfinetDevicename(ComObjectType.PROFINETNAMEPOINTER, ComObjectType.PROFINETNAMEDATA, Object.str);
            }
        }

        /// <summary>
        /// Writes the com-object-structure
        /// </summary>
        /// <param name="ObjectType"></param>
        /// <param name="value"></param>
        public bool WriteComObject(ComObjectType ObjectType, object value)
        {
            // Dispatch is on the exact runtime type. Any other type returns false and writes
            // nothing. A null value throws at GetType, so callers must pass a value.
            if (value.GetType() == typeof(double))
                return WriteComObject(ObjectType, (double)value);
            else if (value.GetType() == typeof(Int32))
                return WriteComObject(ObjectType, (Int32)value);
            else if (value.GetType() == typeof(UInt32))
                return WriteComObject(ObjectType, (UInt32)value);
            else if (value.GetType() == typeof(string))
                return WriteComObject(ObjectType, (string)value);
            return false;
        }



        public bool WriteComObject(ComObjectType ObjectIndex, int index, ComObjectType ObjectType, object value)
        {
            // The pointer is set, sent and reported under PointerAccessLocker before the target is
            // written. For an unsupported value type, false is returned after the pointer has
            // already moved.
            lock (PointerAccessLocker)
            {
                SetSObject(ObjectIndex, index);
                SendSObject(ObjectIndex);
                RaiseEvent(ObjectIndex);
                if (value.GetType() == typeof(double))
                    return WriteComObject(ObjectType, (double)value);
                else if (value.GetType() == typeof(Int32))
                    return WriteComObject(ObjectType, (Int32)value);
                else if (value.GetType() == typeof(UInt32))
                    return WriteComObject(ObjectType, (UInt32)value);
                else if (value.GetType() == typeof(string))
                    return WriteComObject(ObjectType, (string)value);
                return false;
            }
        }


        internal bool WriteComObject(ComObjectType ObjectNr, double dValue)
        {
            // The value must be stored before SendSObject can push it, and events are raised only
            // after the connection write. Returns true even for ids at or above MAXOBJECTS, where
            // SetSObject and SendSObject do nothing.
            SetSObject(ObjectNr, dValue);
            SendSObject(ObjectNr);
            RaiseEvent(ObjectNr);
            //For TollControl Window Update with BindinList needs two Steps otherwise Range-Message appears
            switch (ObjectNr)
            {
                case ComObjectType.OPERATINGMODE:
                case ComObjectType.MOTIONTYPE:
                    // Changing either mode object also writes a fixed value to the matching
                    // selection matrix through the same write path.
                    WriteComObject(ComObjectType.TORQUESELECTIONMATRIX, 0x12);
                    break;

                case ComObjectType.OPERATINGMODEII:
                case ComObjectType.MOTIONTYPEII:
                    WriteComObject(ComObjectType.SPEEDSELECTIONMATRIX, 0x221);
                    break;
                // VALID is cleared on the scale (SCALEAOUTx) of the output function, and its change is
                // raised.
                case ComObjectType.FUNCTIONAOUT0:
                case ComObjectType.FUNCTIONAOUT1:
                    ComObject FkObject = ComObjects[(ObjectNr == ComObjectType.FUNCTIONAOUT0) ? ComObjectType.SCALEAOUT0 : ComObjectType.SCALEAOUT1];
                    FkObject.Flags &= ~ComStatusFlags.VALID;
                    RaiseEvent(FkObject.ID);
                    break;
            }

            return true;
        }

        internal bool WriteComObject(ComObjectType ObjectNr, string dValue)
        {
            // Get returns null at or above MAXOBJECTS, so the id must be in range. This path skips
            // SetSObject, so none of its dependent-object updates run for text writes.
            ComObject ObjectType = Get(ObjectNr);
            ObjectType.SetValue(dValue);
            SendSObject(ObjectNr);
            RaiseEvent(ComObjects[ObjectNr].ID);
            return true;
        }

        /// <summary>
        /// Stores locally and reports the change without calling SendSObject, so nothing goes to
        /// the connection.
        /// </summary>
        private void SetSObjectRaiseEvent(ComObjectType ObjectNr, double dValue)
        {
            SetSObject(ObjectNr, dValue);
            RaiseEvent(ComObjects[ObjectNr].ID);
        }

        /// <summary>
        /// Only switches between POS and POSMM, or between SPEED and SPEEDRPM; any other requested
        /// unit is ignored. The switch is reported as a state change, not a unit change.
        /// </summary>
        private void SetObjectType(ComObject Object, ComUnitType Type)
        {
            if (Object.UnitType != Type)
            {
                if ((Object.UnitType == ComUnitType.POS && Type == ComUnitType.POSMM) ||
                    (Object.UnitType == ComUnitType.POSMM && Type == ComUnitType.POS) ||
                    (Object.UnitType == ComUnitType.SPEED && Type == ComUnitType.SPEEDRPM) ||
                    (Object.UnitType == ComUnitType.SPEEDRPM && Type == ComUnitType.SPEED))
                {
                    Object.UnitType = Type;
                    RaiseStateChanged(Object.ID);
                }
            }
        }
        #endregion
    }
}
