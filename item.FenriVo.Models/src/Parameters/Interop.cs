using System;
using System.Collections.Generic;
using item.FenriVo.Models.DataObjects;

namespace item.FenriVo.Models.Parameters.Interop
{
    public class Ethernet
    {
        /// <summary>
        /// Gets or sets the address mode; its low nibble is 1 for a fixed address, 3 for DHCP.
        /// </summary>
        public IntData EthernetConfig { get; set; }
    }

    public class CANOpen
    {
        public IntData TechModule { get; set; }

        public UIntData Baudrate { get; set; }

        public UIntData PositionUnit { get; set; }

        public UIntData SpeedUnit { get; set; }

        public UIntData AccelerationUnit { get; set; }

        public IntData FeedConstantNumerator { get; set; }

        public IntData FeedConstantDivisor { get; set; }
    }

    public class Profibus
    {
        public IntData ConnectionStatus { get; set; }

        public IntData TechModule { get; set; }

        public IntData ProfinetInterface { get; set; }

        public IntData ProfinetPort { get; set; }

        public StringData ProfinetName { get; set; }

        public IntData PositionBaseUnit { get; set; }

        public IntData PositionUnitScale { get; set; }

        public IntData SpeedBaseUnit { get; set; }

        public IntData SpeedUnitScale { get; set; }

        public IntData AccelerationBaseUnit { get; set; }

        public IntData AccelerationUnitScale { get; set; }

        public IntData FeedConstantBaseUnit { get; set; }

        public IntData FeedConstantUnitScale { get; set; }

        public IntData FeedConstantNumerator { get; set; }

        public IntData FeedConstantDivisor { get; set; }

        public BitmaskData OperationMode { get; set; }

        public BitmaskData ProfibusControlWord { get; set; }

        public BitmaskData ProfibusStatusWord { get; set; }
    }

    /// <summary>
    /// A bus telegram as shown in the telegram monitor.
    /// </summary>
    public class Telegram
    {
        public string Text { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }

    public class TelegramEventArgs : EventArgs
    {
        public Telegram ReadTelegram { get; set; }

        public Telegram SendTelegram { get; set; }
    }

    /// <summary>
    /// Standard Profibus telegrams; Telegram1 to Telegram3 are consecutive and carry only
    /// writable parameters.
    /// </summary>
    public enum ProfiBusTelegramType
    {
        Telegram1 = 1,
        Telegram2 = 2,
        Telegram3 = 3,
    }

    /// <summary>
    /// Parameter numbers a telegram slot can carry; any other number is cast from its value.
    /// </summary>
    public enum ProfiBusPNU
    {
        UsePZD = 0,
    }

    /// <summary>
    /// The slots of one telegram, by slot number.
    /// </summary>
    public class TelegramStructure
    {
        public ProfiBusTelegramType TelegramType { get; set; }

        public IDictionary<int, TelegramDataSlot> Structure { get; set; }
    }

    public class TelegramDataSlot
    {
        public int Slot { get; set; }

        public ProfiBusPNU PNU { get; set; }

        public int SubIndex { get; set; }

        public int Offset { get; set; }

        public uint Length { get; set; }

        public string Name { get; set; }
    }

    public class PNUDescription
    {
        public ProfiBusPNU PNU { get; set; }

        public int SubIndex { get; set; }

        public string DisplayName { get; set; }

        public bool IsReadOnly { get; set; }
    }
}
