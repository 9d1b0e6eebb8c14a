/*
 * Sets up a drive controller through numbered communication objects and runs its zero-point
 * referencing. The setup methods write product numbers or fixed defaults for gearbox, linear unit,
 * motor, limit switch, speeds, error actions and decelerations. The low-level GetComObjectValue
 * and WriteComObject take a raw index and choose controller or CAN register space from it. On a
 * first connection failure they switch the shared connection status to TRYCONNECTION. SetZeroPoint
 * derives software limits and a reference offset, starts referencing and waits in a polling loop
 * run on the thread pool through TaskConverter, then disables the controller and saves.
 * ComObjectMinMax exports the known object ranges to XML and reads them back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Item.Ralvitia.ObjectService.Logger;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System.Threading.Tasks;

namespace Item.Ralvitia.ObjectService
{
    public partial class ObjectService : IObjectService, IDisposable
    {
        private enum MessfahrtStep
        {
            None = 0,
            RequestedStart = 1,
            Preparation = 2,
            StartRefPass = 3,
            WaitForRefCompletion = 4,
            StartReturnToNegativeLimit = 5,
            WaitForNegativeLimitAndCleanup = 6
        }

        /// <summary>
        /// Public, static and writable, so a change applies to every instance at once.
        /// </summary>
        public static int TRANSMISSION_TIMEOUT = 500;
        /// <summary>
        /// Margin added beyond both ends of the usable distance when SetZeroPoint computes the
        /// software limit switches. With a zero offset it widens 0..1000 to -5..1005.
        /// </summary>
        private static double TOLERANCEDISTANCE = 5;
        /// <summary>
        /// Security distance used by CalculateAndSetSecurityDistance when a limit switch product
        /// number is set, and again as the fallback when no linear unit data exists.
        /// </summary>
        private static double SECURITYDISTANCE_LIMITSWITCH = 10;

        #region Couple

        /// <summary>
        /// Each point is addressed through pointer index 0x100 plus the point number, matching the
        /// Point comments. Only points 0 to 4 and 8 receive values. Point 1 gets the lowest speed
        /// (5) and the others 100 or 50, all with 3000 acceleration and deceleration and RUCKFREI
        /// 5.
        /// </summary>
        private void SetDefaultTippSpeed()
        {
            // Point 0
            this.WriteComObject(ComObjectType.POSITIONPOINTER, 0x100, ComObjectType.POSITIONSPEED, 100);
            this.WriteComObject(ComObjectType.POSITIONPOINTER, 0x100, ComObjectType.POSITIONACCEL, 3000);
            this.WriteComObject(ComObjectType.POSITIONPOINTER, 0x100, ComObjectType.POSITIONDECEL, 3000);
            this.WriteComObject(ComObjectType.POSITIONPOINTER, 0x100, ComObjectType.POSITIONRUCKFREI, 5);

            // Point 1
            this.WriteComObject(ComObjectType.POSITIONPOINTER, 0x101, ComObjectType.POSITIONSPEED, 5);
            this.WriteComObject(ComObjectType.POSITIONPOINTER, 0x101, ComObjectType.POSITIONACCEL, 3000);
            this.WriteComObject(ComObjectType.POSITIONPOINTER, 0x101, ComObjectType.POSITIONDECEL, 3000);
            this.WriteComObject(ComObjectType.POSITIONPOINTER, 0x101, ComObjectType.POSITIONRUCKFREI, 5);

            // Point 2
            this.WriteComObject(ComObjectType.POSITIONPOINTER, 0x102, ComObjectType.POSITIONSPEED, 100);
            this.WriteComObject(ComObjectType.POSITIONPOINTER, 0x102, ComObjectType.POSITIONACCEL, 3000);
            this.WriteComObject(ComObjectType.POSITIONPOINTER, 0x102, ComObjectType.POSITIONDECEL, 3000);
            this.WriteComObject(ComObjectType.POSITIONPOINTER, 0x102, ComObjectType.POSITIONRUCKFREI, 5);

            // Point 3
            this.WriteComObject(ComObjectType.POSITIONPOINTER, 0x103, ComObjectType.POSITIONSPEED, 50);
            this.WriteComObject(ComObjectType.POSITIONPOINTER, 0x103, ComObjectType.POSITIONACCEL, 3000);
            this.WriteComObject(ComObjectType.POSITIONPOINTER, 0x103, ComObjectType.POSITIONDECEL, 3000);
            this.WriteComObject(ComObjectType.POSITIONPOINTER, 0x103, ComObjectType.POSITIONRUCKFREI, 5);

            // Point 4
            this.WriteComObject(ComObjectType.POSITIONPOINTER, 0x104, ComObjectType.POSITIONSPEED, 50);
            this.WriteComObject(ComObjectType.POSITIONPOINTER, 0x104, ComObjectType.POSITIONACCEL, 3000);
            this.WriteComObject(ComObjectType.POSITIONPOINTER, 0x104, ComObjectType.POSITIONDECEL, 3000);
            this.WriteComObject(ComObjectType.POSITIONPOINTER, 0x104, ComObjectType.POSITIONRUCKFREI, 5);

            // Point 8
            this.WriteComObject(ComObjectType.POSITIONPOINTER, 0x108, ComObjectType.POSITIONSPEED, 100);
            this.WriteComObject(ComObjectType.POSITIONPOINTER, 0x108, ComObjectType.POSITIONACCEL, 3000);
            this.WriteComObject(ComObjectType.POSITIONPOINTER, 0x108, ComObjectType.POSITIONDECEL, 3000);
            this.WriteComObject(ComObjectType.POSITIONPOINTER, 0x108, ComObjectType.POSITIONRUCKFREI, 5);
        }

        /// <summary>
        /// Assigns an action code to each listed error index through the index/action object pair.
        /// Indices not listed keep whatever action the controller already holds. Three distinct
        /// action codes are used, and their meaning lies with the controller.
        /// </summary>
        private void SetDefaultErrorManagementValues()
        {
            // CheckSum
            this.WriteComObject(ComObjectType.ERRORACTIONINDEX, 0x02, ComObjectType.ERRORACTION, 0x10);
            // LeistungsendstufenWatchdog
            this.WriteComObject(ComObjectType.ERRORACTIONINDEX, 0x03, ComObjectType.ERRORACTION, 0x10);
            // Überspannung
            this.WriteComObject(ComObjectType.ERRORACTIONINDEX, 0x04, ComObjectType.ERRORACTION, 0x10);
            // ImpulsenkoderKleinerMinumumZähler
            this.WriteComObject(ComObjectType.ERRORACTIONINDEX, 0x08, ComObjectType.ERRORACTION, 0x40);
            // SchlepfehlergrenzeH
            this.WriteComObject(ComObjectType.ERRORACTIONINDEX, 0x0A, ComObjectType.ERRORACTION, 0x40);
            // PositionAußerhalbDesGültigenArbeitsbereichs
            this.WriteComObject(ComObjectType.ERRORACTIONINDEX, 0x0B, ComObjectType.ERRORACTION, 0x10);
            // PositionAußerhalbDesVereinbartenArbeitsbereichs
            this.WriteComObject(ComObjectType.ERRORACTIONINDEX, 0x0C, ComObjectType.ERRORACTION, 0x10);
            // GrenzfrequenzImpulsenkoderHoheFrequenz
            this.WriteComObject(ComObjectType.ERRORACTIONINDEX, 0x11, ComObjectType.ERRORACTION, 0x40);
            // ZielpositionFürPositionssollwertaktivierungFehlt
            this.WriteComObject(ComObjectType.ERRORACTIONINDEX, 0x12, ComObjectType.ERRORACTION, 0x04);
            // KonfigurationsfehlerSonstige
            this.WriteComObject(ComObjectType.ERRORACTIONINDEX, 0x1F, ComObjectType.ERRORACTION, 0x04);
            // Temperaturfehler50°Cüberschritten
            this.WriteComObject(ComObjectType.ERRORACTIONINDEX, 0x28, ComObjectType.ERRORACTION, 0x40);
            // SensorfehlerLängenmesssystemMäuseklaviersignalFehlt
            this.WriteComObject(ComObjectType.ERRORACTIONINDEX, 0x2B, ComObjectType.ERRORACTION, 0x40);
        }

        /// <summary>
        /// Writes a comparison filter time of 150 and then builds a symmetric comparison window
        /// around zero from the current SCHLEPPFEHLERGRENZEH value.
        /// </summary>
        private void SetDefaultSchleppfehlerValues()
        {
            // VergleichsSPG.SchlepfehlerFilterzeit
            this.WriteComObject(ComObjectType.VERGLEICHSSCHLEPPFEHLERFILTERZEIT, 150);

            // Schlepfehlergrenzen
            double schleppFehlerGrennzeWert = Math.Abs(GetComObjectValue<double>(ComObjectType.SCHLEPPFEHLERGRENZEH));
            this.WriteComObject(ComObjectType.VERGLEICHSSCHLEPPFEHLERNEGH, -schleppFehlerGrennzeWert);
            this.WriteComObject(ComObjectType.VERGLEICHSSCHLEPPFEHLERPOSH, schleppFehlerGrennzeWert);
        }

        /// <summary>
        /// The emergency stop, hardware end switch and software end switch minimum objects all get
        /// the same deceleration of 10000.
        /// </summary>
        private void SetDefaultBrakeValues()
        {
            this.WriteComObject(ComObjectType.NOTHALTDECEL, 10000);
            this.WriteComObject(ComObjectType.HWENDSWITCHDECEL, 10000);
            this.WriteComObject(ComObjectType.SWENDSWITCHMINDECEL, 10000);
        }

        /// <summary>
        /// Stores the gearbox product number first and then pushes the matching objects. Any
        /// exception while sending is caught and dropped, so the number stays written and the
        /// caller sees no error. With OverWriteBusSettings, the CAN and ProfiBus factor groups are
        /// then reset to their defaults.
        /// </summary>
        public void SetNewGearbox(int GearboxProductNumber, bool OverWriteBusSettings = false)
        {
            this.WriteComObject(ComObjectType.PRODNOGEARBOX, GearboxProductNumber);
            try
            {
                this.SendGearboxObjectsToController();
            }
            catch (System.Exception)
            {
            }

            if (OverWriteBusSettings)
            {
                this.SetDefaultCANFactorGroup();
                this.SetDefaultProfiBusFactorGroup();
            }
        }

        /// <summary>
        /// Same pattern as SetNewGearbox, applied to the linear unit product number and its
        /// objects.
        /// </summary>
        public void SetNewLinearMotionUnit(int LinearUnitProductNumber, bool OverWriteBusSettings = false)
        {
            this.WriteComObject(ComObjectType.PRODNOLINEARUNIT, LinearUnitProductNumber);
            try
            {
                this.SendLinearUnitObjectsToController();
            }
            catch (System.Exception)
            {
            }

            if (OverWriteBusSettings)
            {
                this.SetDefaultCANFactorGroup();
                this.SetDefaultProfiBusFactorGroup();
            }
        }

        /// <summary>
        /// Writes the motor product number and sends the motor objects, passing SuppressReset
        /// through. Exceptions from sending are ignored, and the bus factor groups are left
        /// untouched.
        /// </summary>
        public void SetNewMotor(int MotorProductNumber, bool SuppressReset = false)
        {
            this.WriteComObject(ComObjectType.PRODNOMOTOR, MotorProductNumber);
            try
            {
                this.SendMotorObjectsToController(SuppressReset);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// The limit switch product number written here is what CalculateAndSetSecurityDistance and
        /// StartReferencing later test for non-zero. Exceptions while sending the limit switch
        /// objects are ignored.
        /// </summary>
        public void SetNewLimitSwitch(int LimitSwitchProductNumber)
        {
            this.WriteComObject(ComObjectType.PRODNOLIMITSWITCH, LimitSwitchProductNumber);
            try
            {
                this.SendLimitSwitchObjectsToController();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Enables the safety module by writing 1 to FSMCONTROL. Unless SuppressReset is set, a
        /// save and then a device reset follow, so the reset command is always sent after the save
        /// command.
        /// </summary>
        public void ApplySafetyModule(bool SuppressReset = false)
        {
            this.WriteComObject(ComObjectType.FSMCONTROL, 1);

            if (!SuppressReset)
            {
                this.SendDeviceCommandToController(RalvitiaCmd.SaveData);
                this.SendDeviceCommandToController(RalvitiaCmd.DeviceReset);
            }
        }

        /// <summary>
        /// PROFICOMM is read and written back through Bit.Unset with bit 0 instead of a plain 0,
        /// whereas CANOPENCOMM is set to 0 outright. Warnings and errors are cleared only after
        /// both writes.
        /// </summary>
        public void DeactivateAllBusSystems()
        {
            int Proficomm = GetComObject(ComObjectType.PROFICOMM).Value;
            this.WriteComObject(ComObjectType.PROFICOMM, Bit.Unset(Proficomm, 0));
            this.WriteComObject(ComObjectType.CANOPENCOMM, 0);
            this.ClearWarningsAndErrors();
        }

        public void SetClearanceSelector(ReglerFreigabeSelector NewSelector)
        {
            this.WriteComObject(ComObjectType.REGLERFREIGABESELECTOR, (int)NewSelector);
        }

        #endregion

        #region Low-level I/O

        /// <summary>
        /// Reads one raw object by index and subindex. Indices from 0x1000 up go to CAN register
        /// space and lower ones to controller space, so 0x0FFF reads the controller and 0x1000
        /// reads CAN. Only result 1 returns the read value; every other result returns 0, which
        /// looks the same as a successful read of 0.
        /// </summary>
        public int GetComObjectValue(int Index, int SubIndex)
        {
            RegisterType registerType = RegisterType.Controller;
            if (Index >= 0x1000)
                registerType = RegisterType.CAN;

            // Filled by the connection and returned only when the result is 1.
            int feReadValue = 0;
            int result = this.Connection.ReadComObjectFromController(
                        registerType,
                        'R',
                        Index,
                        SubIndex,
                        ref feReadValue);

            if (result == 1) // kein fehler beim Auslesen
            {
                return feReadValue;
            }
            else if (result == 0) // Fehler, Connection kaputt
            {
                // Only the first connection failure while CONNECTED is logged and switches the
                // shared status to TRYCONNECTION. Later failures, with the status no longer
                // CONNECTED, pass silently and still return 0.
                if(SGlobals.App.ComStatus == ComStatus.CONNECTED)
                {
                    // Wenn der Fehler zuerst aufgetaucht ist, dann hier loggen, und in TryConnection warten
                    // Ansonsten ignorieren wir die Fehler einfach - der Nutzer kriegt einen Popup
                    this.LogEvent(String.Format("ComObject: 0x{0:X4}:{1} - Unable to read - Connection failed",
                        Index, SubIndex), 14, true, LogType.Error, null);
                    SGlobals.App.ComStatus = ComStatus.TRYCONNECTION;
                }
            }
            else if (result == 2) // Fehler, Pelmelia Software hat Fehler gesetzt
            {
                // For results 2 and 3, the error code is fetched from the application and logged
                // under ids 15 and 16. The connection status is left as it is.
                ComError err = (ComError)SGlobals.App.GetConnectionErrorValue();
                this.LogEvent(String.Format("ComObject: 0x{0:X4}:{1} - Unable to read - Error: {2}",
                    Index, SubIndex, err.ToString()), 15, true, LogType.Error, null);
            }
            else if (result == 3) // Fehler, Pelmelia Software hat unbekannten Fehler
            {
                ComError err = (ComError)SGlobals.App.GetConnectionErrorValue();
                this.LogEvent(String.Format("ComObject: 0x{0:X4}:{1} - Unable to read - Unknown error: {2}",
                    Index, SubIndex, err.ToString()),
                    16, true, LogType.Error, null);
            }
            else // Undokumentierter Fehler
            {
                // Any result outside 0 to 3 is logged under the same id 16 as result 3, but
                // without an error code.
                this.LogEvent(String.Format("ComObject: 0x{0:X4}:{1} - Unable to read - Unknown error.",
                        Index, SubIndex), 16, true, LogType.Error, null);
            }

            return 0;
        }

        /// <summary>
        /// Writes one raw value. It uses the same register split at 0x1000 and the same result
        /// codes as GetComObjectValue, with DataSize narrowed to a byte for the connection. Returns
        /// true only for result 1. Failures return false after the same logging, and a first
        /// connection failure while CONNECTED moves the status to TRYCONNECTION.
        /// </summary>
        public bool WriteComObject(int Index, int SubIndex, int DataSize, int Value)
        {
            RegisterType registerType = RegisterType.Controller;
            if (Index >= 0x1000)
                registerType = RegisterType.CAN;

            int result = this.Connection.WriteComObjectToController(
                 registerType,
                 Index,
                 SubIndex,
                 Value,
                 (byte)DataSize);

            if (result == 1) // kein fehler beim schreiben
            {
                return true;
            }
            else if (result == 0) // Fehler, Connection kaputt
            {
                if (SGlobals.App.ComStatus == ComStatus.CONNECTED)
                {
                    // Wenn der Fehler zuerst aufgetaucht ist, dann hier loggen, und in TryConnection warten
                    // Ansonsten ignorieren wir die Fehler einfach - der Nutzer kriegt einen Popup
                    this.LogEvent(String.Format("ComObject: 0x{0:X4}:{1} = {2} - Unable to write - Connection failed",
                        Index, SubIndex, Value), 14, true, LogType.Error, null);
                    SGlobals.App.ComStatus = ComStatus.TRYCONNECTION;
                }
            }
            else if (result == 2) // Fehler, Pelmelia Software hat Fehler gesetzt
            {
                ComError err = (ComError)SGlobals.App.GetConnectionErrorValue();
                this.LogEvent(String.Format("ComObject: 0x{0:X4}:{1} = {2} - Unable to write - Error: {3}",
                    Index, SubIndex, Value, err.ToString()), 15, true, LogType.Error, null);
            }
            else if (result == 3) // Fehler, Pelmelia Software hat unbekannten Fehler
            {
                ComError err = (ComError)SGlobals.App.GetConnectionErrorValue();
                this.LogEvent(String.Format("ComObject: 0x{0:X4}:{1} = {2} - Unable to write - Unknown error: {3}",
                        Index, SubIndex, Value, err.ToString()), 
                        16, true, LogType.Error, null);
            }
            else // Undokumentierter Fehler
            {
                this.LogEvent(String.Format("ComObject: 0x{0:X4}:{1} = {2} - Unable to write - Unknown error.",
                        Index, SubIndex, Value), 16, true, LogType.Error, null);
            }

            return false;
        }

        #endregion

        #region SOLL-Richtung Referenz

        /// <summary>
        /// Reads the usable distance LL and gets SD, which is also written to the controller. It
        /// then writes the reference method, derives and writes the software limits and the
        /// reference offset, and starts referencing without changing the method. It waits up to two
        /// minutes for the run to start and finish.
        /// </summary>
        public async Task SetZeroPoint(double ZeroPointOffset, ReferenceMethod NewRefMethod)
        {
            double LL = this.GetComObjectValue<double>(ComObjectType.USABLEDISTANCE);
            double SD = CalculateAndSetSecurityDistance();

            this.WriteComObject(ComObjectType.REFERENZMETHODE, (int)NewRefMethod);

            // Only these six methods take the positive branch. Every other method, including any
            // added to the enum later, takes the negative one.
            bool MoveToPositives = false;
            if (NewRefMethod == ReferenceMethod.EndSwitchPos ||
                NewRefMethod == ReferenceMethod.EndSwitchZeroPulsePos ||
                NewRefMethod == ReferenceMethod.LimitStopPos ||
                NewRefMethod == ReferenceMethod.LimitStopZeroPulsePos ||
                NewRefMethod == ReferenceMethod.RefSwitchPos ||
                NewRefMethod == ReferenceMethod.RefSwitchZeroPulsePos)
            {
                MoveToPositives = true;
            }

            double SWENDSWITCHMAXIMUMH = 0;
            double SWENDSWITCHMINIMUMH = 0;
            double OFFSETREFPOSH = 0;

            // Only the reference offset differs between the branches; both limits are computed
            // identically. With LL 1000, ZeroPointOffset 50 and SD 10, the maximum is 1000 - 50 +
            // 5 = 955 and the minimum is -50 - 5 = -55. The offset is -1000 + 50 - 10 = -960 for
            // positive methods and 50 + 10 = 60 otherwise.
            if (MoveToPositives)
            {
                SWENDSWITCHMAXIMUMH = LL - ZeroPointOffset + TOLERANCEDISTANCE;
                SWENDSWITCHMINIMUMH = -ZeroPointOffset - TOLERANCEDISTANCE;
                OFFSETREFPOSH = -LL + ZeroPointOffset - SD;
            }
            else
            {
                SWENDSWITCHMAXIMUMH = LL - ZeroPointOffset + TOLERANCEDISTANCE;
                SWENDSWITCHMINIMUMH = -ZeroPointOffset - TOLERANCEDISTANCE;
                OFFSETREFPOSH = ZeroPointOffset + SD;
            }

            // These are written before StartReferencing is called, so the run begins with the new
            // limits and offset already set.
            this.WriteComObject(ComObjectType.SWENDSWITCHMAXIMUMH, SWENDSWITCHMAXIMUMH);
            this.WriteComObject(ComObjectType.SWENDSWITCHMINIMUMH, SWENDSWITCHMINIMUMH);
            this.WriteComObject(ComObjectType.OFFSETREFPOSH, OFFSETREFPOSH);

            // CURRENTLY_SET matches no case in StartReferencing, so the method written above stays
            // in effect. Only the config word and the start command are sent.
            this.StartReferencing(ReferenceDirection.CURRENTLY_SET);

            LogErrorCodes referencingResult = await this.WaitForReferencingOnAndThenOff(120000); // Load and wait a maximum of 2 minutes
            // The controller is disabled after the wait returns. The position offset and save steps
            // run only when referencing finished in time.
            this.SendDeviceCommandToController(RalvitiaCmd.DisableController);
            if (referencingResult != LogErrorCodes.OK)
                return;
            // The resolver command stores the new position offset before the device data itself is
            // saved.
            this.SendResolverCommand(ResolverCommand.SET_POSITION_OFFSET_AND_SAVE_PARAMETERS);
            this.SendDeviceCommandToController(RalvitiaCmd.SaveData);
        }

        /// <summary>
        /// Polls RESOLVER_ENCODERSTATUS every 50 ms on a pool thread. It stops once the status,
        /// having been Invalid at least once, reads anything else, or when TimeoutMS runs out. The
        /// computed code stays inside the task, so an awaiting caller gets the delay but not the
        /// outcome.
        /// </summary>
        private async Task WaitForParametersLoaded(int TimeoutMS)
        {
            DateTime Timeout = DateTime.UtcNow;
            bool InvalidSeen = false;

            await TaskConverter.ToTaskAsync<LogErrorCodes>(() =>
            {
                double RunningTime;
                EncoderStatus Status;
                do
                {
                    RunningTime = (DateTime.UtcNow - Timeout).TotalMilliseconds;
                    Status = (EncoderStatus)(int)this.GetComObjectValue<uint>(ComObjectType.RESOLVER_ENCODERSTATUS);
                    if (Status == EncoderStatus.Invalid)
                        InvalidSeen = true; // The parameters are invalid initially, because they will be reloaded

                    // Abort conditions
                    if (!InvalidSeen && RunningTime > TimeoutMS)
                        break; // Evaluate the Timeout below
                    Thread.Sleep(50);
                    if (InvalidSeen && Status != EncoderStatus.Invalid)
                        break; // Evaluate the result below
                } while (RunningTime < TimeoutMS);

                // A status never seen Invalid gives CommandFailed. Invalid followed by another
                // status before TimeoutMS gives OK. Still Invalid when time ran out gives
                // CommandTimeout.
                if (!InvalidSeen)
                    return LogErrorCodes.CommandFailed;
                else if (RunningTime < TimeoutMS)
                    return LogErrorCodes.OK;
                else
                    return LogErrorCodes.CommandTimeout;
            });
        }

        /// <summary>
        /// Uses exactly the same polling, abort conditions and result rules as
        /// WaitForParametersLoaded, on the same encoder status object, and likewise keeps its
        /// result code inside the task.
        /// </summary>
        private async Task WaitForParametersDeleted(int TimeoutMS)
        {
            DateTime Timeout = DateTime.UtcNow;
            bool InvalidSeen = false;

            await TaskConverter.ToTaskAsync<LogErrorCodes>(() =>
            {
                double RunningTime;
                EncoderStatus Status;
                do
                {
                    RunningTime = (DateTime.UtcNow - Timeout).TotalMilliseconds;
                    Status = (EncoderStatus)(int)this.GetComObjectValue<uint>(ComObjectType.RESOLVER_ENCODERSTATUS);
                    if (Status == EncoderStatus.Invalid)
                        InvalidSeen = true;

                    // Abort conditions
                    if (!InvalidSeen && RunningTime > TimeoutMS)
                        break; // Evaluate the Timeout below
                    Thread.Sleep(50);
                    if (InvalidSeen && Status != EncoderStatus.Invalid)
                        break; // Evaluate the result below
                } while (RunningTime < TimeoutMS);

                if (!InvalidSeen)
                    return LogErrorCodes.CommandFailed;
                else if (RunningTime < TimeoutMS)
                    return LogErrorCodes.OK;
                else
                    return LogErrorCodes.CommandTimeout;
            });
        }

        /// <summary>
        /// Polls the ReferenceFahrtAktiv flag of STATUSWORD every 50 ms on a pool thread. The flag
        /// must appear within 1000 ms, or the result is CommandFailed. Once it has appeared, the
        /// first later read without it gives OK; if TimeoutMS runs out first, the result is
        /// CommandTimeout. With 120000 from SetZeroPoint, a flag seen at 200 ms and cleared at 40 s
        /// gives OK.
        /// </summary>
        private async Task<LogErrorCodes> WaitForReferencingOnAndThenOff(int TimeoutMS)
        {
            DateTime Timeout = DateTime.UtcNow;
            bool ReferencingEnabledSeen = false;

            return await TaskConverter.ToTaskAsync<LogErrorCodes>(() => 
            {
                double RunningTime;
                StatusWord Status;
                do
                {
                    RunningTime = (DateTime.UtcNow - Timeout).TotalMilliseconds;
                    Status = (StatusWord)(int)this.GetComObjectValue<uint>(ComObjectType.STATUSWORD);
                    if (Status.HasFlag(StatusWord.ReferenceFahrtAktiv))
                        ReferencingEnabledSeen = true; // The referencing switch toggles rapidly

                    // Abort conditions
                    if (!ReferencingEnabledSeen && RunningTime > 1000)
                        break; // Evaluate the result below
                    Thread.Sleep(50);
                    // This uses the read taken before the sleep, so a flag first seen in this pass
                    // cannot end the loop; only a later read showing it cleared can.
                    if (ReferencingEnabledSeen && !Status.HasFlag(StatusWord.ReferenceFahrtAktiv))
                        break; // Evaluate the result below
                } while (RunningTime < TimeoutMS);

                if (!ReferencingEnabledSeen)
                    return LogErrorCodes.CommandFailed;
                else if (RunningTime < TimeoutMS)
                    return LogErrorCodes.OK;
                else
                    return LogErrorCodes.CommandTimeout;
            });
        }

        /// <summary>
        /// Same polling as WaitForReferencingOnAndThenOff, but on the EndstufeAktiv flag. Its
        /// result code is not passed on, so awaiting it only waits until the flag has come and
        /// gone, 1000 ms passed without it, or TimeoutMS ran out.
        /// </summary>
        private async Task WaitForPowerStageToggleOnAndThenOff(int TimeoutMS)
        {
            DateTime Timeout = DateTime.UtcNow;
            bool PowerStageEnabledSeen = false;

            await TaskConverter.ToTaskAsync<LogErrorCodes>(() => 
            {
                double RunningTime;
                StatusWord Status;
                do
                {
                    RunningTime = (DateTime.UtcNow - Timeout).TotalMilliseconds;
                    Status = (StatusWord)(int)this.GetComObjectValue<uint>(ComObjectType.STATUSWORD);
                    if (Status.HasFlag(StatusWord.EndstufeAktiv))
                        PowerStageEnabledSeen = true; // The enable switch toggles rapidly

                    // Abort conditions
                    if (!PowerStageEnabledSeen && RunningTime > 1000)
                        break; // Evaluate the result below
                    Thread.Sleep(50);
                    if (PowerStageEnabledSeen && !Status.HasFlag(StatusWord.EndstufeAktiv))
                        break; // Evaluate the result below
                } while (RunningTime < TimeoutMS);

                if (!PowerStageEnabledSeen)
                    return LogErrorCodes.CommandFailed;
                else if (RunningTime < TimeoutMS)
                    return LogErrorCodes.OK;
                else
                    return LogErrorCodes.CommandTimeout;
            });
        }

        /// <summary>
        /// Picks, writes and returns the security distance. It uses 10 when any limit switch
        /// product number is set, otherwise the SecurityDistance of the current linear unit data,
        /// and 10 again when no such data exists. Limit switch 0 with a linear unit value of 15
        /// writes and returns 15.
        /// </summary>
        private double CalculateAndSetSecurityDistance()
        {
            int LIMITSWITCH = this.Get(ComObjectType.PRODNOLIMITSWITCH).GetValue<int>();
            if (LIMITSWITCH != 0)
            {
                this.WriteComObject(ComObjectType.SECURITYDISTANCE, SECURITYDISTANCE_LIMITSWITCH);
                return SECURITYDISTANCE_LIMITSWITCH;
            }

            LinearUnitData LMUData = GetCurrentLMUData();
            if (LMUData != null)
            {
                this.WriteComObject(ComObjectType.SECURITYDISTANCE, LMUData.SecurityDistance);
                return LMUData.SecurityDistance;
            }

            this.WriteComObject(ComObjectType.SECURITYDISTANCE, SECURITYDISTANCE_LIMITSWITCH);
            return SECURITYDISTANCE_LIMITSWITCH;
        }

        /// <summary>
        /// Chooses the reference method from the direction and whether a limit switch product
        /// number is set. POSITIVE uses 18 with a switch and -18 without, NEGATIVE uses 17 or -17,
        /// and NO_MOVEMENT uses 34 either way. Any other direction, such as CURRENTLY_SET, keeps
        /// the method already written.
        /// </summary>
        public void StartReferencing(ReferenceDirection _ReferenceDirection)
        {
            switch (_ReferenceDirection)
            {
                case ReferenceDirection.POSITIVE:
                    if (this.Get(ComObjectType.PRODNOLIMITSWITCH).GetValue<int>() != 0)
                        this.WriteComObject(ComObjectType.REFERENZMETHODE, 18);
                    else
                        this.WriteComObject(ComObjectType.REFERENZMETHODE, -18);
                    break;
                case ReferenceDirection.NEGATIVE:
                    if (this.Get(ComObjectType.PRODNOLIMITSWITCH).GetValue<int>() != 0)
                        this.WriteComObject(ComObjectType.REFERENZMETHODE, 17);
                    else
                        this.WriteComObject(ComObjectType.REFERENZMETHODE, -17);
                    break;
                case ReferenceDirection.NO_MOVEMENT:
                    this.WriteComObject(ComObjectType.REFERENZMETHODE, 34);
                    break;
            }

            // Sent for every direction, after the method write and before the start call.
            WriteComObject(ComObjectType.SETCONFIGWORD, 0x200);
            ReferenzfahrtStart();
        }

        #endregion
    }

    /// <summary>
    /// Describes one communication object: identity, register space, input and output types, unit,
    /// index, subindex and XML category. Everything except Flags is fixed once constructed.
    /// </summary>
    public class ComObjectInfo
    {
        public ComObjectType ID { get; private set; }
        public RegisterType RegisterType { get; private set; }

        public Type InVariableType { get; private set; }
        public Type OutVariableType { get; private set; }

        public ComUnitType OutUnitType { get; private set; }

        public short Index { get; private set; }
        public byte SubIndex { get; private set; }

        public XMLCategory Category { get; private set; }

        public ComStatusFlags Flags { get; set; }

        /// <summary>
        /// The int is cast straight to ComObjectType, so a value without a named member is kept as
        /// it is. Unit, flags, index, subindex and category fall back to their defaults when
        /// omitted.
        /// </summary>
        public ComObjectInfo(int _ComObjectType, RegisterType _RegisterType, 
            Type _InVariableType, Type _OutVariableType,
            ComUnitType _OutUnitType = ComUnitType.NONE, 
            ComStatusFlags _Flags = ComStatusFlags.NONE,
            Int16 _Index = 0 , byte _SubIndex = 0,
            int _Value = 0, XMLCategory _Category = XMLCategory.NOCATEGORY)
        { 
            this.ID = (ComObjectType)_ComObjectType;
            this.RegisterType = _RegisterType;
            this.InVariableType = _InVariableType;
            this.OutVariableType = _OutVariableType;
            this.Index = _Index;
            this.OutUnitType = _OutUnitType;
            this.Flags = _Flags;
            this.SubIndex = _SubIndex;
            this.Category = _Category;
        }
    }

    #region Min/Max Injection

    /// <summary>
    /// Maps to a MinMaxFile root element with a ComObjects list. Each item is written as a
    /// ComObject element carrying ID, Min and Max as attributes.
    /// </summary>
    [XmlRoot("MinMaxFile")]
    public class ComObjectMinMax
    {
        [XmlType(TypeName = "ComObject")]
        public class MinMaxInfo
        {
            [XmlAttribute]
            public ComObjectType ID { get; set; }
            [XmlAttribute]
            public int Min { get; set; }
            [XmlAttribute]
            public int Max { get; set; }
        }

        /// <summary>
        /// Starts empty. The parameterless constructor, which XmlSerializer needs, leaves it that
        /// way until deserialization fills it.
        /// </summary>
        public List<MinMaxInfo> ComObjects = new List<MinMaxInfo>();

        public ComObjectMinMax()
        { }

        /// <summary>
        /// Collects ranges from SGlobals.KOList in ascending ID order. It skips entries with an
        /// unreadable min or max, entries with Index 0, and entries whose range is exactly the full
        /// range of their input type. Entries without extended info in ComObjectExInfo are kept
        /// whatever their range.
        /// </summary>
        public ComObjectMinMax(ObjectService Service)
        {
            foreach (var entry in SGlobals.KOList.Values.OrderBy(x => (int)x.ID))
            {
                if (entry.Flags.HasFlag(ComStatusFlags.MINNOTREADABLE) ||
                    entry.Flags.HasFlag(ComStatusFlags.MAXNOTREADABLE))
                    continue;
                if (entry.Index == 0)
                    continue; // This is not a CO

                // Find the type
                ComObjectInfo CoInfo = null;
                if (SGlobals.App.ComObjectExInfo.ContainsKey(entry.ID))
                    CoInfo = SGlobals.App.ComObjectExInfo[entry.ID];

                // Full-range values count as untouched defaults and are left out. A byte object
                // with 0 and 255 is skipped, but one with 0 and 100 is kept. A uint object is
                // skipped only with min 0 and max -1, because uint.MaxValue cast unchecked to int
                // is -1.
                if (CoInfo != null)
                {
                    // We must not leak default values
                    if (CoInfo.InVariableType == typeof(int) &&
                        (entry.iMinValue == int.MinValue && entry.iMaxValue == int.MaxValue))
                        continue;
                    if (CoInfo.InVariableType == typeof(uint) &&
                        (entry.iMinValue == uint.MinValue && entry.iMaxValue == unchecked((int)uint.MaxValue)))
                        continue;
                    if (CoInfo.InVariableType == typeof(ushort) &&
                        (entry.iMinValue == ushort.MinValue && entry.iMaxValue == ushort.MaxValue))
                        continue;
                    if (CoInfo.InVariableType == typeof(byte) &&
                        (entry.iMinValue == byte.MinValue && entry.iMaxValue == byte.MaxValue))
                        continue;
                }

                this.ComObjects.Add(new MinMaxInfo() { ID = entry.ID, Min = entry.iMinValue, Max = entry.iMaxValue });
            }
        }

        /// <summary>
        /// Writes the whole object to the file, replacing any existing content. The empty namespace
        /// entry stops the serializer from adding its default xsi and xsd declarations.
        /// </summary>
        private void SerializeToXML(String filename)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ComObjectMinMax));
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", ""); // Remove namespaces and prefixes
            using (TextWriter textWriter = new StreamWriter(filename))
            {
                serializer.Serialize(textWriter, this, ns);
            }
        }

        /// <summary>
        /// Any failure while reading, such as malformed XML, yields an empty instance rather than
        /// an exception, so a bad file reads like one with no entries. Disposing the reader also
        /// closes StreamData.
        /// </summary>
        public static ComObjectMinMax DeserializeFromXML(Stream StreamData)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ComObjectMinMax));
                using (StreamReader textReader = new StreamReader(StreamData))
                {
                    return (ComObjectMinMax)serializer.Deserialize(textReader);
                }
            }
            catch (Exception)
            {
                return new ComObjectMinMax();
            }
        }

        /// <summary>
        /// Builds a snapshot from the current object list and writes it. Any exception from
        /// collecting or writing is logged under id 11 and reported as MIN_MAX_Write_UnableToWrite
        /// instead of being thrown.
        /// </summary>
        internal static LogErrorCodes SerializeCurrentStateToXML(ObjectService Service, String Filename)
        {
            try
            {
                new ComObjectMinMax(Service).SerializeToXML(Filename);
                return LogErrorCodes.OK;
            }
            catch (Exception e)
            {
                SGlobals.App.LogEvent("Writing min/max file failed", 11, true, LogType.Error, e);
                return LogErrorCodes.MIN_MAX_Write_UnableToWrite;
            }
        }
    }

    #endregion

    /// <summary>
    /// Wraps delegates in Task.Run so that blocking work, like the Thread.Sleep polling loops
    /// above, runs on a thread-pool thread instead of the caller's thread.
    /// </summary>
    public static class TaskConverter
    {
        public static Task ToTask(Action action)
        {
            return Task.Run(action);
        }

        public static Task<T> ToTask<T>(Func<T> function)
        {
            return Task.Run<T>(function);
        }

        /// <summary>
        /// The async variants await the same Task.Run, so an exception from the delegate surfaces
        /// at whoever awaits them. ToTaskAsync&lt;T&gt; yields the delegate's return value.
        /// </summary>
        public static async Task ToTaskAsync(Action action)
        {
            await Task.Run(action);
        }

        public static async Task<T> ToTaskAsync<T>(Func<T> function)
        {
            T Result = await Task.Run<T>(function);
            return Result;
        }
    }
}
