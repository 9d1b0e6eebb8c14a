/*
 * Keeps a cache of controller parameter objects (ComObjects) in step with the controller. Bulk
 * write, read and compare passes walk every object and pick which ones to transfer from their
 * index, category and status flags. Position entries are reached by first writing a position
 * pointer object and then moving the block of position objects under PointerAccessLocker. Each
 * position is converted between PositionInfo and ControllerPositionInfo using the feed and torque
 * constants and cached in PositionData. Helpers give unit labels, replace zero scaling values with
 * defaults, parse product numbers and pack ASCII text into 32-bit words for the controller and
 * back.
 */
namespace Item.Ralvitia.ObjectService
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using log4net;

    /// <summary>
    ///   Communication - API class and "Dictionary" for ARS controllers.
    /// </summary>
    public partial class ObjectService : IObjectService, IDisposable
    {
        /// <summary>
        /// Sends the cached values of the writable objects to the controller and returns false at
        /// the first failed write; objects after that one are not written. A Flags argument of 0
        /// selects every writable object; any other value selects only objects that share at least
        /// one of its flags with their own Flags.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private bool WriteKObjectsToController(ComStatusFlags Flags)
        {
            // First write stability parameters:
            var com = ComObjects[ComObjectType.PROFICOMM];
            // The PROFICOMM object's cached Value is saved here and restored after the write, so
            // it ends as it was before the call, whatever the write does to it.
            var v = com.Value;
            // This write's result is not checked, so a failure here does not stop the loop below.
            com.WriteKObject(0x00010000);
            com.Value = v;

            // An object is written only if it has a nonzero index and category and none of the
            // NOWRITE, VOLATILE or READONLY flags. Index-0 string objects go through SendSObject
            // in the else branch instead.
            foreach (var comObject in ComObjects.Values)
            {
                // do we need to write this parameter?
                if (comObject.Index != 0 &&
                    comObject.Category != 0 &&
                    (comObject.Flags & ComStatusFlags.NOWRITE) == 0 &&
                    (comObject.Flags & ComStatusFlags.VOLATILE) == 0 &&
                    (comObject.Flags & ComStatusFlags.READONLY) == 0 &&
                    ((Flags & comObject.Flags) != 0 || Flags == 0))
                {
                    // This depends on the enumeration order: ID + 1 is the object declared right
                    // after POSCONTROLDEADRANGENEGH. When that object and this one are both 0,
                    // both are set to -1 in the cache before this one is written.
                    if ((comObject.ID == ComObjectType.POSCONTROLDEADRANGENEGH && comObject.Value == 0) &&
                        (this.ComObjects[comObject.ID + 1].Value == 0))
                    {
                        comObject.Value = -1;
                        this.ComObjects[comObject.ID + 1].Value = -1;
                    }

                    // Stopping here leaves the rest of the dictionary unwritten. Objects that were
                    // already sent stay changed on the controller.
                    if (!comObject.WriteKObject())
                    {
                        return false;
                    }
                }
                else if (comObject.Index == 0 && comObject.UnitType == ComUnitType.STRING)
                {
                    // Index-0 string objects are sent by their ID with SendSObject, and its result
                    // does not affect the return value.
                    SendSObject(comObject.ID);
                }
            }

            // True means every selected object was written without a reported failure, including
            // the case where no object matched Flags.
            return true;
        }

        /// <summary>
        /// Refreshes cached values from the controller and raises a state-changed event for each
        /// object it refreshes. The Flags filter works as in WriteKObjectsToController: 0 means all
        /// objects. After the loop, three objects are always read again, even when the loop stopped
        /// early, and the results of those three reads are ignored.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private bool ReadKObjectsFromController(ComStatusFlags Flags)
        {
            bool Success = true;
            foreach (var comObject in ComObjects.Values)
            {
                // These two objects are skipped here and handled outside this loop.
                // INBETRIEBNAHMESTATUSITEM is read again after the loop.
                if (comObject.ID == ComObjectType.INBETRIEBNAHMESTATUSITEM || comObject.ID == ComObjectType.GEARREDUCTION)
                {
                    // Skip the direct access objects InbetriebnahmeStatusItem,
                    // GearReduction.
                    continue;
                }

                // This range check relies on every position object having an enum value between
                // POSITIONCONTROLWORD and POSITIONTOLERANZZEIT. A new position object added
                // outside that range would be read here without a pointer being set.
                if (comObject.ID >= ComObjectType.POSITIONCONTROLWORD && comObject.ID <= ComObjectType.POSITIONTOLERANZZEIT)
                {
                    // Skip position objects. They have to read with the
                    // ReadPositionData method as they are accessed via a
                    // pointer.
                    continue;
                }

                // do we need to read this parameter?
                if ((Flags & comObject.Flags) != 0 || Flags == 0)
                {
                    // Only objects that have an address (nonzero Index) and may be read are
                    // transferred directly. Objects that fail this test can still be filled by one
                    // of the special cases below.
                    if (comObject.Index != 0 &&
                        (comObject.Flags & ComStatusFlags.WRITEONLY) == 0 &&
                        (comObject.Flags & ComStatusFlags.NOREAD) == 0)
                    {
                        // The cached value of a POINTER object is written before it is read. The
                        // result of that write is not checked.
                        if ((comObject.Flags & ComStatusFlags.POINTER) != 0)
                        {
                            comObject.WriteKObject();
                        }

                        // The first failed read ends the loop, so later objects keep their old
                        // cached values and get no event. The reads after the loop still run.
                        if (!comObject.ReadKObject())
                        {
                            Success = false;
                            break;
                        }

                        // The event is raised only after a successful read.
                        this.RaiseStateChanged(comObject.ID);
                    }
                    else if (comObject.ID == ComObjectType.ARSTYPE)
                    {
                        // The type and version strings come from the connection rather than from
                        // an indexed object. If the query fails, the cached string and its event
                        // are both left unchanged.
                        if (Connection.GetARSType())
                        {
                            comObject.str = Connection.ARSType;
                            this.RaiseStateChanged(comObject.ID);
                        }
                    }
                    else if (comObject.ID == ComObjectType.ARSVERSION)
                    {
                        if (Connection.GetSWVersion())
                        {
                            comObject.str = Connection.ARSVersion;
                            this.RaiseStateChanged(comObject.ID);
                        }
                    }
                    else if (comObject.ID == ComObjectType.FSMSERIALNR)
                    {
                            // The serial number is assembled from three consecutive objects
                            // starting at FSMSERIALNRHI. If any of those reads fails, str becomes
                            // null, and the event is still raised.
                            comObject.str = ReadASCIIObject(ComObjectType.FSMSERIALNRHI);
                            this.RaiseStateChanged(comObject.ID);
                    }
                    else if (comObject.ID == ComObjectType.PROFINETDEVICENAME)
                    {
                        // VALID is cleared before GetComObject is called for this object, and the
                        // event is raised afterwards whatever that call does.
                        comObject.ClearFlag(ComStatusFlags.VALID);
                        GetComObject(comObject.ID);
                        this.RaiseStateChanged(comObject.ID);
                    }
                }
            }

            // Read KObject for initial programing
            ComObjects[ComObjectType.INBETRIEBNAHMESTATUSITEM].ReadKObject();
            // These reads run after the loop in this order whatever Success is. Their results are
            // not checked.
            ComObjects[ComObjectType.POSCONTROLDEADRANGENEGH].ReadKObject();
            ComObjects[ComObjectType.POSCONTROLDEADRANGENEGL].ReadKObject();

            // False only if a read in the loop failed. Failures of the three reads above do not
            // count.
            return Success;
        }

        /// <summary>
        /// Converts each position object's text (str) into its numeric value. With Type 0, every
        /// object is parsed as a plain invariant-culture integer: a str of "1500" gives Value 1500.
        /// With any other Type, PURE objects are still parsed that way, POSL objects are left
        /// unchanged, and every other object is converted through SetValue. A str that is not an
        /// integer makes Convert.ToInt32 throw a FormatException.
        /// </summary>
        internal void CalculatePositionObjects(int PositionPointer, int Type)
        {
            for (int i = (int)ComObjectType.POSITIONCONTROLWORD; i <= (int)ComObjectType.POSITIONTOLERANZZEIT; i++)
            {
                var comObject = ComObjects[(ComObjectType)i];
                if (Type == 0 || comObject.UnitType == ComUnitType.PURE)
                {
                    comObject.Value = Convert.ToInt32(comObject.str, CultureInfo.InvariantCulture);
                }
                else if (comObject.UnitType != ComUnitType.POSL)
                {
                    comObject.SetValue(comObject.str);
                }
            }
        }

        /// <summary>
        ///   Write a position into the the controller.
        /// </summary>
        /// <param name="Index">
        ///   The position index. This value must be between 1 and 63.
        /// </param>
        /// <param name="PositionData">
        ///   The new position, which should be written into the controller.
        /// </param>
        /// <returns>
        ///   Returns true, if the position was successfully written; otherwise
        ///   false.
        /// </returns>
        /// <seealso cref="ReadPositionData"/>
        /// <seealso cref="PositionInfo"/>
        /// <seealso cref="PositionParameter.Pointer"/>
        public bool WritePositionData(int Index, PositionInfo PositionData)
        {
            return this.WritePositionDataInternal(Index, PositionData);
        }

        /// <summary>
        ///   Read a position from the controller.
        /// </summary>
        /// <param name="Index">
        ///   The position index. This must be a value between 1 and 63.
        /// </param>
        /// <returns>
        ///   Returns the position data with the specified index or null, if
        ///   there was an error reading the data from the controller.
        /// </returns>
        /// <seealso cref="ReadPositionDataInternal"/>
        /// <seealso cref="WritePositionData"/>
        /// <seealso cref="PositionInfo"/>
        public PositionInfo ReadPositionData(int Index)
        {
            return this.ReadPositionDataInternal(Index);
        }

        /// <summary>
        /// Builds a PositionInfo from the position objects already in the cache, without any
        /// controller access, and stores it in PositionData under PositionPointer. Call it only
        /// after the position objects hold the values for that pointer, for example after they have
        /// been read or calculated.
        /// </summary>
        internal void GetPositionObjects(int PositionPointer)
        {
            ControllerPositionInfo position = new ControllerPositionInfo();
            position.Index = PositionPointer;
            position.Controlword = ComObjects[ComObjectType.POSITIONCONTROLWORD].Value;
            // Statusword is taken from the general STATUSWORD object, which is outside the
            // position object range.
            position.Statusword = ComObjects[ComObjectType.STATUSWORD].Value;
            position.CurrentGain = ComObjects[ComObjectType.POSITIONCURRENTGAIN].Value;
            position.Successor = ComObjects[ComObjectType.POSITIONSUCCESSOR].Value;
            position.EndposHigh = ComObjects[ComObjectType.POSITIONENDH].Value;
            position.EndposLow = ComObjects[ComObjectType.POSITIONENDL].Value;
            position.Speed = ComObjects[ComObjectType.POSITIONSPEED].Value;
            position.Endspeed = ComObjects[ComObjectType.POSITIONENDSPEED].Value;
            position.Accel = ComObjects[ComObjectType.POSITIONACCEL].Value;
            position.Decel = ComObjects[ComObjectType.POSITIONDECEL].Value;
            position.TriggerRemainingDistance = ComObjects[ComObjectType.POSITIONRESTWEGTRIGGER].Value;
            position.TriggerRemainingTime = ComObjects[ComObjectType.POSITIONRESTZEITTRIGGER].Value;
            position.StartDelay = ComObjects[ComObjectType.POSITIONANFAHRVERZOEGERUNG].Value;
            position.JerkFree = ComObjects[ComObjectType.POSITIONRUCKFREI].Value;
            position.Controlword2 = ComObjects[ComObjectType.POSITIONCONTROLWORD2].Value;
            position.TorqueThreshold = ComObjects[ComObjectType.POSITIONDREHMOMENTSCHWELLE].Value;
            position.ToleranceTime = ComObjects[ComObjectType.POSITIONTOLERANZZEIT].Value;

            // The conversion uses the current SGlobals.FeedConstant and torque constant. A change
            // to either before this call changes the resulting PositionInfo for the same raw
            // values.
            PositionData[PositionPointer] = PositionInfo.CreateFromControllerPosition(position.Index, position, SGlobals.FeedConstant, Get(ComObjectType.TORQUECONSTANT).GetValue<double>());

        }

        /// <summary>
        /// Does the reverse of GetPositionObjects: it converts the PositionInfo cached at
        /// PositionPointer into raw values in the position objects, without writing to the
        /// controller.
        /// </summary>
        internal void SetPositionObjects(int PositionPointer)
        {
            var position = PositionInfo.ConvertToControllerPosition(PositionData[PositionPointer], SGlobals.FeedConstant, Get(ComObjectType.TORQUECONSTANT).GetValue<double>());

            // When the conversion returns null, every position object keeps its previous value.
            // Statusword is never copied back.
            if (position != null)
            {
                ComObjects[ComObjectType.POSITIONCONTROLWORD].Value = position.Controlword;
                ComObjects[ComObjectType.POSITIONCURRENTGAIN].Value = position.CurrentGain;
                ComObjects[ComObjectType.POSITIONSUCCESSOR].Value = position.Successor;
                ComObjects[ComObjectType.POSITIONENDH].Value = position.EndposHigh;
                ComObjects[ComObjectType.POSITIONENDL].Value = position.EndposLow;
                ComObjects[ComObjectType.POSITIONSPEED].Value = position.Speed;
                ComObjects[ComObjectType.POSITIONENDSPEED].Value = position.Endspeed;
                ComObjects[ComObjectType.POSITIONACCEL].Value = position.Accel;
                ComObjects[ComObjectType.POSITIONDECEL].Value = position.Decel;
                ComObjects[ComObjectType.POSITIONRESTWEGTRIGGER].Value = position.TriggerRemainingDistance;
                ComObjects[ComObjectType.POSITIONRESTZEITTRIGGER].Value = position.TriggerRemainingTime;
                ComObjects[ComObjectType.POSITIONANFAHRVERZOEGERUNG].Value = position.StartDelay;
                ComObjects[ComObjectType.POSITIONRUCKFREI].Value = position.JerkFree;
                ComObjects[ComObjectType.POSITIONCONTROLWORD2].Value = position.Controlword2;
                ComObjects[ComObjectType.POSITIONDREHMOMENTSCHWELLE].Value = position.TorqueThreshold;
                ComObjects[ComObjectType.POSITIONTOLERANZZEIT].Value = position.ToleranceTime;
            }
        }

        /// <summary>
        ///   Read data of a position with the specified index from the
        ///   controller.
        /// </summary>
        /// <param name="PositionIndex">
        ///   The position index. This index must be in range from 1 to 63.
        /// </param>
        /// <returns>
        ///   Returns the position data with the specified index or null, if
        ///   there was an error reading the data from the controller.
        /// </returns>
        /// <seealso cref="WritePositionDataInternal">WritePositionDataInternal
        ///   Method</seealso>
        /// <seealso cref="ReadPositionData">ReadPositionData Method</seealso>
        /// <seealso cref="PositionInfo">PositionInfo Class</seealso>
        /// <seealso cref="PositionParameter.Pointer">Position Pointer
        ///   Parameter</seealso>
        internal PositionInfo ReadPositionDataInternal(int PositionIndex)
        {
            // PointerAccessLocker is held by all three pointer-based methods in this file. This
            // keeps the pointer write and the block of reads that depends on it from interleaving
            // with another thread's pointer access.
            lock (this.PointerAccessLocker)
            {
                ControllerPositionInfo position = new ControllerPositionInfo();

                // First set the position pointer to the requested position.
                if (!this.ComObjects[ComObjectType.POSITIONPOINTER].WriteKObject(PositionIndex))
                {
                    return null;
                }

                // Objects flagged NOREAD are not fetched and keep whatever value is in the cache,
                // and that value still goes into the result. Any failed read returns null before
                // PositionData is changed.
                for (ComObjectType i = ComObjectType.POSITIONCONTROLWORD; i <= ComObjectType.POSITIONTOLERANZZEIT; i++)
                {
                    var comObject = this.ComObjects[i];
                    if ((comObject.Flags & ComStatusFlags.NOREAD) == 0 && !comObject.ReadKObject())
                    {
                        return null;
                    }
                }

                // All reads succeeded here, so the cached position objects now describe the
                // position selected by PositionIndex.
                position.Index = PositionIndex;
                position.Controlword = ComObjects[ComObjectType.POSITIONCONTROLWORD].Value;
                position.Statusword = ComObjects[ComObjectType.STATUSWORD].Value;
                position.CurrentGain = ComObjects[ComObjectType.POSITIONCURRENTGAIN].Value;
                position.Successor = ComObjects[ComObjectType.POSITIONSUCCESSOR].Value;
                position.EndposHigh = ComObjects[ComObjectType.POSITIONENDH].Value;
                position.EndposLow = ComObjects[ComObjectType.POSITIONENDL].Value;
                position.Speed = ComObjects[ComObjectType.POSITIONSPEED].Value;
                position.Endspeed = ComObjects[ComObjectType.POSITIONENDSPEED].Value;
                position.Accel = ComObjects[ComObjectType.POSITIONACCEL].Value;
                position.Decel = ComObjects[ComObjectType.POSITIONDECEL].Value;
                position.TriggerRemainingDistance = ComObjects[ComObjectType.POSITIONRESTWEGTRIGGER].Value;
                position.TriggerRemainingTime = ComObjects[ComObjectType.POSITIONRESTZEITTRIGGER].Value;
                position.StartDelay = ComObjects[ComObjectType.POSITIONANFAHRVERZOEGERUNG].Value;
                position.JerkFree = ComObjects[ComObjectType.POSITIONRUCKFREI].Value;
                position.Controlword2 = ComObjects[ComObjectType.POSITIONCONTROLWORD2].Value;
                position.TorqueThreshold = ComObjects[ComObjectType.POSITIONDREHMOMENTSCHWELLE].Value;
                position.ToleranceTime = ComObjects[ComObjectType.POSITIONTOLERANZZEIT].Value;

                // The converted entry replaces any earlier cache entry for this index, and the
                // same object is returned.
                PositionData[PositionIndex] = PositionInfo.CreateFromControllerPosition(position.Index, position, SGlobals.FeedConstant, Get(ComObjectType.TORQUECONSTANT).GetValue<double>());
                return this.PositionData[PositionIndex];
            }
        }

        /// <summary>
        ///   Write data of a position with the specified index into the
        ///   controller.
        /// </summary>
        /// <param name="PositionIndex">
        ///   The position index. This index must be in range from 1 to 63.
        /// </param>
        /// <param name="data">
        ///   The position data, which should be written to the controller.
        /// </param>
        /// <returns>
        ///   Returns true, if the position was successfully written; otherwise
        ///   false. This method will also return false, if the Invalid-Bit is
        ///   set in the position data, i.e. this position is invalid and should
        ///   not be written to the controller.
        /// </returns>
        /// <seealso cref="ReadPositionDataInternal">WritePositionDataInternal
        ///   Method</seealso>
        /// <seealso cref="WritePositionData">WriteECPosition Method</seealso>
        /// <seealso cref="PositionControl.Invalid_bit">PositionControl.Invalid_bit
        ///   Flag</seealso>
        /// <seealso cref="PositionInfo">PositionInfo Class</seealso>
        /// <seealso cref="PositionParameter.Pointer">Position Pointer
        ///   Parameter</seealso>
        internal bool WritePositionDataInternal(int PositionIndex, PositionInfo data)
        {
            // Order: select the slot via the pointer, cache the data, convert it, fill the
            // position objects, then write them one by one. If the pointer write fails, nothing is
            // cached or written.
            lock (this.PointerAccessLocker)
            {
                // First set the position pointer to the requested position.
                if (!this.ComObjects[ComObjectType.POSITIONPOINTER].WriteKObject(PositionIndex))
                {
                    // Error while setting the position pointer:
                    return false;
                }

                // The cache is updated before conversion and before any controller write. It
                // therefore holds data even when this method later returns false.
                PositionData[PositionIndex] = data;
                var position = PositionInfo.ConvertToControllerPosition(data, SGlobals.FeedConstant, Get(ComObjectType.TORQUECONSTANT).GetValue<double>());

                // A null conversion result leaves the position objects and the controller
                // untouched, and the method returns false.
                if (position != null)
                {
                    ComObjects[ComObjectType.POSITIONCONTROLWORD].Value = position.Controlword;
                    ComObjects[ComObjectType.POSITIONCURRENTGAIN].Value = position.CurrentGain;
                    ComObjects[ComObjectType.POSITIONSUCCESSOR].Value = position.Successor;
                    ComObjects[ComObjectType.POSITIONENDH].Value = position.EndposHigh;
                    ComObjects[ComObjectType.POSITIONENDL].Value = position.EndposLow;
                    ComObjects[ComObjectType.POSITIONSPEED].Value = position.Speed;
                    ComObjects[ComObjectType.POSITIONENDSPEED].Value = position.Endspeed;
                    ComObjects[ComObjectType.POSITIONACCEL].Value = position.Accel;
                    ComObjects[ComObjectType.POSITIONDECEL].Value = position.Decel;
                    ComObjects[ComObjectType.POSITIONRESTWEGTRIGGER].Value = position.TriggerRemainingDistance;
                    ComObjects[ComObjectType.POSITIONRESTZEITTRIGGER].Value = position.TriggerRemainingTime;
                    ComObjects[ComObjectType.POSITIONANFAHRVERZOEGERUNG].Value = position.StartDelay;
                    ComObjects[ComObjectType.POSITIONRUCKFREI].Value = position.JerkFree;
                    ComObjects[ComObjectType.POSITIONCONTROLWORD2].Value = position.Controlword2;
                    ComObjects[ComObjectType.POSITIONDREHMOMENTSCHWELLE].Value = position.TorqueThreshold;
                    ComObjects[ComObjectType.POSITIONTOLERANZZEIT].Value = position.ToleranceTime;

                    // READONLY objects are skipped. The first failed write returns false, and
                    // objects written before it keep their new values on the controller.
                    for (ComObjectType i = ComObjectType.POSITIONCONTROLWORD; i <= ComObjectType.POSITIONTOLERANZZEIT; i++)
                    {
                        var comObject = this.ComObjects[i];
                        if ((comObject.Flags & ComStatusFlags.READONLY) == 0 && !comObject.WriteKObject())
                        {
                            return false;
                        }
                    }

                    return true;
                }
                else
                {
                    // Reached only when ConvertToControllerPosition returned null.
                    return false;
                }
            }
        }

        /// <summary>
        ///   Write raw data of a position with the specifed index into the
        ///   controller. This method does not convert the position parameters
        ///   into the controller representation. It uses the data parameter
        ///   unchanged and writes the position directly into the controller.
        ///   This function is usually used by the POPManager, which handels the
        ///   conversion. Usually other applications should use
        ///   WritePositionDataInternal.
        /// </summary>
        /// <param name="PositionIndex">
        ///   The position index. This index must be in range from 1 to 63.
        /// </param>
        /// <param name="data">
        ///   The position data, which should be written to the controller.
        /// </param>
        /// <returns>
        ///   Returns true, if the position was successfully written; otherwise
        ///   false.
        /// </returns>
        /// <seealso cref="ReadPositionDataInternal">WritePositionDataInternal
        ///   Method</seealso>
        /// <seealso cref="WritePositionDataInternal">WritePositionData
        ///   Method</seealso>
        /// <seealso cref="PositionInfo">PositionInfo Class</seealso>
        /// <seealso cref="PositionParameter.Pointer">Position Pointer
        ///   Parameter</seealso>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        internal bool WritePositionDataInternalRaw(int PositionIndex, ControllerPositionInfo data)
        {
            // Same sequence as WritePositionDataInternal, except that data is taken as raw
            // controller values and is converted only to fill the cache.
            lock (this.PointerAccessLocker)
            {
                // First set the position pointer to the requested position.
                if (!this.ComObjects[ComObjectType.POSITIONPOINTER].WriteKObject(PositionIndex))
                {
                    // Error while setting the position pointer:
                    return false;
                }

                // The cache entry is keyed by data.Index, while the controller slot is chosen by
                // PositionIndex. The two refer to the same position only when they are equal.
                PositionData[data.Index] = PositionInfo.CreateFromControllerPosition(data.Index, data, SGlobals.FeedConstant, Get(ComObjectType.TORQUECONSTANT).GetValue<double>());

                ComObjects[ComObjectType.POSITIONCONTROLWORD].Value = data.Controlword;
                ComObjects[ComObjectType.POSITIONCURRENTGAIN].Value = data.CurrentGain;
                ComObjects[ComObjectType.POSITIONSUCCESSOR].Value = data.Successor;
                ComObjects[ComObjectType.POSITIONENDH].Value = data.EndposHigh;
                ComObjects[ComObjectType.POSITIONENDL].Value = data.EndposLow;
                ComObjects[ComObjectType.POSITIONSPEED].Value = data.Speed;
                ComObjects[ComObjectType.POSITIONENDSPEED].Value = data.Endspeed;
                ComObjects[ComObjectType.POSITIONACCEL].Value = data.Accel;
                ComObjects[ComObjectType.POSITIONDECEL].Value = data.Decel;
                ComObjects[ComObjectType.POSITIONRESTWEGTRIGGER].Value = data.TriggerRemainingDistance;
                ComObjects[ComObjectType.POSITIONRESTZEITTRIGGER].Value = data.TriggerRemainingTime;
                ComObjects[ComObjectType.POSITIONANFAHRVERZOEGERUNG].Value = data.StartDelay;
                ComObjects[ComObjectType.POSITIONRUCKFREI].Value = data.JerkFree;
                ComObjects[ComObjectType.POSITIONCONTROLWORD2].Value = data.Controlword2;
                ComObjects[ComObjectType.POSITIONDREHMOMENTSCHWELLE].Value = data.TorqueThreshold;
                ComObjects[ComObjectType.POSITIONTOLERANZZEIT].Value = data.ToleranceTime;

                // The write loop is the same as in WritePositionDataInternal: READONLY objects are
                // skipped and the first failure returns false.
                for (ComObjectType i = ComObjectType.POSITIONCONTROLWORD; i <= ComObjectType.POSITIONTOLERANZZEIT; i++)
                {
                    var comObject = this.ComObjects[i];
                    if ((comObject.Flags & ComStatusFlags.READONLY) == 0 && !comObject.WriteKObject())
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Marks with PARAMCHANGED every readable object whose controller value differs from the
        /// cached Value, without changing any cached value. A connection failure returns false at
        /// once. Other read errors are logged, the object is skipped, and the method returns false
        /// at the end.
        /// </summary>
        internal bool CompareKObjectsWithController()
        {
            bool Success = true;
            foreach (var comObject in ComObjects.Values)
            {
                // PARAMCHANGED is cleared on every object, including ones skipped below. After an
                // early return, objects not yet reached show no change.
                comObject.Flags &= ~ComStatusFlags.PARAMCHANGED;
                if (comObject.Index != 0 &&
                    comObject.Category != 0 &&
                    (comObject.Flags & ComStatusFlags.NOREAD) == 0 &&
                    (comObject.Flags & ComStatusFlags.WRITEONLY) == 0)
                {
                    int b = 0;
                    // POINTER objects get their cached value written first, as in
                    // ReadKObjectsFromController, and the result of that write is ignored.
                    if ((comObject.Flags & ComStatusFlags.POINTER) != 0)
                    {
                        comObject.WriteKObject();
                    }

                    // The register space is chosen by index alone: 0x0FFF is read as a Controller
                    // register, and 0x1000 or above as CAN.
                    RegisterType registerType = Item.Ralvitia.ObjectService.RegisterType.Controller;
                    if (comObject.Index >= 0x1000)
                    {
                        registerType = Item.Ralvitia.ObjectService.RegisterType.CAN;
                    }

                    // b receives the controller's raw integer value, which is compared with the
                    // raw Value and not with a converted value.
                    int result = SGlobals.App.Connection.ReadComObjectFromController(registerType, 'R', comObject.Index, comObject.SubIndex, ref b);
                    if (result == (int)ResponseMessageType.Success)
                    {
                        // Only the raw integers are compared, so scaling is not involved in
                        // detecting a difference.
                        if (b != comObject.Value)
                        {
                            comObject.Flags |= ComStatusFlags.PARAMCHANGED;
                        }
                    }
                    else
                    {
                        // The log entry is written only while ComStatus is CONNECTED, but the
                        // method returns false in either case.
                        if (result == (int)ResponseMessageType.Failed)
                        {
                            if (SGlobals.App.ComStatus == Item.Ralvitia.ObjectService.ComStatus.CONNECTED)
                            {
                                LogEvent(string.Format(CultureInfo.CurrentCulture, "ComObject: {0} = {1} - Unable to read - Connection failed", comObject.ID, comObject.GetValue().ToString("0.0")), 0x11, true, Item.Ralvitia.ObjectService.Logger.LogType.Error);
                            }
                            // Objects after this one are neither compared nor flagged.
                            return false;
                        }
                        else if (result == (int)ResponseMessageType.SPIProtocolError)
                        {
                            // The same event code 0x13 is used for the SetMMBitFailed case and for
                            // the unknown-result case.
                            int cecomobject = this.GetConnectionErrorValue();
                            LogEvent(string.Format(CultureInfo.CurrentCulture, "ComObject: {0} = {1} - Unable to read - Connection error: {2}", comObject.ID, comObject.GetValue().ToString("0.0"), cecomobject.ToString()), 0x12, true, Item.Ralvitia.ObjectService.Logger.LogType.Error);
                        }
                        else if (result == (int)ResponseMessageType.SPIProtocolErrorSetMMBitFailed)
                        {
                            int cecomobject = this.GetConnectionErrorValue();
                            LogEvent(string.Format(CultureInfo.CurrentCulture, "ComObject: {0} = {1} - Unable to read - Unknown error: {2}", comObject.ID, comObject.GetValue().ToString("0.0"), cecomobject.ToString()), 0x13, true, Item.Ralvitia.ObjectService.Logger.LogType.Error);
                        }
                        else
                        {
                            LogEvent(string.Format(CultureInfo.CurrentCulture, "ComObject: {0} = {1} - Unable to read - Unknown error.", comObject.ID, comObject.GetValue().ToString("0.0")), 0x13, true, Item.Ralvitia.ObjectService.Logger.LogType.Error);
                        }
                        // The loop continues after this, so one bad object does not hide
                        // differences in the remaining objects.
                        Success = false;
                    }
                }
            }
            return Success;
        }

        /// <summary>
        /// Returns the display unit text for a unit type. Position, speed and acceleration units
        /// depend on MOTIONTYPE: 0 gives the revolution-based label ("U", "U/min", "U/min/s") and
        /// any other value gives the millimetre-based one.
        /// </summary>
        public string GetUnit(ComUnitType Type)
        {
            switch (Type)
            {
                case ComUnitType.TIME:
                    return "ms";

                case ComUnitType.SPEEDRPM:
                    return "U/min";

                case ComUnitType.SPEEDMMS:
                    return "mm/s";

                case ComUnitType.POS:
                case ComUnitType.POSL:
                case ComUnitType.POSH:
                    // MOTIONTYPE is read from SGlobals.App's object dictionary, not from this
                    // instance's ComObjects.
                    if (SGlobals.App.ComObjects[ComObjectType.MOTIONTYPE].Value == 0)
                    {
                        return "U";
                    }

                    return "mm";

                case ComUnitType.SPEED:
                    if (SGlobals.App.ComObjects[ComObjectType.MOTIONTYPE].Value == 0)
                    {
                        return "U/min";
                    }

                    return "mm/s";

                case ComUnitType.ACCEL:
                    if (SGlobals.App.ComObjects[ComObjectType.MOTIONTYPE].Value == 0)
                    {
                        return "U/min/s";
                    }

                    return "mm/s²";

                case ComUnitType.ROTORANGLE:
                    return "°";

                case ComUnitType.ROTORANGLE1000:
                    return "mm";

                case ComUnitType.VOLT:
                    return "V";

                case ComUnitType.CURRENT:
                    return "A";

                case ComUnitType.CURRENTEFF:
                    return "A";

                case ComUnitType.TORQUE:
                    return "Nm";

                case ComUnitType.TORQUEFEEDFORWARD:
                    return "A/(U/min/s)";

                case ComUnitType.TORQUESCALE:
                    return "Nm/V";

                case ComUnitType.POWER:
                    return "W";

                case ComUnitType.RESISTANCE:
                    return "Ohm";

                case ComUnitType.TEMP:
                    return "°C";

                case ComUnitType.FEEDCONSTANT:
                    return "mm/U";

                case ComUnitType.TORQUECONSTANT:
                    return "Nm/A";

                case ComUnitType.TORQUECHANGE:
                    return "Nm/s";

                case ComUnitType.PERCENT:
                    return "%";

                // Types not listed here, such as PURE, have no unit and yield null.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Replaces zero scaling values with defaults, recomputes the feed constant, and sets the
        /// unit types of the two analog output scale objects.
        /// </summary>
        private void CheckObjects()
        {
            // A pair is reset as a whole when either member is zero. For example, numerator 5 with
            // denominator 0 becomes 1/100, and the 5 is lost.
            if (ComObjects[ComObjectType.POSDENOMINATOR].Value == 0 || ComObjects[ComObjectType.POSNUMERATOR].Value == 0)
            {
                ComObjects[ComObjectType.POSDENOMINATOR].Value = 100;
                ComObjects[ComObjectType.POSNUMERATOR].Value = 1;
            }

            if (ComObjects[ComObjectType.SPEEDDENOMINATOR].Value == 0 || ComObjects[ComObjectType.SPEEDNUMERATOR].Value == 0)
            {
                ComObjects[ComObjectType.SPEEDDENOMINATOR].Value = 100;
                ComObjects[ComObjectType.SPEEDNUMERATOR].Value = 60;
            }

            if (ComObjects[ComObjectType.ACCELDENOMINATOR].Value == 0 || ComObjects[ComObjectType.ACCELNUMERATOR].Value == 0)
            {
                ComObjects[ComObjectType.ACCELDENOMINATOR].Value = 100;
                ComObjects[ComObjectType.ACCELNUMERATOR].Value = 60;
            }

            // The zero test is on Value, but the default is written to dValue.
            if (ComObjects[ComObjectType.TORQUECONSTANT].Value == 0)
            {
                ComObjects[ComObjectType.TORQUECONSTANT].dValue = 1.0;
            }

            if (ComObjects[ComObjectType.GEARREDUCTION].Value == 0)
            {
                ComObjects[ComObjectType.GEARREDUCTION].dValue = 1.0;
            }

            // This runs after the defaults above, so it sees the corrected torque constant and
            // gear reduction.
            CalculateFeedConstant();

            // The unit type of each scale object follows the value of the matching function
            // object.
            GetComObject(ComObjectType.SCALEAOUT0).SetUnitType(GetComObject(ComObjectType.FUNCTIONAOUT0).Value);
            GetComObject(ComObjectType.SCALEAOUT1).SetUnitType(GetComObject(ComObjectType.FUNCTIONAOUT1).Value);
            // Events are raised only while connected. Offline, the unit types still change, but no
            // listener is told.
            if (IsConnected)
            {
                RaiseEvent(ComObjectType.SCALEAOUT0);
                RaiseEvent(ComObjectType.SCALEAOUT1);
            }
        }

        /// <summary>
        /// Rebuilds the feed-constant-related objects from their text values. Motion data comes
        /// from the product numbers when a linear unit number is present, and from the stored
        /// strings otherwise. The feed constant is then updated and recalculated, and motor objects
        /// are set when a motor number is present.
        /// </summary>
        internal void CalculateFeedConstantObjects()
        {
            ComObject comObject;

            // The three product numbers are parsed as invariant-culture integers. A non-numeric
            // str throws a FormatException.
            comObject = ComObjects[ComObjectType.PRODNOMOTOR];
            comObject.Value = Convert.ToInt32(comObject.str, CultureInfo.InvariantCulture);
            comObject = ComObjects[ComObjectType.PRODNOLINEARUNIT];
            comObject.Value = Convert.ToInt32(comObject.str, CultureInfo.InvariantCulture);
            comObject = ComObjects[ComObjectType.PRODNOGEARBOX];
            comObject.Value = Convert.ToInt32(comObject.str, CultureInfo.InvariantCulture);

            // A linear unit product number of 0 selects the manual path, which takes MOTIONTYPE,
            // TOTALFEEDCONSTANT and GEARREDUCTION from their strings.
            if (ComObjects[ComObjectType.PRODNOLINEARUNIT].Value != 0)
            {
                this.InitializeComObjectsFromControllersProductNumbers();
            }
            else
            {
                // Is Linear
                ComObjects[ComObjectType.MOTIONTYPE].Value = Convert.ToInt32(ComObjects[ComObjectType.MOTIONTYPE].str, CultureInfo.InvariantCulture);
                this.SetSObject(ComObjectType.TOTALFEEDCONSTANT, ComObjects[ComObjectType.TOTALFEEDCONSTANT].GetdValueFromString());
                ComObjects[ComObjectType.GEARREDUCTION].dValue = ComObjects[ComObjectType.GEARREDUCTION].GetdValueFromString();
            }
            
            // UpdateFeedConstant runs before CalculateFeedConstant in both branches.
            UpdateFeedConstant();
            CalculateFeedConstant();

            // SetMotorObjects runs only for a nonzero motor product number, after the feed
            // constant has been recalculated.
            if (ComObjects[ComObjectType.PRODNOMOTOR].Value != 0)
            {
                SetMotorObjects();
            }
        }

        /// <summary>
        /// Does a linear search through the dictionary and returns the first object whose Name
        /// matches exactly and whose category text, looked up in Category by the object's Category
        /// number, matches. Returns null when nothing matches.
        /// </summary>
        internal ComObject GetKObject(string TagName, string TagCategory)
        {
            foreach (var comObject in ComObjects.Values)
            {
                if (comObject.Name == TagName && Category[(int)comObject.Category] == TagCategory)
                {
                    return comObject;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads three consecutive objects starting at ObjectHigh and decodes them as a
        /// 10-character ASCII string. Returns null if any read fails; the &amp;&amp; stops at the
        /// first failure, so the later objects are not read.
        /// </summary>
        internal string ReadASCIIObject(ComObjectType ObjectHigh)
        {
            if (ComObjects[ObjectHigh].ReadKObject() &&
                ComObjects[ObjectHigh + 1].ReadKObject() &&
                ComObjects[ObjectHigh + 2].ReadKObject())
            {
                // 10 bytes: four from each of the first two objects, and two from the third.
                byte[] byteArray = new byte[10];

                // read data back
                int tmp = ComObjects[ObjectHigh].Value;
                // Bytes are taken most significant first. For example, Value 0x41424344 gives
                // bytes 41 42 43 44, which decode as "ABCD".
                byteArray[0] = (byte)(tmp >> 24);
                byteArray[1] = (byte)(tmp >> 16);
                byteArray[2] = (byte)(tmp >> 8);
                byteArray[3] = (byte)(tmp);
                tmp = ComObjects[ObjectHigh + 1].Value;
                byteArray[4] = (byte)(tmp >> 24);
                byteArray[5] = (byte)(tmp >> 16);
                byteArray[6] = (byte)(tmp >> 8);
                byteArray[7] = (byte)(tmp);
                tmp = ComObjects[ObjectHigh + 2].Value;
                // Only the low 16 bits of the third object are used; its upper two bytes are
                // dropped.
                byteArray[8] = (byte)(tmp >> 8);
                byteArray[9] = (byte)(tmp);

                // Zero bytes are kept as '\0' characters in the result. ASCIIEncoding decodes
                // bytes above 0x7F as '?'.
                var myEncoder = new System.Text.ASCIIEncoding();
                return myEncoder.GetString(byteArray);
            }
            // null signals that one of the three reads failed.
            return null;
        }

        /// <summary>
        /// Writes value to the controller one 32-bit word at a time. For each word it sets the
        /// pointer object to the word number, sends it, then sets and sends the data object. It
        /// stops after sending the first zero word, and it sends at most min(MaxValue, 60) words.
        /// </summary>
        internal void WriteProfinetDevicename(ComObjectType pointerId, ComObjectType dataId, string value)
        {
            var profinetPointer = this.GetComObject(pointerId);
            // A MaxValue of 0 or less means no words are sent, but the cached name and VALID flag
            // below are still updated.
            int maxPointerCount = Math.Min((int)profinetPointer.MaxValue, 60);

            // For example, "abcde" becomes two words, so the loop sends words 0 and 1, then a zero
            // word at index 2, and stops there.
            int[] convertedIntegers = ConvertToIntegerArray(value);

            for (int index = 0; index < maxPointerCount; index++)
            {
                // Indices past the converted words send 0, which ends the name on the controller.
                int data = index < convertedIntegers.Length ? convertedIntegers[index] : 0;

                this.SetSObject(pointerId, index);
                this.SendSObject(pointerId);

                this.SetSObject(dataId, data);
                this.SendSObject(dataId);

                // The zero is sent before the loop breaks. A name that fills all maxPointerCount
                // words is sent with no zero word, and anything beyond that count is not sent.
                if (data == 0)
                {
                    break;
                }
            }

            // The cached string is set to the full value, even if it was cut short on the
            // controller. The send results are not checked.
            Get(ComObjectType.PROFINETDEVICENAME).str = value;
            Get(ComObjectType.PROFINETDEVICENAME).Flags |= ComStatusFlags.VALID;

            RaiseStateChanged(ComObjectType.PROFINETDEVICENAME);
        }

        /// <summary>
        /// Reads a device name word by word through the same pointer and data objects used by
        /// WriteProfinetDevicename. It stops at the first zero word or after min(MaxValue, 60)
        /// words.
        /// </summary>
        internal string ReadProfinetDevicename(ComObjectType pointerId, ComObjectType dataId)
        {
            var profinetPointer = GetComObject(pointerId);
            // A MaxValue of 0 or less gives an empty array and therefore an empty string.
            int maxPointerCount = Math.Min((int)profinetPointer.MaxValue, 60);

            int[] convertedIntegers = new int[maxPointerCount];

            for (int index = 0; index < convertedIntegers.Length; index++)
            {
                this.SetSObject(pointerId, index);
                this.SendSObject(pointerId);

                // The word is taken from the data object's Value after the pointer has been sent.
                convertedIntegers[index] = GetComObject(dataId).Value;

                // The zero word is stored, and the array entries after it stay 0, so
                // ConvertToString stops at it.
                if (convertedIntegers[index] == 0)
                {
                    break;
                }
            }

            // The words are turned back into ASCII text, ending at the first zero byte.
            string convertValue = ConvertToString(convertedIntegers);

            return convertValue;
        }

        /// <summary>
        /// Does the inverse of ConvertToIntegerArray: each int supplies four characters, most
        /// significant byte first, and the text ends at the first zero byte. For example,
        /// 0x41420000 gives "AB".
        /// </summary>
        private string ConvertToString(int[] data)
        {
            int bytesCount = Buffer.ByteLength(data);

            var byteReverseArray = new byte[bytesCount];
            // BlockCopy copies the ints in the host's memory byte order. On a little-endian host,
            // 0x41420000 becomes 00 00 42 41.
            Buffer.BlockCopy(data, 0, byteReverseArray, 0, bytesCount);

            // Reversing each 4-byte group gives 41 42 00 00, so the most significant byte comes
            // first.
            this.ReverseByteOrder(byteReverseArray);
            // Everything from the first zero byte on is dropped, including any words after it.
            var bytes = byteReverseArray.TakeWhile(x => x != 0).ToArray();

            return Encoding.ASCII.GetString(bytes);
        }

        /// <summary>
        /// Packs ASCII text into ints, four characters per int with the first character in the most
        /// significant byte. For example, "ABCD" gives 0x41424344 on a little-endian host.
        /// Characters outside ASCII become '?'. An empty string gives an empty array.
        /// </summary>
        private int[] ConvertToIntegerArray(string value)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(value);

            // The length is rounded up to a multiple of 4 and padded with zero bytes. For example,
            // 5 bytes become 8, which the reverse step below relies on.
            int byteResizeCount = (int)Math.Ceiling(bytes.Length / 4d) * 4;
            Array.Resize(ref bytes, byteResizeCount);

            // Reversing each group lets the BlockCopy below, done in host byte order, place the
            // first character in the high byte.
            this.ReverseByteOrder(bytes);

            int[] intValues = new int[bytes.Length / 4];
            // The byte count is a multiple of 4, so the copy exactly fills bytes.Length / 4 ints.
            Buffer.BlockCopy(bytes, 0, intValues, 0, bytes.Length);

            return intValues;
        }

        /// <summary>
        /// Swaps the byte order of each 4-byte group in place. Length must be a multiple of 4,
        /// otherwise Array.Reverse throws on the last partial group; both callers supply such
        /// lengths.
        /// </summary>
        private void ReverseByteOrder(byte[] bytes)
        {
            for (int swapIndex = 0; swapIndex < bytes.Length; swapIndex = swapIndex + 4)
            {
                // Each pass reverses one group: bytes 0..3, then 4..7, and so on.
                Array.Reverse(bytes, swapIndex, 4);
            }
        }
    }
}
