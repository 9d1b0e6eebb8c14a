/*
 * Talks to a controller through one of three transports and runs its ASCII request/reply protocol
 * over the selected one. Connect probes USB, RS232 and UDP (in that order for AUTO) by reading
 * status object 15, keeps the first transport that answers and closes the others through
 * SetComDevice. Commands are written and replies read through WriteToSerialPort and
 * ReadFromSerialPort, which dispatch on ComDevice; each takes WriteReadLocker, and the multi-step
 * methods hold it across the whole exchange so threads cannot interleave requests and replies.
 * Object reads and writes use SDO commands for CAN registers and OW/O commands otherwise. They
 * report 0 for no device or no reply, 1 for success, 2 for a controller error code kept in the
 * per-thread ErrorValue, and 3 for an unparsable or unexpected reply or an exception.
 */
using Item.Ralvitia.ObjectService.Logger;
using System;
using System.IO.Ports;
using System.Threading;

namespace Item.Ralvitia.ObjectService
{
    internal class PelmeliaConnection
    {
        /// <summary>
        /// Raised by LogEvent for failed conversions and exceptions during exchanges; the
        /// null-conditional call makes logging a no-op when nobody subscribes.
        /// </summary>
        public event Action<object, LogMessageEventArgs> OnLogMessage;

        /// <summary>
        /// Port name Connect uses for RS232; "AUTO" or blank makes Connect scan the system's ports
        /// and store the one that answered. Guarded by DataLocker rather than WriteReadLocker, so
        /// reading it does not wait for an exchange in progress.
        /// </summary>
        public string ComPort
        {
            get
            {
                lock (DataLocker)
                {
                    return _ComPort;
                }
            }

            private set
            {
                lock (DataLocker)
                {
                    _ComPort = value;
                }
            }
        }

        /// <summary>
        /// Transport that WriteToSerialPort and ReadFromSerialPort dispatch on; NO means no
        /// transport and makes the object access methods return 0 without sending.
        /// </summary>
        public ComDeviceType ComDevice
        {
            get
            {
                lock (DataLocker)
                {
                    return _ComDevice;
                }
            }

            private set
            {
                lock (DataLocker)
                {
                    // NO is not recorded, so after a failed Connect ends with SetComDevice(NO),
                    // _LastTriedDevice still names the last real transport for Reset and Init to
                    // reconnect with.
                    if (value != ComDeviceType.NO)
                        _LastTriedDevice = value;
                    _ComDevice = value;
                }
            }
        }

        /// <summary>
        /// Last value given to SetUSBIndex; the USB transport is handed the same value.
        /// </summary>
        public int USBIndex
        {
            get
            {
                lock (DataLocker)
                {
                    return _USBIndex;
                }
            }

            private set
            {
                lock (DataLocker)
                {
                    _USBIndex = value;
                }
            }
        }

        /// <summary>
        /// One object per transport is kept for the connection's lifetime and reused across Connect
        /// calls; only the one ComDevice names carries traffic. All SerialCom objects share one
        /// static SerialPort.
        /// </summary>
        public SerialCom SerialConnection = new SerialCom();
        public UDPCom UDPConnection = new UDPCom();
        public USBCom USBConnection = new USBCom();
        /// <summary>
        /// Filled by GetARSType and GetSWVersion on a matching reply; they stay empty strings until
        /// then.
        /// </summary>
        public string ARSType = "";
        public string ARSVersion = "";
        private string _ComPort;
        /// <summary>
        /// Transport that Reset and Init pass to Connect after sending their restart command.
        /// </summary>
        private ComDeviceType _LastTriedDevice;
        private ComDeviceType _ComDevice;
        private int _USBIndex;
        /// <summary>
        /// Held by every write, read and multi-step exchange so one thread's request and reply
        /// cannot interleave with another's. C# lock is reentrant, which lets Reset call Connect
        /// and SetBaudrate call GetBoot while already holding it.
        /// </summary>
        private object WriteReadLocker = new object();
        /// <summary>
        /// Guards only the three settings properties.
        /// </summary>
        private object DataLocker = new object();
        // Per thread, so GetErrorValue returns the error of the calling thread's last exchange, not
        // one the heartbeat thread cleared in between.
        [ThreadStatic] private static int ErrorValue;
        private ObjectService Service;

        public PelmeliaConnection(ObjectService _Service)
        {
            Service = _Service;
        }

