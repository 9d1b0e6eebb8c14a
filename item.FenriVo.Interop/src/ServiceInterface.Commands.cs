/*
 * Gives the models controller commands, movement, referencing, component setup, position records,
 * project files, firmware, object access and Profibus telegram structures. Nearly all of them pass
 * through the object service (_objectService), most inside a Run job. Several commands raise
 * ActionCompleted or file events after the library call returns. LoadFromController and
 * OpenFromFile reread all bound data before DataLoaded fires. Position records are converted
 * between the library's PositionInfo, which packs control words and successors, and the model's
 * PositionData. Telegram structures exist only in memory, are created on first request and are
 * guarded by _syncRoot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using item.FenriVo.Interop.DataWrapper;
using item.FenriVo.Models.CommandLine;
using item.FenriVo.Models.DataObjects;
using item.FenriVo.Models.Parameters.Interop;
using item.FenriVo.Models.Positioning;
using Item.Ralvitia.ObjectService;
using OS = Item.Ralvitia.ObjectService;
using Services = item.FenriVo.Services;

namespace item.FenriVo.Interop
{
    /// <summary>
    /// Commands: each Task member runs in order on the scheduler thread.
    /// </summary>
    public partial class ServiceInterface
    {
        /// <summary>
        /// Holds one structure per telegram type, made by GetStructure on first request and edited
        /// by EditTelegramStructure, both under _syncRoot.
        /// </summary>
        private readonly Dictionary<ProfiBusTelegramType, TelegramStructure> _telegramStructures = new Dictionary<ProfiBusTelegramType, TelegramStructure>();

        #region Device commands

        public Task EnableController() { return Run(() => SendDeviceCommand(Services.RalvitiaCmd.EnableController)); }
        public Task DisableController() { return Run(() => SendDeviceCommand(Services.RalvitiaCmd.DisableController)); }
        public Task ApplyPermanently() { return Run(() => SendDeviceCommand(Services.RalvitiaCmd.SaveData)); }
        public Task ApplyBasicConfiguration() { return Run(() => SendDeviceCommand(Services.RalvitiaCmd.SendAllValuesToController)); }
        public Task ApplySafetyModule() { return Run(() => _objectService.ApplySafetyModule()); }
        public Task DeactivateAllBusSystems() { return Run(() => _objectService.DeactivateAllBusSystems()); }
        /// <summary>
        /// Starts the job without handing back its task, so callers such as the CAN unit handlers
        /// in GetCANOpen do not wait for the group to be sent.
        /// </summary>
        public void ApplyCANFactorGroup() { Run(() => _objectService.WriteCANFactorGroup()); }
        public void ClearAllErrors() { Run(() => _objectService.ClearWarningsAndErrors()); }

        public Task SaveToController(bool SuppressMessagebox = false)
        {
            return Run(() => SendDeviceCommand(Services.RalvitiaCmd.SaveData, ControllerAction.Save));
        }

        public Task LoadFromController()
        {
            return Run(() =>
            {
                // Uses the library's command directly rather than SendDeviceCommand, so no
                // ActionCompleted is raised. RefreshAll rereads the bound data before DataLoaded
                // is raised through ToModels.
                _objectService.SendDeviceCommandToController(RalvitiaCmd.ReadAllValuesFromController);
                RefreshAll();
                ToModels(() => DataLoaded?.Invoke());
            });
        }

        public Task ResetController() { return Run(() => SendDeviceCommand(Services.RalvitiaCmd.DeviceReset, ControllerAction.Reset)); }

        public Task ResetControllerDefaults()
        {
            return Run(() => SendDeviceCommand(Services.RalvitiaCmd.DeviceSetFactoryValuesAndReset, ControllerAction.ResetDefaults));
        }

        public Task SaveAndResetController()
        {
            // Save and reset share one Run job, so the reset follows the save within that job.
            // ActionCompleted is raised once, with SaveAndReset, after the reset.
            return Run(() =>
            {
                SendDeviceCommand(Services.RalvitiaCmd.SaveData);
                SendDeviceCommand(Services.RalvitiaCmd.DeviceReset, ControllerAction.SaveAndReset);
            });
        }

        /// <summary>
        /// MapByName turns the Services command into the library's RalvitiaCmd. ActionCompleted is
        /// raised only when an action other than None is given, and only after the library call has
        /// returned.
        /// </summary>
        private void SendDeviceCommand(Services.RalvitiaCmd command, ControllerAction action = ControllerAction.None)
        {
            _objectService.SendDeviceCommandToController(MapByName<RalvitiaCmd>(command));
            if (action != ControllerAction.None)
                ActionCompleted?.Invoke(new ActionEventArgs(action));
        }

        #endregion

        #region Movement, referencing, zero point

        public Task SendMovementCommand(Services.MovementMode Mode, double Position = 0, double Speed = 0, double Acceleration = 0, bool userCommand = false)
        {
            // Position, speed and acceleration default to 0 and are passed to the library as
            // given.
            return Run(() => _objectService.SendMovementCommandToController(MapByName<OS.MovementMode>(Mode), Position, Speed, Acceleration));
        }

        public Task StartReferencingPositive() { return Run(() => _objectService.StartReferencing(ReferenceDirection.POSITIVE)); }
        public Task StartReferencingNegative() { return Run(() => _objectService.StartReferencing(ReferenceDirection.NEGATIVE)); }
        public Task StartReferencingCurrentlySelected() { return Run(() => _objectService.StartReferencing(ReferenceDirection.CURRENTLY_SET)); }
        public Task StartReferencingNoMovement() { return Run(() => _objectService.StartReferencing(ReferenceDirection.NO_MOVEMENT)); }

        public Task SetZeroPoint(double Offset, Services.ReferenceMethod NewRefMethod)
        {
            // Waits for the library's task inside the Run job, so the returned task completes only
            // after the zero point has been set.
            return Run(() => _objectService.SetZeroPoint(Offset, MapByName<OS.ReferenceMethod>(NewRefMethod)).Wait());
        }

        public Task SaveNullPointInEncoder() { return Run(() => _objectService.SendResolverCommand(ResolverCommand.SET_POSITION_OFFSET_AND_SAVE_PARAMETERS)); }
        public Task LoadNullPointFromEncoder() { return Run(() => _objectService.SendResolverCommand(ResolverCommand.LOAD_PARAMETERS_AND_INIT_POS)); }
        public Task DeleteNullPointFromEncoder() { return Run(() => _objectService.SendResolverCommand(ResolverCommand.FORMAT_RESOLVER_MEMORY)); }

        #endregion

        #region Components

        public Task ApplyLinearUnit(int linearUnitNumber, int gearBoxNumber)
        {
            return Run(() =>
            {
                // Sends the linear unit before the gearbox, both in the same job.
                _objectService.SetNewLinearMotionUnit(linearUnitNumber);
                _objectService.SetNewGearbox(gearBoxNumber);
            });
        }

        public Task ApplyMotorData(int motorNumber)
        {
            return Run(() => _objectService.SetNewMotor(motorNumber));
        }

        /// <summary>
        /// Sends the components chosen on the component selection, then loads the project file if
        /// one is given.
        /// </summary>
        public async Task ApplySelectedComponents(string imdFileName)
        {
            // The temperature sensor is not part of the selection: the library's current
            // PRODNOTEMPSENSOR value is passed back unchanged. The selection's values are read
            // when the Run job executes.
            var selection = GetComponentSelection();
            await Run(() => _objectService.SetBasicComponentSetup(selection.SelectedGearBox.Value, selection.SelectedLinearUnit.Value,
                selection.SelectedMotor.Value, _objectService.GetComObjectValue<int>(ComObjectType.PRODNOTEMPSENSOR), selection.SelectedLimitSwitch.Value));
            // Awaited after the component setup, so the file's values are loaded on top of the new
            // components.
            if (!string.IsNullOrEmpty(imdFileName))
                await OpenFromFile(imdFileName);
        }

        /// <summary>
        /// The feed constant recalculates the CAN factor group, which is then sent with it.
        /// </summary>
        public Task SetCANFeedConstant(double feedConstant)
        {
            return Run(() =>
            {
                _objectService.WriteComObject(ComObjectType.CANFEEDCONSTANT, feedConstant);
                _objectService.WriteCANFactorGroup();
            });
        }

        public Task<LogErrorCodes> SetProfibusFeedConstant(double feedConstant)
        {
            // A write that returns false is reported as NotConnected.
            return Run(() => _objectService.WriteComObject(ComObjectType.PROFIBUSFEEDCONSTANT, feedConstant) ? LogErrorCodes.OK : LogErrorCodes.NotConnected);
        }

        public string GetDriverInfo()
        {
            // A USB device is shown with its index, e.g. "USB 0"; any other device with its COM
            // port.
            return string.Format("{0} {1}", _objectService.ComDevice, _objectService.ComDevice == OS.ComDeviceType.USB ? _objectService.USBIndex.ToString() : _objectService.ComPort);
        }

        #endregion

        #region Positions

        public Task<PositionData> GetPositionData(int index)
        {
            return Run(() =>
            {
                var position = _objectService.ReadPositionData(index);
                // A record the library does not return becomes null rather than a model.
                return position != null ? ToModel(position) : null;
            });
        }

        public Task SetPositionData(PositionData data)
        {
            return Run(() => _objectService.WritePositionData(data.Index, ToPositionInfo(data)));
        }

        /// <summary>
        /// The course records (0 to 255); the device library's own records follow them, e.g. 261
        /// for reversing and 264 for a move to a position.
        /// </summary>
        private const int CoursePositions = 256;

        /// <summary>
        /// Reads the controller's course records into the device library's position cache, which
        /// GetModifiedPositions and DeleteAllPositions look at, counting PositionCachePercentage up
        /// to 100. Offline nothing is read and the cache keeps what it holds (e.g. a file's positions).
        /// The records are read downwards, so the position pointer is left at record 0.
        /// </summary>
        private void ReadPositionCache()
        {
            // Reads from record 255 down to 0. The percentage uses integer division: i = 255 gives
            // (256 - 255) * 100 / 256 = 0, i = 128 gives 50, and i = 0 gives 100.
            for (int i = CoursePositions - 1; i >= 0; i--)
            {
                _objectService.ReadPositionData(i);
                var percentage = (CoursePositions - i) * 100 / CoursePositions;
                ToModels(() => _positionCachePercentage.Value = percentage);
            }
        }

        /// <summary>
        /// The course positions the service holds that differ from an empty record.
        /// </summary>
        public Task<IEnumerable<PositionData>> GetModifiedPositions()
        {
            // ToList runs the query inside the Run job, so the cache is read there and not when
            // the caller enumerates the result later.
            return Run(() => ModifiedPositions().Select(ToModel).ToList().AsEnumerable());
        }

        public Task DeletePosition(int index)
        {
            // Writes an empty record: only Index is set, and every other field keeps its default.
            return Run(() => _objectService.WritePositionData(index, new PositionInfo { Index = index }));
        }

        public Task ResetPosition(int index)
        {
            return Run(() => _objectService.WritePositionData(index, new PositionInfo { Index = index }));
        }

        public Task DeleteAllPositions()
        {
            return Run(() =>
            {
                // Writes one empty record for each record the cache shows as modified; records the
                // cache shows as unmodified are not written.
                foreach (var position in ModifiedPositions())
                    _objectService.WritePositionData(position.Index, new PositionInfo { Index = position.Index });
            });
        }

        private IEnumerable<PositionInfo> ModifiedPositions()
        {
            // Keeps course records only; the library's own records, from 256 up, are left out.
            return _objectService.GetPositionDataList().Where(x => x.Index < CoursePositions && IsModified(x));
        }

        private static bool IsModified(PositionInfo position)
        {
            // A record counts as modified when any one of these fields is non-zero; Index is not
            // considered.
            return position.ControlwordInt32 != 0 || position.Controlword2Int32 != 0 || position.Successor != 0 || position.Endpos != 0
                || position.Speed != 0 || position.Endspeed != 0 || position.Accel != 0 || position.Decel != 0
                || position.TriggerRemainingDistance != 0 || position.TriggerRemainingTime != 0 || position.StartDelay != 0
                || position.TorqueThreshold != 0 || position.ToleranceTime != 0 || position.CurrentGain != 0 || position.JerkFree != 0;
        }

        /// <summary>
        /// The positioning-type bits of the first control word. PositioningType1 alone means
        /// relative and PositioningType2 alone relative to target; neither bit, or both bits, reads
        /// as Absolute in ToModel.
        /// </summary>
        private const PositionModeConfig590 Relative = PositionModeConfig590.PositioningType1;
        private const PositionModeConfig590 RelativeToTarget = PositionModeConfig590.PositioningType2;

        /// <summary>
        /// Next1 is the successor (none when the course ends after this record, and in an empty record,
        /// which DeletePosition and ResetPosition write); Next2 is kept in the successor's high word,
        /// plus one, so that 0 means none.
        /// </summary>
        private static PositionData ToModel(PositionInfo position)
        {
            // Successor 0x00050003 gives Next1 = 3 and Next2 = 5 - 1 = 4, and a high word of 0
            // gives no Next2. The start, next and stop signal modes are bits 0-1, 2-3 and 4-5 of
            // the control word.
            var type = position.Controlword & (Relative | RelativeToTarget);
            var next2 = (position.Successor >> 16) & 0xFFFF;
            return new PositionData(position.Index)
            {
                IndexNext1 = position.Controlword2.HasFlag(PositionModeConfig5A3.CourseEndsAfterThisSet) || !IsModified(position) ? (int?)null : position.Successor & 0xFFFF,
                IndexNext2 = next2 == 0 ? (int?)null : next2 - 1,
                Position = position.Endpos,
                Mode = type == Relative ? PositionMode.Relative : type == RelativeToTarget ? PositionMode.RelativeToTarget : PositionMode.Absolute,
                DrivingSpeed = position.Speed,
                FinalVelocity = position.Endspeed,
                Acceleration = position.Accel,
                Deceleration = position.Decel,
                RouteTrigger = position.TriggerRemainingDistance,
                PositionTime = position.TriggerRemainingTime,
                StartDelay = position.StartDelay,
                MaximumTorque = position.TorqueThreshold,
                ToleranceTime = position.ToleranceTime,
                TriggersDigitalOut = position.Controlword2.HasFlag(PositionModeConfig5A3.SetDigitalOutWhenThisActive),
                HasLimitedTorque = position.Controlword2.HasFlag(PositionModeConfig5A3.TorqueParameterMode1),
                TorqueControl = position.Controlword2.HasFlag(PositionModeConfig5A3.TorqueParameterMode2),
                SignalModeStart = (SignalMode)((int)position.Controlword & 3),
                SignalModeNext = (SignalMode)(((int)position.Controlword >> 2) & 3),
                SignalModeStop = (SignalMode)(((int)position.Controlword >> 4) & 3),
            };
        }

        private static PositionInfo ToPositionInfo(PositionData data)
        {
            // Reverses ToModel's packing: start 1, next 2 and stop 0 give 1 | (2 << 2) = 9, and
            // then the positioning-type bit of the mode is added.
            var controlword = (PositionModeConfig590)((int)data.SignalModeStart | ((int)data.SignalModeNext << 2) | ((int)data.SignalModeStop << 4))
                | (data.Mode == PositionMode.Relative ? Relative : data.Mode == PositionMode.RelativeToTarget ? RelativeToTarget : 0);
            // A missing Next1 sets CourseEndsAfterThisSet, which ToModel reads back as no Next1.
            var controlword2 = (data.IndexNext1.HasValue ? 0 : PositionModeConfig5A3.CourseEndsAfterThisSet)
                | (data.TriggersDigitalOut ? PositionModeConfig5A3.SetDigitalOutWhenThisActive : 0)
                | (data.HasLimitedTorque ? PositionModeConfig5A3.TorqueParameterMode1 : 0)
                | (data.TorqueControl ? PositionModeConfig5A3.TorqueParameterMode2 : 0);
            // Next1 = 3 and Next2 = 4 pack to 3 | (5 << 16) = 0x00050003; a missing Next1 packs as
            // 0 in the low word.
            return new PositionInfo
            {
                Index = data.Index,
                Controlword = controlword,
                Controlword2 = controlword2,
                Successor = (data.IndexNext1 ?? 0) | ((data.IndexNext2.HasValue ? data.IndexNext2.Value + 1 : 0) << 16),
                Endpos = data.Position,
                Speed = data.DrivingSpeed,
                Endspeed = data.FinalVelocity,
                Accel = data.Acceleration,
                Decel = data.Deceleration,
                TriggerRemainingDistance = data.RouteTrigger,
                TriggerRemainingTime = data.PositionTime,
                StartDelay = data.StartDelay,
                TorqueThreshold = data.MaximumTorque,
                ToleranceTime = data.ToleranceTime,
            };
        }

        #endregion

        #region Project files and firmware

        public Task OpenFromFile(string fileName, bool ProductInfo = true, bool ControllerSettings = true, bool Positions = true)
        {
            return Run(() =>
            {
                // LoadingStarted and LoadingEnded bracket the library call, and LoadingEnded is
                // also raised when the call throws one of the two caught exception types.
                LoadingStarted?.Invoke(fileName);
                LogErrorCodes result;
                try
                {
                    result = _objectService.LoadiMSiMDFile(fileName, ProductInfo, ControllerSettings, Positions);
                }
                catch (Exception e) when (e is System.Xml.XmlException || e is System.IO.IOException)
                {
                    // A file that is no XML, or cannot be read, throws while its version is detected.
                    result = LogErrorCodes.IMD_IMS_Read_BadFormat;
                }
                LoadingEnded?.Invoke();

                // On success, bound data and the position cache are reread before DataLoaded and
                // ActionCompleted. An unsupported or undetected version raises
                // UnsupportedFileVersion, and any other code raises FileLoadingError.
                if (result == LogErrorCodes.OK)
                {
                    RefreshAll();
                    // Runs after RefreshAll and before DataLoaded, so the pages are told only once
                    // the cache has been read.
                    ReadPositionCache();
                    ToModels(() => DataLoaded?.Invoke());
                    ActionCompleted?.Invoke(new ActionEventArgs(ControllerAction.LoadFile));
                }
                else if (result == LogErrorCodes.IMD_IMS_Read_UnsupportedVersion || result == LogErrorCodes.IMD_IMS_Read_VersionNotDetected)
                    UnsupportedFileVersion?.Invoke();
                else
                    FileLoadingError?.Invoke();
            });
        }

        public async Task ResetAndOpenImdFile(string fileName)
        {
            // Restores factory values only when connected; offline, the file is loaded over the
            // data already held.
            if (IsConnected)
                await ResetControllerDefaults();
            await OpenFromFile(fileName);
        }

        public Task SaveToFile(string fileName)
        {
            return Run(() =>
            {
                if (_objectService.SaveiMSiMDFile(fileName) == LogErrorCodes.OK)
                    ActionCompleted?.Invoke(new ActionEventArgs(ControllerAction.SaveFile));
                else
                    FileSavingError?.Invoke();
            });
        }

        public Task<int> StartFirmwareUpdate(string fileName)
        {
            return Run(() => _objectService.FirmwareDownload(fileName));
        }

        /// <summary>
        /// The number of firmware lines sent so far.
        /// </summary>
        public int GetFirmwareUpdateProgress()
        {
            // Passing 0 queries the progress, and passing -1 (CancelFirmwareUpdate) cancels. Both
            // are called outside Run, so they do not wait behind the download job that
            // StartFirmwareUpdate queued.
            return _objectService.FirmwareDownloadControl(0);
        }

        public void CancelFirmwareUpdate()
        {
            _objectService.FirmwareDownloadControl(-1);
        }

        #endregion

        #region Objects by index and subindex, refresh and subscriptions

        public Task WriteVariableObject(CommandLineInput input)
        {
            return Run(() => _objectService.WriteComObject(input.Index, input.Subindex, 4, input.Value));
        }

        public Task<CommandLineResult> ReadVariableObject(short index, byte subindex)
        {
            return Run(() => GetVariableObject(index, subindex));
        }

        public CommandLineResult GetVariableObject(short index, byte subindex)
        {
            // Calls the library directly, on the caller's thread, unless it is reached through
            // ReadVariableObject.
            return new CommandLineResult { Index = index, Subindex = subindex, Value = _objectService.GetComObjectValue(index, subindex) };
        }

        public Task<double> RefreshObject(DataObject target)
        {
            return Run(() =>
            {
                // The target must be one of the wrappers made by the Bind helpers; any other
                // DataObject throws InvalidCastException here.
                var wrapper = (IDataWrapper)target;
                var source = _objectService.GetComObject(wrapper.ObjectId);
                ReadInto(wrapper, source, true);
                return source.GetValue<double>();
            });
        }

        public Task RefreshObjects(params DataObject[] targets)
        {
            // Refreshes all targets in one Run job, in the order given; a target that is not a
            // wrapper throws at Cast when the list is built.
            return Run(() => targets.Cast<IDataWrapper>().ToList().ForEach(x => Refresh(x)));
        }

        public void Subscribe(DataObject target, int intervalInMS, bool sendHistory)
        {
            // Called without Run, so the request reaches the library on the caller's thread.
            _objectService.Subscribe(new SubscriptionRequest { ComObject = ((IDataWrapper)target).ObjectId, IntervalInMS = intervalInMS, SendHistory = sendHistory });
        }

        public void Unsubscribe(DataObject target)
        {
            _objectService.Unsubscribe(((IDataWrapper)target).ObjectId);
        }

        #endregion

        #region Telegrams and Profibus

        public void SubscribeTelegram() { _objectService.SubscribeToTelegram(); }
        public void UnsubscribeTelegram() { _objectService.UnsubscribeFromTelegram(); }

        private static TelegramEventArgs ToModel(TelegramData telegram)
        {
            return new TelegramEventArgs
            {
                SendTelegram = telegram.TelegramFromSPS != null ? new Telegram { Text = telegram.TelegramFromSPS.ToString() } : null,
                ReadTelegram = telegram.TelegramFromController != null ? new Telegram { Text = telegram.TelegramFromController.ToString() } : null,
            };
        }

        /// <summary>
        /// Reads the Profibus objects again, and the Profinet name when the firmware has Profinet.
        /// </summary>
        public Task RefreshProfibus(bool AlsoProfinet)
        {
            // GetProfibus returns the same model every time, so these are the wrappers the page
            // shows. ProfinetName is added only on request.
            var profibus = GetProfibus();
            var targets = new List<DataObject> { profibus.TechModule, profibus.PositionBaseUnit, profibus.PositionUnitScale, profibus.SpeedBaseUnit,
                profibus.SpeedUnitScale, profibus.AccelerationBaseUnit, profibus.AccelerationUnitScale, profibus.FeedConstantBaseUnit,
                profibus.FeedConstantUnitScale, profibus.FeedConstantNumerator, profibus.FeedConstantDivisor, profibus.OperationMode,
                profibus.ProfibusControlWord, profibus.ProfibusStatusWord };
            if (AlsoProfinet)
                targets.Add(profibus.ProfinetName);
            return RefreshObjects(targets.ToArray());
        }

        public IEnumerable<PNUDescription> GetPossiblePNUs()
        {
            // Builds one entry per ProfiBusPNU member, with sub-index 0 and the member name as
            // display name.
            return Enum.GetValues(typeof(ProfiBusPNU)).Cast<ProfiBusPNU>()
                .Select(pnu => new PNUDescription { PNU = pnu, SubIndex = 0, DisplayName = pnu.ToString() }).ToList();
        }

        public Task<TelegramStructure> GetTelegramStructure(ProfiBusTelegramType telegramType)
        {
            // Served from memory, so nothing is queued with Run.
            return Task.FromResult(GetStructure(telegramType));
        }

        public Task EditTelegramStructure(ProfiBusTelegramType telegramType, int slot, ProfiBusPNU pnu, int subIndex)
        {
            var structure = GetStructure(telegramType);
            TelegramDataSlot dataSlot;
            lock (_syncRoot)
            {
                // A slot is created on its first edit; an existing slot has its PNU, sub-index and
                // name overwritten.
                if (!structure.Structure.TryGetValue(slot, out dataSlot))
                    structure.Structure[slot] = dataSlot = new TelegramDataSlot { Slot = slot };
                dataSlot.PNU = pnu;
                dataSlot.SubIndex = subIndex;
                dataSlot.Name = pnu.ToString();
            }
            // Raised outside the lock, with the shared structure instance itself.
            TelegramStructureChanged?.Invoke(structure);
            return Task.FromResult(0);
        }

        private TelegramStructure GetStructure(ProfiBusTelegramType telegramType)
        {
            lock (_syncRoot)
            {
                TelegramStructure structure;
                // Creates the structure with an empty slot dictionary the first time a telegram
                // type is asked for; after that the same instance is returned.
                if (!_telegramStructures.TryGetValue(telegramType, out structure))
                    _telegramStructures[telegramType] = structure = new TelegramStructure { TelegramType = telegramType, Structure = new Dictionary<int, TelegramDataSlot>() };
                return structure;
            }
        }

        #endregion
    }
}
