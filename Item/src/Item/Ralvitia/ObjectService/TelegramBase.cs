/*
 * Plain data types for decoded telegrams: TelegramData pairs the telegram from the SPS with the
 * one from the controller, and TelegramBase keeps the raw DataString and MagicByte. TelegramE0 and
 * TelegramE1 add the fields of telegrams from the SPS, TelegramF0 the values reported by the
 * controller. Each overrides ToShortString for a one-line summary and ToString for the raw text
 * followed by its fields, one per line.
 */
namespace Item.Ralvitia.ObjectService
{
    public class TelegramData
    {
        public TelegramBase TelegramFromSPS;
        public TelegramBase TelegramFromController;
    }

    public class TelegramBase
    {
        public string DataString { get; set; } = "";
        public byte MagicByte { get; set; }

        /// <summary>
        /// Fallback summary for telegrams without their own fields; shows only the magic byte.
        /// </summary>
        public virtual string ToShortString()
        {
            return $"TelegramBase: Magic Byte '{MagicByte}'";
        }

        public override string ToString()
        {
            return $"Telegram: {DataString}";
        }
    }

    public class TelegramE0 : TelegramBase
    {
        public byte Reserved { get; set; }
        public short ControlWord1 { get; set; }
        public int TargetPosition { get; set; }
        public int Speed { get; set; }
        public int Acceleration { get; set; }

        public override string ToShortString()
        {
            return $"SPS: TargetPosition '{TargetPosition}' Speed '{Speed}' Accel '{Acceleration}'";
        }

        /// <summary>
        /// Raw text, a blank line, then one field per line with CRLF breaks; Reserved and
        /// ControlWord1 are not included.
        /// </summary>
        public override string ToString()
        {
            return $"{DataString}\r\n\r\nTargetPosition '{TargetPosition}'\r\nSpeed '{Speed}'\r\nAccel '{Acceleration}'\r\n";
        }
    }

    public class TelegramE1 : TelegramBase
    {
        public byte Reserved { get; set; }
        public short ControlWord1 { get; set; }
        public int TargetRPM { get; set; }
        public int Acceleration { get; set; }

        public override string ToShortString()
        {
            return $"SPS: TargetRPM '{TargetRPM}' Accel '{Acceleration}'";
        }

        public override string ToString()
        {
            return $"{DataString}\r\n\r\nTargetRPM '{TargetRPM}'\r\nAccel '{Acceleration}'\r\n";
        }
    }

    public class TelegramF0 : TelegramBase
    {
        public byte Mode { get; set; }
        public short StatusWord1 { get; set; }
        public int CurrentPosition { get; set; }
        public int CurrentRPM { get; set; }
        public int EffectiveCurrent { get; set; }
        public int DigitalIO { get; set; }

        public override string ToShortString()
        {
            return $"Ctrl: Mode '{Mode}' Pos '{CurrentPosition}' RPM '{CurrentRPM}' Curr '{EffectiveCurrent}'";
        }

        /// <summary>
        /// StatusWord1 and DigitalIO appear in neither this nor the short form.
        /// </summary>
        public override string ToString()
        {
            return $"{DataString}\r\n\r\nMode '{Mode}'\r\nCurrent Position '{CurrentPosition}'\r\nCurrent RPM '{CurrentRPM}'\r\nEffective Current '{EffectiveCurrent}'\r\n";
        }
    }
}
