/*
 * Holds one motion record's settings as plain integer fields with no behaviour of its own; every
 * field starts at zero, including Index and Controlword, since int fields default to it.
 */
namespace Item.Ralvitia.ObjectService
{
    internal class ControllerPositionInfo
    {
        public int Index;
        public int Controlword;
        public int Statusword = 0;
        public int CurrentGain = 0;
        public int Successor = 0;
        public int EndposHigh = 0;
        public int EndposLow = 0;
        public int Speed = 0;
        public int Endspeed = 0;
        public int Accel = 0;
        public int Decel = 0;
        public int TriggerRemainingDistance = 0;
        public int TriggerRemainingTime = 0;
        public int StartDelay = 0;
        public int JerkFree = 0;
        public int Controlword2 = 0;
        public int TorqueThreshold = 0;
        public int ToleranceTime = 0;
    }
}
