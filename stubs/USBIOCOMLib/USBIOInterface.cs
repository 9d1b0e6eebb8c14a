// Stand-in for USBIOCOMLib, the USB driver's COM library that USBCom uses (the real one is not
// available). It holds only the members USBCom calls, written from those calls. The "device" is
// the controller stand-in on this machine: the bytes of the write pipe go as one UDP datagram to
// 127.0.0.1:<USBIO_STANDIN_PORT> (environment variable), and each datagram that comes back is
// handed to the read pipe in packets of the read buffer size. Without the variable no device is
// found.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace USBIOCOMLib
{
    public delegate void ReadCompleteEventHandler(object Obj);

    public class USBIOInterface
    {
        const int ERROR = 1;
        static readonly object LinkLocker = new object();
        static UdpClient link;
        static int linkUsers;

        public event ReadCompleteEventHandler ReadComplete;

        bool opened;
        byte endpoint;
        int packetSize = 64;
        Thread reader;
        volatile bool reading;
        readonly Queue<byte[]> packets = new Queue<byte[]>();

        static int StandInPort()
        {
            int port;
            return int.TryParse(Environment.GetEnvironmentVariable("USBIO_STANDIN_PORT"), out port) ? port : 0;
        }

        public void EnumerateDevices(string guid, out int devices)
        {
            devices = StandInPort() > 0 ? 1 : 0;
        }

        public void OpenDevice(int index, out int status)
        {
            status = ERROR;
            if (opened || index != 0 || StandInPort() == 0)
                return;
            lock (LinkLocker)
            {
                if (link == null)
                {
                    link = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
                    link.Client.ReceiveTimeout = 100;
                    link.Connect(IPAddress.Loopback, StandInPort());
                }
                linkUsers++;
            }
            opened = true;
            status = 0;
        }

        public void CloseDevice()
        {
            if (!opened)
                return;
            opened = false;
            lock (LinkLocker)
            {
                if (--linkUsers == 0)
                {
                    link.Close();
                    link = null;
                }
            }
        }

        /// <summary>
        /// In this stub these configure nothing on any device: they only report 0 while the device
        /// is open and 1 otherwise, where the driver's library configures the USB device itself.
        /// </summary>
        public void AddInterface(int number, int alternateSetting, int maxTransferSize, out int status) { status = opened ? 0 : ERROR; }
        public void SetConfiguration(int index, out int status) { status = opened ? 0 : ERROR; }
        public void UnconfigureDevice(out int status) { status = opened ? 0 : ERROR; }
        public void DeleteInterfaces() { }

        public void Bind(byte endpointAddress, out int status)
        {
            endpoint = endpointAddress;
            status = opened ? 0 : ERROR;
        }

        public void Unbind(out int status)
        {
            status = endpoint != 0 ? 0 : ERROR;
            endpoint = 0;
        }

        public void StartWriting(int sizeOfBuffer, int numberOfBuffers, int maxErrorCount, int writeStatus, out int status)
        {
            status = opened && (endpoint & 0x80) == 0 ? 0 : ERROR;
        }

        public void StopWriting() { }

        public void StartReading(int sizeOfBuffer, int numberOfBuffers, int maxErrorCount, out int status)
        {
            status = ERROR;
            if (!opened || (endpoint & 0x80) == 0 || reading)
                return;
            packetSize = sizeOfBuffer;
            reading = true;
            reader = new Thread(ReadLoop) { IsBackground = true, Name = "USBIO read pipe" };
            reader.Start();
            status = 0;
        }

        public void StopReading()
        {
            reading = false;
            reader?.Join();
            reader = null;
        }

        public void WriteData(ref Array buffer, int userContext, out int status)
        {
            status = ERROR;
            var bytes = (byte[])buffer;
            lock (LinkLocker)
            {
                if (!opened || link == null)
                    return;
                link.Send(bytes, bytes.Length);
            }
            status = 0;
        }

        public void ReadData(ref Array buffer, out int count, out int status)
        {
            lock (packets)
            {
                if (packets.Count == 0)
                {
                    count = 0;
                    status = ERROR;
                    return;
                }
                byte[] packet = packets.Dequeue();
                Array.Copy(packet, buffer, Math.Min(packet.Length, buffer.Length));
                count = packet.Length;
                status = 0;
            }
        }

        void ReadLoop()
        {
            var from = new IPEndPoint(IPAddress.Any, 0);
            while (reading)
            {
                byte[] datagram;
                try
                {
                    UdpClient client = link;
                    if (client == null)
                        break;
                    datagram = client.Receive(ref from);
                }
                catch (SocketException)
                {
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                for (int offset = 0; offset < datagram.Length; offset += packetSize)
                {
                    var packet = new byte[Math.Min(packetSize, datagram.Length - offset)];
                    Array.Copy(datagram, offset, packet, 0, packet.Length);
                    lock (packets)
                        packets.Enqueue(packet);
                    ReadComplete?.Invoke(this);
                }
            }
        }
    }
}
