using System;
using System.Collections.Generic;
using System.Windows;

namespace TelnoTor
{
    /// <summary>
    /// Contract for one drive connection: register access, configuration and product data files,
    /// and firmware download.
    /// </summary>
    public interface IObjectService
    {
        /// <summary>
        /// This event is fired when a register value is changed
        /// </summary>
        event Action<SObject> RegisterChanged;

        /// <summary>
        /// This event is fired when a register unit changes
        /// </summary>
        event Action<SObject> RegisterUnitChanged;

        /// <summary>
        /// This event is fired when the current motor changes
        /// </summary>
        event Action<MotorData> MotorChanged;

        /// <summary>
        /// This event is fired when the current linear unit changes
        /// </summary>
        event Action<LinearUnitData> LMUChanged;

        /// <summary>
        /// This event is fired when the current gearbox changes
        /// </summary>
        event Action<GearboxUnitData> GearboxChanged;

        /// <summary>
        /// This event is fired when the current sensor changes
        /// </summary>
        event Action<TempSensorData> TempSensorChanged;
        event Action<Object> Connected;
        event Action<Object> Disconnected;

        /// <summary>
        /// Lets the owner raise the change notification for one register.
        /// </summary>
        void RaiseStateChanged(ComObjectType objectId);

        void Dispose();

        IdentMOKStatus IdentMOKStatus { get; }
        IdentMOKError IdentMOKError { get; }

        void Disconnect();
        /// <summary>
        /// Opens the connection through the chosen device; IsConnected reports the result.
        /// </summary>
        void Connect(ComDeviceType device);

        bool IsConnected { get; }

        /// <summary>
        /// Register values are delivered through the RegisterChanged event only for subscribed
        /// registers.
        /// </summary>
        void Subscribe(List<SubscriptionRequest> RequestedSubscriptions);
        void Unsubscribe(List<ComObjectType> ComObjectList);
        void Subscribe(SubscriptionRequest RequestedSubscription);
        void Unsubscribe(ComObjectType ComObject);

        SObject[] GetSObjects();
        /// <summary>
        /// Reads the register value from the drive, whereas GetSObject returns the object the
        /// service already holds.
        /// </summary>
        SObject ReadSObject(ComObjectType ObjectNr);
        /// <summary>
        /// Takes only the register number, so the value must first be stored with SetSObjectValue.
        /// </summary>
        void WriteSObject(ComObjectType ObjectNr);
        SObject GetSObject(ComObjectType ObjectNr);

        double GetSObjectValue(ComObjectType ObjectNr);
        void SetSObjectValue(ComObjectType ObjectNr, double Value);

        void ClearWarningsAndErrors();
        void SetObjectType(SObject Object, ComUnitType Type);
        string GetSObjectUnit(ComObjectType ObjectNr);
        void LoadConfigurationFile(string Filenamem, Version supportedVersion);
        void SaveConfigurationFile(string Filename, int FileType, Version FileVersion);
        /// <summary>
        /// Positions are left out unless includePositions is set.
        /// </summary>
        void LoadConfigurationObjects(bool includePositions = false);
        void SaveConfigurationObjects();
        void CompareConfigurationObjects();
        void LoadProductDataFile(string Filename, int Language);
        MotorData GetMotorData(int MotorNr);
        TempSensorData GetTempSensorData(int SensorNr);
        LinearUnitData GetLinearUnitData(int UnitNr);
        GearboxUnitData GetGearboxUnitData(int UnitNr);
        /// <summary>
        /// Returns an int status code instead of throwing an exception.
        /// </summary>
        int FirmwareDownload(string Filename);
        int FirmwareDownloadControl(int Control);

        List<MotorData> GetMotorList();

        List<TempSensorData> GetTempSensorList();

        List<LinearUnitData> GetLinearUnitList();

        List<GearboxUnitData> GetGearboxList();
    }
}
