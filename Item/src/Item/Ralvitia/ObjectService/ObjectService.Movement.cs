/*
 * Drives a motor controller through writes to its communication objects.
 * SendMovementCommandToController checks the connection, the digital inputs, the error count and
 * status-word bits, then hands each MovementMode to its own start routine.
 * SendMovementStopToController chooses its stop writes from the mode still recorded as running.
 * The start routines set the operating mode (BETRIEBSART), the selector matrices and the
 * setpoints, and write 1 to REGLERFREIGABE when status bit 1 is clear. CalibrateExtents runs the
 * polled state machine in DoMessfahrt, which makes three reference passes and a return pass,
 * averages the measured travel and writes total and usable distance back, while MovementMode,
 * MovementStatus, MovementActive and PointerAccessLocker are shared by all these paths.
 */
using System;
using System.Linq;
using log4net;
using System.Threading;

using System.Threading.Tasks;
using Item.Ralvitia.ObjectService.Logger;

namespace Item.Ralvitia.ObjectService
{
    public partial class ObjectService : IObjectService, IDisposable
    {
        #region ControllerOperations
        /// <summary>
        /// Entry point for every start and stop request. Position, Speed and Acceleration are read
        /// only by MoveToWaypoint (Position as record number) and MoveToPosition; the other modes
        /// take their values from communication objects.
        /// </summary>
        public void SendMovementCommandToController(MovementMode Movement, double Position = 0, double Speed = 0, double Acceleration = 0)
        {
            // When the controller is not connected, the request is dropped and
            // SetMovementStatus(OFFLINE) also forces MovementMode to NormalStop and clears
            // MovementActive.
            if (ComStatus != ComStatus.CONNECTED)
            {
                SetMovementStatus(MovementStatus.OFFLINE);
                LogEvent("SendMovementCommandToController - Not connected to controller", 1, true, Logger.LogType.Error, null);
                return;
            }

            switch (Movement)
            {
                case MovementMode.NotAus:
                    // For NotAus, 2 goes to REGLERFREIGABE before the regular stop. Both stop
                    // paths act on the previous MovementMode, because MovementMode is only
                    // replaced near the end of this method.
                    WriteComObject(ComObjectType.REGLERFREIGABE, 2);
                    SendMovementStopToController();
                    break;
                case MovementMode.NormalStop:
                    SendMovementStopToController();
                    break;
            }

            // Only modes whose underlying value is above zero pass through the checks below and
            // end with STARTED. The others only run their switch branches and the log and mode
            // update.
            if (Movement > 0) //ein kommando zum start einer bewegung ist
            {
                //umgekehrte Logik: nur stoppen wenn was nicht i.O.
                int iDigital = ComObjects[ComObjectType.DIGITALINPUTS].Value >> 1;
                // DIGITALINPUTS is shifted right by one first, so these tests read raw bits 5 and
                // 6. Because << binds tighter than &, the tests are iDigital & 16 and iDigital &
                // 32, and either bit clear refuses the start.
                if ((iDigital & 1 << 4) == 0 || (iDigital & 1 << 5) == 0)
                {
                    // These refusals assign MovementStatus directly rather than through
                    // SetMovementStatus, so MovementMode and MovementActive keep their previous
                    // values.
                    MovementStatus = MovementStatus.NOSWITCH;
                    LogEvent("SendMovementCommandToController - Controller or power not enabled.", 2, true, Logger.LogType.Error, null);
                    return;
                }
                else if (GetComObject(ComObjectType.ERRORCOUNT).Value > 0)
                {
                    MovementStatus = MovementStatus.ERROR;
                    LogEvent("SendMovementCommandToController - controller errors.", 3, true, Logger.LogType.Error, null);
                    return;
                }

                switch (Movement)
                {
                    case MovementMode.MoveToWaypoint:
                    case MovementMode.MoveToPosition:
                    case MovementMode.StartReversingProcess:
                        // Waypoint, position and reversing moves need status bit 18 set; without
                        // it the request ends with NOREFERENCE before anything is written.
                        if ((GetComObject(ComObjectType.STATUSWORD).Value & 1 << 18) == 0)
                        {
                            MovementStatus = MovementStatus.NOREFERENCE;
                            LogEvent("SendMovementCommandToController - No reference position.", 4, true, Logger.LogType.Error, null);
                            return;
                        }
                        break;
                }

                switch (Movement)
                {
                    case MovementMode.CalibrateMotor:
                    case MovementMode.CalibrateAngleEncoder:
                    case MovementMode.CalibrateMotorVoltage:
                        //do nothing
                        break;
                    default:
                        // Every start except the three online calibrations needs status bit 1. The
                        // one exception is CalibrateExtents with REGLERFREIGABESELECTOR at 1,
                        // because DoMessfahrt's Preparation step then writes 1 to REGLERFREIGABE
                        // itself.
                        if (((GetComObject(ComObjectType.STATUSWORD).Value & 1 << 1) == 0) && !((ComObjects[ComObjectType.REGLERFREIGABESELECTOR].Value == 1) && (Movement == MovementMode.CalibrateExtents)))
                        {
                            MovementStatus = MovementStatus.NOENABLE;
                            LogEvent("SendMovementCommandToController - Controller not enabled.", 5, true, Logger.LogType.Error, null);
                            return;
                        }
                        break;
                }
            }

            switch (Movement)
            {
                case MovementMode.CalibrateMotor: MotorEinmessen(); break;
                // MessfahrtStartAsync is async void, so it returns at its first await while the
                // measurement keeps running; this method goes on to set STARTED right away.
                case MovementMode.CalibrateExtents: MessfahrtStartAsync(); break;
                case MovementMode.MoveBackwards: AnfahrenStart(); break;
                case MovementMode.MoveForward: AnfahrenStart(); break;
                case MovementMode.MoveTorqueBackwards:
                    // SollDrehmoment has to be set before DrehmomentStart because
                    // DrehmomentPrepare reads its sign. For example, DREHMOMENT 200 backwards
                    // gives -200, and the speed limit is then negated as well.
                    SollDrehmoment = -ComObjects[ComObjectType.DREHMOMENT].Value;
                    DrehmomentStart();
                    break;
                case MovementMode.MoveTorqueForward:
                    SollDrehmoment = ComObjects[ComObjectType.DREHMOMENT].Value;
                    DrehmomentStart();
                    break;
                // Direction is expressed only by the sign of the speed setpoint: DREHZAHL 1500
                // backwards is sent as -1500.
                case MovementMode.MoveRPMBackwards: DrehzahlStart(-ComObjects[ComObjectType.DREHZAHL].Value); break;
                case MovementMode.MoveRPMForward: DrehzahlStart(ComObjects[ComObjectType.DREHZAHL].Value); break;
                // Position is truncated to an int and used as the waypoint record number, so 3.7
                // starts record 3.
                case MovementMode.MoveToWaypoint: PositionierenStart((int)Position); break;
                case MovementMode.MoveToPosition:
                    // MoveToPosition fills record 264 with mode 1, target Position, end speed 0,
                    // Acceleration for both accel and decel, Restweg 0 and Ruckfrei 5, then starts
                    // that record like any waypoint.
                    SetPositionData(264, 1, Position, Speed, 0.0, Acceleration, Acceleration, 0, 5);
                    PositionierenStart(264);
                    break;
                case MovementMode.StartReversingProcess: ReversierenStart(); break;
                case MovementMode.StartReferencingProcess: StartReferencing(ReferenceDirection.CURRENTLY_SET); break;
                //Online-Einmessung Motorkonfigurationsdaten
                case MovementMode.CalibrateMotorVoltage:
                    // Online calibrations are started by writing 1 or 2 to AUTOPARAM;
                    // SendMovementStopToController ends either one by writing 0.
                    ComObjects[ComObjectType.AUTOPARAM].WriteKObject(1);
                    break;
                case MovementMode.CalibrateAngleEncoder:
                    ComObjects[ComObjectType.AUTOPARAM].WriteKObject(2);
                    break;
                case MovementMode.JogBackwards: JogBackward(); break;
                case MovementMode.JogForward: JogForward(); break;
                case MovementMode.NoDriveReferencing: StartReferencing(ReferenceDirection.NO_MOVEMENT); break;
            }

            // The log is written before the assignment below, so it shows the old mode and then
            // the new one.
            LogEvent("Switching Movement: " + MovementMode.ToString() + " -> " + Movement.ToString(), 37);

            MovementMode = Movement;

            if (Movement > 0)
            {
                // Through SetMovementStatus, STARTED also sets MovementActive to true.
                SetMovementStatus(MovementStatus.STARTED);
            }
        }

