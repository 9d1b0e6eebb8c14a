/*
 * Talks to a USB device through a COM driver wrapper as if it were a serial port. Connect
 * enumerates devices by an interface GUID, opens the selected one and starts a read pipe and a
 * write pipe; Close stops them in reverse order. WriteToSerialPort sends an ASCII string and
 * resets an event, and the driver's ReadComplete callback copies each incoming packet into a
 * shared 64-byte buffer and signals that event. ReadFromSerialPort waits on the event for up to
 * the transmission timeout. The driver objects, buffer, count and event are static, so all
 * instances share them and each new instance replaces them.
 */
using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Management;
using System.Text;
using System.Threading;
using Item.Ralvitia.ObjectService.Logger;

namespace Item.Ralvitia.ObjectService
{
    public class USBCom
    {
        #region Pipe configuration
        /// <summary>
        /// Endpoint addresses follow the USB convention that bit 7 marks an IN endpoint: 0x81 is
        /// endpoint 1 device-to-host and 0x02 is endpoint 2 host-to-device.
        /// </summary>
        private const byte READ_PIPE_ADDRESS   =  0x81;
        /// <summary>
        /// Size of each read request and of receiveBuf; Device_ReadComplete never copies more than
        /// this many bytes.
        /// </summary>
        private const int  READ_PIPE_BUF_SIZE  =    64;
        private const byte WRITE_PIPE_ADDRESS  =  0x02;
        private const int  WRITE_PIPE_BUF_SIZE =   512;
        private const int  FALSE = 0;
        private const int  TRUE  = 1;

        /// <summary>
        /// Zero-based device slot set through SetUSBIndex; Connect clamps it to the last enumerated
        /// device.
        /// </summary>
        private int         USBIndex;

        private static string DriverInfo = String.Empty;
        private static int sUserContext = 305446590;
        /// <summary>
        /// Three separate driver objects: one configures the device and the other two are each
        /// bound to one endpoint, all opened on the same device index in Connect.
        /// </summary>
        private static USBIOCOMLib.USBIOInterface sUsbioDevice;
        private static USBIOCOMLib.USBIOInterface sUsbioReadPipe;
        private static USBIOCOMLib.USBIOInterface sUsbioWritePipe;
        /// <summary>
        /// Filled by the read callback and decoded whole by ReadFromSerialPort; receivecnt tells
        /// how many leading bytes came from the latest packet.
        /// </summary>
        private static byte[] receiveBuf = new byte[READ_PIPE_BUF_SIZE];
        /// <summary>
        /// Reset before each write and set by the read callback, so a read after a write waits for
        /// a packet that arrived after that write.
        /// </summary>
        private static ManualResetEvent receiveEvent;
        private static int receivecnt;

        /// <summary>
        /// Every I/O method returns false or 0 at once while this is false; only the constructor
        /// sets it, and it sets it to true.
        /// </summary>
        public bool active;
        public bool connected;

        /// <summary>
        /// Replaces the shared static driver objects and event, so a second instance replaces the
        /// objects the first one used; the read callback is attached before any pipe is started.
        /// </summary>
        public USBCom()
        {
            sUsbioDevice = new USBIOCOMLib.USBIOInterface();
            sUsbioReadPipe = new USBIOCOMLib.USBIOInterface();
            sUsbioWritePipe = new USBIOCOMLib.USBIOInterface();
            sUsbioReadPipe.ReadComplete += Device_ReadComplete;
            receiveEvent = new ManualResetEvent(false);
            active = true;
        }

        public bool Connected
        {
            get
            {
                return connected;
            }
        }

        public void SetUSBIndex(int _USBIndex) 
        {
            USBIndex = _USBIndex;
        }

        #endregion  

        /// <summary>
        /// Device count written by EnumerateDevices in Connect.
        /// </summary>
        private int Devices;

        #region Connect

        // Setup USB-Stick
        public bool Connect()
        {
            // Receives each driver call's status; any nonzero status ends Connect with false while
            // connected is still false.
            int Dummy = 0;
            if( !active ) return false;
            try
            {
                // Close all open(?) pipes
                Close();

                connected = false;

                // Enum Devices
                sUsbioDevice.EnumerateDevices("{5C7A8417-2CAE-449F-839A-93F2E2B98C87}", out Devices);

                // With no device found, connected stays false and Connect returns false. The index
                // is clamped: with 2 devices and USBIndex 5, device 1 is opened.
                if (Devices > 0)
                {
                    // correct index for wrong slot setup
                    int XX = Math.Min(Devices - 1, USBIndex);

                    // select  1. Interface
                    sUsbioDevice.OpenDevice(XX, out Dummy);
                    if (Dummy != 0) { return false; };

                    sUsbioDevice.AddInterface(0, 0, 4096, out Dummy);
                    if (Dummy != 0) { return false; };

                    sUsbioDevice.SetConfiguration(0, out Dummy);
                    if (Dummy != 0) { return false; };

                    sUsbioReadPipe.OpenDevice(XX, out Dummy);
                    if (Dummy != 0) { return false; };

                    // Bind action pipe (Endpoint 1)
                    sUsbioReadPipe.Bind(READ_PIPE_ADDRESS, out Dummy);
                    if (Dummy != 0) { return false; };

                    // Aktion 4: Start multi reading (request request)      

                    sUsbioReadPipe.StartReading(READ_PIPE_BUF_SIZE, 2, 5, out Dummy);
                    if (Dummy != 0) { return false; };

                    // Pipe 3: sUsbioWritePipe - Open writing pipe and start requests  
                    sUsbioWritePipe.OpenDevice(XX, out Dummy);
                    if (Dummy != 0) { return false; };

                    sUsbioWritePipe.Bind(WRITE_PIPE_ADDRESS, out Dummy);
                    if (Dummy != 0) { return false; };

                    sUsbioWritePipe.StartWriting(WRITE_PIPE_BUF_SIZE, 5, 5, 0, out Dummy);
                    if (Dummy != 0) { return false; };

                    // Reached only if every driver step reported status 0.
                    connected = true;
                }
            }
            catch
            {
            }
            
            // Exceptions from the driver are swallowed, so the result is true only when the whole
            // sequence ran.
            return connected;
        }