        /// <summary>
        /// Packs the details into LogMessageEventArgs; every call in this class passes a numeric
        /// error code with ReportToUser true and LogType.Warn.
        /// </summary>
        private void LogEvent(string _Message, int _ErrorCode = 0, bool _ReportToUser = false, LogType _EventType = LogType.Info, Exception ex = null)
        {
            OnLogMessage?.Invoke(this, new LogMessageEventArgs() { Message = _Message, ErrorCode = _ErrorCode, ReportToUser = _ReportToUser, EventType = _EventType, Exception = ex });
        }

        /// <summary>
        /// Tries the requested transport, or with AUTO first USB, then RS232, then UDP, and returns
        /// the first that answers the status probe. Any other value, NO included, skips all three
        /// branches and returns NO. On failure SetComDevice(NO) closes every transport, so the
        /// caller gets either a device that answered or NO.
        /// </summary>
        public ComDeviceType Connect(ComDeviceType _Device)
        {
            lock (WriteReadLocker)
            {
                int status = 0;

                if (_Device == ComDeviceType.USB || _Device == ComDeviceType.AUTO)
                {
                    // ComDevice has to be set before probing because CheckStatus sends through
                    // WriteToSerialPort, which dispatches on it.
                    ComDevice = ComDeviceType.USB;
                    USBConnection.Connect();
                    // Success means the controller echoed object 15 in a well-formed reply; the
                    // status value itself is not used.
                    if (CheckStatus(ref status))
                    {
                        // Closes the other two transports, which may still be open from an earlier
                        // connection.
                        SetComDevice(ComDeviceType.USB);

                        return ComDevice;
                    }
                }

                if (_Device == ComDeviceType.RS232 || _Device == ComDeviceType.AUTO)
                {
                    ComDevice = ComDeviceType.RS232;

                    // Scan: each system port whose name starts with "COM" is opened and probed in
                    // turn; the first that answers is stored in ComPort so later reconnects go
                    // straight to it.
                    if (ComPort == "AUTO" || string.IsNullOrWhiteSpace(ComPort))
                    {
                        foreach (string portname in SerialPort.GetPortNames())
                        {
                            if (portname.StartsWith("COM"))
                            {
                                if (TryRS232Port(portname))
                                {
                                    SetComDevice(ComDeviceType.RS232);
                                    SetComPort(portname);
                                    return ComDevice;
                                }
                            }
                        }
                    }
                    else if (TryRS232Port(ComPort))
                    {
                        SetComDevice(ComDeviceType.RS232);
                        return ComDevice;
                    }
                    // Reached only after every RS232 attempt failed, so the last port tried is not
                    // left open while UDP is probed.
                    SerialConnection.Close();
                }

                if (_Device == ComDeviceType.UDP || _Device == ComDeviceType.AUTO)
                {
                    ComDevice = ComDeviceType.UDP;
                    // UDPCom.Connect only fixes the remote endpoint; whether the controller is
                    // there is decided by the status probe below.
                    UDPConnection.Connect();
                    if (CheckStatus(ref status))
                    {
                        SetComDevice(ComDeviceType.UDP);
                        return ComDevice;
                    }
                }

                // No transport answered: closes all three and leaves ComDevice at NO.
                SetComDevice(ComDeviceType.NO);
                return ComDevice;
            }
        }

        /// <summary>
        /// Discards replies still queued from earlier exchanges; USB and NO have no case, so
        /// nothing is drained for them.
        /// </summary>
        public void ClearConnection()
        {
            lock (WriteReadLocker)
            {
                switch (ComDevice)
                {
                    case ComDeviceType.RS232:
                        SerialConnection.ClearConnection();
                        break;

                    case ComDeviceType.UDP:
                        UDPConnection.ClearConnection();
                        break;
                }
            }
        }

        /// <summary>
        /// Closes the current transport but leaves ComDevice as it is.
        /// </summary>
        public void Disconnect()
        {
            lock (WriteReadLocker)
            {
                switch (ComDevice)
                {
                    case ComDeviceType.RS232:
                        SerialConnection.Close();
                        break;

                    case ComDeviceType.UDP:
                        UDPConnection.Close();
                        break;

                    case ComDeviceType.USB:
                        USBConnection.Close();
                        break;
                }
            }
        }

        /// <summary>
        /// Accumulates hex digits from the start of the bytes and stops at the first non-hex
        /// character, so callers can pass a reply tail such as "1A:..." and get 0x1A = 26. Upper
        /// and lower case are accepted, an empty or non-hex start gives 0, and more than eight
        /// digits shift the earlier ones out of the 32-bit result.
        /// </summary>
        public static int HexToInt(byte[] InputString)
        {
            try
            {
                int val = 0;
                foreach (var _val in InputString)
                {
                    char c = Convert.ToChar(_val);

                    int cc;
                    if (c >= '0' && c <= '9')
                        cc = c - '0';
                    else if (c >= 'A' && c <= 'F')
                        cc = c - 'A' + 10;
                    else if (c >= 'a' && c <= 'f')
                        cc = c - 'a' + 10;
                    else
                        break;

                    val <<= 4;
                    val |= cc;
                }
                return val;
            }
            catch (Exception ex)
            {
                throw new FormatException("Invalid number conversion in HexToInt - Wrong format", ex);
            }
        }