        /// <summary>
        /// Stops whatever MovementMode is still recorded with a write chosen per mode, then marks
        /// the movement STOPPED and inactive. MovementMode itself is not changed here.
        /// </summary>
        public void SendMovementStopToController()
        {
            // The status word is read once, and both bit tests below use this snapshot.
            int iStatus = GetComObject(ComObjectType.STATUSWORD).Value;

            switch (MovementMode)
            {
                case MovementMode.CalibrateMotor:
                    WriteComObject(ComObjectType.IDENTCONTROL, 0);
                    break;
                case MovementMode.CalibrateExtents:
                    MessfahrtStop(MovementStatus.STOPPED);
                    break;
                case MovementMode.StartReversingProcess:
                    // Reversing gets its stop write of 36 only while bit 15 is set; otherwise only
                    // the status change at the end takes effect.
                    if ((iStatus & 1 << 15) != 0) //setnextwp done
                        WriteComObject(ComObjectType.REGLERFREIGABE, 36);
                    break;
                case MovementMode.StartReferencingProcess:
                case MovementMode.NoDriveReferencing:
                    // After writing 38 while bit 11 is set, NULLIMPULSDISTANCE is read again from
                    // the controller.
                    if ((iStatus & 1 << 11) != 0) //refmoderun
                    {
                        WriteComObject(ComObjectType.REGLERFREIGABE, 38);
                        ComObjects[ComObjectType.NULLIMPULSDISTANCE].ReadKObject();
                    }
                    break;
                case MovementMode.MoveToWaypoint:
                case MovementMode.NotDocumented:
                case MovementMode.JogBackwards:
                case MovementMode.JogForward:
                case MovementMode.MoveToPosition:
                    WriteComObject(ComObjectType.REGLERFREIGABE, 37);
                    break;
                case MovementMode.CalibrateMotorVoltage:
                case MovementMode.CalibrateAngleEncoder:
                    WriteComObject(ComObjectType.AUTOPARAM, 0);
                    break;
                default:
                    // This range test depends on the enum's underlying values: every mode from
                    // MoveBackwards to MoveRPMForward inclusive that has no case above lands here.
                    if ((MovementMode >= MovementMode.MoveBackwards) && (MovementMode <= MovementMode.MoveRPMForward))
                    {
                        // Both setpoints are zeroed, and the matrices go back to 1 and 16, the
                        // same values DrehzahlStart and DrehmomentPrepare write when no limit is
                        // configured.
                        WriteComObject(ComObjectType.DREHMOMENTSOLLWERT, 0);
                        WriteComObject(ComObjectType.DREHZAHLSOLLWERT, 0);

                        WriteComObject(ComObjectType.SPEEDSELECTIONMATRIX, 1);
                        ComObjects[ComObjectType.TORQUESELECTIONMATRIX].WriteKObject(16);
                    }
                    else
                    {
                        // All other modes get 37 and then 2 written to REGLERFREIGABE, in that
                        // order.
                        WriteComObject(ComObjectType.REGLERFREIGABE, 37);

                        WriteComObject(ComObjectType.REGLERFREIGABE, 2);
                    }
                    break;
            }

            // Assigned directly rather than through SetMovementStatus, so no log entry is made and
            // MovementMode is left as it was.
            MovementStatus = MovementStatus.STOPPED;
            MovementActive = false;
        }
        #endregion

        #region Movement