        // Close all open(?) Pipe connections
        public void Close()
        {
            // Cleared before teardown so the flag is already false even if a driver call throws.
            connected = false;

            try
            {
                int Dummy;

                sUsbioWritePipe.StopWriting();
                sUsbioWritePipe.Unbind(out Dummy);
                sUsbioWritePipe.CloseDevice();

                sUsbioReadPipe.StopReading();
                sUsbioReadPipe.Unbind(out Dummy);
                sUsbioReadPipe.CloseDevice();

                sUsbioDevice.UnconfigureDevice(out Dummy);
                sUsbioDevice.DeleteInterfaces();
                sUsbioDevice.CloseDevice();
            }
            catch
            {
            }
        }
        #endregion

        #region Message I/O
        public int WriteToSerialPort(string data)
        {
            if( ! active ) return 0;
            // ASCII encoding gives one byte per character, with non-ASCII characters becoming '?',
            // so a successful write returns data.Length, e.g. 5 for a five-character command.
            byte[] buf = Encoding.ASCII.GetBytes(data);

            // Clears the count and event before sending, so a reply to an earlier command is not
            // taken as the answer to this one.
            receivecnt = 0;
            receiveEvent.Reset();

            USBIOCOMLib.USBIOInterface dev = sUsbioWritePipe;
            int status;
            Array buffer = buf;
            dev.WriteData(ref buffer, sUserContext, out status);

            return (status == 0) ? data.Length : 0;
        }


        public int ReadFromSerialPort(ref string data, int length)
        {
            if( ! active ) return 0;
            // Blocks until the read callback signals or TRANSMISSION_TIMEOUT elapses; on timeout
            // data is left unchanged and 0 is returned.
            if (receiveEvent.WaitOne(ObjectService.TRANSMISSION_TIMEOUT))
            {
                // Decodes all 64 buffer bytes; the returned count, not the string length, tells
                // how many belong to the latest packet, and a zero byte follows them when the
                // packet was shorter than the buffer.
                data = Encoding.ASCII.GetString(receiveBuf);
                Thread.Sleep(1);
                return receivecnt;
            }

            return 0;
        }

        #endregion

        #region USB Device Callback

        /// <summary>
        /// Runs when the driver reports a completed read request; it is static because it fills the
        /// shared buffer and event.
        /// </summary>
        private static void Device_ReadComplete(object Obj)
        {
            int dwCount = READ_PIPE_BUF_SIZE;

            // This contains our data from the USB device, 
            // Get data from device
            Array ReadBuff = Array.CreateInstance(typeof(byte), READ_PIPE_BUF_SIZE);

            int status;
            // dwCount receives the number of bytes actually read, which may be fewer than the 64
            // requested.
            sUsbioReadPipe.ReadData(ref ReadBuff, out dwCount, out status);

            // Process data
            if (status == 0)
            {
                // Copies byte by byte because the driver hands back an untyped Array. A failed
                // status leaves the buffer and event untouched, so a waiting reader times out.
                for (int i = 0; i < dwCount; i++) receiveBuf[i] = (byte)ReadBuff.GetValue(i);
                // Adds a terminating zero only when there is room: a 10-byte packet sets
                // receiveBuf[10] to 0, while a full 64-byte packet gets none.
                if (dwCount < READ_PIPE_BUF_SIZE) receiveBuf[dwCount] = 0;
                receivecnt = dwCount;
                receiveEvent.Set();
            }
        }

        #endregion

        #region Get driver info

        private void GetDriverInfo_Internal()
        {
            SelectQuery query = new SelectQuery("Win32_PnPSignedDriver");
            query.Condition = "DeviceName LIKE 'item%'";
            ManagementObjectSearcher search = new ManagementObjectSearcher(query);
            // Each matching device appends its properties separated by CRLF; the blocks of several
            // devices follow one another with no separator between them.
            string HWIDs = "";
            try
            {
                foreach (ManagementObject device in search.Get())
                {
                    HWIDs += "DeviceName: " + device["DeviceName"];
                    HWIDs += "\r\nDriverVersion: " + device["DriverVersion"];
                    HWIDs += "\r\nManufacturer: " + device["Manufacturer"];
                    HWIDs += "\r\nDeviceClass: " + device["DeviceClass"];
                    HWIDs += "\r\nClassGuid: " + device["ClassGuid"];
                    HWIDs += "\r\nDriverDate: " + device["DriverDate"];
                    HWIDs += "\r\nDeviceID: " + device["DeviceID"];
                    HWIDs += "\r\nHardWareID: " + device["HardWareID"];
                    HWIDs += "\r\nLocation: " + device["Location"];
                }
            }
            catch (Exception)
            {
                DriverInfo = "Driver info fail";
            }

            // Runs after the catch as well, so an empty result, whether from no match or from a
            // failure before the first device, stores "Driver not found".
            if (String.IsNullOrWhiteSpace(HWIDs)) { DriverInfo = "Driver not found"; }
            else { DriverInfo = HWIDs; }
        }

        /// <summary>
        /// Returns only what the last GetDriverInfo_Internal run stored; before any run it is
        /// String.Empty.
        /// </summary>
        public static string GetDriverInfo()
        {
            return DriverInfo;
        }

        #endregion


    }
}
