/*
 * Sends text messages over UDP and reads the replies. Each outgoing message gets a 20-character
 * header carrying a four-digit sequence number. A reply is accepted only when its header repeats
 * the current sequence number; stale replies are skipped. The usual order is SetIPAddr, then
 * Connect, then WriteSer followed by ReadSer. The socket and the sequence counter are shared by
 * all methods, and the counter advances only when ReadSer accepts a reply.
 */
using System;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace TelnoTor
{
    public class UDPCom
    {
        private System.Net.Sockets.UdpClient udpClient;
        /// <summary>
        /// These defaults are used as the remote endpoint until SetIPAddr replaces them.
        /// </summary>
        private IPAddress IPAddr = IPAddress.Parse("192.168.0.82");
        private int Port = 8802;
        /// <summary>
        /// Counts from 0 to 9999 and then wraps to 0.
        /// </summary>
        private int SequenceNumber;
        private bool connected;

		/// <summary>
		/// When true, the header starts with "FWDS" instead of a sequence number, and ReadSer does
		/// not check the sequence number of replies.
		/// </summary>
		public bool SendFWDData;
        public UDPCom()
        {
            SequenceNumber = 0;
        }

        ~UDPCom()
        {
			Close();
        }

        public void SetIPAddr(string IPAddr, int _Port)
        {
            this.IPAddr = System.Net.IPAddress.Parse(IPAddr);
            Port = _Port;
        }

        /// <summary>
        /// Exceptions from reopening or connecting propagate to the caller; in that case connected
        /// stays false.
        /// </summary>
        public bool Connect()
        {
            connected = false;
            try
            {
                Close();
                Open();
                udpClient.Connect(IPAddr, Port);
                connected = true;
            }
            catch
            {
                throw;
            }

            return connected;
        }

        public void Open()
        {
            try
            {
                // Binds the local socket to the same port number as the remote endpoint.
                udpClient = new System.Net.Sockets.UdpClient(Port);
                // With this 50 ms timeout, Receive throws a SocketException when the line is
                // silent, and ReadSer turns that into a return of 0.
                udpClient.Client.ReceiveTimeout = 50;
				SendFWDData = false;
            }
            catch
            {
            }
        }

        public void Close()
        {
            try
            {
				if (udpClient != null)
				{
					udpClient.Close();
				}
            }
            catch
            {
             }
            finally
            {
                // Setting the field to null makes WriteSer and ReadSer return 0 until Open runs
                // again.
                udpClient = null;
            }
        }

        public int WriteSer(string data)
        {
            if (udpClient == null)
            {
                return 0;
            }

			string strMsg;
			if (SendFWDData)
			{
				strMsg = string.Format("FWDSMTX     0000    {1}", SequenceNumber, data);
			}
			else
			{
				// For example, sequence 7 and data "ABC" give "0007MTX     0000    ABC", which is
				// 23 bytes.
				strMsg = string.Format("{0:D4}MTX     0000    {1}", SequenceNumber, data);
			}
            Byte[] sendBytes = Encoding.ASCII.GetBytes(strMsg);
 
            try
            {
                // After Connect, the default remote endpoint is used; otherwise the address is
                // given with each send.
                if (connected)
                {
                    if (udpClient.Send(sendBytes, sendBytes.Length) > 0)
                    {
                        return sendBytes.Length;
                    }
                }
                else
                {
                    if (udpClient.Send(sendBytes, sendBytes.Length, IPAddr.ToString(), Port) > 0)
                    {
                        return sendBytes.Length;
                    }
                }
            }
            catch (System.Exception ex)
            {
            }


            // Returns 0 when there is no socket, when nothing was sent, or when sending threw.
            return 0;
        }

        public int ReadSer(ref string data,  int length)
        {
            IPEndPoint RemoteIpEndPoint = new IPEndPoint(IPAddress.Any, Port);
            int _SeqNumber;
            int len;
            if (udpClient == null)
            {
                return 0;
            }

            try
            {
                string strData;
                do
                {
                    Byte[] receiveBytes = udpClient.Receive(ref RemoteIpEndPoint);

                    strData = Encoding.ASCII.GetString(receiveBytes);
					if (SendFWDData)
					{
						_SeqNumber = SequenceNumber; //we don't get a sequence number from the telegram => simulate that we don't have to skip a package.
					}
					else
					{
						//WSR0000     0036        0005
						if (strData.Length < 4 || !int.TryParse(strData.Substring(0, 4), out _SeqNumber))
						{
							_SeqNumber = -1;
						}
					}

                } while (strData.Length >= length + 20 && _SeqNumber < SequenceNumber);   //After overflow we had to wait until there is a legit package and not return immediately.
                if (strData.Length >= length + 20 && _SeqNumber == SequenceNumber)
                {
                    // The payload is everything after the 20-character header and may be longer
                    // than length; the method still returns length.
                    SequenceNumber = (SequenceNumber >= 9999) ? 0 : SequenceNumber + 1;
                    data = strData.Substring(20);
                    len = length;
                }
                else
                {
                    // A short packet or a newer sequence number gives 0, and the counter is left
                    // unchanged.
                    _SeqNumber = 0;
                    len = 0;
                }

            }
            catch (SocketException e)
            {
                int errCode = e.ErrorCode;
                // A timeout lands here, and data is left unchanged.
                return 0;
            }

            return len;
        }

        public void ClearSer()
        {
            IPEndPoint RemoteIpEndPoint = new IPEndPoint(IPAddress.Any, Port);

            try
            {
                // Reads and discards at most one waiting datagram; a timeout or any other error is
                // ignored.
                udpClient.Receive(ref RemoteIpEndPoint);
            }
            catch (System.Exception ex)
            {
            }


        }


    }
}