        /// <summary>
        /// Puts the controller into BETRIEBSART 4 with torque selector A at 1. It needs
        /// SollDrehmoment already set, because the sign of the speed limit follows it.
        /// </summary>
        private void DrehmomentPrepare()
        {
            ComObjects[ComObjectType.BETRIEBSART].WriteKObject(4);
            ComObjects[ComObjectType.TORQUESELECTORA].WriteKObject(1);

            // A nonzero DREHZAHLGRENZE turns on a speed limit: the matrix becomes 1 << 4 | 1 << 1
            // = 18 and REFMUX10 becomes 1 << 1 | 1 << 0 = 3.
            if (ComObjects[ComObjectType.DREHZAHLGRENZE].Value != 0)
            {
                //torquesel8 freigegeben wenn P3016 <> 0
                ComObjects[ComObjectType.TORQUESELECTIONMATRIX].WriteKObject(1 << 4 | 1 << 1);
                //torquesel als multiplexer auf torqueselB
                ComObjects[ComObjectType.REFMUX10].WriteKObject(1 << 1 | 1 << 0);
                ComObjects[ComObjectType.TORQUESELECTORB].WriteKObject(0);

                // Example: a DREHZAHLGRENZE of 3000 with SollDrehmoment -50 writes -3000 as the
                // speed setpoint, so the limit points the same way as the torque.
                int iSollWert = ComObjects[ComObjectType.DREHZAHLGRENZE].Value;
                //wenn drehmoment negativ muss auch Drehzahlgrenze negativ sein
                if (SollDrehmoment < 0)
                    iSollWert = -iSollWert;

                //P3016
                ComObjects[ComObjectType.DREHZAHLSOLLWERT].WriteKObject(iSollWert);
            }
            else
            {
                // Without a limit, the speed setpoint is zeroed and the matrix is set to 16, the
                // same value the stop path restores.
                ComObjects[ComObjectType.DREHZAHLSOLLWERT].WriteKObject(0);

                ComObjects[ComObjectType.TORQUESELECTIONMATRIX].WriteKObject(16);
            }

            // REGLERFREIGABE gets 1 only when status bit 1 is clear, so an already enabled
            // controller receives no extra write.
            if ((ComObjects[ComObjectType.STATUSWORD].Value & 1 << 1) == 0)
            {
                ComObjects[ComObjectType.REGLERFREIGABE].WriteKObject(1);
            }
        }

        /// <summary>
        /// Prepares torque mode with whatever SollDrehmoment holds at the time, then zeroes
        /// Drehmoment, Anfahrmoment and ANFAHRMOMENT and sets AnfahrmomentTimer to 500. Unlike
        /// DrehmomentStart, it writes no torque setpoint.
        /// </summary>
        private void AnfahrenStart()
        {
            DrehmomentPrepare();

            Drehmoment = 0;
            Anfahrmoment = 0;
            AnfahrmomentTimer = 500;
            WriteComObject(ComObjectType.ANFAHRMOMENT, 0);
        }

        private void AnfahrenStop()
        {
            // MovementMode is set directly here, with no log entry and no change to MovementStatus
            // or MovementActive.
            MovementMode = MovementMode.NormalStop;
            WriteComObject(ComObjectType.DREHMOMENTSOLLWERT, 0);    //ausnullen
        }

        private void DrehmomentStart()
        {
            DrehmomentPrepare();
            // The setpoint is written only after DrehmomentPrepare has set the mode, the selectors
            // and the enable.
            ComObjects[ComObjectType.DREHMOMENTSOLLWERT].WriteKObject(SollDrehmoment);

            RaiseStateChanged(ComObjectType.DREHMOMENTSOLLWERT);
        }//DrehmomentStart

        /// <summary>
        /// Speed mode: all four accel/decel objects are loaded from DREHZAHLACCEL, BETRIEBSART is
        /// set to 8 only if it differs, and the setpoint is written last.
        /// </summary>
        private void DrehzahlStart(int SollDrehzahl)
        {
            ComObjects[ComObjectType.DREHZAHLACCELPOS].WriteKObject(ComObjects[ComObjectType.DREHZAHLACCEL].Value);
            ComObjects[ComObjectType.DREHZAHLACCELNEG].WriteKObject(ComObjects[ComObjectType.DREHZAHLACCEL].Value);
            ComObjects[ComObjectType.DREHZAHLDECELPOS].WriteKObject(ComObjects[ComObjectType.DREHZAHLACCEL].Value);
            ComObjects[ComObjectType.DREHZAHLDECELNEG].WriteKObject(ComObjects[ComObjectType.DREHZAHLACCEL].Value);

            if (ComObjects[ComObjectType.BETRIEBSART].Value != 8)
                WriteComObject(ComObjectType.BETRIEBSART, 8);

            WriteComObject(ComObjectType.SPEEDSELECTORA, 1);

            // A nonzero DREHMOMENTBEGRENZUNG turns on a torque limit: the matrix becomes 1 << 9 |
            // 1 << 5 | 1 << 0 = 545 and the limit goes into DREHMOMENTSOLLWERT.
            if (ComObjects[ComObjectType.DREHMOMENTBEGRENZUNG].Value != 0)
            {
                //speedsel10 freigegeben wenn P3016 = 1
                WriteComObject(ComObjectType.SPEEDSELECTIONMATRIX, 1 << 9 | 1 << 5 | 1 << 0);
                WriteComObject(ComObjectType.SPEEDSELECTORB, 0);

                ComObjects[ComObjectType.DREHMOMENTSOLLWERT].WriteKObject(ComObjects[ComObjectType.DREHMOMENTBEGRENZUNG].Value);
            }
            else
            {
                WriteComObject(ComObjectType.SPEEDSELECTIONMATRIX, 1);

                ComObjects[ComObjectType.DREHMOMENTSOLLWERT].WriteKObject(0);
            }

            if ((ComObjects[ComObjectType.STATUSWORD].Value & 1 << 1) == 0)
            {
                ComObjects[ComObjectType.REGLERFREIGABE].WriteKObject(1);
            }

            // The speed setpoint is written last, after the mode, the selectors and the enable are
            // in place.
            ComObjects[ComObjectType.DREHZAHLSOLLWERT].WriteKObject(SollDrehzahl);
        }

