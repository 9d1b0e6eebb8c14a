/*
 * Runs the controller's ASCII request/reply protocol over UDP. Each request is prefixed with a
 * 20-character header that starts with a four-digit sequence number, or with "FWDS" in forward
 * mode, and replies are matched against the current number before the header is stripped. The
 * number advances only when a reply is accepted, wrapping from 9999 to 0. Socket errors and
 * timeouts are swallowed and reported as 0.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace Item.Ralvitia.ObjectService
{
    public class UDPCom
    {
        private UdpClient udpClient;
        /// <summary>
        /// Default remote endpoint until SetUDPIPAddress replaces it.
        /// </summary>
        private IPAddress IPAddr = IPAddress.Parse("192.168.0.82");
        private int Port = 8802;
        private int SequenceNumber;
        /// <summary>
        /// Set by a successful Connect; decides whether Send uses the connected socket or names the
        /// endpoint each time.
        /// </summary>
        private bool connected;

        /// <summary>
        /// Set by PelmeliaConnection for forward mode; Open clears it.
        /// </summary>
        public bool SendFWDData;

        public UDPCom()
        {
            SequenceNumber = 0;
        }

        /// <summary>
        /// Finalizer closes the socket if the object is collected without Close.
        /// </summary>
        ~UDPCom()
        {
            Close();
        }

        /// <summary>
        /// IPAddress.Parse throws on a bad string before Port is assigned, so both keep their
        /// previous values.
        /// </summary>
        public void SetUDPIPAddress(string IPAddr, int _Port)
        {
            try
            {
                this.IPAddr = IPAddress.Parse(IPAddr);
                Port = _Port;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Starts each call from a fresh socket. UDP Connect only fixes the default remote endpoint
        /// and sends nothing, so true says nothing about the controller answering.
        /// </summary>
        public bool Connect()
        {
            connected = false;
            try
            {
                Close();
                Open();
                if (udpClient != null)
                {
                    udpClient.Connect(IPAddr, Port);
                    connected = true;
                }
            }
            catch
            {
            }
            return connected;
        }

        public void Open()
        {
            try
            {
                udpClient = new UdpClient();
                if (udpClient != null && udpClient.Client != null)
                {
                    // With a receive timeout, Receive ends with a SocketException instead of
                    // blocking when no reply arrives.
                    udpClient.Client.ReceiveTimeout = ObjectService.TRANSMISSION_TIMEOUT;
                    SendFWDData = false;
                }
            }
            catch
            {
            }
        }

        #region Close

        public void Close()
        {
            try
            {
                udpClient?.Close();
            }
            catch
            {
            }
            udpClient = null;
        }

        #endregion Close

        #region Write Data

        public int WriteToSerialPort(string data)
        {
            if (udpClient == null)
                return 0;
            string outbuf;

            if (SendFWDData)
            {
                // The header is 4 + "MTX" + 5 spaces + "0000" + 4 spaces = 20 characters, matching
                // the Substring(20) on replies; in forward mode "FWDS" takes the place of the
                // number, which is then not sent.
                outbuf = String.Format("FWDSMTX     0000    {1}", SequenceNumber, data);
            }
            else
            {
                outbuf = String.Format("{0:D4}MTX     0000    {1}", SequenceNumber, data);
            }
            byte[] sendBytes = System.Text.Encoding.ASCII.GetBytes(outbuf);

            try
            {
                if (connected == true)
                {
                    if (udpClient.Send(sendBytes, sendBytes.Length) > 0)
                    {
                        // Reports the payload length, not the datagram length, like the serial
                        // transport, so callers' length comparisons work the same.
                        return data.Length;
                    }
                }
                else
                {
                    if (udpClient.Send(sendBytes, sendBytes.Length, IPAddr.ToString(), Port) > 0)
                    {
                        return data.Length;
                    }
                }
            }
            catch (Exception)
            {
            }
            return 0;
        }

        #endregion Write Data

        #region Read Data

        /// <summary>
        /// Returns the payload length (as the serial transport does), and 0 on timeout or
        /// mismatch.
        /// </summary>
        public int ReadFromSerialPort(ref string data, int length)
        {
            IPEndPoint endpoint = new IPEndPoint(IPAddress.Any, Port);
            if (udpClient == null)
                return 0;

            int incsequencenumber;
            string inbuf;
            int retmsg;
            try
            {
                // Replies numbered below the current sequence answer earlier requests and are
                // dropped; an unreadable header counts as -1 and is dropped too. In forward mode
                // every datagram is taken as current. E.g. with SequenceNumber 5, a late 0004 is
                // skipped and 0005 is accepted, after which the next request uses 0006.
                do
                {
                    Byte[] recBytes = udpClient.Receive(ref endpoint);
                    inbuf = System.Text.Encoding.ASCII.GetString(recBytes);
                    if (SendFWDData)
                    {
                        incsequencenumber = SequenceNumber;
                    }
                    else
                    {
                        if (inbuf.Length < 4 || !int.TryParse(inbuf.Substring(0, 4), out incsequencenumber))
                        {
                            incsequencenumber = -1;
                        }
                    }
                } while (incsequencenumber < SequenceNumber);

                // A higher number, or a datagram under 20 characters, ends the read with 0 without
                // advancing the sequence.
                if (inbuf.Length >= 20 && (incsequencenumber == SequenceNumber))
                {
                    SequenceNumber++;
                    if (SequenceNumber > 9999)
                        SequenceNumber = 0;
                    data = inbuf.Substring(20);
                    retmsg = data.Length;
                }
                else
                {
                    incsequencenumber = 0;
                    retmsg = 0;
                }
            }
            catch (SocketException e)
            {
                Int32 err = e.ErrorCode;
                return 0;
            }

            return retmsg;
        }

        #endregion Read Data

        /// <summary>
        /// Receives and discards at most one pending datagram, waiting up to the receive timeout if
        /// none is queued; errors, including having no socket, are ignored.
        /// </summary>
        public void ClearConnection()
        {
            IPEndPoint endpoint = new IPEndPoint(IPAddress.Any, Port);

            try
            {
                Byte[] recBytes = udpClient.Receive(ref endpoint);
            }
            catch (Exception)
            {
            }
        }
    }
}
