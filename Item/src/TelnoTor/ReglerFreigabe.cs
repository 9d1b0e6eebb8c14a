namespace TelnoTor
{
    /// <summary>
    /// Possible values for the RF values
    /// </summary>
    public enum ReglerFreigabe
    {
        /// <summary>
        /// There is a gap from 4 to 32; the motion commands start at 33.
        /// </summary>
        Enabled = 1,
        Disabled = 2,
        ShutdownLastStage = 3,
        StartPositioning = 33,
        StartReferencing = 34,
        StartReversing = 35,
        StopReversing = 36,
        StopPositioning = 37,
        StopReferencing = 38,
        JogForward = 39,
        JogBackwards = 40,

    }
    /// <summary>
    /// Possible values for the RF Selector
    /// </summary>
    public enum ReglerFreigabeSelector
    {
        /// <summary>
        /// Every option includes DIN5; the rest add one more enable source to it.
        /// </summary>
        DIN5 = 0,
        DIN5AndRS232,
        DIN5AndCAN,
        DIN5AndProfibus,
        DIN5AndSercos,
        DIN5AndDeviceNet,
        DIN5AndEthernet
    }

}
