/*
 * Numbers device commands explicitly from 0 to 11, so reordering or inserting members leaves the
 * existing values unchanged.
 */
namespace TelnoTor
{
    public enum RalvitiaCmd
    {
        EnableController = 0,
        DisableController = 1,
        DeviceReset = 2,
        SaveData = 3,
        DeviceSetFactoryValuesAndReset = 4,
        SendAllValuesToController = 5,
        RestoreTempObjectsAndDisconnect = 6,
        SendMotorAndTemperatureToController = 7,
        SendLREAndTransmission = 8,
        DeviceSetFactoryValuesWithoutCommParas = 9,
        SendCANFactorGroupToController = 10,
        ClearAllErrors = 11
    }

}