        private void PositionierenStart(int Waypoint)
        {   //Operationsmodus 16 ist Waypoint Mode
            // BETRIEBSART 16 is written unconditionally here, whereas the jog and reference starts
            // write it only when it differs.
            WriteComObject(ComObjectType.BETRIEBSART, 16);

            //Ist der Regler noch nicht freigegeben, dann zuerst freigeben
            if ((ComObjects[ComObjectType.STATUSWORD].Value & 1 << 1) == 0)
            {
                // Enabling comes before the start word below. That word packs the record number
                // into the upper 16 bits with 33 in the low bits: record 264 gives 264 << 16 | 33
                // = 17301537.
                ComObjects[ComObjectType.REGLERFREIGABE].WriteKObject(1);
            }

            //Movement starten
            ComObjects[ComObjectType.REGLERFREIGABE].WriteKObject(Waypoint << 16 | 33);

            MovementActive = true;
        }

        private void JogForward()
        {
            if (GetComObject(ComObjectType.BETRIEBSART).Value != 16)
            {
                WriteComObject(ComObjectType.BETRIEBSART, 16);
                // The caller's thread is blocked for 100 ms, and only when the operating mode
                // actually had to change; 39 starts jogging forward.
                System.Threading.Thread.Sleep(100);
            }

            ComObjects[ComObjectType.REGLERFREIGABE].WriteKObject(39);

            MovementActive = true;
        }

        private void JogBackward()
        {
            if (GetComObject(ComObjectType.BETRIEBSART).Value != 16)
            {
                WriteComObject(ComObjectType.BETRIEBSART, 16);
                System.Threading.Thread.Sleep(100);
            }

            // Same sequence as JogForward, but 40 selects the backward direction.
            ComObjects[ComObjectType.REGLERFREIGABE].WriteKObject(40);

            MovementActive = true;
        }

        /// <summary>
        /// Starts a homing run that DoMessfahrt uses for every pass. It blocks for 500 ms after
        /// each mode or enable change it has to make.
        /// </summary>
        private void ReferenzfahrtStart()
        {
            //Ist der Op-Mode nicht korrekt setzen auf 16 (Waypoint Mode)
            if (GetComObject(ComObjectType.BETRIEBSART).Value != 16)
            {
                WriteComObject(ComObjectType.BETRIEBSART, 16);
                System.Threading.Thread.Sleep(500);
            }

            // The status word is read once, before the possible enable write, so the bit 11 test
            // below sees the value from before enabling.
            int iStatus = GetComObject(ComObjectType.STATUSWORD).Value;

            //Ist der Regler noch nicht freigegeben, dann zuerst freigeben
            if ((iStatus & 1 << 1) == 0)
            {
                WriteComObject(ComObjectType.REGLERFREIGABE, 1);
                System.Threading.Thread.Sleep(500);
            }

            //"RefMoveRun"
            if ((iStatus & 1 << 11) == 0)
            {
                // 34 is written only while bit 11 is clear, so a homing run already in progress is
                // not started again.
                WriteComObject(ComObjectType.REGLERFREIGABE, 34);
            }
        }//ReferenzfahrtStart

        private void ReversierenStart()
        {
            // Bit 18, the same reference bit SendMovementCommandToController checks, must be set.
            // Record 261 is selected before 35 starts the reversing process.
            if ((GetComObject(ComObjectType.STATUSWORD).Value & 1 << 18) != 0)
                ComObjects[ComObjectType.POSITIONPOINTER].WriteKObject(261);
            else
            {
                // MovementStatus is assigned directly on this path and nothing is written to the
                // controller.
                MovementStatus = MovementStatus.NOREFERENCE;
                return;
            }
            ComObjects[ComObjectType.REGLERFREIGABE].WriteKObject(35);
        }

        /// <summary>
        /// Fills one position record: the pointer selects record Nr and the following writes land
        /// in that record. It returns true on every path that completes.
        /// </summary>
        public bool SetPositionData(int Nr, int Modus, double Ziel, double Speed, double EndSpeed, double Accel, double Decel, double Restweg, double Ruckfrei)
        {
            // The pointer and its fields must stay together: another writer moving POSITIONPOINTER
            // in between would redirect these writes. DoMessfahrt takes the same
            // PointerAccessLocker for its record 256 writes.
            lock (PointerAccessLocker)
            {
                WriteComObject(ComObjectType.POSITIONPOINTER, Nr);
                WriteComObject(ComObjectType.POSITIONCONTROLWORD, Modus);
                WriteComObject(ComObjectType.POSITIONENDH, Ziel);

                WriteComObject(ComObjectType.POSITIONSPEED, Speed);
                WriteComObject(ComObjectType.POSITIONENDSPEED, EndSpeed);
                WriteComObject(ComObjectType.POSITIONACCEL, Accel);
                WriteComObject(ComObjectType.POSITIONDECEL, Decel);
                WriteComObject(ComObjectType.POSITIONRESTWEGTRIGGER, Restweg);
                WriteComObject(ComObjectType.POSITIONRUCKFREI, Ruckfrei);
                return true;
            }
        }//SetPositionData

        #region InternalMessfahrt
        /// <summary>
        /// Starts the measurement run once; a second call while MessfahrtState is not None returns
        /// immediately.
        /// </summary>
        private async void MessfahrtStartAsync()
        {
            if (MessfahrtState != MessfahrtStep.None)
                return;

            // The filter time is saved here because the Preparation step overwrites it with 150;
            // it is put back into the object's Value once the run ends.
            SchleppfehlerFilterzeit = ComObjects[ComObjectType.VERGLEICHSSCHLEPPFEHLERFILTERZEIT].Value;
            MessfahrtState = MessfahrtStep.RequestedStart;
            AbortMessfahrt = false;
            // DoMessfahrt runs until it stops itself or AbortMessfahrt is set, for example by
            // MessfahrtStop from SendMovementStopToController.
            bool result = await DoMessfahrtAsync();

            // Resetting the state to None lets a new measurement start.
            MessfahrtState = MessfahrtStep.None;

            ComObjects[ComObjectType.VERGLEICHSSCHLEPPFEHLERFILTERZEIT].Value = SchleppfehlerFilterzeit;

            int iStatus = GetComObject(ComObjectType.STATUSWORD).Value;

            // If a homing run is still flagged by bit 11, 38 is written, the same stop write used
            // for referencing modes.
            if ((iStatus & 1 << 11) != 0)
            {
                WriteComObject(ComObjectType.REGLERFREIGABE, 38);
            }
        }

