/*
 * Wraps one serial port for a line-based ASCII protocol. The port object is static, so all
 * instances share it; Open configures it for 9600 baud, 8N1 without handshake, the object
 * service's timeouts and carriage return as line end. Reads return one line with its carriage
 * return restored, and failures are swallowed and reported as 0.
 */
using System;
using System.IO.Ports;
using System.Threading;

namespace Item.Ralvitia.ObjectService
{
    public class SerialCom
    {
        /// <summary>
        /// Static, so every SerialCom instance shares one port; only the first constructor makes it.
        /// </summary>
        public static SerialPort _serialPort;

        public string PortName;

        public SerialCom()
        {
            if (_serialPort == null)
                _serialPort = new SerialPort();
        }

        public void Open(string portname)
        {
            // PortName cannot be changed while the port is open, so an open port is closed first.
            if (_serialPort.IsOpen)
                _serialPort.Close();
            PortName = portname;
            _serialPort.PortName = PortName;
            _serialPort.BaudRate = 9600;
            _serialPort.Parity = Parity.None;
            _serialPort.DataBits = 8;
            _serialPort.StopBits = StopBits.One;
            _serialPort.Handshake = Handshake.None;
            _serialPort.ReadTimeout = ObjectService.TRANSMISSION_TIMEOUT;
            _serialPort.WriteTimeout = ObjectService.TRANSMISSION_TIMEOUT;
            _serialPort.NewLine = "\r";
            _serialPort.Open();
        }

        public void Close()
        {
            _serialPort.Close();
        }

        public int ReadFromSerialPort(ref string data, int length)
        {
            try
            {
                // ReadLine strips the carriage return, so it is appended again and lengths match
                // the protocol's, e.g. GetARSType's 9. length is not used; on timeout data stays
                // unchanged and 0 is returned.
                data = _serialPort.ReadLine();
                data = data + "\r";
                Thread.Sleep(1);
                return data.Length;
            }
            catch (Exception)
            {
            }
            return 0;
        }

        public int WriteToSerialPort(string data)
        {
            try
            {
                _serialPort.Write(data);
                return data.Length;
            }
            catch (Exception)
            {
            }
            return 0;
        }

        /// <summary>
        /// Reads and discards lines until an empty one or a read timeout, so it waits at least one
        /// timeout when nothing is pending.
        /// </summary>
        public void ClearConnection()
        {
            try
            {
                string dataIn;
                do
                {
                    dataIn = _serialPort.ReadLine();
                } while (dataIn.Length > 0);
            }
            catch (Exception)
            {
            }
        }
    }
}
