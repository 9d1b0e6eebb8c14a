namespace TelnoTor {
    /// <summary>
    /// Plain holder for one position record's raw values. Each field's comment gives its master or
    /// slave index, and the fields carry no conversion or validation.
    /// </summary>
    public class PositionData {
        /// <summary>
        /// Slave Index 42
        /// </summary>
        public int Controlword;

        /// <summary>
        /// Slave Index 43
        /// </summary>
        public int Statusword;

        /// <summary>
        /// Master Index 36
        /// </summary>
        public int CurrentGain;

        /// <summary>
        /// Slave Index 44
        /// </summary>
        public int Successor;

        /// <summary>
        /// Slave Index 45
        /// </summary>
        public int EndposHigh;

        /// <summary>
        /// Slave Index 46
        /// </summary>
        public int EndposLow;

        /// <summary>
        /// Master Index 30
        /// </summary>
        public int Speed;

        /// <summary>
        /// Master Index 31
        /// </summary>
        public int Endspeed;

        /// <summary>
        /// Master Index 32
        /// </summary>
        public int Accel;

        /// <summary>
        /// Master Index 33
        /// </summary>
        public int Decel;

        /// <summary>
        /// Slave Index 61
        /// </summary>
        public int Restwegtrigger;

        /// <summary>
        /// Slave Index 62
        /// </summary>
        public int Restzeittrigger;

        /// <summary>
        /// Master Index 34
        /// </summary>
        public int StartDelay;

        /// <summary>
        /// Master Index 35
        /// </summary>
        public int JerkFree;

        /// <summary>
        /// Master Index 11
        /// </summary>
        public int Controlword2;

        /// <summary>
        /// Master Index 38
        /// </summary>
        public int TorqueThreshold;

        /// <summary>
        /// Master Index 41
        /// </summary>
        public int ToleranceTime;
    }
}