        /// <summary>
        /// Setting AbortMessfahrt ends DoMessfahrt's loop at its next condition check; the current
        /// iteration still finishes.
        /// </summary>
        private void MessfahrtStop(MovementStatus Status)
        {
            AbortMessfahrt = true;

            SetMovementStatus(Status);
        }

        /// <summary>
        /// Applies a status and keeps MovementActive and MovementMode consistent with it. Every
        /// terminal status also forces MovementMode to NormalStop and logs the switch.
        /// </summary>
        private void SetMovementStatus(MovementStatus Status)
        {
            MovementStatus = Status;

            switch (Status)
            {
                case MovementStatus.OFFLINE:
                case MovementStatus.NOREFERENCE:
                case MovementStatus.NOENABLE:
                case MovementStatus.NOSWITCH:
                case MovementStatus.NORMALEND:
                case MovementStatus.STOPPED:
                case MovementStatus.ERROR:
                case MovementStatus.EXCEPTION:
                    MovementActive = false;
                    LogEvent("Switching Movement: " + MovementMode.ToString() + " -> " + MovementMode.NormalStop.ToString(), 0);
                    MovementMode = MovementMode.NormalStop;
                    break;
                // Only STARTED sets MovementActive; any status not listed changes MovementStatus
                // alone.
                case MovementStatus.STARTED:
                    MovementActive = true;
                    break;
            }
        }

        /// <summary>
        /// Passes the blocking DoMessfahrt to TaskConverter.ToTaskAsync and returns its result.
        /// </summary>
        private async Task<bool> DoMessfahrtAsync()
        {
            bool result = await TaskConverter.ToTaskAsync(() => DoMessfahrt());
            return result;
        }

