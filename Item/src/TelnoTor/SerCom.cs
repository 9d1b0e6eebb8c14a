/*
 * Wraps a single serial port shared by every SerCom instance: the static SerialPort is created by
 * the first constructor and reused after that. Open sets 9600 baud, 8 data bits, no parity, one
 * stop bit, no handshake, 500 ms timeouts and a carriage return as line end. Reads and writes
 * swallow every exception and report it as a length of 0.
 */
using System.IO.Ports;
using System;

namespace TelnoTor {
    public class SerCom {
        public string PortName;
        /// <summary>
        /// Serial Port instance.
        /// </summary>
        public static SerialPort _serialPort;

        public SerCom () {
            //Create the serial port
            if (_serialPort == null) {
                _serialPort = new SerialPort();
            }
        }

        /// <summary>
        /// If the port is already open, this does nothing at all, so portname is ignored and
        /// PortName keeps its old value.
        /// </summary>
        public void Open(string portname) {
            if (!_serialPort.IsOpen) {
                PortName = portname;
                _serialPort.PortName = PortName;
                _serialPort.BaudRate = 9600;
                _serialPort.Parity = Parity.None;
                _serialPort.DataBits = 8;
                _serialPort.StopBits = StopBits.One;
                _serialPort.Handshake = Handshake.None;
                _serialPort.ReadTimeout = 500;
                _serialPort.WriteTimeout = 500;
                _serialPort.NewLine = "\r";

                _serialPort.Open();
            }
        }

        public void Close() {
            _serialPort.Close();
        }
        public int ReadSer(ref string data, int length) {
            string retstring;
            try {
                // ReadLine strips the carriage return line end, and adding it back makes the
                // returned length include it. An empty line therefore returns 1, and a timeout
                // returns 0.
                retstring = _serialPort.ReadLine();
                retstring += '\r';
                data = retstring;
                return retstring.Length;
            }
            catch (Exception) { }

            return 0;
        }
        public int WriteSer(string data) {
            try {
                _serialPort.Write(data);
                return data.Length;
            }
            catch (Exception) { }

            return 0;
        }

        public void ClearSer() {
            try {
                string empty;
                do {
                    // Reads and discards lines until an empty one arrives or ReadLine throws, for
                    // example through the 500 ms timeout once nothing is left.
                    empty = _serialPort.ReadLine();
                }
                while (empty.Length > 0);
            }
            catch (Exception) { }
        }
    }
}
