namespace TelnoTor
{
    /// <summary>
    /// Port setup kinds are plain int constants rather than an enum, so any int is accepted where
    /// these are used; zero means unset.
    /// </summary>
    public class COM
    {
        /// <summary>установка COM-порта - НЕ ОПРЕДЕЛЕНО</summary>
        public const int NO = 0;

        /// <summary>установка COM-порта - RS232</summary>
        public const int RS232 = 1;

        /// <summary>установка COM-порта - UDP</summary>
        public const int UDP = 2;

        /// <summary>установка COM-порта - USB</summary>
        public const int USB = 3;

        /// <summary>установка COM-порта - AUTO</summary>
        public const int AUTO = 4;
    }
}