        /// <summary>
        /// Only stores the name; it takes effect at the next Connect. SetComPort does the same.
        /// </summary>
        public void SetRS232Port(string _ComPort)
        {
            ComPort = _ComPort;
        }

        /// <summary>
        /// Records the index and forwards it to the USB transport.
        /// </summary>
        public void SetUSBIndex(int _USBIndex)
        {
            USBIndex = _USBIndex;
            USBConnection.SetUSBIndex(USBIndex);
        }

        /// <summary>
        /// Passed straight to UDPCom; an unparsable address is ignored there and the previous
        /// endpoint kept.
        /// </summary>
        public void SetUDPIPAddress(string IP, int Port)
        {
            UDPConnection.SetUDPIPAddress(IP, Port);
        }

        /// <summary>
        /// Forward mode makes UDPCom frame requests with a fixed prefix instead of a sequence
        /// number and accept any reply. UDPCom.Open resets it to false, so a UDP connect, including
        /// those Reset and Init make, turns it off again.
        /// </summary>
        public void SetUDPForwardMessageMode(bool IsFwdMode = true)
        {
            UDPConnection.SendFWDData = IsFwdMode;
        }

        /// <summary>
        /// Closes every transport other than the chosen one before switching; with NO all three are
        /// closed. The assignment itself happens after WriteReadLocker is released, through the
        /// DataLocker-guarded setter.
        /// </summary>
        public void SetComDevice(ComDeviceType _ComDevice)
        {
            lock (WriteReadLocker)
            {
                if (_ComDevice != ComDeviceType.RS232)
                {
                    SerialConnection.Close();
                }

                if (_ComDevice != ComDeviceType.UDP)
                {
                    UDPConnection.Close();
                }

                if (_ComDevice != ComDeviceType.USB)
                {
                    USBConnection.Close();
                }
            }

            ComDevice = _ComDevice;
        }

        public void SetComPort(string _ComPort)
        {
            ComPort = _ComPort;
        }