        /// <summary>
        /// Polled state machine: RequestedStart, Preparation, then StartRefPass and
        /// WaitForRefCompletion three times, then StartReturnToNegativeLimit and
        /// WaitForNegativeLimitAndCleanup. It returns false only when an exception was caught.
        /// </summary>
        private bool DoMessfahrt()
        {
            try
            {
                int iInputs;
                int iStatus;
                double Pos = 0;
                double PosLast = 0;
                bool WayPointPartFinished = false;
                bool StatusCompletedSeen = false;
                // TimeRefPass marks when the current step began; TimeRefCheck marks when motion
                // was last seen. Their ages become occurrence and occurrenceRef on each tick.
                DateTime TimeRefPass = DateTime.UtcNow;
                DateTime TimeRefCheck = DateTime.UtcNow;
                DateTime TimeLastCheck = DateTime.UtcNow;
                double MotorMaximumEdgeNegTemp = 0;
                double MotorMaximumEdgeNegLastTemp = 0;
                double MotorMaximumEdgeNegSum = 0.0;
                int MotorMaximumEdgeNegCount = 0;
                int RefPassCount = 0;
                bool RefAnalogStart0HeadingUp = false;
                double HWEndSwitch0Pos = 0;
                double HWEndSwitch1Pos = 0;
                double HWRefSwitchPos = 0;
                // Replaced in Preparation by the value from CalculateAndSetSecurityDistance before
                // any pass uses it.
                double dSecurityDistance = SECURITYDISTANCE_LIMITSWITCH;

                while ((MessfahrtState != MessfahrtStep.None) && (!AbortMessfahrt))
                {
                    // Each tick sleeps 25 ms, so every timeout below is checked about 40 times per
                    // second.
                    Thread.Sleep(25);

                    iStatus = GetComObjectValue<int>(ComObjectType.STATUSWORD);
                    double PosLast0 = Pos;
                    Pos = GetComObjectValue<double>(ComObjectType.POSACTUAL);
                    double Speed = GetComObjectValue<double>(ComObjectType.SPEEDACTUAL);
                    double sdelta = Math.Abs(Pos - PosLast);
                    // Motion counts only if the position moved more than 0.01 from PosLast and the
                    // speed exceeds 0.1 in magnitude. PosLast then takes the previous sample, so
                    // PosLast only advances while moving.
                    if (sdelta > 0.01 && Math.Abs(Speed) > 0.1)
                    {

                        TimeRefCheck = DateTime.UtcNow;

                        PosLast = PosLast0;
                    }

                    double occurrence = (DateTime.UtcNow - TimeRefPass).TotalMilliseconds;
                    double occurrenceRef = (DateTime.UtcNow - TimeRefCheck).TotalMilliseconds;
                    double occurrenceLast = (DateTime.UtcNow - TimeLastCheck).TotalMilliseconds;
                    TimeLastCheck = DateTime.UtcNow;

                    iInputs = GetComObjectValue<int>(ComObjectType.DIGITALINPUTS) >> 1;

                    // Once past Preparation, losing status bit 1 (the controller enable) stops the
                    // run at once and leaves the loop.
                    if (MessfahrtState > MessfahrtStep.Preparation && (iStatus & 1 << 1) == 0)
                    {
                        MessfahrtStop(MovementStatus.STOPPED);
                        break;
                    }

                    switch (MessfahrtState)
                    {
                        case MessfahrtStep.RequestedStart:
                            MessfahrtState = MessfahrtStep.Preparation;
                            // Ref Beginn
                            TimeRefPass = DateTime.UtcNow;
                            break;

                        // Preparation makes one change per tick and retries on the next: clear
                        // CONFIGWORD224 bit 8, then enable, then set BETRIEBSART 16, and only when
                        // all three hold write the parameters.
                        case MessfahrtStep.Preparation:
                            int iConfig = GetComObjectValue<int>(ComObjectType.CONFIGWORD224);
                            if ((iConfig & 1 << 8) != 0)
                            {
                                WriteComObject(ComObjectType.CONFIGWORD224, iConfig & ~(1 << 8));
                            }
                            else if ((iStatus & 1 << 1) == 0)
                            {
                                // The controller can only be enabled from here when
                                // REGLERFREIGABESELECTOR is 1; otherwise the run stops with
                                // NOENABLE.
                                if (GetComObjectValue<int>(ComObjectType.REGLERFREIGABESELECTOR) == 1)
                                {
                                    WriteComObject(ComObjectType.REGLERFREIGABE, 1);
                                    System.Threading.Thread.Sleep(500);
                                }
                                else
                                {
                                    MessfahrtStop(MovementStatus.NOENABLE);
                                    LogEvent("DoMessfahrt - Unable to enable controller, please do so manually.", 2, true, Logger.LogType.Error, null);
                                }
                            }
                            else if (GetComObjectValue<int>(ComObjectType.BETRIEBSART) != 16)
                            {
                                WriteComObject(ComObjectType.BETRIEBSART, 16);
                                System.Threading.Thread.Sleep(500);
                            }
                            else
                            {
                                // The software end switches are widened so the passes are not cut
                                // off: at position -70000, SwendMax = max(100000, 140000) =
                                // 140000.
                                double SwendMax = Math.Max(100000, Math.Abs(GetComObjectValue<double>(ComObjectType.POSACTUAL)) * 2);

                                WriteComObject(ComObjectType.SWENDSWITCHMINIMUMH, -SwendMax);
                                WriteComObject(ComObjectType.SWENDSWITCHMAXIMUMH, SwendMax);

                                MessfahrtSpeed = GetComObjectValue<double>(ComObjectType.REFSPEED);
                                
                                //Sicherheitsabstand ermitteln
                                dSecurityDistance = CalculateAndSetSecurityDistance();

                                WriteComObject(ComObjectType.POSITIONPOINTER, 258, ComObjectType.POSITIONSPEED, MessfahrtSpeed);
                                // Record 256 is written under the lock as one unit: target 100,
                                // the reference speed, end speed 0, accel and decel 1000, Ruckfrei
                                // 5.
                                lock (PointerAccessLocker)
                                {
                                    WriteComObject(ComObjectType.POSITIONPOINTER, 256, ComObjectType.POSITIONCONTROLWORD, 0);
                                    WriteComObject(ComObjectType.POSITIONENDH, 100);
                                    WriteComObject(ComObjectType.POSITIONSPEED, MessfahrtSpeed);
                                    WriteComObject(ComObjectType.POSITIONENDSPEED, 0);
                                    WriteComObject(ComObjectType.POSITIONACCEL, 1000);
                                    WriteComObject(ComObjectType.POSITIONDECEL, 1000);
                                    WriteComObject(ComObjectType.POSITIONRESTWEGTRIGGER, 0);
                                    WriteComObject(ComObjectType.POSITIONRUCKFREI, 5);

                                    WriteComObject(ComObjectType.REFSUCHBEREICHH, SwendMax);

                                    WriteComObject(ComObjectType.POSITIONCONTROLWORD2, 0);

                                    // The following-error compare is tightened to 150 filter time
                                    // and -5/+5; MessfahrtStartAsync restores the saved filter
                                    // time afterwards.
                                    WriteComObject(ComObjectType.VERGLEICHSSCHLEPPFEHLERFILTERZEIT, 150);
                                    WriteComObject(ComObjectType.VERGLEICHSSCHLEPPFEHLERNEGH, -5);
                                    WriteComObject(ComObjectType.VERGLEICHSSCHLEPPFEHLERPOSH, +5);
                                }
                                MessfahrtState = MessfahrtStep.StartRefPass;
                                TimeRefPass = DateTime.UtcNow;
                                // The break right after this skips the timeout check, so a tick
                                // that finishes preparation cannot also time out.
                                ClearWarningsAndErrors();
                                break;
                            }
                            // Preparation ends with NOSWITCH if it has not completed within 2000
                            // ms of the step starting.
                            if (occurrence > 2000.0)
                            {
                                MessfahrtStop(MovementStatus.NOSWITCH);
                                LogEvent("DoMessfahrt - Timeout while preparing the operation. Unable to set values.", 42, true, Logger.LogType.Error, null);
                            }
                            break;

                        case MessfahrtStep.StartRefPass:
                            WriteComObject(ComObjectType.SETCONFIGWORD, 1 << 9);
                            // Passes alternate by RefPassCount parity: even passes use offset 1
                            // and method 17, odd passes use offset -1 and method 18. The sign is
                            // negative when PRODNOLIMITSWITCH is 0.
                            if ((RefPassCount % 2) == 0)
                            {
                                WriteComObject(ComObjectType.OFFSETREFPOSH, 1);
                                if (Get(ComObjectType.PRODNOLIMITSWITCH).GetValue<int>() != 0)
                                {
                                    WriteComObject(ComObjectType.REFERENZMETHODE, 17);
                                }
                                else
                                {
                                    WriteComObject(ComObjectType.REFERENZMETHODE, -17);
                                }
                            }
                            else
                            {
                                WriteComObject(ComObjectType.OFFSETREFPOSH, -1);
                                if (Get(ComObjectType.PRODNOLIMITSWITCH).GetValue<int>() != 0)
                                {
                                    WriteComObject(ComObjectType.REFERENZMETHODE, 18);
                                }
                                else
                                {
                                    WriteComObject(ComObjectType.REFERENZMETHODE, -18);
                                }
                            }
                            // The edge tracking restarts for each pass: the peak goes to 0 and the
                            // edge value to double.MaxValue.
                            MotorMaximumEdgeNegLastTemp = 0.0;
                            RefAnalogStart0HeadingUp = false;
                            MotorMaximumEdgeNegTemp = double.MaxValue;
                            WayPointPartFinished = false;
                            StatusCompletedSeen = false;
                            // Setting MinValue makes occurrenceRef huge until the first motion is
                            // seen in this pass.
                            TimeRefCheck = DateTime.MinValue;

                            ReferenzfahrtStart();
                            MessfahrtState = MessfahrtStep.WaitForRefCompletion;
                            TimeRefPass = DateTime.UtcNow;
                            break;

                        // The wait has three phases: wait for the pass to get under way, track
                        // positions and switch edges, then count the pass once it is complete.
                        case MessfahrtStep.WaitForRefCompletion:
                            if (!WayPointPartFinished && !StatusCompletedSeen)
                            {
                                // Motion seen within the last 500 ms and 1500 ms since the step
                                // began are among the conditions that move on to tracking.
                                if ((iStatus & 1 << 11) == 1 || occurrenceRef < 500.0 || occurrence > 1500.0)
                                {
                                    WayPointPartFinished = true;
                                    TimeRefCheck = DateTime.UtcNow;
                                }
                            }
                            else if (!StatusCompletedSeen)
                            {
                                // While |Pos| rises, the peak and MotorMaximumEdgeNegTemp follow
                                // it; the first smaller sample sets RefAnalogStart0HeadingUp.
                                double pa = Math.Abs(Pos);
                                if (pa >= MotorMaximumEdgeNegLastTemp)
                                {
                                    MotorMaximumEdgeNegLastTemp = pa;
                                    MotorMaximumEdgeNegTemp = pa;
                                }
                                else
                                {
                                    RefAnalogStart0HeadingUp = true;
                                }
                                // After the turn, the edge value follows the descent but only
                                // above dSecurityDistance and half the peak. With a peak of 500
                                // and a security distance of 10, samples 300 then 200 leave it at
                                // 300, since 200 is below 250.
                                if (RefAnalogStart0HeadingUp && pa < MotorMaximumEdgeNegTemp && pa > dSecurityDistance && pa > MotorMaximumEdgeNegLastTemp * 0.5)
                                {
                                    MotorMaximumEdgeNegTemp = pa;
                                }
                                //Endschalter 0 Flankenerkennung
                                int temp = 1 << 6;
                                // Switch 0 is taken on a falling edge of shifted bit 6 and switch
                                // 1 on a rising edge of bit 7. Both compare against LastInputs
                                // from the previous tick.
                                if (((iInputs & temp) != (LastInputs & temp)) && ((iInputs & temp) == 0))
                                {
                                    HWEndSwitch0Pos = Pos;
                                }
                                //Endschalter 1 Flankenerkennung
                                temp = 1 << 7;
                                if (((iInputs & temp) != (LastInputs & temp)) && ((iInputs & temp) != 0))
                                {
                                    HWEndSwitch1Pos = Pos;
                                }
                                // The reference-switch mask comes from DIGINREFSWITCH, shifted the
                                // same way as the inputs, and is taken on a rising edge.
                                temp = GetComObjectValue<int>(ComObjectType.DIGINREFSWITCH) >> 1;

                                if ((iInputs & temp) != (LastInputs & temp) && ((iInputs & temp) != 0))
                                {
                                    HWRefSwitchPos = Pos;
                                }
                                // The pass is complete once bit 11 is clear and either no motion
                                // has been seen for 250 ms or 5000 ms have passed since the step
                                // began.
                                if (((iStatus & 1 << 11) == 0) && ((occurrenceRef > 250.0) || (occurrence > 5000.0)))
                                {
                                    WayPointPartFinished = false;
                                    StatusCompletedSeen = true;
                                }
                            }
                            else
                            {
                                if (!HasError)
                                {
                                    // The first pass (RefPassCount 0) is not added to the sum.
                                    // Passes 1 and 2 add their edge value plus 2, so the return
                                    // step is always reached with a count of 2.
                                    if (RefPassCount > 0)
                                    {
                                        MotorMaximumEdgeNegSum += MotorMaximumEdgeNegTemp + 2; //reserve 2 mm
                                        MotorMaximumEdgeNegCount++;
                                    }
                                    RefPassCount++;
                                    if (RefPassCount < 3)
                                    {
                                        MessfahrtState = MessfahrtStep.StartRefPass;
                                    }
                                    else
                                    {
                                        MessfahrtState = MessfahrtStep.StartReturnToNegativeLimit;
                                    }
                                    TimeRefPass = DateTime.UtcNow;
                                    break;
                                }
                                // A pass that completes while HasError is set ends the run with
                                // ERROR.
                                MessfahrtStop(MovementStatus.ERROR);
                            }
                            // Timeout for a pass: 2000 ms since the step began and also 2000 ms
                            // without motion.
                            if (occurrence > 2000.0 && occurrenceRef > 2000.0)
                            {
                                MessfahrtStop(MovementStatus.NOSWITCH);
                                LogEvent("DoMessfahrt - Timeout while waiting for RefPositive completion.", 42, true, Logger.LogType.Error, null);
                            }
                            break;

                        // The return pass uses method ±17, as even passes do, with
                        // dSecurityDistance as the reference offset.
                        case MessfahrtStep.StartReturnToNegativeLimit:
                            WriteComObject(ComObjectType.OFFSETREFPOSH, dSecurityDistance);
                            WriteComObject(ComObjectType.SETCONFIGWORD, 1 << 9);
                            if (Get(ComObjectType.PRODNOLIMITSWITCH).GetValue<int>() != 0)
                            {
                                WriteComObject(ComObjectType.REFERENZMETHODE, 17);
                            }
                            else
                            {
                                WriteComObject(ComObjectType.REFERENZMETHODE, -17);
                            }
                            WayPointPartFinished = false;
                            StatusCompletedSeen = false;
                            TimeRefCheck = DateTime.MinValue;

                            ReferenzfahrtStart();
                            MessfahrtState = MessfahrtStep.WaitForNegativeLimitAndCleanup;
                            TimeRefPass = DateTime.UtcNow;
                            break;

                        // Same start and completion phases as WaitForRefCompletion, but without
                        // position or switch tracking.
                        case MessfahrtStep.WaitForNegativeLimitAndCleanup:
                            if (!WayPointPartFinished && !StatusCompletedSeen)
                            {
                                if ((iStatus & 1 << 11) == 1 || occurrenceRef < 500.0 || occurrence > 1500.0)
                                {
                                    WayPointPartFinished = true;
                                    TimeRefCheck = DateTime.UtcNow;
                                }
                            }
                            else if (!StatusCompletedSeen)
                            {
                                if (((iStatus & 1 << 11) == 0) && ((occurrenceRef > 250.0) || (occurrence > 5000.0)))
                                {
                                    WayPointPartFinished = false;
                                    StatusCompletedSeen = true;
                                }
                            }
                            else
                            {
                                //setting Accels
                                WriteComObject(ComObjectType.POSITIONPOINTER, 256, ComObjectType.POSITIONACCEL, 3000);
                                // Record 256's accel and decel are raised from 1000 to 3000 once
                                // the return pass is done.
                                WriteComObject(ComObjectType.POSITIONPOINTER, 256, ComObjectType.POSITIONDECEL, 3000);

                                // Averages the two counted passes: edges of 500 and 502 give (502
                                // + 504) / 2 = 503.
                                double TotalDistance = MotorMaximumEdgeNegSum / MotorMaximumEdgeNegCount;
                                // A security distance is removed at both ends: 503 - 10 * 2 = 483
                                // usable.
                                double UsableDistance = TotalDistance - dSecurityDistance * 2;
                                // Results are written only without errors and with a positive
                                // usable distance; otherwise the errors are logged and the run
                                // ends with ERROR.
                                if (!HasError && UsableDistance > 0)
                                {
                                    WriteComObject(ComObjectType.TOTALDISTANCE, TotalDistance);
                                    WriteComObject(ComObjectType.USABLEDISTANCE, UsableDistance);
                                    WriteComObject(ComObjectType.HWENDSWITCH0, HWEndSwitch0Pos);
                                    WriteComObject(ComObjectType.HWENDSWITCH1, HWEndSwitch1Pos);
                                    WriteComObject(ComObjectType.HWREFSWITCH, HWRefSwitchPos);

                                    // The new software end switches span -5 to UsableDistance + 5,
                                    // and the reference search range becomes TotalDistance + 100.
                                    WriteComObject(ComObjectType.SWENDSWITCHMINIMUMH, -5);
                                    WriteComObject(ComObjectType.SWENDSWITCHMAXIMUMH, UsableDistance + 5);

                                    WriteComObject(ComObjectType.REFSUCHBEREICHH, TotalDistance + 100);

                                    SendResolverCommand(ResolverCommand.SET_POSITION_OFFSET_AND_SAVE_PARAMETERS);

                                    // NORMALEND sets AbortMessfahrt, ends the loop and, through
                                    // SetMovementStatus, puts MovementMode back to NormalStop.
                                    MessfahrtStop(MovementStatus.NORMALEND);

                                    TimeRefPass = DateTime.UtcNow;

                                    LogEvent("DoMessfahrt - Completed with " + CurrentErrorCodes.Count + " errors.", 0, true, Logger.LogType.Success, null);
                                    break;
                                }
                                else
                                {
                                    // The current error codes are joined with " | " for the log
                                    // line; the error part is left out when there are none.
                                    String errorString = "";
                                    foreach(string code in CurrentErrorCodes)
                                    {
                                        errorString += code + " | ";
                                    }
                                    LogEvent("DoMessfahrt - Aborted with " + CurrentErrorCodes.Count + " errors and" + " UsableDistance of " + UsableDistance.ToString("0.0")+ (String.IsNullOrWhiteSpace(errorString) ? "" : (" Error: "+errorString)), 3, true, Logger.LogType.Error, null);
                                    MessfahrtStop(MovementStatus.ERROR);
                                }
                            }

                            if (occurrence > 2000.0 && occurrenceRef > 2000.0)
                            {
                                MessfahrtStop(MovementStatus.NOSWITCH);
                                LogEvent("DoMessfahrt - Timeout while waiting for ReturnToZero completion.", 42, true, Logger.LogType.Error, null);
                            }
                            break;
                    }

                    // LastInputs is updated on every tick that reaches here, so each edge test
                    // compares consecutive 25 ms samples.
                    LastInputs = iInputs;
                }

                return true;
            }
            catch (Exception ex)
            {
                // On any exception, 2 is written to REGLERFREIGABE before the run is marked
                // EXCEPTION and inactive.
                WriteComObject(ComObjectType.REGLERFREIGABE, 2);
                MessfahrtStop(MovementStatus.EXCEPTION);
                MovementMode = MovementMode.NormalStop;
                MovementActive = false;
                LogEvent("DoMessfahrt - Aborted due to exception!", 25, true , Logger.LogType.Error, ex);
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Widens the software end switches with the same max(100000, 2·|position|) rule as the
        /// measurement run, then writes 16 to IDENTCONTROL; the stop path writes 0.
        /// </summary>
        private void MotorEinmessen()
        {
            double swendmax = Math.Max(100000, Math.Abs(GetComObjectValue<double>(ComObjectType.POSACTUAL)) * 2);
            WriteComObject(ComObjectType.SWENDSWITCHMINIMUMH, -swendmax);
            WriteComObject(ComObjectType.SWENDSWITCHMAXIMUMH, swendmax);

            WriteComObject(ComObjectType.IDENTCONTROL, 16);
        }

        /// <summary>
        /// Acts only while the torque setpoint is 0. When |speed| is at least 60 and still rising
        /// against the previous sample, it writes 1 &lt;&lt; 1 = 2 to REGLERFREIGABE and records
        /// whether the speed was negative.
        /// </summary>
        private void CheckDrehmoment()
        {
            if (GetComObject(ComObjectType.DREHMOMENTSOLLWERT).Value == 0)
            {
                double speed = GetComObject(ComObjectType.SPEEDACTUAL).dValue;
                double speedabs = Math.Abs(speed);
                if (speedabs >= 60 && LastActualSpeed >= 0 && speedabs > LastActualSpeed)
                {
                    ComObjects[ComObjectType.REGLERFREIGABE].WriteKObject(1 << 1);
                    VerticalDirection = speed < 0;
                }
                // The magnitude is stored for the next comparison, so a value of 70 followed by 80
                // triggers the write.
                LastActualSpeed = speedabs;
            }
        }
        #endregion
    }
}
