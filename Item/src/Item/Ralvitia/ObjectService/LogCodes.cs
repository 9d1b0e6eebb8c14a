namespace Item.Ralvitia.ObjectService
{
    /// <summary>
    /// Log codes of a failed ComObject read or write: 1 the connection failed, 2 the controller
    /// returned an error, 3 the reply was not understood.
    /// </summary>
    public enum EventCode
    {
        ERR_COMOBJECTREAD1 = 0x11,
        ERR_COMOBJECTREAD2 = 0x12,
        ERR_COMOBJECTREAD3 = 0x13,
        ERR_COMOBJECTWRITE1 = 0x14,
        ERR_COMOBJECTWRITE2 = 0x15,
        ERR_COMOBJECTWRITE3 = 0x16
    }

    /// <summary>
    /// Log codes of the connection state machine.
    /// </summary>
    public enum OSErrorCodes
    {
        ComTryConnection = 0x20,
        ComConnectionSuccess = 0x21,
        ComConnectionFailed = 0x22
    }

    /// <summary>
    /// Result of PelmeliaConnection.ReadComObjectFromController: 0 no device or no reply, 1 read,
    /// 2 the controller returned an error, 3 the reply was not understood.
    /// </summary>
    public enum ResponseMessageType
    {
        Failed = 0,
        Success = 1,
        SPIProtocolError = 2,
        SPIProtocolErrorSetMMBitFailed = 3
    }

    /// <summary>
    /// Unit codes of CANSPEEDUNITS (0x608C, default 208) and CANACCELUNITS (0x608E, default 224)
    /// that change the CAN factor group. The code names no values; these (after the defaults) are a
    /// guess.
    /// </summary>
    public enum SpeedUnitTypes : byte
    {
        REVOLUTIONSPERMINUTE = 209
    }

    public enum AccelerationUnitTypes : byte
    {
        UNITSPERSECONDPERSECOND = 225,
        UNITSPERMINUTESQUARED = 226
    }
}