        /// <summary>
        /// The local port is switched only if the controller acknowledges the new rate; then
        /// leftover input is drained and BOOT? is sent at the new rate. GetBoot's answer is not
        /// checked, so true means only that the controller accepted the change. The static
        /// SerialPort is changed directly, so this concerns the RS232 transport.
        /// </summary>
        public bool SetBaudrate(int Baudrate)
        {
            lock (WriteReadLocker)
            {
                if (SendBaudrate(Baudrate))
                {
                    SerialCom._serialPort.BaudRate = Baudrate;
                    ClearConnection();
                    GetBoot();
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Sends the command without reading any reply.
        /// </summary>
        public void SetBootBaudrate()
        {
            WriteToSerialPort("B115200\r");
        }

        /// <summary>
        /// Meaningful after ReadComObjectFromController or WriteComObjectToController returned 2;
        /// both reset it to 0 before their exchange.
        /// </summary>
        public int GetErrorValue()
        {
            return ErrorValue;
        }

        /// <summary>
        /// True only when the reply starts with "APPLICATION" and a carriage return. On a timeout
        /// the buffer still holds the sent "BOOT?\r", which is too short to match.
        /// CheckStatusSerial uses this to find the baud rate the controller answers at.
        /// </summary>
        public bool GetBoot()
        {
            lock (WriteReadLocker)
            {
                string Buffer = "BOOT?\r";
                WriteToSerialPort(Buffer);
                // The length argument is not used; every transport returns the reply's length.
                int Length = ReadFromSerialPort(ref Buffer, 9);
                if (Buffer.Length >= 12 && Buffer.Substring(0, 12) == "APPLICATION\r")
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Expects a 9-character reply: "TYP:", four type characters and the trailing carriage
        /// return; the four characters go to ARSType.
        /// </summary>
        public bool GetARSType()
        {
            lock (WriteReadLocker)
            {
                string Takt = "TYP?\r";
                WriteToSerialPort(Takt);
                int Length = ReadFromSerialPort(ref Takt, 9);
                if (Length == 9 && Takt.Substring(0, 4) == "TYP:")
                {
                    ARSType = Takt.Substring(4, 4);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The 19 characters are "VERSSOFT:", nine version characters and the trailing carriage
        /// return; the nine go to ARSVersion.
        /// </summary>
        public bool GetSWVersion()
        {
            lock (WriteReadLocker)
            {
                string Takt = "VERSSOFT?\r";
                int Written = WriteToSerialPort(Takt);
                int Length = ReadFromSerialPort(ref Takt, 19);

                if (Length == 19 && "VERSSOFT:" == (Takt.Substring(0, 9)))
                {
                    ARSVersion = Takt.Substring(9, 9);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sends e.g. "BAUD115200\r"; only a reply starting with "OK!" counts. After a timeout the
        /// buffer still holds the sent command, which gives false.
        /// </summary>
        public bool SendBaudrate(int Baudrate)
        {
            lock (WriteReadLocker)
            {
                string Buffer = String.Format("BAUD{0}\r", Baudrate);
                int Written = WriteToSerialPort(Buffer);
                int Length = ReadFromSerialPort(ref Buffer, 4);

                if (Buffer.Substring(0, 3) == "OK!")
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Reads up to 29 lines (cnt runs 1 to 29) until a 6-character line starting with "DONE."
        /// arrives; each other line or read timeout uses one attempt.
        /// </summary>
        public bool SaveParams()
        {
            lock (WriteReadLocker)
            {
                string Buffer = "SAVE!\r";
                int Written = WriteToSerialPort(Buffer);
                int Length;

                int cnt = 0;
                while (++cnt < 30)
                {
                    Length = ReadFromSerialPort(ref Buffer, 6);
                    if (Length == 6 && Buffer.Substring(0, 5) == "DONE.")
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// After RESET! waits 1.5 s, then tries Connect with _LastTriedDevice up to 19 times (cnt 1
        /// to 19), 250 ms apart plus each Connect's own probe time. A success drains stale input
        /// and returns true; if all fail, the last Connect has left ComDevice at NO. No reply to
        /// RESET! is read.
        /// </summary>
        public bool Reset()
        {
            lock (WriteReadLocker)
            {
                string Buffer = "RESET!\r";
                int Written = WriteToSerialPort(Buffer);
                Thread.Sleep(1500);
                int cnt = 0;
                while (++cnt < 20)
                {
                    Thread.Sleep(250);
                    if (Connect(_LastTriedDevice) != ComDeviceType.NO)
                    {
                        ClearConnection();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same reconnect sequence as Reset, started by INIT!; the caller is blocked for at least
        /// 1.5 s either way.
        /// </summary>
        public bool Init()
        {
            lock (WriteReadLocker)
            {
                string Buffer = "INIT!\r";
                int Written = WriteToSerialPort(Buffer);
                Thread.Sleep(1500);
                int cnt = 0;
                while (++cnt < 20)
                {
                    Thread.Sleep(250);
                    if (Connect(_LastTriedDevice) != ComDeviceType.NO)
                    {
                        ClearConnection();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns 0 without sending when no transport is connected. CAN registers go through SDO
        /// writes, with Nr truncated to a 16-bit index and k to an 8-bit subindex (Nr 0x12345
        /// becomes 0x2345); DataSize 1 or 2 sends that many bytes and anything else 4. Other
        /// registers use a KO write.
        /// </summary>
        public int WriteComObjectToController(RegisterType Register, int Nr, int k, int Value, byte DataSize)
        {
            lock (WriteReadLocker)
            {
                if (ComDevice == ComDeviceType.NO)
                    return 0;

                // Cleared per call, so GetErrorValue reflects only this thread's last exchange.
                ErrorValue = 0;
              
                if (Register == RegisterType.CAN)
                {
                    return SetSDOValue((ushort)Nr, (byte)k, Value, DataSize);
                }
                else
                {
                    return SetKOValue(Nr, k, Value);
                }
            }
        }

        /// <summary>
        /// Specifier becomes the letter after 'O' in KO read requests; CAN reads use the SDO query
        /// and discard the data size it detects.
        /// </summary>
        public int ReadComObjectFromController(RegisterType Register, char Specifier, int Nr, int k, ref int Value)
        {
            lock (WriteReadLocker)
            {
                if (ComDevice == ComDeviceType.NO)
                    return 0;

                ErrorValue = 0;
              
                if (Register == RegisterType.CAN)
                {
                    int DataType = 0;
                    return GetSDOValue((ushort)Nr, (byte)k, ref Value, ref DataType);
                }
                else
                {
                    return GetKOValue(Specifier, (short)Nr, (byte)k, ref Value);
                }
            }
        }

        /// <summary>
        /// The record is sent after "FWDS:", with a carriage return only on RS232. The result is 0
        /// for OK!, a positive code from FWDERR:, or -1 for anything else, including a timeout,
        /// where the buffer still holds the sent text.
        /// </summary>
        public int SendS0Record(string S0Record)
        {
            lock (WriteReadLocker)
            {
                string Text = "FWDS:" + S0Record;
                if (ComDevice == ComDeviceType.RS232)
                    Text += "\r";

                WriteToSerialPort(Text);
                int result = ReadFromSerialPort(ref Text, 0);

                return GetFWDError(Text);
            }
        }

        /// <summary>
        /// Prefixes the record with its length as at least four uppercase hex digits, e.g. a
        /// 40-character record goes out as "FWDT:0028" followed by the record.
        /// </summary>
        public int SendSRecord(string SRecord)
        {
            lock (WriteReadLocker)
            {
                string Length = string.Format("{0:X4}", SRecord.Length);

                string Text = "FWDT:" + Length + SRecord;

                if (ComDevice == ComDeviceType.RS232)
                    Text += "\r";

                WriteToSerialPort(Text);
                int result = ReadFromSerialPort(ref Text, 0);

                return GetFWDError(Text);
            }
        }

        /// <summary>
        /// Only a positive FWDERR code is passed on; OK! (0) and an unrecognised reply or timeout
        /// (-1) both return 0.
        /// </summary>
        public int SendForwardEnd()
        {
            lock (WriteReadLocker)
            {
                string Text = "FWDE";
                if (ComDevice == ComDeviceType.RS232)
                    Text += "\r";

                WriteToSerialPort(Text);
                int result = ReadFromSerialPort(ref Text, 0);

                int FwdStatus = GetFWDError(Text);
                if (FwdStatus > 0)
                    return FwdStatus;

                return 0;
            }
        }

        /// <summary>
        /// Sends FWDC and returns GetFWDError's code unchanged, so -1 reaches the caller here,
        /// unlike in SendForwardEnd.
        /// </summary>
        public int SendForwardCancel()
        {
            lock (WriteReadLocker)
            {
                string Text = "FWDC";
                if (ComDevice == ComDeviceType.RS232)
                    Text += "\r";

                WriteToSerialPort(Text);
                int result = ReadFromSerialPort(ref Text, 0);

                return GetFWDError(Text);
            }
        }

        #region Serial port access

        /// <summary>
        /// Routes to the transport named by ComDevice and returns the count it reports; with NO
        /// nothing is sent and 0 is returned. It serves all three transports, not only the serial
        /// one.
        /// </summary>
        private int WriteToSerialPort(string Buffer)
        {
            lock (WriteReadLocker)
            {
                int ret_val = 0;

                switch (ComDevice)
                {
                    case ComDeviceType.RS232:
                        ret_val = SerialConnection.WriteToSerialPort(Buffer);
                        break;

                    case ComDeviceType.UDP:
                        ret_val = UDPConnection.WriteToSerialPort(Buffer);
                        break;

                    case ComDeviceType.USB:
                        ret_val = USBConnection.WriteToSerialPort(Buffer);
                        break;
                }

                return ret_val;
            }
        }

        /// <summary>
        /// Returns the reply length reported by the transport, or 0 with NO. The serial and UDP
        /// transports replace Buffer only when a reply arrives, so after a timeout callers still
        /// see the text they sent.
        /// </summary>
        private int ReadFromSerialPort(ref string Buffer, int Length)
        {
            lock (WriteReadLocker)
            {
                int ret_val = 0;

                switch (ComDevice)
                {
                    case ComDeviceType.RS232:
                        ret_val = SerialConnection.ReadFromSerialPort(ref Buffer, Length);
                        break;

                    case ComDeviceType.UDP:
                        ret_val = UDPConnection.ReadFromSerialPort(ref Buffer, Length);
                        break;

                    case ComDeviceType.USB:
                        ret_val = USBConnection.ReadFromSerialPort(ref Buffer, Length);
                        break;
                }

                return ret_val;
            }
        }

        #endregion Serial port access

        #region KO & SDO access

        /// <summary>
        /// Builds "=" + 4-digit index + 2-digit subindex + ":" + value, e.g. index 0x6040, subindex
        /// 0, value 15 and DataType 2 give "=604000:000F\r". The reply must be as long as the
        /// request and echo the subindex (1); a reply starting with '!' puts its error code in
        /// ErrorValue (2). Other replies and exceptions give 3, no reply 0.
        /// </summary>
        private int SetSDOValue(ushort Index, byte SubIndex, int Value, int DataType)
        {
            try
            {
                lock (WriteReadLocker)
                {
                    string Buffer = string.Format("={0:X4}{1:X2}:", Index, SubIndex);
                    string ValueStr;
                    if (DataType == 1)
                    {
                        // Masking keeps only the low byte, so a negative value such as -1 goes out
                        // as "FF" rather than eight digits.
                        ValueStr = string.Format("{0:X2}\r", Value & 0xFF);
                    }
                    else if (DataType == 2)
                    {
                        ValueStr = string.Format("{0:X4}\r", Value & 0xFFFF);
                    }
                    else
                    {
                        ValueStr = string.Format("{0:X8}\r", Value);
                    }
                    Buffer += ValueStr;
                    int Result = WriteToSerialPort(Buffer);
                    int Length = ReadFromSerialPort(ref Buffer, 32);

                    if (Length == 0)
                        return 0;

                    // Only a reply of the request's length is examined; any other length ends in
                    // 3.
                    if (Length == Result)
                    {
                        byte[] valBuf = null;
                        if (Buffer.Substring(0, 1) == "=")
                        {
                            valBuf = System.Text.Encoding.ASCII.GetBytes(Buffer.Substring(5));

                            try
                            {
                                // Substring(5) starts at the subindex digits, and HexToInt stops
                                // at the following ':', so this compares the echoed subindex.
                                if (HexToInt(valBuf) == SubIndex)
                                    return 1;
                            }
                            catch (Exception ex)
                            {
                                LogEvent("Invalid number conversion in HexToInt - Wrong format", 17, true, LogType.Warn, ex);

                                return 3;
                            }
                        }
                        if (Buffer.Substring(0, 1) == "!")
                        {
                            valBuf = System.Text.Encoding.ASCII.GetBytes(Buffer.Substring(1));

                            try
                            {
                                ErrorValue = HexToInt(valBuf);
                            }
                            catch (Exception ex)
                            {
                                LogEvent("Invalid number conversion in HexToInt - Wrong format", 24, true, LogType.Warn, ex);

                                return 3;
                            }
                            return 2;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the exchange is logged with code 20 and reported as 3.
                LogEvent("SDO Write Exception", 20, true, LogType.Warn, ex);
            }

            return 3;
        }

        /// <summary>
        /// Queries "?IIII\r" for subindex 0 and "?IIIISS\r" otherwise. A reply of "=" + index +
        /// subindex + ":" + value is accepted when its subindex matches; the value starts at
        /// character 8 and the reply length gives DataType: 11 for 2 hex digits (1 byte), 13 for 4
        /// (2 bytes), 17 for 8 (4 bytes), other lengths 0. E.g. "=604100:0237\r" is 13 long, so
        /// Value = 0x237 and DataType = 2.
        /// </summary>
        private int GetSDOValue(ushort Index, byte SubIndex, ref int Value, ref int DataType)
        {
            try
            {
                lock (WriteReadLocker)
                {
                    string Buffer;
                    if (SubIndex == 0)
                    {
                        Buffer = String.Format("?{0:X4}\r", Index);
                    }
                    else
                    {
                        Buffer = String.Format("?{0:X4}{1:X2}\r", Index, SubIndex);
                    }
                    int Written = WriteToSerialPort(Buffer);
                    int Length = ReadFromSerialPort(ref Buffer, 10);

                    if (Length == 0)
                        return 0;

                    if (Buffer.Substring(0, 1) == "=")
                    {
                        byte[] valBuf = System.Text.Encoding.ASCII.GetBytes(Buffer.Substring(5));

                        try
                        {
                            // An echo with another subindex is not accepted; it fails the '!'
                            // check below too and ends in 3.
                            if (HexToInt(valBuf) == SubIndex)
                            {
                                valBuf = System.Text.Encoding.ASCII.GetBytes(Buffer.Substring(8));
                                Value = HexToInt(valBuf);
                                DataType = 0;
                                if (Length == 11)
                                    DataType = 1;
                                else if (Length == 13)
                                    DataType = 2;
                                else if (Length == 17)
                                    DataType = 4;
                                return 1;
                            }
                        }
                        catch (Exception ex)
                        {
                            LogEvent("Invalid number conversion - Wrong format", 24, true, LogType.Warn, ex);

                            return 3;
                        }
                    }
                    if (Buffer.Substring(0, 1) == "!")
                    {
                        byte[] valBuf = System.Text.Encoding.ASCII.GetBytes(Buffer.Substring(1));

                        try
                        {
                            ErrorValue = HexToInt(valBuf);
                        }
                        catch (Exception ex)
                        {
                            LogEvent("Invalid number conversion in HexToInt - Wrong format", 24, true, LogType.Warn, ex);

                            return 3;
                        }
                        return 2;
                    }
                }
            }
            catch (Exception ex)
            {
                LogEvent("SDO Read Exception", 22, true, LogType.Warn, ex);
            }

            return 3;
        }

        /// <summary>
        /// The request is "OW:" + 4-digit object number + ":" + 8-digit value, with k inserted as a
        /// decimal field after "OW:" when it is non-zero. "OK!" gives 1; a 12-character reply
        /// carries an error code from its fourth character on (2).
        /// </summary>
        private int SetKOValue(int Nr, int k, int Value)
        {
            try
            {
                lock (WriteReadLocker)
                {
                    string Buffer;
                    if (k == 0)
                    {
                        Buffer = String.Format("OW:{0:X4}:{1:X8}\r", Nr, Value);
                    }
                    else
                    {
                        Buffer = String.Format("OW:{0:D1}:{1:X4}:{2:X8}\r", k, Nr, Value);
                    }

                    int Written = WriteToSerialPort(Buffer);
                    int Length = ReadFromSerialPort(ref Buffer, 4);

                    if (Length == 0)
                        return 0;

                    if (Buffer.Substring(0, 3) == "OK!")
                        return 1;

                    if (Length == 12)
                    {
                        byte[] valBuf = System.Text.Encoding.ASCII.GetBytes(Buffer.Substring(3));

                        try
                        {
                            ErrorValue = HexToInt(valBuf);
                        }
                        catch (Exception ex)
                        {
                            LogEvent("Invalid number conversion in HexToInt - Wrong format", 24, true, LogType.Warn, ex);

                            return 3;
                        }
                        return 2;
                    }
                }
            }
            catch (Exception ex)
            {
                LogEvent("KO Write Exception", 21, true, LogType.Warn, ex);
            }

            return 3;
        }

        /// <summary>
        /// Sends "O" + Specifier + ":" + 4-digit object number, with k added as a decimal field
        /// when non-zero; CheckStatus sends "OR:1:000F\r". A 14-character reply "NNNN:VVVVVVVV\r"
        /// is accepted when its leading number equals Nr, and the value after the colon is returned
        /// (1). An 11-character reply with ':' as its third character carries an error code after
        /// it (2); anything else gives 3.
        /// </summary>
        private int GetKOValue(char Specifier, int Nr, int k, ref int Value)
        {
            try
            {
                lock (WriteReadLocker)
                {
                    string Buffer;
                    if (k == 0)
                    {
                        Buffer = String.Format("O{0}:{1:X4}\r", Specifier, Nr);
                    }
                    else
                    {
                        Buffer = String.Format("O{0}:{1:D1}:{2:X4}\r", Specifier, k, Nr);
                    }

                    int Written = WriteToSerialPort(Buffer);
                    int Length = ReadFromSerialPort(ref Buffer, 14);

                    if (Length == 0)
                        return 0;

                    if (Length == 14 && Buffer.Substring(4, 1) == ":")
                    {
                        byte[] valBuf = System.Text.Encoding.ASCII.GetBytes(Buffer);

                        try
                        {
                            // k is reused as scratch: HexToInt reads the four leading digits and
                            // stops at ':', giving the echoed object number.
                            k = HexToInt(valBuf);
                            if (k == Nr)
                            {
                                valBuf = System.Text.Encoding.ASCII.GetBytes(Buffer.Substring(5));
                                Value = HexToInt(valBuf);
                                return 1;
                            }
                        }
                        catch (Exception ex)
                        {
                            LogEvent("Invalid number conversion - Wrong format", 24, true, LogType.Warn, ex);

                            return 3;
                        }
                    }
                    if (Length == 11 && Buffer.Substring(2, 1) == ":")
                    {
                        byte[] valBuf = System.Text.Encoding.ASCII.GetBytes(Buffer.Substring(3));

                        try
                        {
                            ErrorValue = HexToInt(valBuf);
                        }
                        catch (Exception ex)
                        {
                            LogEvent("Invalid number conversion in HexToInt - Wrong format", 24, true, LogType.Warn, ex);

                            return 3;
                        }
                        return 2;
                    }
                }
            }
            catch (Exception ex)
            {
                LogEvent("KO Read Exception", 23, true, LogType.Warn, ex);
            }

            return 3;
        }

        #endregion KO & SDO access

        /// <summary>
        /// Sends "DS:4:01\r" and then "DR:4:01\r", taking each reply from character 8 up to its
        /// first carriage return into SendTelegram and ReadTelegram. A reply of 10 characters or
        /// fewer, or one that begins with the command itself, returns 0 at once, leaving
        /// ReadTelegram untouched if the first step failed. A reply without a carriage return makes
        /// Substring throw, which is logged with code 40 and returns 0.
        /// </summary>
        public int GetTelegramData(ref string ReadTelegram, ref string SendTelegram)
        {
            try
            {
                lock (WriteReadLocker)
                {
                    string Buffer = "";
                    string cmd = string.Format("DS:4:01\r");
                    int Write = WriteToSerialPort(cmd);
                    int Length = ReadFromSerialPort(ref Buffer, 128);

                    if (Length <= 10 || Buffer.StartsWith(cmd))
                        return 0;

                    SendTelegram = Buffer.Substring(8, Buffer.IndexOf("\r") - 8);

                    Buffer = "";
                    cmd = string.Format("DR:4:01\r");
                    Write = WriteToSerialPort(cmd);
                    Length = ReadFromSerialPort(ref Buffer, 128);

                    if (Length <= 10 || Buffer.StartsWith(cmd))
                        return 0;

                    ReadTelegram = Buffer.Substring(8, Buffer.IndexOf("\r") - 8);

                    return 1;
                }
            }
            catch (Exception ex)
            {
                LogEvent("Telegram Read Exception", 40, true, LogType.Warn, ex);
            }

            return 0;
        }

        /// <summary>
        /// Probe used by Connect for USB and UDP: reads object 15 with k = 1 and 'R', and succeeds
        /// only on result 1; a controller error reply (2) counts as failure.
        /// </summary>
        private bool CheckStatus(ref int status)
        {
            int cnt = GetKOValue('R', 15, 1, ref status);
            if (cnt == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Looks for the controller's baud rate: BOOT? is tried at the current rate (9600 right
        /// after SerialCom.Open), then at 115200, 57600, 38400, 28800, 19200 and 14400; if all fail
        /// the port is left at 9600 without another try. The status probe then runs at whichever
        /// rate was last set. E.g. a controller at 38400 fails at 9600, 115200 and 57600, answers
        /// at 38400, and the port stays there.
        /// </summary>
        private bool CheckStatusSerial(ref int status)
        {
            if (!GetBoot())
            {
                SerialCom._serialPort.BaudRate = 115200;
                if (!GetBoot())
                {
                    SerialCom._serialPort.BaudRate = 57600;
                    if (!GetBoot())
                    {
                        SerialCom._serialPort.BaudRate = 38400;
                        if (!GetBoot())
                        {
                            SerialCom._serialPort.BaudRate = 28800;
                            if (!GetBoot())
                            {
                                SerialCom._serialPort.BaudRate = 19200;
                                if (!GetBoot())
                                {
                                    SerialCom._serialPort.BaudRate = 14400;
                                    if (!GetBoot())
                                        SerialCom._serialPort.BaudRate = 9600;
                                }
                            }
                        }
                    }
                }
            }

            int cnt = GetKOValue('R', 15, 1, ref status);
            if (cnt == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ComDevice is set to RS232 before probing so CheckStatusSerial's exchanges reach the
        /// newly opened port. On success both sides move to 115200 through SetBaudrate, whose
        /// result is not checked, so the method returns true either way.
        /// </summary>
        private bool TryRS232Port(string portname)
        {
            lock (WriteReadLocker)
            {
                int status = 0;
                SerialConnection.Open(portname);
                ComDevice = ComDeviceType.RS232;
                if (CheckStatusSerial(ref status))
                {
                    SetBaudrate(115200);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Skips a leading '&gt;', then maps "OK!" to 0 and "FWDERR:" followed by at least five
        /// characters to the hex number they start with; every other reply gives -1. E.g.
        /// "FWDERR:0001A\r" yields 0x1A = 26.
        /// </summary>
        private int GetFWDError(string buf)
        {
            lock (WriteReadLocker)
            {
                if (buf[0] == '>')
                    buf = buf.Substring(1);

                if (buf.Length >= 4 && buf.Substring(0, 3) == "OK!")
                    return 0;

                if (buf.Length >= 12 && buf.Substring(0, 7) == "FWDERR:")
                {
                    byte[] convertBuf = null;
                    int iVal;

                    // Takes the five characters after "FWDERR:"; HexToInt stops earlier if a
                    // non-hex one comes first.
                    convertBuf = System.Text.Encoding.ASCII.GetBytes(buf.Substring(7, 5));

                    try
                    {
                        iVal = HexToInt(convertBuf);
                    }
                    catch (Exception ex)
                    {
                        LogEvent("Invalid number conversion in HexToInt - Wrong format", 24, true, LogType.Warn, ex);
                        return -1;
                    }
                    return iVal;
                }
                return -1;
            }
        }
    }
}
