/*
 * Loads the product catalogs from XML and applies motor, linear unit, gearbox, temperature sensor
 * and limit switch data to the shared ComObjects parameter table. It derives speed limits, the
 * motor current limit and the feed-constant scaling from those values, and it also runs a firmware
 * download. The Set* methods always update the shown name and raise their change event; with
 * OnlyCalculated false they also write the device parameters. Each Send* method calls its Set*
 * counterpart with OnlyCalculated false and then sends a fixed list of objects through
 * SendSObject, so the values must be written before they are sent. SGlobals.FeedConstant and the
 * download counters are state shared between these methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using log4net;
using System.IO;

namespace Item.Ralvitia.ObjectService {
    public partial class ObjectService: IObjectService, IDisposable {

        /// <summary>
        /// load all products
        /// </summary>
        private void LoadProductDataFile() {

            // The main list is read first; the default file is used when that list is missing or
            // has no linear units, even if it holds motors or other products.
            ReadProductDataFile();
            if (itemProducts == null || itemProducts.LinearUnitList.Count == 0)
                ReadDefaultProductDataFile();
            // Custom entries are appended after the catalog entries, so itemProducts must already
            // be set at this point.
            ReadCustomHardwareFiles();
        }

        private void ReadProductDataFile() {
            // Replaces itemProducts as a whole; any earlier lists, custom entries included, are
            // dropped.
            itemProducts = itemProductData.DeserializeFromXML("itemProductList.xml");
        }

        private void ReadCustomHardwareFiles() {

            // Only the list matching each custom file is taken: LinearUnitList from the linear
            // unit file, MotorList from the motor file, and so on; any other lists in that file
            // are ignored.
            itemProductData x = itemProductData.DeserializeFromXML("CustomLinearUnit.xml");
            itemProducts.LinearUnitList.AddRange(x.LinearUnitList);

            x = itemProductData.DeserializeFromXML("CustomMotor.xml");
            itemProducts.MotorList.AddRange(x.MotorList);

            x = itemProductData.DeserializeFromXML("CustomGearbox.xml");
            itemProducts.GearboxUnitList.AddRange(x.GearboxUnitList);

            x = itemProductData.DeserializeFromXML("CustomTempSensor.xml");
            itemProducts.SensorList.AddRange(x.SensorList);

            x = itemProductData.DeserializeFromXML("CustomLimitSwitch.xml");
            itemProducts.LimitSwitchList.AddRange(x.LimitSwitchList);
        }


        /// <summary>
        /// speedLimit is the motor speed limit times the feed constant divided by 60, cut to an
        /// integer; for example 3000 * 10 / 60 = 500.
        /// </summary>
        private void SetDrehzahlGrenze(bool CanGoUp = false) { //Sollen die Drehzahlgrenzen hochgesetzt werden duerfen

            //Maximale Ist-Geschwindigkeit in m/s
            int speedLimit = (int)((ComObjects[ComObjectType.MOTORDREHZAHLGRENZE].GetValue() * SGlobals.FeedConstant) / 60.0);

            //Maximal erlaubter Wert für Sollgeschwindigkeit
            int maximalsp_soll = (int)ComObjects[ComObjectType.LMUMAXIMUMSPEED].GetValue();

            // 100 is kept when neither a motor nor a linear unit is selected. With both selected
            // the smaller limit wins, for example min(500, 400) = 400. With only a linear unit its
            // maximum is used, and with only a motor speedLimit is used. The gearbox test (>= 0)
            // is part of the first two branches.
            int soll_ist_Ratio = 100;
            if (ComObjects[ComObjectType.PRODNOMOTOR].Value > 0 && ComObjects[ComObjectType.PRODNOLINEARUNIT].Value > 0 && ComObjects[ComObjectType.PRODNOGEARBOX].Value >= 0)
                soll_ist_Ratio = Math.Min(speedLimit, maximalsp_soll);
            else if (ComObjects[ComObjectType.PRODNOLINEARUNIT].Value > 0 && ComObjects[ComObjectType.PRODNOGEARBOX].Value >= 0)
                soll_ist_Ratio = maximalsp_soll;
            else if (ComObjects[ComObjectType.PRODNOMOTOR].Value > 0)
                soll_ist_Ratio = speedLimit;

            //Wenn CanGoUp = true dann werden die Drehzahlgrenzen hochgesetzt. 
            //Wenn CanGoUp = false und der alte Sollindex 'ComObjects[ComObjectType.DREHZAHLGRENZEPOSITIV].GetValue()' größer als
            //der neue Sollindex 'soll_ist_Ratio', dann werden auch die Drehzahlgrenzen heruntergesetzt, damit es keine Fehlermeldung gibt
            if (CanGoUp || ComObjects[ComObjectType.DREHZAHLGRENZEPOSITIV].GetValue() > soll_ist_Ratio) WriteComObject(ComObjectType.DREHZAHLGRENZEPOSITIV, soll_ist_Ratio);
            // Without CanGoUp each limit is only pulled inward: the positive limit is lowered when
            // it is above the ratio, and the negative limit is raised when it is below -ratio.
            // Limits already inside the range stay as they are.
            if (CanGoUp || ComObjects[ComObjectType.DREHZAHLGRENZENEGATIV].GetValue() < -soll_ist_Ratio) WriteComObject(ComObjectType.DREHZAHLGRENZENEGATIV, -soll_ist_Ratio);
            // The overspeed guard is always written, 10 % above the ratio, for example 400 * 1.1 =
            // 440.
            WriteComObject(ComObjectType.DURCHDREHSCHUTZ, soll_ist_Ratio * 1.1);
        }


        /// <summary>
        /// Torque on the motor side is the linear unit's maximum torque divided by the gear
        /// reduction. The requested current is lowered only when it would give more torque than
        /// that. Example: 10 Nm / 5 = 2 Nm; with a torque constant of 0.5 and 6 A, 3 Nm &gt; 2 Nm,
        /// so 2 / 0.5 = 4 A is written. A torque limit of 0 or below leaves the current unchanged.
        /// </summary>
        private void SetMotorMaxCurrent(double Max_A) {
            double torqueLimitMotor = Get(ComObjectType.LINEARUNITMAXIMUMTORQUE).GetValue<double>() / Get(ComObjectType.GEARREDUCTION).GetValue<double>();

            double maximum_A;
            double c = Get(ComObjectType.TORQUECONSTANT).GetValue<double>();
            maximum_A = Max_A;
            if (torqueLimitMotor > 0) {
                if (maximum_A * c > torqueLimitMotor) maximum_A = torqueLimitMotor / c;
            }
            WriteComObject(ComObjectType.MOTORMAXCURRENT, maximum_A);
        }

        /// <summary>
        /// Returns true only when OnlyCalculated is false and the encoder selection for the actual
        /// position differs from its previous value. In every path Data gets the current speed
        /// limits, overspeed guard and maximum current back, and MotorChanged fires once.
        /// </summary>
        public bool SetMotorData(MotorData Data, bool OnlyCalculated = true) {
            ComObjects[ComObjectType.CURRENTMOTORNAME].str = Data.Name;
            SGlobals.App.RaiseStateChanged(ComObjectType.CURRENTMOTORNAME);

            if (!OnlyCalculated) {
                WriteComObject(ComObjectType.POLEPAIRS, Data.PolePairs);
                WriteComObject(ComObjectType.MOTOR_PHASEORDER, Data.Direction ? 1 : 0);
                WriteComObject(ComObjectType.MOTORMAXCURRENT, Data.MaximumCurrent_A);
                WriteComObject(ComObjectType.MOTORNOMINALCURRENT, Data.NominalCurrent_A);                    
                WriteComObject(ComObjectType.RESOLVEROFFSET, Data.AngleEncoderOffset);
                WriteComObject(ComObjectType.TEMPSCHWELLE, Data.AnalogTemperatureLimit);
                WriteComObject(ComObjectType.TEMPWARNSCHWELLE, Data.MotorTemperatureWarning);
                WriteComObject(ComObjectType.CURRENTGAIN, Data.CurrentGain);
                WriteComObject(ComObjectType.CURRENTTIME, Data.CurrentTime);
                WriteComObject(ComObjectType.SPEEDACTUALFILTER, Data.SpeedFilter);
                WriteComObject(ComObjectType.MOTORDREHZAHLGRENZE, Data.MaximumSpeed);
                WriteComObject(ComObjectType.TORQUECONSTANT, Data.TorqueConstant);
                // Runs after TORQUECONSTANT and the raw MOTORMAXCURRENT are written, so the clamp
                // uses the new torque constant and may overwrite the current just written.
                SetMotorMaxCurrent(Data.MaximumCurrent_A);

                // Read before any encoder branch writes the selection, so it can be compared with
                // newValue afterwards.
                uint oldValue = (uint)GetComObject(ComObjectType.RESOLVER_SELECTION_ACTUALPOSITION).Value;
                uint newValue;

                // Each known encoder string selects its own enabling and selection values and sets
                // its own numerator and denominator to 1. Any other string, null included, gets
                // the same selection as X2A but its numerator and denominator are not written.
                if (Data.AngleEncoder == "X2A") {
                    newValue = 1;
                    WriteComObject(ComObjectType.RESOLVER_ENABLING, 5);
                    WriteComObject(ComObjectType.RESOLVER_SELECTION_ACTUALPOSITION, 1);
                    WriteComObject(ComObjectType.RESOLVER_SELECTION_KOMMUTIER, 1);
                    WriteComObject(ComObjectType.RESOLVER_NUMERATOR_X2A, 1);
                    WriteComObject(ComObjectType.RESOLVER_DENOMINATOR_X2A, 1);                        
                } else if (Data.AngleEncoder == "X2B") {
                    newValue = 2;
                    WriteComObject(ComObjectType.RESOLVER_ENABLING, 6);
                    WriteComObject(ComObjectType.RESOLVER_SELECTION_ACTUALPOSITION, 2);
                    WriteComObject(ComObjectType.RESOLVER_SELECTION_KOMMUTIER, 2);
                    WriteComObject(ComObjectType.RESOLVER_RESOLUTION, 16);
                    WriteComObject(ComObjectType.HALL_OFFSET, 0);
                    WriteComObject(ComObjectType.HALL_PHASEORDER, Data.Direction ? 1 : 0);
                    WriteComObject(ComObjectType.RESOLVER_SETUP, 0x1000091);
                    WriteComObject(ComObjectType.RESOLVER_NUMERATOR_X2B, 1);
                    WriteComObject(ComObjectType.RESOLVER_DENOMINATOR_X2B, 1);
                    int current = GetComObjectValue<int>(ComObjectType.CONFIGWORD225);
                    current &= ~(0x0100); // always disable calls to rotascan in foc mode
                    WriteComObject(ComObjectType.CONFIGWORD225, current);
                } else if (Data.AngleEncoder == "X10") {
                    newValue = 3;
                    WriteComObject(ComObjectType.RESOLVER_ENABLING, 6);
                    WriteComObject(ComObjectType.RESOLVER_SELECTION_ACTUALPOSITION, 3);
                    WriteComObject(ComObjectType.RESOLVER_SELECTION_KOMMUTIER, 4);
                    WriteComObject(ComObjectType.RESOLVER_NUMERATOR_X10, 1);
                    WriteComObject(ComObjectType.RESOLVER_DENOMINATOR_X10, 1);
                } else {
                    newValue = 1;
                    WriteComObject(ComObjectType.RESOLVER_ENABLING, 5);
                    WriteComObject(ComObjectType.RESOLVER_SELECTION_ACTUALPOSITION, 1);
                    WriteComObject(ComObjectType.RESOLVER_SELECTION_KOMMUTIER, 1);
                }

                // Bits 4, 6 and 7 (mask 0x0D0) are cleared and then set again from the motor's
                // temperature flags; all other bits keep their value. Bit 4 is set when
                // DigitalTemperatureType is false.
                int ioh = ComObjects[ComObjectType.IOHCONTROLBITS].Value;
                ioh &= ~(0x0D0);
                if(!Data.DigitalTemperatureType) ioh |= 0x010;
                if (Data.AnalogTemperature) ioh |= 0x040;
                if(Data.DigitalTemperature) ioh |= 0x080;
                WriteComObject(ComObjectType.IOHCONTROLBITS, ioh);

                // Same read-back and event as the common tail below, but the method returns true
                // so callers know the encoder selection changed.
                if (newValue != oldValue) {
                    // send config & enable commands to ssc, get forced values
                    Data.DrehzahlgrenzePositiv = GetComObjectValue<double>(ComObjectType.DREHZAHLGRENZEPOSITIV);
                    Data.DrehzahlgrenzeNegativ = GetComObjectValue<double>(ComObjectType.DREHZAHLGRENZENEGATIV);
                    Data.Durchdrehschutz = GetComObjectValue<double>(ComObjectType.DURCHDREHSCHUTZ);
                    Data.CalculatedMaximumCurrent_A = GetComObjectValue<double>(ComObjectType.MOTORMAXCURRENT);
                    if (MotorChanged != null) MotorChanged(this, Data);
                    return true;
                }
            } else {
                // In the calculated-only path, only the motor speed limit is stored, with SetValue
                // and a change event; nothing goes through WriteComObject.
                ComObjects[ComObjectType.MOTORDREHZAHLGRENZE].SetValue(Data.MaximumSpeed);
                SGlobals.App.RaiseStateChanged(ComObjectType.MOTORDREHZAHLGRENZE);
            }

            // Reached when OnlyCalculated is true or the encoder selection did not change; it
            // hands the derived values back to MotorChanged listeners.
            Data.DrehzahlgrenzePositiv = GetComObjectValue<double>(ComObjectType.DREHZAHLGRENZEPOSITIV);
            Data.DrehzahlgrenzeNegativ = GetComObjectValue<double>(ComObjectType.DREHZAHLGRENZENEGATIV);
            Data.Durchdrehschutz = GetComObjectValue<double>(ComObjectType.DURCHDREHSCHUTZ);
            Data.CalculatedMaximumCurrent_A = GetComObjectValue<double>(ComObjectType.MOTORMAXCURRENT);
            if (MotorChanged != null) MotorChanged(this, Data);

            return false;
        }

        /// <summary>
        /// The data is applied first, then each motor-related object is sent. SaveData and then
        /// DeviceReset are sent only when the encoder selection changed and SuppressReset is false.
        /// </summary>
        public void SendMotorDataToController(MotorData data, bool SuppressReset = false) {

            bool angleEncoderChanged = SetMotorData(data, false);

            // PRODNOMOTOR is sent with whatever value it already holds; SetMotorData does not
            // change it.
            SendSObject(ComObjectType.PRODNOMOTOR);
            SendSObject(ComObjectType.POLEPAIRS);
            SendSObject(ComObjectType.MOTOR_PHASEORDER);
            SendSObject(ComObjectType.MOTORMAXCURRENT);
            SendSObject(ComObjectType.MOTORNOMINALCURRENT);
            SendSObject(ComObjectType.TORQUECONSTANT);
            SendSObject(ComObjectType.RESOLVEROFFSET);
            SendSObject(ComObjectType.TEMPSCHWELLE);
            SendSObject(ComObjectType.TEMPWARNSCHWELLE);
            SendSObject(ComObjectType.IOHCONTROLBITS);
            SendSObject(ComObjectType.CURRENTGAIN);
            SendSObject(ComObjectType.CURRENTTIME);
            SendSObject(ComObjectType.SPEEDACTUALFILTER);
            SendSObject(ComObjectType.RESOLVER_ENABLING);
            SendSObject(ComObjectType.RESOLVER_SELECTION_ACTUALPOSITION);
            SendSObject(ComObjectType.RESOLVER_SELECTION_KOMMUTIER);
            SendSObject(ComObjectType.RESOLVER_SELECTION_SPEEDRPM);
            SendSObject(ComObjectType.RESOLVER_SETUP);
            SendSObject(ComObjectType.RESOLVER_NUMERATOR_X2A);
            SendSObject(ComObjectType.RESOLVER_DENOMINATOR_X2A);
            SendSObject(ComObjectType.RESOLVER_NUMERATOR_X2B);
            SendSObject(ComObjectType.RESOLVER_DENOMINATOR_X2B);
            SendSObject(ComObjectType.RESOLVER_NUMERATOR_X10);
            SendSObject(ComObjectType.RESOLVER_DENOMINATOR_X10);
            SendSObject(ComObjectType.RESOLVER_RESOLUTION);
            SendSObject(ComObjectType.HALL_OFFSET);
            SendSObject(ComObjectType.HALL_PHASEORDER);

            if (angleEncoderChanged && !SuppressReset) {
                SendDeviceCommandToController(RalvitiaCmd.SaveData);
                SendDeviceCommandToController(RalvitiaCmd.DeviceReset);
            }
        }

        /// <summary>
        /// Always updates the linear unit name and fires LMUChanged at the end. With OnlyCalculated
        /// false it writes all motion parameters, recalculates the security distance, and clamps
        /// the current of the motor that is selected at that moment.
        /// </summary>
        public void SetLinearUnitData(LinearUnitData Data, bool OnlyCalculated = true) {
            ComObjects[ComObjectType.CURRENTLMUNAME].str = Data.Name;
            SGlobals.App.RaiseStateChanged(ComObjectType.CURRENTLMUNAME);

            if (!OnlyCalculated) {
                WriteComObject(ComObjectType.MOTIONTYPE, 1);
                WriteComObject(ComObjectType.FEEDCONSTANT, Data.FeedConstant);
                // TOTALFEEDCONSTANT is the feed constant divided by the gear reduction as they
                // stand in ComObjects, so this line must follow the FEEDCONSTANT write; for
                // example 100 / 5 = 20.
                WriteComObject(ComObjectType.TOTALFEEDCONSTANT, ComObjects[ComObjectType.FEEDCONSTANT].dValue / ComObjects[ComObjectType.GEARREDUCTION].dValue);
                // MOTIONTYPE was set to 1 just before, so SetFeedConstant takes TOTALFEEDCONSTANT
                // as the global feed constant.
                SetFeedConstant();
                WriteComObject(ComObjectType.REFSPEED, Data.LinearIdentSpeed);
                WriteComObject(ComObjectType.SPEEDCONTROLGAIN, Data.SpeedControlGain);
                WriteComObject(ComObjectType.SPEEDCONTROLTIME, Data.SpeedControlTime);
                WriteComObject(ComObjectType.POSCONTROLGAIN, Data.PositionControlGain);
                WriteComObject(ComObjectType.POSCONTROLDEADRANGEPOSH, Data.PositionControlDeadRange);
                // The dead range is symmetric: the negative bound is the negated positive one.
                WriteComObject(ComObjectType.POSCONTROLDEADRANGENEGH, -Data.PositionControlDeadRange);
                WriteComObject(ComObjectType.SCHLEPPFEHLERGRENZEH, Data.MaximumFollowingError); //max. Schleppfehler des Achscontrollers in Positionsinkrementen.
                WriteComObject(ComObjectType.SWENDSWITCHMINIMUMH, Data.MinimumPosition);
                WriteComObject(ComObjectType.SWENDSWITCHMAXIMUMH, Data.MaximumPosition);

                // All four ramp objects, acceleration and deceleration in both directions, get the
                // same maximum acceleration.
                WriteComObject(ComObjectType.DREHZAHLACCELPOS, Data.MaximumAcceleration);
                WriteComObject(ComObjectType.DREHZAHLDECELPOS, Data.MaximumAcceleration);
                WriteComObject(ComObjectType.DREHZAHLACCELNEG, Data.MaximumAcceleration);
                WriteComObject(ComObjectType.DREHZAHLDECELNEG, Data.MaximumAcceleration);

                // Must come before SetMotorMaxCurrent below, which reads LINEARUNITMAXIMUMTORQUE
                // to clamp the current.
                WriteComObject(ComObjectType.LINEARUNITMAXIMUMTORQUE, Data.MaximumTorque);

                CalculateAndSetSecurityDistance();

                // When no motor data is found for the stored product number, the current limit is
                // left unchanged.
                int motorNumber = ComObjects[ComObjectType.PRODNOMOTOR].Value;
                MotorData m = GetMotorData(motorNumber);
                if (m != null) {
                    SetMotorMaxCurrent(m.MaximumCurrent_A);
                }

                WriteComObject(ComObjectType.LMUMAXIMUMSPEED, Data.MaximumSpeed);
                WriteComObject(ComObjectType.LMUMAXIMUMACCEL, Data.MaximumAcceleration);

            } else {
                // Updates the shown limits and feed constants with SetValue and change events
                // only. SetFeedConstant is not called here, so SGlobals.FeedConstant keeps its old
                // value.
                ComObjects[ComObjectType.LMUMAXIMUMSPEED].SetValue(Data.MaximumSpeed);
                SGlobals.App.RaiseStateChanged(ComObjectType.LMUMAXIMUMSPEED);
                ComObjects[ComObjectType.LMUMAXIMUMACCEL].SetValue(Data.MaximumAcceleration);
                SGlobals.App.RaiseStateChanged(ComObjectType.LMUMAXIMUMACCEL);

                ComObjects[ComObjectType.FEEDCONSTANT].SetValue(Data.FeedConstant);
                SGlobals.App.RaiseStateChanged(ComObjectType.FEEDCONSTANT);
                ComObjects[ComObjectType.TOTALFEEDCONSTANT].SetValue(ComObjects[ComObjectType.FEEDCONSTANT].dValue / ComObjects[ComObjectType.GEARREDUCTION].dValue);
                SGlobals.App.RaiseStateChanged(ComObjectType.TOTALFEEDCONSTANT);
            }

            if (LMUChanged != null) LMUChanged(this, Data);
        }

        /// <summary>
        /// Looks up the gearbox by the stored PRODNOGEARBOX number, shows its name, and recomputes
        /// TOTALFEEDCONSTANT from the FEEDCONSTANT and GEARREDUCTION already in ComObjects. It then
        /// updates SGlobals.FeedConstant.
        /// </summary>
        public void SetGearboxData(bool OnlyCalculated = true) {

            int gearNumber = ComObjects[ComObjectType.PRODNOGEARBOX].Value;
            GearboxUnitData g = GetGearboxUnitData(gearNumber);

            ComObjects[ComObjectType.CURRENTGBOXNAME].str = g.Name;
            SGlobals.App.RaiseStateChanged(ComObjectType.CURRENTGBOXNAME);

            SetSObjectRaiseEvent(ComObjectType.TOTALFEEDCONSTANT, ComObjects[ComObjectType.FEEDCONSTANT].dValue / ComObjects[ComObjectType.GEARREDUCTION].dValue);
            SetFeedConstant();
        }

        /// <summary>
        /// #SO send linear unit setup to ssc
        /// </summary>
        /// <param name="Data"></param>
        public void SendLinearUnitDataToController(LinearUnitData Data) {
            // Writes the linear unit parameters first, so every object sent below carries the new
            // values.
            SetLinearUnitData(Data, false);

            SendSObject(ComObjectType.PRODNOLINEARUNIT);
            SendSObject(ComObjectType.PRODNOGEARBOX);
            SendSObject(ComObjectType.MOTIONTYPE);
            SendSObject(ComObjectType.FEEDCONSTANT);
            SendSObject(ComObjectType.TOTALFEEDCONSTANT);
            SendSObject(ComObjectType.GEARREDUCTION);
            SendSObject(ComObjectType.SPEEDCONTROLGAIN);
            SendSObject(ComObjectType.SPEEDCONTROLTIME);
            SendSObject(ComObjectType.POSCONTROLGAIN);
            SendSObject(ComObjectType.POSCONTROLDEADRANGEPOSH);
            SendSObject(ComObjectType.POSCONTROLDEADRANGENEGH);
            SendSObject(ComObjectType.SCHLEPPFEHLERGRENZEH); //max. Schleppfehler des Achscontrollers in Positionsinkrementen.
            SendSObject(ComObjectType.SWENDSWITCHMINIMUMH);
            SendSObject(ComObjectType.SWENDSWITCHMAXIMUMH);
            // Mehrzieldrehzahlsteller (starten, stoppen, richtungsumkehr)
            SendSObject(ComObjectType.DREHZAHLACCELPOS);
            SendSObject(ComObjectType.DREHZAHLDECELPOS);
            SendSObject(ComObjectType.DREHZAHLACCELNEG);
            SendSObject(ComObjectType.DREHZAHLDECELNEG);
            SendSObject(ComObjectType.LINEARUNITMAXIMUMTORQUE);
            // errechnet/abgeleitet
            SendSObject(ComObjectType.SECURITYDISTANCE);
            SendSObject(ComObjectType.DURCHDREHSCHUTZ);
            SendSObject(ComObjectType.DREHZAHLGRENZEPOSITIV);
            SendSObject(ComObjectType.DREHZAHLGRENZENEGATIV);
        }

        /// <summary>
        /// Sends the same motion and limit objects as the linear unit path. SetGearboxData itself
        /// changes only the name and the total feed constant.
        /// </summary>
        public void SendGearboxDataToController() {
            SetGearboxData(false);
            SendSObject(ComObjectType.PRODNOGEARBOX);
            SendSObject(ComObjectType.TOTALFEEDCONSTANT);
            SendSObject(ComObjectType.GEARREDUCTION);
            SendSObject(ComObjectType.POSCONTROLDEADRANGEPOSH);
            SendSObject(ComObjectType.POSCONTROLDEADRANGENEGH);
            SendSObject(ComObjectType.SCHLEPPFEHLERGRENZEH); //max. Schleppfehler des Achscontrollers in Positionsinkrementen.
            SendSObject(ComObjectType.SWENDSWITCHMINIMUMH);
            SendSObject(ComObjectType.SWENDSWITCHMAXIMUMH);
            // Mehrzieldrehzahlsteller (starten, stoppen, richtungsumkehr)
            SendSObject(ComObjectType.DREHZAHLACCELPOS);
            SendSObject(ComObjectType.DREHZAHLDECELPOS);
            SendSObject(ComObjectType.DREHZAHLACCELNEG);
            SendSObject(ComObjectType.DREHZAHLDECELNEG);
            SendSObject(ComObjectType.LINEARUNITMAXIMUMTORQUE);
            // errechnet/abgeleitet
            SendSObject(ComObjectType.SECURITYDISTANCE);
            SendSObject(ComObjectType.DURCHDREHSCHUTZ);
            SendSObject(ComObjectType.DREHZAHLGRENZEPOSITIV);
            SendSObject(ComObjectType.DREHZAHLGRENZENEGATIV);
        }

        /// <summary>
        /// Bit 16 (0x010000) of IOHCONTROLBITS is set for a non-linear sensor and cleared for a
        /// linear one; the other bits are kept. The values are stored with SetSObjectRaiseEvent,
        /// and the temperature curve is not applied here.
        /// </summary>
        public void SetSensorData(TempSensorData Data) {
            int val = GetComObject(ComObjectType.IOHCONTROLBITS).Value;

            if (!Data.IsLinear) {
                val |= 0x010000;
            } else {
                val &= ~0x010000;
            }


            SetSObjectRaiseEvent(ComObjectType.IOHCONTROLBITS, val);
            SetSObjectRaiseEvent(ComObjectType.TEMPRES25, Data.Resistance25);
            SetSObjectRaiseEvent(ComObjectType.TEMPRES100, Data.Resistance100);
            SetSObjectRaiseEvent(ComObjectType.TEMPRESBREAK, Data.WireBreak);
            SetSObjectRaiseEvent(ComObjectType.TEMPRESSHORT, Data.ShortCircuit);

            if (TempSensorChanged != null) TempSensorChanged(this, Data);
        }

        /// <summary>
        /// Uses the same bit 16 rule as SetSensorData but writes through WriteComObject and does
        /// not raise TempSensorChanged.
        /// </summary>
        public void SendSensorDataToController(TempSensorData data) {
            int val = GetComObject(ComObjectType.IOHCONTROLBITS).Value;

            if (!data.IsLinear) {
                val |= 0x010000;
            } else {
                val &= ~0x010000;
            }

            WriteComObject(ComObjectType.IOHCONTROLBITS, val);
            WriteComObject(ComObjectType.TEMPRES25, data.Resistance25);
            WriteComObject(ComObjectType.TEMPRES100, data.Resistance100);
            WriteComObject(ComObjectType.TEMPRESBREAK, data.WireBreak);
            WriteComObject(ComObjectType.TEMPRESSHORT, data.ShortCircuit);

            // For each curve point the pointer is written before that point's resistance and
            // temperature, in the dictionary's enumeration order. An empty curve writes no curve
            // entries.
            foreach (KeyValuePair<int, TempSensorData.TempCurvePoint> p in data.TempCurve) {
                WriteComObject(ComObjectType.TEMPCURVEPOINTER, p.Key);
                WriteComObject(ComObjectType.TEMPCURVEENTRY_R, p.Value.CurveResistance);
                WriteComObject(ComObjectType.TEMPCURVEENTRY_T, p.Value.CurveTemperature);
            }
        }

        /// <summary>
        /// Always updates the name and fires LimitSwitchChanged. Only with OnlyCalculated false is
        /// bit 2 of IOHCONTROLBITS set for an opener or cleared otherwise.
        /// </summary>
        public void SetLimitSwitchData(LimitSwitchData Data, bool OnlyCalculated = true) {
            ComObjects[ComObjectType.CURRENTLIMITSWITCHNAME].str = Data.Name;
            SGlobals.App.RaiseStateChanged(ComObjectType.CURRENTLIMITSWITCHNAME);

            if (!OnlyCalculated) {
                // update limitswitch poer type
                int ioh = ComObjects[ComObjectType.IOHCONTROLBITS].Value;
                if (Data.IsOpener) {
                    ioh = Bit.Set(ioh, 2);
                } else {
                    ioh = Bit.Unset(ioh, 2);
                }
                WriteComObject(ComObjectType.IOHCONTROLBITS, ioh);
            }

            if (LimitSwitchChanged != null) LimitSwitchChanged(this, Data);
        }

        /// <summary>
        /// PRODNOLIMITSWITCH is sent with its existing value, because SetLimitSwitchData does not
        /// change it.
        /// </summary>
        public void SendLimitSwitchDataToController(LimitSwitchData Data) {
            SetLimitSwitchData(Data, false);

            SendSObject(ComObjectType.PRODNOLIMITSWITCH);
            SendSObject(ComObjectType.IOHCONTROLBITS);
        }

        /// <summary>
        /// Resultierenden Übersetzungsquotienten U, gemessen in Drivesteps/Maschinen-Umdrehung bzw. Drivesteps / meter
        /// </summary>
        private void UpdateFeedConstant() {
            // A total feed constant below 0.0001 is replaced by 100 in the object itself. A whole
            // value fc gives the ratio 1/fc, for example 20 gives 1/20. A fractional value gives
            // trunc(10000000 / fc) over 10000000, for example 2.5 gives 4000000/10000000.
            int numerator;
            int denominator;
            ComObject tfc = ComObjects[ComObjectType.TOTALFEEDCONSTANT];

            if (tfc.dValue < 0.0001) tfc.dValue = 100;

            // je zu- od. abnehmende Übersetzung der Uebertragungseinheit
            double fc = tfc.dValue;
            if (fc - (Int32)fc == 0) {
                numerator = 1;
                denominator = (Int32)fc;
            } else {
                denominator = 10000000;
                numerator = (int)(10000000 / fc);
            }

            ComObjects[ComObjectType.POSNUMERATOR].WriteKObject(numerator);
            ComObjects[ComObjectType.POSDENOMINATOR].WriteKObject(denominator);
            // Speed and acceleration use the position ratio with the numerator multiplied by 60,
            // for example 1/20 becomes 60/20. The acceleration objects get the multiplied
            // numerator too.
            numerator *= 60;
            ComObjects[ComObjectType.SPEEDNUMERATOR].WriteKObject(numerator);
            ComObjects[ComObjectType.SPEEDDENOMINATOR].WriteKObject(denominator);
            ComObjects[ComObjectType.ACCELNUMERATOR].WriteKObject(numerator);
            ComObjects[ComObjectType.ACCELDENOMINATOR].WriteKObject(denominator);
        }

        /// <summary>
        /// With MOTIONTYPE 0 the global feed constant is 1. Otherwise it is TOTALFEEDCONSTANT, and
        /// any value below 0.0001, zero and negatives included, becomes 100.
        /// </summary>
        private void SetFeedConstant() {

            // Verschieweg pro Motor-Umdrehung TFC (Transfer Feed Constant), je zu- od. abnehmende Übersetzung der Übertragungseinheit
            SGlobals.FeedConstant = ComObjects[ComObjectType.MOTIONTYPE].Value != 0 ? ComObjects[ComObjectType.TOTALFEEDCONSTANT].dValue : 1;

            if (SGlobals.FeedConstant < 0.0001) {
                SGlobals.FeedConstant = 100;
                return;
            } 
            
            // Only positive infinity is above double.MaxValue, so this caps an infinite feed
            // constant at MaxValue.
            if (SGlobals.FeedConstant > double.MaxValue) SGlobals.FeedConstant = double.MaxValue;
        }

        /// <summary>
        /// Computes FEEDCONSTANT as TOTALFEEDCONSTANT times GEARREDUCTION, the inverse of the
        /// division used elsewhere; for example 20 * 5 = 100. A result below 0.0001 becomes 100,
        /// and the global feed constant is then refreshed.
        /// </summary>
        private void CalculateFeedConstant() {

            // translatorische Endgeschwindigkeit bezoegen auf Lastseite
            // je zu- od. abnehmende Übersetzung der Übertragungseinheit
            double feedConst = (double)ComObjects[ComObjectType.TOTALFEEDCONSTANT].dValue * ComObjects[ComObjectType.GEARREDUCTION].dValue;
            if (feedConst < 0.0001) feedConst = 100;
            ComObjects[ComObjectType.FEEDCONSTANT].dValue = feedConst;
            SGlobals.App.RaiseStateChanged(ComObjectType.FEEDCONSTANT);
            SetFeedConstant();
        }

        /// <summary>
        /// Bit 19 (mask 0x80000) of CONFIGWORD224 is set only when it is clear. Only then are the
        /// word written and the parameters saved, so repeated calls do nothing more.
        /// </summary>
        private void ForceNoPositioningWithoutReference() {
            const int BIT_POLITI = 19;
            int mask = 1 << BIT_POLITI;
            ComObject co_cw224 = GetComObject(ComObjectType.CONFIGWORD224);
            if ((co_cw224.Value & mask) == 0) {
                co_cw224.Value |= mask;
                WriteComObject(ComObjectType.CONFIGWORD224);
                Connection.SaveParams(); // commit change
            }
        }

        /// <summary>
        /// Both masks are forced to 9, and SaveData is sent only when at least one of them had
        /// another value; a second call sends nothing.
        /// </summary>
        private void ForceAngleEncoderLoadAndSaveMasks() {
            bool changed = false;
            if (GetComObjectValue<uint>(ComObjectType.MOTOR_PARAMETER_LOAD_MASK) != 9) {
                WriteComObject(ComObjectType.MOTOR_PARAMETER_LOAD_MASK, 9);
                changed = true;
            }
            if (GetComObjectValue<uint>(ComObjectType.MOTOR_PARAMETER_SAVE_MASK) != 9) {
                WriteComObject(ComObjectType.MOTOR_PARAMETER_SAVE_MASK, 9);
                changed = true;
            }

            if(changed) SendDeviceCommandToController(RalvitiaCmd.SaveData);
        }

        /// <summary>
        /// Only the local status flags change; no value is written or sent.
        /// </summary>
        private void InvalidatePositionData() {
            const int BIT_FLAG_OBJECT_VALID = 0x0100;
            // Relies on the enum values from POSITIONCONTROLWORD to POSITIONTOLERANZZEIT being
            // contiguous; only the valid flag is cleared, other flags are kept.
            for (int i = (int)ComObjectType.POSITIONCONTROLWORD; i <= (int)ComObjectType.POSITIONTOLERANZZEIT; i++) {
                ComObject co = ComObjects[(ComObjectType)i];
                co.Flags &= ~(ComStatusFlags)BIT_FLAG_OBJECT_VALID;
            }
        }

        /// <summary>
        /// Control 0 polls the progress and returns DownloadLineCnt, which is -1 while
        /// FirmwareDownload waits for the device afterwards. A negative Control sets the cancel
        /// flag that the download loops check. A positive Control does nothing, and both non-zero
        /// cases return 0.
        /// </summary>
        public int FirmwareDownloadControl(int Control) {
            if (Control == 0) {
                return DownloadLineCnt;
            } else if (Control < 0) {
                DownloadCancelled = true;
            }
            return 0;
        }

        /// <summary>
        /// Returns 0 on success and the first non-zero result of a connection call on failure. Any
        /// exception inside the try, not only a failed file open, gives -2.
        /// </summary>
        public int FirmwareDownload(string Filename) {
            int ret = 0;

            try {
                DownloadLineCnt = 0;
                DownloadCancelled = false;
                bool checkedBaudrateForced = false;

                using (System.IO.StreamReader sr = new System.IO.StreamReader(Filename)) {
                    // Set only once the file is open; it is cleared after the try in every
                    // outcome.
                    FirmwareDownloadActive = true;

                    // UDP forward mode is switched off again after the try, whatever the
                    // download's result.
                    if (ComDevice == ComDeviceType.UDP) {
                        SGlobals.App.Connection.SetUDPForwardMessageMode(true);
                    }

                    string line;

                    // Read lines from the file until the end of 
                    // the file is reached.
                    while (!DownloadCancelled && (line = sr.ReadLine()) != null) {

                        // The first line goes out as an S0 record after the forward state is
                        // cancelled; every later line goes out as an S-record. Any non-zero result
                        // ends the loop and keeps ret.
                        if (DownloadLineCnt == 0) {
                            // FORWARD Cancel Command - restart I960 forward state machine
                            while (true) {
                                Connection.ClearConnection();  // for RS232
                                ret = Connection.SendForwardCancel();
                                // The retry runs only for RS232 when the cancel returns -1, and
                                // checkedBaudrateForced limits it to one, so there are at most two
                                // attempts. The cancel result is then replaced by the S0 record
                                // result.
                                if(ComDevice != ComDeviceType.RS232 || ret != -1 || checkedBaudrateForced) {
                                    break;
                                }
                                // special call to fix wrong baudrate in ssc
                                Connection.SetBaudrate(9600);
                                Connection.SetBootBaudrate();
                                Connection.SetBaudrate(115200);
                                checkedBaudrateForced = true;
                            }

                            // osp download command
                            if ((ret = Connection.SendS0Record(line)) != 0) {
                                break;
                            }
                        } else {
                            //continue with ssv record
                            if ((ret = Connection.SendSRecord(line)) != 0) {
                                break;
                            }
                        }

                        // Counted only after a line was sent without error, so polling shows the
                        // number of accepted records.
                        DownloadLineCnt++;
                    } // while

                    //
                    // Terminate download, start firmware and wait, until firmware is running
                    //
                    if (DownloadCancelled) {
                        // On cancel the result of the forward cancel becomes the return value.
                        ret = Connection.SendForwardCancel();
                    } else if (ret == 0 && DownloadLineCnt > 0) {
                        // Forward END Command - end of forward messages
                        ret = Connection.SendForwardEnd();

                        // init baudrate
                        if (ComDevice == ComDeviceType.RS232) Connection.SetBaudrate(9600);

                        // The end phase runs only without error and after at least one line; an
                        // empty file sends nothing and returns 0. The wait makes at most 29
                        // one-second attempts, because ++loopCnt < 30, and stops early on cancel
                        // or when GetBoot succeeds. Its outcome does not change ret.
                        int loopCnt = 0;
                        DownloadLineCnt = -1;
                        while (!DownloadCancelled && ++loopCnt < 30) {
                            Thread.Sleep(1000);
                            Connection.Connect(ComDeviceType.AUTO); // reconnect on sio-layer
                            Connection.ClearConnection();  // for RS232

                            if (Connection.GetBoot()) {
                                break;
                            }
                        }
                        // Resets the -1 set for the wait, so polling after the download returns 0.
                        DownloadLineCnt = 0;
                    }
                } // using
            } catch (Exception) {
                ret = -2; // could not open file
            }

            if (ComDevice == ComDeviceType.UDP) {
                Connection.SetUDPForwardMessageMode(false);
            }

            FirmwareDownloadActive = false;
            // GetComObject is called for the three firmware version objects after the download,
            // and the returned objects are not used here.
            GetComObject(ComObjectType.FWVERSION);
            GetComObject(ComObjectType.FWREVISION);
            GetComObject(ComObjectType.FWSUBREVISION);
            return ret;
        }

        /// <summary>
        /// Applies gearbox, then linear unit, then motor, then limit switch in this fixed order,
        /// and writes the fixed PROFINET device name and the default brake, following error, error
        /// management and jog values. Bus factor groups are overwritten only when
        /// OverWriteBusSettings is true. After that the required configuration bit and encoder
        /// masks are enforced, and finally the safety module is applied with SuppressReset passed
        /// through.
        /// </summary>
        public void SetBasicComponentSetup(
            int GearboxProductNumber,
            int LinearUnitProductNumber,
            int MotorProductNumber,
            int TempSensorProductNumber,
            int LimitSwitchProductNumber,
            bool OverWriteBusSettings = false, bool SuppressReset = false) {

            SetNewGearbox(GearboxProductNumber, false);
            SetNewLinearMotionUnit(LinearUnitProductNumber, false);
            SetNewMotor(MotorProductNumber, true);
            SetNewLimitSwitch(LimitSwitchProductNumber);

            WriteProfinetDevicename(ComObjectType.PROFINETNAMEPOINTER, ComObjectType.PROFINETNAMEDATA, "item-device");

            SetDefaultBrakeValues();
            SetDefaultSchleppfehlerValues();
            SetDefaultErrorManagementValues();
            SetDefaultTippSpeed();

            if (OverWriteBusSettings) {
                SetDefaultCANFactorGroup();
                SetDefaultProfiBusFactorGroup();
            }

            DisableBusSystemsAfterReset = true;

            ForceNoPositioningWithoutReference();
            ForceAngleEncoderLoadAndSaveMasks();

            ApplySafetyModule(SuppressReset);
        }

    } // end of ObjectService
}
