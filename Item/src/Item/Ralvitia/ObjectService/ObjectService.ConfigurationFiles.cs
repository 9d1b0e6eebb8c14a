/*
 * Loads and saves the service's configuration as iMS/iMD XML files, moves communication objects
 * between the local ComObjects collection and the connected controller, sends device and resolver
 * commands, and looks up product data for motors, linear units, gearboxes, temperature sensors and
 * limit switches. A file load starts in LoadiMSiMDFile, which detects the file version,
 * deserializes it and hands the result to ProcessIMDv1Data or ProcessIMDv2Data. Those two methods
 * wrap their writes in PauseUpdating/ResumeUpdating, then send SaveData, run CheckObjects and
 * clear errors. Saving first refreshes every object from the controller through
 * LoadAllComObjectsFromController. The product lookups all query itemProducts, which
 * ReadDefaultProductDataFile fills from an embedded resource, and return clones so callers never
 * change the shared catalogue.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.XPath;
using Item.Ralvitia.ObjectService.Logger;
using System.Threading;
using System.Diagnostics;

namespace Item.Ralvitia.ObjectService
{
    public partial class ObjectService : IObjectService, IDisposable
    {
        #region methods
        /// <summary>
        /// Makes motion-related objects readable again: the two scaled analog outputs and every
        /// object whose unit is position, speed, acceleration or rotor angle. Each match gets a
        /// state and a unit change event, so listeners can show values in the new units.
        /// </summary>
        private void UpdateMotionObjects()
        {
            foreach (ComObject obj in ComObjects.Values)
            {
                if (obj.ID == ComObjectType.SCALEAOUT0 || obj.ID == ComObjectType.SCALEAOUT1 || obj.UnitType == ComUnitType.POS || obj.UnitType == ComUnitType.POSH || obj.UnitType == ComUnitType.POSMM || obj.UnitType == ComUnitType.ACCEL || obj.UnitType == ComUnitType.SPEEDMMS || obj.UnitType == ComUnitType.SPEED || obj.UnitType == ComUnitType.SPEEDMMS || obj.UnitType == ComUnitType.ROTORANGLE1000)
                {
                    // Only the NOREAD bit is cleared; all other flags on the object stay as they
                    // were.
                    obj.Flags &= ~ComStatusFlags.NOREAD;
                    RaiseStateChanged(obj.ID);
                    RaiseUnitChanged(obj.ID);
                }
            }
            // Runs once after the loop, not once per object.
            SetDrehzahlGrenze(true);
        }

        /// <summary>
        /// Does the same as UpdateMotionObjects for objects with torque, torque scale or torque
        /// change units, but without a follow-up call.
        /// </summary>
        private void UpdateTorqueObjects()
        {
            foreach (ComObject obj in ComObjects.Values)
            {
                if (obj.UnitType == ComUnitType.TORQUE || obj.UnitType == ComUnitType.TORQUESCALE || obj.UnitType == ComUnitType.TORQUECHANGE)
                {
                    obj.Flags &= ~ComStatusFlags.NOREAD;
                    RaiseStateChanged(obj.ID);
                    RaiseUnitChanged(obj.ID);
                }
            }
        }

        /// <summary>
        /// Turns a referencing flag word into a signed method number. Bits 0x01, 0x02, 0x04 and
        /// 0x08 pick the method family and are tested in that order, so the first one set wins. Bit
        /// 0x40 picks between the two variants of a family, and bit 0x20 picks the side. Example:
        /// 0x41 has 0x01 and 0x40 set and 0x20 clear, so it returns -1. A word with none of the
        /// four family bits returns 0.
        /// </summary>
        private int GetReferenzMethode(int ReferenzFlags)
        {
            // Bit 0x01 gives negative results, while the matching 0x02 branches below give the
            // same numbers with a positive sign.
            if ((ReferenzFlags & 0x01) != 0 && (ReferenzFlags & 0x40) == 0)
            {
                if ((ReferenzFlags & 0x20) == 0)
                    return -17; //K16 17, pos. Seite 
                else
                    return -18; //K16 18,   neg. Seite 
            }
            if ((ReferenzFlags & 0x01) != 0 && (ReferenzFlags & 0x40) != 0)
            {
                if ((ReferenzFlags & 0x20) == 0)
                    return -1; //K16 1,  pos. Seite
                else
                    return -2; //K16 2,   neg. Seite
            }
            if ((ReferenzFlags & 0x02) != 0 && (ReferenzFlags & 0x40) == 0)
            {
                if ((ReferenzFlags & 0x20) == 0)
                    return 17; //K16 17,    pos. Seite
                else
                    return 18; //K16 18,   neg. Seite 
            }
            if ((ReferenzFlags & 0x02) != 0 && (ReferenzFlags & 0x40) != 0)
            {
                if ((ReferenzFlags & 0x20) == 0)
                    return 1; //K16 1,  pos. Seite
                else
                    return 2; //K16  2,  neg. Seite
            }
            if ((ReferenzFlags & 0x04) != 0 && (ReferenzFlags & 0x40) == 0)
            {
                if ((ReferenzFlags & 0x20) == 0)
                    return 27; //K16 27,   pos. Seite
                else
                    return 23; //K16 23,    neg. Seite 
            }
            if ((ReferenzFlags & 0x04) != 0 && (ReferenzFlags & 0x40) != 0)
            {
                if ((ReferenzFlags & 0x20) == 0)
                    return 11; //K16 11, Umkehrpunkt pos. Seite
                else
                    return 7; //K16 7,Umkehrpunkt neg. Seite 
            }
            // Bit 0x08 ignores 0x20 and 0x40 and always gives 34.
            if ((ReferenzFlags & 0x08) != 0)
                return 34; //K16  34,Festanschlag und Umkehr pos  Seite
            return 0;
        }

        /// <summary>
        /// Inverse of GetReferenzMethode, building a flag word from a method number. Every result
        /// has either 0x20 or 0x10 set, so an unknown number such as 0 gives 0x10. Example: 11
        /// gives 0x04, 0x10 and 0x40, which is 0x54, and GetReferenzMethode(0x54) returns 11 again.
        /// Several numbers share one word: 8, 10, 12 and 14 all give 0x14, which maps back to 27.
        /// </summary>
        private int GetReferenzFlags(int method)
        {
            int val = 0;
            if ((method == -17 || method == -18 || method == -1 || method == -2))
                val |= 0x01;
            if ((method == 17 || method == 18 || method == 1 || method == 2))
                val |= 0x02;
            if ((method == 23 || method == 27 || method == -23 || method == -27 || method == 7 || method == 11 || method == 8 || method == 10 || method == 12 || method == 14))
                val |= 0x04;
            if ((method == 34))
                val |= 0x08;
            if ((method == 2 || method == 7 || method == 18 || method == 23 || method == -23 || method == 33 || method == -2 || method == -18))
                val |= 0x20;
            else
                val |= 0x10;
            // 32 and 33 set 0x40 without any family bit, so GetReferenzMethode returns 0 for the
            // words they produce.
            if (method == -1 || method == -2 || method == 1 || method == 2 || method == 7 || method == 11 || method == 32 || method == 33)
                val |= 0x40;
            return val;
        }

        #region load current state from ralvitia
        /// <summary>
        /// Reads the whole XML file to choose a deserializer. A root of /item_C_Series with a
        /// Version child marks a version 1 file. An /iMDFile root returns its integer FileVersion
        /// attribute. Anything else, including a missing or non-numeric attribute, returns 999.
        /// Errors from opening the file or parsing the XML are not caught here, so they reach the
        /// caller.
        /// </summary>
        private int IdentifyIMDVersion(string Filename)
        {
            int version = 999;//special value for error while detecting
            using (FileStream fs = File.OpenRead(Filename))
            {
                var xml = System.Xml.Linq.XDocument.Load(fs);
                var item = xml.XPathSelectElement("/item_C_Series/Version");
                if (item != null)
                    return 1;//V109
                item = xml.XPathSelectElement("/iMDFile");
                if (item != null)
                {
                    try
                    {
                        // A missing attribute throws NullReferenceException and bad text throws
                        // FormatException; the empty catch handles both and falls through to 999.
                        int attr = int.Parse(item.Attribute("FileVersion").Value);
                        return attr;
                    }
                    catch
                    {
                        //version attribute not found or wrong format
                    }
                }
            }
            return version;
        }

        /// <summary>
        /// Load and process iMS iMD File and,
        /// retrieve iMS and automatically iMD object from XML, it uses its internal identification mechanism to detet its version
        /// </summary>
        /// <param name="Filename"></param>
        /// <param name="ProductInfo"></param>
        /// <param name="ControllerSettings"></param>
        /// <param name="Positions"></param>
        /// <returns></returns>
        public LogErrorCodes LoadiMSiMDFile(string Filename, bool ProductInfo = true, bool ControllerSettings = true, bool Positions = true)
        {
            // Calls IdentifyIMDVersion, which opens the file separately, before the chosen
            // deserializer reads it again.
            int version = IdentifyIMDVersion(Filename);

            if (version == 999)
            {
                LogEvent("LoadConfigurationFile failed - Version not detected. Defaulting to newest supported version and trying to import.", 10, true, LogType.Warn);
                // Any number other than 1 reaches the default branch, so this value and every
                // unknown version are read with the version 2 format.
                version = 9999999;//Default to newest
            }
            LogErrorCodes code = LogErrorCodes.OK;

            switch (version)
            {
                case 1:
                    {
                        IMDFile_V1 doc;
                        code = IMDFile_V1.DeserializeFromXML(this, Filename, out doc);
                        if (code == LogErrorCodes.OK && doc != null)
                            ProcessIMDv1Data(doc, ProductInfo, ControllerSettings, Positions);
                        break;
                    }
                default:
                    {
                        IMDFile_V2 doc;
                        code = IMDFile_V2.DeserializeFromXML(Filename, out doc);
                        // The project name and comment are taken whenever a document object came
                        // back, even if the result code is not OK.
                        if (doc != null)
                        {
                            ProjectName = doc.Project.name;
                            ProjectComment = doc.Project.comment;
                        }
                        if (code == LogErrorCodes.OK)
                            ProcessIMDv2Data(doc, ProductInfo, ControllerSettings, Positions);
                        break;
                    }
            }
            // Values are pushed to the controller only after a successful load while connected;
            // offline, they stay local.
            if (code == LogErrorCodes.OK && ComStatus == ComStatus.CONNECTED)
            {
                // Writes only objects marked PARAMCHANGED, as SaveConfigurationObjects does below.
                WriteKObjectsToController(ComStatusFlags.PARAMCHANGED);
            }
            return code;
        }

        /// <summary>
        /// Process an iMS iMD object from a version 1 file
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="ProductInfo"></param>
        /// <param name="ControllerSettings"></param>
        /// <param name="Positions"></param>
        public void ProcessIMDv1Data(IMDFile_V1 Data, bool ProductInfo = true, bool ControllerSettings = true, bool Positions = true)
        {
            // Applies a version 1 document, and each of the three flags enables one section.
            // Data.iMD.Project must be non-null, because its name and comment are read
            // unconditionally.
            PauseUpdating();

            if (!string.IsNullOrWhiteSpace(Data.iMD.Project.name))
                ProjectName = Data.iMD.Project.name;
            else
                ProjectName = "FenriVo Project";

            if (!string.IsNullOrWhiteSpace(Data.iMD.Project.comment))
                ProjectComment = Data.iMD.Project.comment;
            else
                ProjectComment = "";

            if (ProductInfo)
            {
                // Version 1 files have no limit switch product number, so 0 is passed in that
                // position.
                SetBasicComponentSetup(Data.iMS.ApplicationParameters.ProductNumber_Gearbox, Data.iMS.ApplicationParameters.ProductNumber_LinearUnit, Data.iMS.ApplicationParameters.ProductNumber_Motor, 0, 0, true, true);
                CalculateFeedConstant();
            }
            if (ControllerSettings)
            {
                foreach (var item in Data.iMS.ComObjects.Values)
                {
                    // Only IDs that Get resolves are applied; unknown IDs in the file are skipped.
                    ComObject obj = Get((ComObjectType)item.ID);
                    if (obj != null)
                    {
                        // Stored values are text and are parsed as integers, so a non-integer
                        // value throws here.
                        obj.Value = int.Parse(item.Value);
                        RaiseStateChanged(obj.ID);
                    }
                }
            }

            if (Positions)
            {
                foreach (var item in Data.iMS.Positions)
                {
                    // Version 1 positions go through the raw writer, while version 2 uses
                    // WritePositionData below.
                    WritePositionDataInternalRaw(item.Index, item);
                }
            }

            // Sent even when all three sections are disabled.
            SendDeviceCommandToController(RalvitiaCmd.SaveData);
            if (ProductInfo || ControllerSettings)
                CheckObjects();
            ResumeUpdating();

            ClearWarningsAndErrors();
        }

        /// <summary>
        /// Process an iMS iMD object from a version 2 file
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="ProductInfo"></param>
        /// <param name="ControllerSettings"></param>
        /// <param name="Positions"></param>
        public void ProcessIMDv2Data(IMDFile_V2 Data, bool ProductInfo = true, bool ControllerSettings = true, bool Positions = true)
        {
            // Applies a version 2 document. The project name and comment go to SGlobals.App here,
            // while LoadiMSiMDFile has already copied them to this instance.
            PauseUpdating();

            if (!string.IsNullOrWhiteSpace(Data.Project.name))
                SGlobals.App.ProjectName = Data.Project.name;
            else
                SGlobals.App.ProjectName = "FenriVo Project";

            if (!string.IsNullOrWhiteSpace(Data.Project.comment))
                SGlobals.App.ProjectComment = Data.Project.comment;
            else
                SGlobals.App.ProjectComment = "";

            if (ProductInfo)
            {

                SetBasicComponentSetup(Data.Shared.ApplicationParameters.ProductNumber_Gearbox,
                    Data.Shared.ApplicationParameters.ProductNumber_LinearUnit,
                    Data.Shared.ApplicationParameters.ProductNumber_Motor, 0,
                    Data.Shared.ApplicationParameters.ProductNumber_LimitSwitch, true, true);
                CalculateFeedConstant();
            }
            if (ControllerSettings)
            {
                ComObjectInfo info = null;
                foreach (var item in Data.iMS.ComObjects)
                {
                    // An object is written only if it has extended info and is a plain, readable,
                    // writable, non-volatile scalar with a nonzero Index that is not in POSL
                    // units. File entries outside these rules are ignored without any message.
                    if (SGlobals.App.ComObjectExInfo.ContainsKey((ComObjectType)item.ID))
                    {
                        info = SGlobals.App.ComObjectExInfo[(ComObjectType)item.ID];
                        if (!info.Flags.HasFlag(ComStatusFlags.ISPART) &&
                        !info.Flags.HasFlag(ComStatusFlags.ISARRAY) &&
                        !info.Flags.HasFlag(ComStatusFlags.POINTER) &&
                        !info.Flags.HasFlag(ComStatusFlags.NOREAD) &&
                        !info.Flags.HasFlag(ComStatusFlags.NOWRITE) &&
                        !info.Flags.HasFlag(ComStatusFlags.READONLY) &&
                        !info.Flags.HasFlag(ComStatusFlags.WRITEONLY) &&
                        !info.Flags.HasFlag(ComStatusFlags.VOLATILE) &&
                        info.OutUnitType != ComUnitType.POSL &&
                        info.Index != 0)
                        {
                            // Assumes the name IDs ILMUNAME1 through ILMUNAME3 lie in one
                            // continuous range of the enum.
                            if (item.ID >= (int)ComObjectType.ILMUNAME1 && item.ID <= (int)ComObjectType.ILMUNAME3)
                            {
                                //only write the device type number to controller
                                //write product name and product version as local value only to avoid rejection caused by wrong formatted data 
                                //from older versions
                                if (item.ID == (int)ComObjectType.ILMUNAME1)
                                    WriteRALVITIAIdentification(item.Value);
                            }
                            else
                                WriteComObject((ComObjectType)item.ID, item.Value);
                        }
                    }
                }
                // Array elements skip the filtering above and are written with their index object,
                // index and value.
                foreach (var item in Data.iMS.ComObjectArrays)
                {
                    WriteComObject((ComObjectType)item.IndexID, item.Index, (ComObjectType)item.ID, item.Value);
                }
                // Both application parameters are written after all object entries, so they take
                // precedence over any entry in the file for the same objects.
                WriteComObject(ComObjectType.TRANSMISSIONPOSITION, Data.Shared.ApplicationParameters.TransmissionPosition);
                WriteComObject(ComObjectType.OFFSETREFPOSH, Data.Shared.ApplicationParameters.OffsetReferencePoint);
            }
            if (Positions)
            {
                foreach (var item in Data.Shared.Positions)
                {
                    // The local position table is updated before each position is written, so it
                    // matches the file even if a controller write fails.
                    SGlobals.PositionData[item.Index] = item;
                    WritePositionData(item.Index, item);
                }
            }
            SendDeviceCommandToController(RalvitiaCmd.SaveData);

            if (ProductInfo || ControllerSettings)
                CheckObjects();
            ResumeUpdating();
            ClearWarningsAndErrors();
        }

        /// <summary>
        /// Save the current state of the service as iMS iMD to an XML file
        /// </summary>
        /// <param name="Filename">Filename to save to</param>
        /// <param name="Version">Version of the file to save</param>
        /// <returns></returns>
        public LogErrorCodes SaveiMSiMDFile(string Filename, int Version = 2)
        {
            //Ensure all objects are present and up to date
            LoadAllComObjectsFromController(true);

            LogErrorCodes code = LogErrorCodes.OK;
            // Version 1 is written through XmlCom and version 2 through IMDFile_V2.
            // LoadAllComObjectsFromController(true) above reads every object and position first,
            // so the file reflects the controller's current state.
            switch (Version)
            {
                case 1:
                    XmlCom com = new XmlCom();
                    code = com.WriteFile(Filename);
                    break;
                case 2:
                    code = IMDFile_V2.SerializeCurrentStateToXML(this, Filename);
                    break;
                default:
                    LogEvent("SaveConfigurationFile failed - Version not supported. Defaulting to newest supported version and saving.", 7, true, LogType.Warn);
                    // An unsupported version is still saved in the version 2 format. On success it
                    // returns IMD_IMS_Write_UnsupportedVersion instead of OK, so the caller learns
                    // the requested format was not used. A failed write returns that failure code
                    // instead.
                    code = IMDFile_V2.SerializeCurrentStateToXML(this, Filename);
                    if (code == LogErrorCodes.OK)
                        return LogErrorCodes.IMD_IMS_Write_UnsupportedVersion;
                    break;
            }
            return code;
        }
        #endregion load current state from ralvitia

        /// <summary>
        /// Refreshes the local objects from the controller. It resolves the product numbers first,
        /// then reads every configuration object, and then reads positions 0 to MAXPOSITIONS-1 if
        /// includePositions is set. It then derives the three feed constants, checks the objects,
        /// raises change events for all of them and clears errors.
        /// </summary>
        public void LoadAllComObjectsFromController(bool includePositions = false)
        {
            PauseUpdating();

            //Retrieve important product data. In normal online mode, we only need the component numbers
            InitializeComObjectsFromControllersProductNumbers();

            ReadKObjectsFromController(ComStatusFlags.NONE);
            if (includePositions)
            {
                for (int i = 0; i < MAXPOSITIONS; i++)
                {
                    ReadPositionData(i);
                }
            }
            // Each feed constant is a ratio of two integer objects read as doubles, for example a
            // denominator of 1000 over a numerator of 10 gives 100. Because the division is in
            // floating point, a zero divisor gives infinity or NaN rather than an exception.
            ComObjects[ComObjectType.TOTALFEEDCONSTANT].SetValue((double)ComObjects[ComObjectType.POSDENOMINATOR].Value / (double)ComObjects[ComObjectType.POSNUMERATOR].Value);
            ComObjects[ComObjectType.CANFEEDCONSTANT].SetValue((double)ComObjects[ComObjectType.CANFEEDCONSTANTNUMERATOR].Value / (double)ComObjects[ComObjectType.CANFEEDCONSTANTDIVISOR].Value);
            ComObjects[ComObjectType.PROFIBUSFEEDCONSTANT].SetValue((double)ComObjects[ComObjectType.PROFIBUSFEEDCONSTANTNUMERATOR].Value / (double)ComObjects[ComObjectType.PROFIBUSFEEDCONSTANTDIVISOR].Value);
            CheckObjects();
            RaiseEventForAllComObjects();
            ResumeUpdating();
            ClearWarningsAndErrors();
        }

        /// <summary>
        /// Writes only the objects flagged PARAMCHANGED.
        /// </summary>
        private void SaveConfigurationObjects()
        {
            WriteKObjectsToController(ComStatusFlags.PARAMCHANGED);
        }
        private void CompareConfigurationObjects()
        {
            CompareKObjectsWithController();
        }

        /// <summary>
        /// Writes back every object marked RESTORE. The flag is cleared before the write, so each
        /// object is written once per marked state.
        /// </summary>
        private void RestoreObjects()
        {
            foreach (ComObject obj in ComObjects.Values)
            {
                if ((obj.Flags & ComStatusFlags.RESTORE) != 0)
                {
                    obj.Flags &= (~ComStatusFlags.RESTORE);
                    obj.WriteKObject();
                }
            }
        }

        /// <summary>
        /// Looks up the object by indexer, so the object type must exist in ComObjects.
        /// </summary>
        public string GetComObjectUnit(ComObjectType ObjectNr)
        {
            return GetUnit(ComObjects[ObjectNr].UnitType);
        }
        /// <summary>
        /// Runs one controller command on the calling thread. Reset, save and both factory-default
        /// commands block for one second before acting.
        /// </summary>
        public void SendDeviceCommandToController(RalvitiaCmd Command)
        {
            LogEvent("Send Controller Command: " + Command.ToString(), 38, false, LogType.Info);
            switch (Command)
            {
                case RalvitiaCmd.DeviceReset:
                    Thread.Sleep(1000);
                    // The status is OFFLINE while the reset runs. Afterwards it becomes CONNECTED,
                    // or TRYCONNECTION with the connection stopped if the reset fails.
                    ComStatus = ComStatus.OFFLINE;
                    if (Connection.Reset())
                    {
                        ComStatus = ComStatus.CONNECTED;
                        if (DisableBusSystemsAfterReset)
                        {
                            DeactivateAllBusSystems();
                            SetClearanceSelector(ReglerFreigabeSelector.DIN5AndPC);
                            // The bus shutdown runs only once per request, because the flag is
                            // cleared after the first successful reset.
                            DisableBusSystemsAfterReset = false;
                        }
                    }
                    else
                    {
                        ComStatus = ComStatus.TRYCONNECTION;
                        OnStopConnection(false);
                    }
                    LogEvent("DeviceReset completed", 28, true, LogType.Success);
                    break;
                case RalvitiaCmd.SaveData:
                    Thread.Sleep(1000);
                    // A failed save is logged as a warning and does not change the connection
                    // status.
                    if (!Connection.SaveParams())
                    {
                        LogEvent("SaveParams failed", 27, true, LogType.Warn);
                        break;
                    }
                    LogEvent("SaveParams completed", 26, true, LogType.Success);
                    break;
                case RalvitiaCmd.DeviceSetFactoryValuesAndReset:
                    Thread.Sleep(1000);
                    ComStatus = ComStatus.OFFLINE;
                    // After Init succeeds, two settings are forced on the controller that the
                    // factory defaults would otherwise leave as they are.
                    if (Connection.Init())
                    {
                        ComStatus = ComStatus.CONNECTED;
                        ForceNoPositioningWithoutReference();
                        ForceAngleEncoderLoadAndSaveMasks();
                    }
                    else
                    {
                        ComStatus = ComStatus.TRYCONNECTION;
                        OnStopConnection(false);
                    }
                    LogEvent("DeviceSetFactoryValuesAndReset completed", 29, true, LogType.Success);
                    break;
                case RalvitiaCmd.SendAllValuesToController:
                    WriteKObjectsToController(ComStatusFlags.NONE);
                    break;
                case RalvitiaCmd.ReadAllValuesFromController:
                    // Reads without positions, because the default argument is false.
                    LoadAllComObjectsFromController();
                    break;
                case RalvitiaCmd.DeviceSetFactoryValuesWithoutCommParas:
                    Thread.Sleep(1000);
                    WriteComObject(ComObjectType.SETDEFAULT, 222);
                    break;
                case RalvitiaCmd.EnableController:
                    WriteComObject(ComObjectType.REGLERFREIGABE, 1);
                    break;
                case RalvitiaCmd.DisableController:
                    WriteComObject(ComObjectType.REGLERFREIGABE, 2);
                    break;
                case RalvitiaCmd.RestoreTempObjectsAndDisconnect:
                    break;
            }
        }

        /// <summary>
        /// Writes the resolver command, then waits up to 5000 ms for the outcome on the three
        /// commands that change parameters. Thread.Sleep blocks the caller before the first await.
        /// Because the method is async void, callers cannot await it, and the log line is written
        /// only after any wait has finished.
        /// </summary>
        public async void SendResolverCommand(ResolverCommand cmd)
        {
            Thread.Sleep(250);
            WriteComObject(ComObjectType.RESOLVER_SENDCOMMAND, (int)cmd);
            switch (cmd)
            {
                case ResolverCommand.SET_POSITION_OFFSET_AND_SAVE_PARAMETERS:
                    await WaitForParametersLoaded(5000);
                    break;
                case ResolverCommand.LOAD_PARAMETERS_AND_INIT_POS:
                    await WaitForParametersLoaded(5000);
                    break;
                case ResolverCommand.FORMAT_RESOLVER_MEMORY:
                    await WaitForParametersDeleted(5000);
                    break;
                default:
                    break;
            }
            LogEvent("Send Resolver Command: " + cmd.ToString(), 39, false, LogType.Info);
        }

        /// <summary>
        /// Looks up the motor by the current PRODNOMOTOR value. If the motor's named temperature
        /// sensor is found, the sensor data is sent before the motor data. An unknown motor sends
        /// nothing.
        /// </summary>
        private void SendMotorObjectsToController(bool SuppressReset = false)
        {
            // GetMotorData also writes five MDATA objects as a side effect.
            MotorData data = GetMotorData(ComObjects[ComObjectType.PRODNOMOTOR].Value);
            if (data != null)
            {
                TempSensorData sensorData = GetTempSensorData(data.SensorName);
                if (sensorData != null)
                {
                    SendSensorDataToController(sensorData);
                }
                SendMotorDataToController(data, SuppressReset);
            }
        }

        /// <summary>
        /// Sends limit switch data only if the current PRODNOLIMITSWITCH number is in the
        /// catalogue.
        /// </summary>
        private void SendLimitSwitchObjectsToController()
        {
            LimitSwitchData data = GetLimitSwitchData(ComObjects[ComObjectType.PRODNOLIMITSWITCH].Value);
            if (data != null)
            {
                SendLimitSwitchDataToController(data);
            }
        }

        /// <summary>
        /// Returns the catalogue gear reduction, or 1.0 when the unit number is not found, so
        /// callers can multiply by the result without a null check.
        /// </summary>
        private double GetGearReduction(int unitnr)
        {
            double rtv = 1.0;
            GearboxUnitData data = GetGearboxUnitData(unitnr);
            if (data != null)
                rtv = data.GearReduction;
            return rtv;
        }

        /// <summary>
        /// Applies catalogue motor and sensor data locally, passing false to SetMotorData, whereas
        /// SendMotorObjectsToController sends them to the controller. The sensor is applied before
        /// the motor.
        /// </summary>
        private void SetMotorObjects()
        {
            //update motor data from local list
            MotorData data = GetMotorData(ComObjects[ComObjectType.PRODNOMOTOR].Value);
            TempSensorData sensorData = data != null ? GetTempSensorData(data.SensorName) : null;
            if (sensorData != null)
            {
                SetSensorData(sensorData);
            }
            if (data != null)
            {
                SetMotorData(data, false);
            }
        }

        private void SendLinearUnitObjectsToController()
        {
            LinearUnitData data = GetLinearUnitData(ComObjects[ComObjectType.PRODNOLINEARUNIT].Value);
            if (data != null)
            {
                SendLinearUnitDataToController(data);
            }
        }

        /// <summary>
        /// After the gearbox data is sent, the local GEARREDUCTION value is set from the catalogue
        /// and GearboxChanged listeners receive the cloned entry.
        /// </summary>
        private void SendGearboxObjectsToController()
        {
            int GearNr = ComObjects[ComObjectType.PRODNOGEARBOX].Value;
            GearboxUnitData data = GetGearboxUnitData(GearNr);
            if (data != null)
            {
                SendGearboxDataToController();
                ComObjects[ComObjectType.GEARREDUCTION].dValue = data.GearReduction;
                GearboxChanged?.Invoke(this, data);
            }
        }

        /// <summary>
        /// Reads the product numbers and key constants from the controller, then applies the
        /// matching catalogue data to local objects in a fixed order: gearbox, linear unit, motor,
        /// limit switch. It ends by recomputing the feed constant, and
        /// LoadAllComObjectsFromController calls it before its bulk read.
        /// </summary>
        private void InitializeComObjectsFromControllersProductNumbers()
        {
            ReadRALVITIAIdentification();
            GetComObject(ComObjectType.SERIALNUMBER);//overwrite local value to initialize dValue

            ComObject prodno1 = GetComObject(ComObjectType.PRODNOGEARBOX);
            ComObject prodno2 = GetComObject(ComObjectType.PRODNOLINEARUNIT);
            ComObject prodno3 = GetComObject(ComObjectType.PRODNOMOTOR);
            ComObject prodno4 = GetComObject(ComObjectType.PRODNOLIMITSWITCH);
            ComObject motorconstant = GetComObject(ComObjectType.TORQUECONSTANT);
            ComObject CANconstant = GetComObject(ComObjectType.CANFEEDCONSTANT);
            ComObject PROFIconstant = GetComObject(ComObjectType.PROFIBUSFEEDCONSTANT);
            ComObject TOTALconstant = GetComObject(ComObjectType.TOTALFEEDCONSTANT);
            ComObject GearReduction = GetComObject(ComObjectType.GEARREDUCTION);
            // The controller's feed constant is the total feed constant times the gear reduction,
            // for example 50 × 5 = 250. If either value is 0.0001 or less, both are reset locally
            // to 100 and 1.0 and the controller gets 100.
            if (TOTALconstant.GetValue<double>() > 0.0001 && GearReduction.GetValue<double>() > 0.0001)
            {
                double feedConstantRotor = TOTALconstant.GetValue<double>() * GearReduction.GetValue<double>();
                WriteComObject(ComObjectType.FEEDCONSTANT, feedConstantRotor);//Write to controller only, do not change local value because this only valid in currently used rotor units
            }
            else
            {
                TOTALconstant.SetValue(100);
                GearReduction.SetValue(1.0);
                WriteComObject(ComObjectType.FEEDCONSTANT, 100.0);
            }
            //Retrieve all current Data from the current online device
            int GearNr = prodno1.Value;
            GearboxUnitData gearData = GetGearboxUnitData(GearNr);
            ComObject GearReductionObject = Get(ComObjectType.GEARREDUCTION);
            //Prepare the retrieved data:
            //Gearbox Data - Retrieve / Write back to controller some values that differ in naming or have to be formatted differently
            if (gearData != null)
            {
                SetGearboxData(true);
                GearReductionObject.dValue = gearData.GearReduction;
                GearboxChanged?.Invoke(this, gearData);
            }
            //Linear Unit Data - Set motion data to all relevant objects
            int UnitNr = prodno2.Value;
            LinearUnitData linearData = GetLinearUnitData(UnitNr);

            //Motor Data - Retrieve / Write back to controller some values that differ in naming or have to be formatted differently
            int MotorNr = prodno3.Value;
            // The motor lookup also writes the MDATA objects, even when the result is used only
            // locally.
            MotorData motordata = GetMotorData(MotorNr);
            //Limit Switch Data - Retrieve / Write back to controller some values that differ in naming or have to be formatted differently
            int LimitswitchNr = prodno4.Value;
            LimitSwitchData limitswitchdata = GetLimitSwitchData(LimitswitchNr);

            if (linearData != null)
                SetLinearUnitData(linearData, true);

            if (motordata != null)
                SetMotorData(motordata, true);

            if (limitswitchdata != null)
                SetLimitSwitchData(limitswitchdata, true);

            CalculateFeedConstant();
        }

        /// <summary>
        /// Empties the local error list, tells the controller to clear errors and warnings, and
        /// then passes the now empty list to ErrorsReported.
        /// </summary>
        public void ClearWarningsAndErrors()
        {
            CurrentErrorCodes.Clear();
            WriteComObject(ComObjectType.CLEARERRORS, 1);
            WriteComObject(ComObjectType.CLEARWARNINGS, 1);
            ErrorsReported?.Invoke(this, CurrentErrorCodes);
        }
        #endregion methods

        /// <summary>
        /// Returns a clone of the first motor with this product number, or null if none is found or
        /// any step throws. As a side effect it writes the motor's nominal current, maximum
        /// current, speed limit, torque constant and angle encoder offset into the MDATA objects
        /// through SGlobals.App. Those writes happen on every call and before the clone is
        /// returned.
        /// </summary>
        public MotorData GetMotorData(int MotorNr)
        {
            try
            {
                var query = from x in itemProducts.MotorList
                            where x.ProductNumber == MotorNr
                            select x;
                if (query.Count() > 0)
                {
                    MotorData data = query.First().Clone();
                    SGlobals.App.WriteComObject(ComObjectType.MDATANOMINALCURRENT, data.NominalCurrent_A);
                    SGlobals.App.WriteComObject(ComObjectType.MDATAMAXCURRENT, data.MaximumCurrent_A);
                    SGlobals.App.WriteComObject(ComObjectType.MDATADREHZAHLGRENZE, data.MaximumSpeed);
                    SGlobals.App.WriteComObject(ComObjectType.MDATATORQUECONSTANT, data.TorqueConstant);
                    SGlobals.App.WriteComObject(ComObjectType.MDATARESOLVEROFFSET, data.AngleEncoderOffset);
                    return data;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike GetMotorData, this writes nothing. It clones the catalogue entry for the current
        /// PRODNOMOTOR value and overwrites the speed limits, the overspeed value and the
        /// calculated maximum current with the current object values.
        /// </summary>
        public MotorData GetCurrentMotorData()
        {
            try
            {
                var query = from x in itemProducts.MotorList
                            where x.ProductNumber == ComObjects[ComObjectType.PRODNOMOTOR].Value
                            select x;
                if (query.Count() > 0)
                {
                    MotorData data = query.First().Clone();
                    data.DrehzahlgrenzePositiv = GetComObjectValue<double>(ComObjectType.DREHZAHLGRENZEPOSITIV);
                    data.DrehzahlgrenzeNegativ = GetComObjectValue<double>(ComObjectType.DREHZAHLGRENZENEGATIV);
                    data.Durchdrehschutz = GetComObjectValue<double>(ComObjectType.DURCHDREHSCHUTZ);
                    data.CalculatedMaximumCurrent_A = GetComObjectValue<double>(ComObjectType.MOTORMAXCURRENT);
                    return data;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The current-product getters from here to GetCurrentLimitSwitchData share one pattern:
        /// they match the product number held in the related PRODNO object, return a clone of the
        /// first match, and return null when nothing matches or an exception occurs, including a
        /// missing ComObjects entry.
        /// </summary>
        public LinearUnitData GetCurrentLMUData()
        {
            try
            {
                var query = from x in itemProducts.LinearUnitList
                            where x.ProductNumber == ComObjects[ComObjectType.PRODNOLINEARUNIT].Value
                            select x;
                if (query.Count() > 0)
                {
                    return query.First().Clone();
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public GearboxUnitData GetCurrentGearboxData()
        {
            try
            {
                var query = from x in itemProducts.GearboxUnitList
                            where x.ProductNumber == ComObjects[ComObjectType.PRODNOGEARBOX].Value
                            select x;
                if (query.Count() > 0)
                {
                    return query.First().Clone();
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public TempSensorData GetCurrentTempSensorData()
        {
            try
            {
                var query = from x in itemProducts.SensorList
                            where x.ProductNumber == ComObjects[ComObjectType.PRODNOTEMPSENSOR].Value
                            select x;
                if (query.Count() > 0)
                {
                    return query.First().Clone();
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public LimitSwitchData GetCurrentLimitSwitchData()
        {
            try
            {
                var query = from x in itemProducts.LimitSwitchList
                            where x.ProductNumber == ComObjects[ComObjectType.PRODNOLIMITSWITCH].Value
                            select x;
                if (query.Count() > 0)
                {
                    return query.First().Clone();
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The lookups by number from here on behave like the current-product getters, but take the
        /// number as an argument.
        /// </summary>
        public TempSensorData GetTempSensorData(int SensorNr)
        {
            try
            {
                var query = from x in itemProducts.SensorList
                            where x.ProductNumber == SensorNr
                            select x;
                if (query.Count() > 0)
                {
                    return query.First().Clone();
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Matches the sensor by exact, case-sensitive name, which is how motor entries refer to
        /// their sensor.
        /// </summary>
        public TempSensorData GetTempSensorData(string SensorName)
        {
            try
            {
                var query = from x in itemProducts.SensorList
                            where x.Name == SensorName
                            select x;
                if (query.Count() > 0)
                {
                    return query.First().Clone();
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }


        public LinearUnitData GetLinearUnitData(int UnitNr)
        {
            try
            {
                var query = from x in itemProducts.LinearUnitList
                            where x.ProductNumber == UnitNr
                            select x;
                if (query.Count() > 0)
                {
                    LinearUnitData data = query.First().Clone();
                    return data;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public GearboxUnitData GetGearboxUnitData(int UnitNr)
        {
            try
            {
                var query = from x in itemProducts.GearboxUnitList
                            where x.ProductNumber == UnitNr
                            select x;
                if (query.Count() > 0)
                {
                    return query.First().Clone();
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public LimitSwitchData GetLimitSwitchData(int UnitNr)
        {
            try
            {
                var query = from x in itemProducts.LimitSwitchList
                            where x.ProductNumber == UnitNr
                            select x;
                if (query.Count() > 0)
                {
                    return query.First().Clone();
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        //################################################################
        //####### Integrated Data                                ###########
        //################################################################

        private void LoadDefaultMinMaxValue()
        {
            try
            {
                using (Stream stream = this.GetType().Assembly.
                    GetManifestResourceStream("ObjectService.DefaultMinMax.xml"))
                {
                    ComObjectMinMax MinMaxData = ComObjectMinMax.DeserializeFromXML(stream);
                    foreach (ComObjectMinMax.MinMaxInfo item in MinMaxData.ComObjects)
                    {
                        if (ComObjects.ContainsKey(item.ID))
                        {
                            ComObject obj = ComObjects[item.ID];
                            if (obj != null)
                                obj.SetMinMax(item.Min, item.Max);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SGlobals.App.LogEvent("Loading default Min/Max file failed", 12, true, LogType.Error, e);
            }
        }

        /// <summary>
        /// Loads the product catalogue from an embedded resource into itemProducts, which every
        /// product lookup in this class queries. If loading fails, the error is logged and
        /// itemProducts keeps its earlier value.
        /// </summary>
        private void ReadDefaultProductDataFile()
        {
            try
            {
                using (Stream stream = this.GetType().Assembly.
                    GetManifestResourceStream("ObjectService.itemProductList.xml"))
                {
                    itemProducts = itemProductData.DeserializeFromXML(stream);
                }
            }
            catch (Exception e)
            {
                SGlobals.App.LogEvent("Loading default ProductData file failed", 13, true, LogType.Error, e);
            }
        }
    }
}
