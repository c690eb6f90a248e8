using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace VideoPlugin.VideoStream
{
    public class VideoLink
    {
        UdpClient client = null;
        IPEndPoint endPoint;
        Cryptography cryptography;

        public string password = "VIDEO_REQUEST_PASSWORD";
        public bool isConnected;
        public bool doEncryption;
        public int packetsLost;
        public int outOfOrder;
        public int packetCount;
        public byte[] dataBuffer = new byte[4096];
      
        List<VideoPacket> VideoBuffer;
        // Ids counted in packetsLost that have not arrived since.
        HashSet<int> missingPackets;
        const int BUFFER_SIZE = 5;

        /// <summary>
        /// The key is used for AES with 128-bit key and block sizes; without encryption it is
        /// ignored.
        /// </summary>
        public VideoLink(bool doEncryption, byte[] key, string password = "")
        {
            isConnected = false;
            this.password = password;
            this.doEncryption = doEncryption;
            if (this.doEncryption)
            {
                cryptography = new Cryptography();
                cryptography.Initialize(key, 128, 128);
            }
        }

        public void ClientConnect(string hostname, string port = "3000")
        {
            VideoBuffer = new List<VideoPacket>();
            missingPackets = new HashSet<int>();
            packetsLost = 0;
            outOfOrder = 0;
            packetCount = 0;
            client = new UdpClient();
            if (client != null)
            {
                // An unparsable port leaves _port at 0; IPAddress.Parse throws on a hostname that
                // is not a literal address.
                int.TryParse(port, out int _port);
                endPoint = new IPEndPoint(IPAddress.Parse(hostname), _port);

                try
                {
                    client.Connect(endPoint);
                    isConnected = true;
                }
                catch
                {
                    isConnected = false;
                }
            }
            // -1 marks that no packet has arrived yet, so the first received id becomes the
            // expected sequence start.
            _expectedPacketId = -1;
        }

        public void ClientDisconnect()
        {
            isConnected = false;
            // Assumes ClientConnect ran first; client and VideoBuffer are created there.
            client.Dispose();
            VideoBuffer.Clear();
            packetsLost = 0;
            outOfOrder = 0;
            packetCount = 0;
        }

        /// <summary>
        /// send a password to recever server to get response
        /// </summary>
        public int SendPassword()
        {
            if (client == null) return -1;
            if (!isConnected) return 0;

            var sendBytes = new ASCIIEncoding().GetBytes(password);

            if (doEncryption)
            {
                sendBytes = cryptography.AesEncrypt(sendBytes);
            }

            return client.Send(sendBytes, sendBytes.Length);
        }

        /// <summary>
        /// Strips a debug payload added by the server. That way tests can be run without any visual interface
        /// The debug payload is added to the start of the buffer.
        /// </summary>
        /// <param name="sourceBuffer"></param>
        /// <returns>A boolean whether this package arrived in order</returns>
        private bool GetDebugPayload(ref byte[] sourceBuffer)
        {
            // The return value is true except when the packet id is lower than expected;
            // ReceiveData ignores it.
            bool inOrder = true;
            int payload;
            // Grab all 4 bytes of the DWORD of the debug payload
            byte[] payloadBytes = new byte[4];
            // Assumes at least 4 bytes; a shorter datagram throws and ReceiveData reports 0.
            Array.Copy(sourceBuffer, payloadBytes, 4);

            // Remove the 4 bytes from the start of the buffer
            Array.Copy(sourceBuffer, 4, sourceBuffer, 0, sourceBuffer.Length - 4);
            Array.Resize(ref sourceBuffer, sourceBuffer.Length - 4);

            // Interprete the first four bytes of the debug payload as a signed integer.
            payload = BitConverter.ToInt32(payloadBytes, 0);
            // The first packet seeds the sequence so no loss is counted for it.
            if (_expectedPacketId < 0) _expectedPacketId = payload;

            //store data in packet buffer
            VideoBuffer.Add(new VideoPacket
            {
                _packetId = payload,
                _buffer = sourceBuffer
            });
            // sort all received packets ascending
            VideoBuffer.Sort((x, y) => x._packetId - y._packetId);

            packetCount += 1;
            // Example: expected 10, received 13 adds 3 to packetsLost and expects 14 next; a later
            // 11 counts as out of order, takes 1 off packetsLost and leaves the expectation at 14.
            // A second 11 counts as out of order again but takes nothing off packetsLost.
            if (payload != _expectedPacketId)
            {
                if (payload < _expectedPacketId)
                {
                    outOfOrder += 1;
                    // Do not count received out-of-order packets as lost ones
                    if (missingPackets.Remove(payload)) packetsLost -= 1;
                    inOrder = false;
                }
                else
                {
                    packetsLost += payload - _expectedPacketId;
                    for (int id = _expectedPacketId; id < payload; id++) missingPackets.Add(id);
                }
            }
            _expectedPacketId = Math.Max(_expectedPacketId, payload + 1);
            return inOrder;
        }

        int _expectedPacketId = -1;
        /// <returns>recived buffer length, or -1.. or 0.. if error</returns>
        public int ReceiveData()
        {
            if (!isConnected) return 0;
            try
            {
                // Returns 0 without reading until more than one byte is queued on the socket.
                if (client.Client.Available > 1)
                {
                    dataBuffer = client.Receive(ref endPoint);
                    GetDebugPayload(ref dataBuffer);

                    // Packets are held until five are buffered; then the lowest id is released,
                    // giving a fixed five-packet reordering window with -1 returned while it
                    // fills.
                    if(VideoBuffer.Count >= BUFFER_SIZE)
                    {
                        dataBuffer = VideoBuffer[0]._buffer;
                        VideoBuffer.RemoveAt(0);
                        if (doEncryption)
                        {
                            // Decryption happens after reordering, so the 4-byte id prefix is
                            // always sent in clear.
                            dataBuffer = cryptography.AesDecrypt(dataBuffer);
                        }                                                                    
                        return dataBuffer.Length;
                    }
                    else
                    {
                        return -1;
                    }                                                        
                }
                return 0;
            }
            catch
            {
                return 0;
            }
        }

        struct VideoPacket
        {
            public int _packetId;
            public byte[] _buffer;
        }
    } 
}
