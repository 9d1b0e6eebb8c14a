using System;
using System.IO.Ports;
using System.Threading;
using LanriRen.AFW.Core.Logging;

namespace TelnoTor
{
    public class SYREMEXDevice
    {
        /// <summary>
        /// Holds the four characters after TYP: in the device reply. GetARSType fills it, and it
        /// stays empty until a call succeeds.
        /// </summary>
        public string ARSType = "";
        /// <summary>
        /// Holds the nine characters after VERSSOFT: in the device reply. GetSWVersion fills it.
        /// </summary>
        public string ARSVersion = "";

        private AfwLogger _logger;
        /// <summary>
        /// Port name last given to SetRS232Port. The value "AUTO" makes TryCommunication try every
        /// serial port the system reports instead of opening a single one.
        /// </summary>
        private string ComPort;
        /// <summary>
        /// Chooses the transport that WriteSer, ReadSer and ClearSer use. With NO, SetKObject and
        /// GetKObject return 0 without sending anything.
        /// </summary>
        private ComDeviceType ComDevice;
        /// <summary>
        /// Guards every exchange. C# lock is re-entrant, so a command method that already holds it
        /// can call WriteSer and ReadSer without blocking, and its request and reply stay one
        /// unbroken exchange.
        /// </summary>
        private object ConnectionLocker = new object();
        /// <summary>
        /// Device error code taken from the last error reply. SetKObject and GetKObject reset it to
        /// 0 first, so GetErrorValue reflects only the latest object access.
        /// </summary>
        private int ErrorValue;

        public SYREMEXDevice()
        {
            _logger = AfwLogger.Create("Communication");
        }

        /// <summary>
        /// Does something only when the name changes. It closes the serial transport and reopens it
        /// on the new port, except for "AUTO", which leaves it closed for TryCommunication to
        /// probe.
        /// </summary>
        public void SetRS232Port(string portname)
        {
            lock (ConnectionLocker)
            {
                if (ComPort != portname)
                {
                    ComPort = portname;
                    SGlobals.App.ser.Close();
                    if (portname != "AUTO")
                        SGlobals.App.ser.Open(portname);
                }
            }
        }

        /// <summary>
        /// Sends the text over the transport that ComDevice selects and returns that transport's
        /// count. For any other ComDevice value nothing is sent and 0 comes back.
        /// </summary>
        public int WriteSer(string buf)
        {
            lock (ConnectionLocker)
            {
                _logger.LogDebug("write", buf);

                int len = 0;
                if (ComDevice == ComDeviceType.RS232)
                {
                    len = SGlobals.App.ser.WriteSer(buf);
                }

                if (ComDevice == ComDeviceType.UDP)
                {
                    len = SGlobals.App.udp.WriteSer(buf);
                }

                if (ComDevice == ComDeviceType.USB)
                {
                    len = SGlobals.App.usb.WriteSer(buf);
                }

                return len;
            }
        }

        /// <summary>
        /// Reads through the selected transport into buf, passing len on unchanged. The command
        /// parsers check the returned count against expected reply lengths. As in WriteSer, an
        /// unmatched ComDevice returns 0 and leaves buf as it was.
        /// </summary>
        public int ReadSer(ref string buf, int len)
        {
            lock (ConnectionLocker)
            {
                int i = 0;
                if (ComDevice == ComDeviceType.RS232)
                {
                    i = SGlobals.App.ser.ReadSer(ref buf, len);
                }

                if (ComDevice == ComDeviceType.UDP)
                {
                    i = SGlobals.App.udp.ReadSer(ref buf, len);
                }

                if (ComDevice == ComDeviceType.USB)
                {
                    i = SGlobals.App.usb.ReadSer(ref buf, len);
                }

                _logger.LogDebug("read", buf);
                return i;
            }
        }

        /// <summary>
        /// Only the RS232 and UDP transports have their buffers cleared; USB gets no call here.
        /// </summary>
        public void ClearSer()
        {
            lock (ConnectionLocker)
            {
                if (ComDevice == ComDeviceType.RS232)
                {
                    SGlobals.App.ser.ClearSer();
                }


                if (ComDevice == ComDeviceType.UDP)
                {
                    SGlobals.App.udp.ClearSer();
                }
            }
        }

        /// <summary>
        /// Closes or shuts down every transport except the chosen one, then records the choice. The
        /// chosen transport itself is not opened here.
        /// </summary>
        public void SetComDevice(ComDeviceType Com)
        {
            lock (ConnectionLocker)
            {
                if (Com != ComDeviceType.RS232)
                {
                    SGlobals.App.ser.Close();
                }

                if (Com != ComDeviceType.UDP)
                {
                    SGlobals.App.udp.Close();
                }

                if (Com != ComDeviceType.USB)
                {
                    SGlobals.App.usb.Shutdown();
                }

                ComDevice = Com;
            }
        }

        /// <summary>
        /// The BAUD command goes out before the local port changes speed, so the request and its
        /// acknowledgment both use the old rate. The local rate changes only on OK!; otherwise both
        /// sides keep the old speed.
        /// </summary>
        public bool SetBaudrate(int Baudrate)
        {
            lock (ConnectionLocker)
            {
                if (!SendBaudrate(Baudrate))
                {
                    return false;
                }

                SerCom._serialPort.BaudRate = Baudrate;
                return true;
            }
        }

        public int GetErrorValue()
        {
            return ErrorValue;
        }

        /// <summary>
        /// The first 12 characters of the reply must be APPLICATION followed by a carriage return.
        /// Any shorter reply gives false.
        /// </summary>
        public bool GetBoot()
        {
            lock (ConnectionLocker)
            {
                string buf = "BOOT?\r";
                WriteSer(buf);
                ReadSer(ref buf, 9);
                if (buf.Length >= 12 && buf.Substring(0, 12) == "APPLICATION\r")
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Expects a 9-character reply: TYP:, four characters and a terminator. The four characters
        /// after TYP: go into ARSType.
        /// </summary>
        public bool GetARSType()
        {
            lock (ConnectionLocker)
            {
                string buf = "TYP?\r";
                WriteSer(buf);
                if (ReadSer(ref buf, 9) == 9 && buf.Substring(0, 4) == "TYP:")
                {
                    ARSType = buf.Substring(4, 4);
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// A 19-character reply is VERSSOFT: (9 characters), then the 9-character version kept in
        /// ARSVersion, then the terminator.
        /// </summary>
        public bool GetSWVersion()
        {
            lock (ConnectionLocker)
            {
                string buf = "VERSSOFT?\r";
                WriteSer(buf);
                if (ReadSer(ref buf, 19) == 19 && "VERSSOFT:" == buf.Substring(0, 9))
                {
                    ARSVersion = buf.Substring(9, 9);
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Sends BAUD followed by the rate in decimal, for example BAUD115200 and a carriage
        /// return. It succeeds when the reply starts with OK!.
        /// </summary>
        public bool SendBaudrate(int Baudrate)
        {
            lock (ConnectionLocker)
            {
                string buf = string.Format("BAUD{0}\r", Baudrate);
                WriteSer(buf);
                ReadSer(ref buf, 4);
                if (buf.Substring(0, 3) == "OK!")
                {
                    return true;
                }

                return false;
            }
        }

        public bool SaveParams()
        {
            lock (ConnectionLocker)
            {
                string buf = "SAVE!\r";
                WriteSer(buf);
                // Waits three seconds after SAVE! before reading. Success needs a 6-character
                // reply that starts with DONE.
                Thread.Sleep(3000);
                if (ReadSer(ref buf, 6) == 6 && buf.Substring(0, 5) == "DONE.")
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Sends RESET!, waits five seconds and returns the count the read produces. The reply text
        /// itself is discarded.
        /// </summary>
        public int Reset()
        {
            lock (ConnectionLocker)
            {
                string buf = "";
                string buf1 = "RESET!\r";
                WriteSer(buf1);
                Thread.Sleep(5000);
                return ReadSer(ref buf, 1024);
            }
        }

        /// <summary>
        /// Same steps as Reset, with INIT! as the command.
        /// </summary>
        public int Init()
        {
            lock (ConnectionLocker)
            {
                string buf = "";
                string buf1 = "INIT!\r";
                WriteSer(buf1);
                Thread.Sleep(5000);
                return ReadSer(ref buf, 1024);
            }
        }

        /// <summary>
        /// Builds "=", the index as 4 hex digits, the subindex as 2, a colon, then the value. For
        /// Index 0x2000, SubIndex 3, Value 0x1234 and DataType 2 the request is =200003:1234 plus a
        /// carriage return. Returns 0 when nothing is read, 1 when the echo confirms, 2 on an error
        /// reply with its code in ErrorValue, and 3 otherwise.
        /// </summary>
        private int SetSDOValue(ushort Index, byte SubIndex, int Value, int DataType)
        {
            lock (ConnectionLocker)
            {
                string buf = string.Format("={0:X4}{1:X2}:", Index, SubIndex);
                string buf1;
                // DataType 1 masks the value to one byte (2 digits) and 2 masks it to 16 bits (4
                // digits). Any other value prints all 32 bits as 8 digits, so a negative Value
                // appears in two's complement, for example -1 as FFFFFFFF.
                if (DataType == 1)
                {
                    buf1 = string.Format("{0:X2}\r", (Value & 0xFF));
                }
                else if (DataType == 2)
                {
                    buf1 = string.Format("{0:X4}\r", (Value & 0xFFFF));
                }
                else
                {
                    buf1 = string.Format("{0:X8}\r", (Value));
                }

                buf += buf1;
                int i = WriteSer(buf);
                int rdsz = ReadSer(ref buf, 32);
                if (rdsz == 0)
                {
                    return 0;
                }

                // A reply counts as confirmation only when it has exactly as many characters as
                // were written; only then are the = and ! forms examined.
                if (rdsz == i)
                {
                    byte[] buf2 = null;
                    if (buf.Substring(0, 1) == "=")
                    {
                        // From index 5 the echo holds the subindex digits and then the colon. htol
                        // stops at the colon, so only the two subindex digits are compared.
                        buf2 = System.Text.Encoding.ASCII.GetBytes(buf.Substring(5));
                        if (htol(buf2) == SubIndex)
                        {
                            return 1;
                        }
                    }

                    if (buf.Substring(0, 1) == "!")
                    {
                        // The error code is the hex text that follows "!".
                        buf2 = System.Text.Encoding.ASCII.GetBytes(buf.Substring(1));
                        ErrorValue = (int)htol(buf2);
                        return 2;
                    }
                }

                return 3;
            }
        }

        /// <summary>
        /// Requests ?IIII, or ?IIIISS when the subindex is not 0, and parses an =IIIISS:value
        /// reply. The return codes have the same meaning as in SetSDOValue.
        /// </summary>
        private int GetSDOValue(ushort Index, byte SubIndex, ref int Value, ref int DataType)
        {
            lock (ConnectionLocker)
            {
                string buf;
                if (SubIndex == 0)
                {
                    buf = string.Format("?{0:X4}\r", Index);
                }
                else
                {
                    buf = string.Format("?{0:X4}{1:X2}\r", Index, SubIndex);
                }

                WriteSer(buf);
                int rdlen = ReadSer(ref buf, 10);
                if (rdlen == 0)
                {
                    return 0;
                }

                if (buf.Substring(0, 1) == "=")
                {
                    byte[] buf1 = System.Text.Encoding.ASCII.GetBytes(buf.Substring(5));
                    if (htol(buf1) == SubIndex)
                    {
                        // The value starts after the 8-character prefix =IIIISS:. DataType comes
                        // from the total length: the 8 prefix characters, 2, 4 or 8 hex digits and
                        // the terminator make 11, 13 or 17, mapped to 1, 2 or 4. Any other length
                        // leaves DataType at 0.
                        buf1 = System.Text.Encoding.ASCII.GetBytes(buf.Substring(8));
                        Value = (int)htol(buf1);
                        DataType = 0;
                        if (rdlen == 11)
                        {
                            DataType = 1;
                        }
                        else if (rdlen == 13)
                        {
                            DataType = 2;
                        }
                        else if (rdlen == 17)
                        {
                            DataType = 4;
                        }

                        return 1;
                    }
                }

                if (buf.Substring(0, 1) == "!")
                {
                    byte[] buf1 = System.Text.Encoding.ASCII.GetBytes(buf.Substring(1));
                    ErrorValue = (int)htol(buf1);
                    return 2;
                }

                return 3;
            }
        }

        /// <summary>
        /// Writes OW:NNNN:VVVVVVVV, or OW:k:NNNN:VVVVVVVV with k as one decimal digit when k is not
        /// 0. OK! gives 1. A 12-character reply counts as an error, with the hex code after its
        /// first three characters. An empty read gives 0 and anything else 3.
        /// </summary>
        private int SetKOValue(int Nr, int k, int Value)
        {
            lock (ConnectionLocker)
            {
                string buf;
                if (k == 0)
                {
                    buf = string.Format("OW:{0:X4}:{1:X8}\r", Nr, Value);
                }
                else
                {
                    buf = string.Format("OW:{0:D1}:{1:X4}:{2:X8}\r", k, Nr, Value);
                }

                WriteSer(buf);
                int rdsz = ReadSer(ref buf, 4);
                if (rdsz == 0)
                {
                    return 0;
                }

                if (buf.Substring(0, 3) == "OK!")
                {
                    return 1;
                }

                if (buf.Length == 12)
                {
                    byte[] buf1 = System.Text.Encoding.ASCII.GetBytes(buf.Substring(3));
                    ErrorValue = (int)htol(buf1);
                    return 2;
                }

                return 3;
            }
        }

        /// <summary>
        /// Specifier selects which value is read; the wrappers below use R, N, X and I. The request
        /// is O, the specifier and the number as 4 hex digits, with the k digit inserted when k is
        /// not 0.
        /// </summary>
        private int GetKOValue(char Specifier, int Nr, int k, ref int Value)
        {
            lock (ConnectionLocker)
            {
                string buf;
                if (k == 0)
                {
                    buf = string.Format("O{0}:{1:X4}\r", Specifier, Nr);
                }
                else
                {
                    buf = string.Format("O{0}:{1:D1}:{2:X4}\r", Specifier, k, Nr);
                }

                WriteSer(buf);
                int rdsz = ReadSer(ref buf, 14);
                if (rdsz == 0)
                {
                    return 0;
                }

                // A 14-character answer is NNNN:VVVVVVVV plus a terminator. htol over the whole
                // buffer stops at the colon, so k here receives the echoed number. For example,
                // 0010:0000002A gives 0x10 and, if that equals Nr, a Value of 42.
                if (rdsz == 14 && buf.Substring(4, 1) == ":")
                {
                    byte[] buf1 = System.Text.Encoding.ASCII.GetBytes(buf);
                    k = (int)htol(buf1);
                    if (k == Nr)
                    {
                        buf1 = System.Text.Encoding.ASCII.GetBytes(buf.Substring(5));
                        Value = (int)htol(buf1);
                        return 1;
                    }
                }
                else if (rdsz == 11 && buf.Substring(2, 1) == ":")
                {
                    // An 11-character answer with a colon at index 2 is an error; its code is the
                    // hex text after that colon.
                    byte[] buf1 = System.Text.Encoding.ASCII.GetBytes(buf.Substring(3));
                    ErrorValue = (int)htol(buf1);
                    return 2;
                }

                return 3;
            }
        }

        /// <summary>
        /// Numbers from 0x1000 upward use the SDO form, with k as the subindex and DataSize as its
        /// data type; lower numbers use the OW command. Returns 0 both when no transport is set and
        /// when no reply comes.
        /// </summary>
        public int SetKObject(int Nr, int k, int Value, byte DataSize)
        {
            if (ComDevice == ComDeviceType.NO)
            {
                return 0;
            }

            ErrorValue = 0;
            if (Nr >= 0x1000)
            {
                return SetSDOValue((ushort)Nr, (byte)k, Value, DataSize);
            }

            return SetKOValue(Nr, k, Value);
        }

        public int GetKObject(char Specifier, int Nr, int k, ref int Value)
        {
            if (ComDevice == ComDeviceType.NO)
            {
                return 0;
            }

            ErrorValue = 0;
            if (Nr >= 0x1000)
            {
                int DataSize = 0;
                return GetSDOValue((ushort)Nr, (byte)k, ref Value, ref DataSize);
            }

            // Nr is narrowed to short and k to byte before they widen back to int, so only their
            // low 16 and low 8 bits are sent.
            return GetKOValue(Specifier, (short)Nr, (byte)k, ref Value);
        }

        /// <summary>
        /// A failed read and a value of 0 both return 0. Callers that need to tell them apart use
        /// GetKObject.
        /// </summary>
        public int GetKO(int Nr, int k)
        {
            int value = 0;
            if (GetKOValue('R', Nr, k, ref value) == 1)
            {
                return value;
            }

            return 0;
        }

        public int GetKOLowLimit(int Nr, int k)
        {
            int value = 0;
            if (GetKOValue('N', Nr, k, ref value) == 1)
            {
                return value;
            }

            return 0;
        }

        public int GetKOHighLimit(int Nr, int k)
        {
            int value = 0;
            if (GetKOValue('X', Nr, k, ref value) == 1)
            {
                return value;
            }

            return 0;
        }

        public int GetKOIstwert(int Nr, int k)
        {
            int value = 0;
            if (GetKOValue('I', Nr, k, ref value) == 1)
            {
                return value;
            }

            return 0;
        }

        /// <summary>
        /// Reads object 15 with k 1 through R. Any valid reply counts as the device answering,
        /// whatever the value. TryCommunication and TryRS232Port use this as their probe.
        /// </summary>
        private bool CheckStatus(ref int status)
        {
            return GetKOValue('R', 15, 1, ref status) == 1;
        }

        /// <summary>
        /// Strips a leading &gt; first. OK! maps to 0, FWDERR: followed by five hex digits maps to
        /// that code, and anything else maps to -1.
        /// </summary>
        private int GetFWDError(string buf)
        {
            if (buf[0] == '>')
            {
                buf = buf.Substring(1);
            }

            if (buf.Length >= 4 && buf.Substring(0, 3) == "OK!")
            {
                return 0;
            }

            if (buf.Length >= 12 && buf.Substring(0, 7) == "FWDERR:")
            {
                byte[] errorvalue = System.Text.Encoding.ASCII.GetBytes(buf.Substring(7, 5));
                return (int)htol(errorvalue);
            }

            return -1;
        }

        public int SendS0Record(string S0Record)
        {
            // The carriage return is added only on RS232; UDP and USB frames go out without it.
            string buf = "FWDS:" + S0Record;
            if (ComDevice == ComDeviceType.RS232)
            {
                buf += '\r';
            }

            WriteSer(buf);
            ReadSer(ref buf, 0);
            return GetFWDError(buf);
        }

        public int SendSRecord(string SRecord)
        {
            // The record length goes first as 4 hex digits, so a 20-character record is sent as
            // FWDT:0014 followed by the record.
            string buf = string.Format("{0:X4}", SRecord.Length);
            string bufx = "FWDT:" + buf + SRecord;

            if (ComDevice == ComDeviceType.RS232)
            {
                bufx += '\r';
            }

            WriteSer(bufx);
            ReadSer(ref bufx, 0);
            return GetFWDError(bufx);
        }

        public int SendFWDE()
        {
            string buf = "FWDE";
            if (ComDevice == ComDeviceType.RS232)
            {
                buf += '\r';
            }

            WriteSer(buf);
            ReadSer(ref buf, 0);
            // Only positive device codes are passed on. The -1 for an unrecognized reply becomes
            // 0, the same result as OK!.
            int x = GetFWDError(buf);
            if (x > 0)
            {
                return x;
            }

            return 0;
        }

        public int SendFWDC()
        {
            string buf = "FWDC";
            if (ComDevice == ComDeviceType.RS232)
            {
                buf += '\r';
            }

            WriteSer(buf);
            ReadSer(ref buf, 0);
            return GetFWDError(buf);
        }

        /// <summary>
        /// Opens the port and probes at 9600 baud. If the device answers, it is asked to switch to
        /// 115200, and the result is true either way; the port stays at 9600 if the switch fails.
        /// If there is no answer, a second probe runs at 115200. On failure the port is left open,
        /// and TryCommunication closes it.
        /// </summary>
        private bool TryRS232Port(string portname)
        {
            lock (ConnectionLocker)
            {
                int status = 0;
                SGlobals.App.ser.Open(portname);
                ComDevice = ComDeviceType.RS232;
                SerCom._serialPort.BaudRate = 9600;
                if (CheckStatus(ref status))
                {
                    if (SetBaudrate(115200))
                    {
                        SerCom._serialPort.BaudRate = 115200;
                    }

                    return true;
                }

                SerCom._serialPort.BaudRate = 115200;
                if (CheckStatus(ref status))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Probes USB, then RS232, then UDP; AUTO allows all three. Returns the first transport
        /// that answers CheckStatus. ComDevice is set before each probe so the shared I/O methods
        /// use that transport. When nothing answers, NO is returned while ComDevice keeps the last
        /// transport tried.
        /// </summary>
        public ComDeviceType TryCommunication(ComDeviceType Device)
        {
            lock (ConnectionLocker)
            {
                int status = 0;
                if (Device == ComDeviceType.USB || Device == ComDeviceType.AUTO)
                {
                    ComDevice = ComDeviceType.USB;
                    SGlobals.App.usb.Connect();
                    if (CheckStatus(ref status))
                    {
                        return ComDeviceType.USB;
                    }
                }

                if (Device == ComDeviceType.RS232 || Device == ComDeviceType.AUTO)
                {
                    if (ComPort == "AUTO")
                    {
                        // With AUTO the ports are tried in the order GetPortNames lists them, and
                        // the first that answers is used. The serial transport is closed before
                        // each attempt.
                        string[] com = SerialPort.GetPortNames();
                        foreach (string buf in com)
                        {
                            SGlobals.App.ser.Close();
                            if (TryRS232Port(buf))
                            {
                                return ComDeviceType.RS232;
                            }
                        }
                    }
                    else
                    {
                        if (TryRS232Port(ComPort))
                        {
                            return ComDeviceType.RS232;
                        }
                    }

                    SGlobals.App.ser.Close();
                }

                if (Device == ComDeviceType.UDP || Device == ComDeviceType.AUTO)
                {
                    ComDevice = ComDeviceType.UDP;
                    // Closing before Open reopens the UDP transport even if it was already open.
                    SGlobals.App.udp.Close();
                    SGlobals.App.udp.Open();
                    if (CheckStatus(ref status))
                    {
                        return ComDeviceType.UDP;
                    }
                }

                return ComDeviceType.NO;
            }
        }

        /// <summary>
        /// Parses leading hex digits in upper or lower case and stops at the first NUL or other
        /// character; with no digits it returns 0. "1A:" gives 1, then (1&lt;&lt;4)|10 = 26. More
        /// than 8 digits shift the earliest ones out of the 32-bit result.
        /// </summary>
        private static int htol(byte[] str)
        {
            int ret = 0;
            int i = 0;
            while ((i < str.Length) && (Convert.ToChar(str[i]) != 0))
            {
                int c = str[i++];
                int xor;
                if ((c >= '0') && (c <= '9'))
                {
                    xor = 0x30;
                }
                else if ((c >= 'A') && (c <= 'F'))
                {
                    xor = 0x41 - 10;
                }
                else if ((c >= 'a') && (c <= 'f'))
                {
                    xor = 0x61 - 10;
                }
                else
                {
                    break;
                }

                ret = (ret << 4) | ((c - xor) & 0x0f);
            }

            return (ret);
        }
    }
}
