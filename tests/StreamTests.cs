/*
 * Tests the video link over loopback UDP by standing in for the server. A helper answers the
 * link's password request with numbered datagrams and collects what the link hands back. The facts
 * check delivery order, the lost and out-of-order counters, and the AES round trip.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using VideoPlugin.VideoStream;
using Xunit;

namespace VideoPlugin.Tests
{
    public class StreamTests
    {
        static readonly byte[] Key = Encoding.ASCII.GetBytes("0123456789abcdef");

        /// <summary>
        /// A loopback sender in the video server's place: it answers the request password with
        /// the given packet ids, each carrying its id as text, encrypted on its own when a key is given.
        /// </summary>
        static List<string> Receive(VideoLink link, byte[] key, params int[] ids)
        {
            var received = new List<string>();
            // Port 0 lets the system choose a free port, which is read back when connecting the
            // link.
            using (var server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                Aes aes = null;
                if (key != null)
                {
                    aes = Aes.Create();
                    // ECB needs no IV, so each datagram can be decrypted on its own without state
                    // carried between packets.
                    aes.Mode = CipherMode.ECB;
                    aes.Key = key;
                }
                link.ClientConnect("127.0.0.1", ((IPEndPoint)server.Client.LocalEndPoint).Port.ToString());
                Assert.True(link.SendPassword() > 0);
                var viewer = new IPEndPoint(IPAddress.Any, 0);
                // The request's source address tells the server where to send the packets back.
                byte[] request = server.Receive(ref viewer);
                // With a key, the link encrypts its request too, so it must be decrypted before
                // the text is compared.
                if (aes != null) request = aes.CreateDecryptor().TransformFinalBlock(request, 0, request.Length);
                Assert.Equal("VIDEO_REQUEST_PASSWORD", Encoding.ASCII.GetString(request));

                foreach (int id in ids)
                {
                    byte[] payload = Encoding.ASCII.GetBytes("packet " + id);
                    // Each payload is padded and encrypted separately; for example, the 8-byte
                    // "packet 3" becomes one 16-byte block.
                    if (aes != null) payload = aes.CreateEncryptor().TransformFinalBlock(payload, 0, payload.Length);
                    var datagram = new byte[4 + payload.Length];
                    // Four-byte id header in machine byte order, so on little-endian hardware id 3
                    // is 03 00 00 00, followed by the payload.
                    BitConverter.GetBytes(id).CopyTo(datagram, 0);
                    payload.CopyTo(datagram, 4);
                    server.Send(datagram, datagram.Length, viewer);
                    // Gives the datagram time to arrive before polling; a positive ReceiveData
                    // result means dataBuffer holds a delivered packet.
                    Thread.Sleep(20);
                    if (link.ReceiveData() > 0) received.Add(Encoding.ASCII.GetString(link.dataBuffer));
                }
            }
            return received;
        }

        [Fact]
        public void EncryptedStreamFromALoopbackSenderArrivesDecryptedInOrder()
        {
            var link = new VideoLink(true, Key, "VIDEO_REQUEST_PASSWORD");
            var received = Receive(link, Key, 0, 1, 2, 3, 4, 5, 6, 7);
            // Eight packets are sent but only the first four come out, so the test expects
            // delivery to trail arrival by four packets.
            Assert.Equal(new[] { "packet 0", "packet 1", "packet 2", "packet 3" }, received);
            Assert.Equal(0, link.packetsLost);
            link.ClientDisconnect();
        }

        [Fact]
        public void LinkReordersWithinFivePacketsAndCountsLostAndOutOfOrderPackets()
        {
            var link = new VideoLink(false, null, "VIDEO_REQUEST_PASSWORD");
            // Packet 2 arrives four places late and is still expected right after 1.
            var received = Receive(link, null, 0, 1, 3, 4, 5, 6, 2);
            Assert.Equal(new[] { "packet 0", "packet 1", "packet 2" }, received);
            Assert.Equal(1, link.outOfOrder);
            Assert.Equal(0, link.packetsLost);
            link.ClientDisconnect();

            received = Receive(link, null, 10, 11, 13, 14, 15, 16);
            Assert.Equal(new[] { "packet 10", "packet 11" }, received);
            Assert.Equal(0, link.outOfOrder);
            // Packet 12 never comes, so this connection expects one lost packet and no
            // out-of-order ones.
            Assert.Equal(1, link.packetsLost);

            // A late packet leaves the expectation ahead; a duplicate one was never lost.
            Receive(link, null, 20, 21, 23, 24, 22, 25, 24);
            Assert.Equal(2, link.outOfOrder);
            Assert.Equal(0, link.packetsLost);
        }

        [Fact]
        public void AesRoundTripsADatagramWithTheKeyVideoLinkGives()
        {
            var cryptography = new Cryptography();
            cryptography.Initialize(Key, 128, 128);
            byte[] datagram = Encoding.ASCII.GetBytes("a datagram of any length, not a block multiple");
            byte[] encrypted = cryptography.AesEncrypt(datagram);
            // The 46-byte text pads up to three 16-byte blocks, 48 bytes.
            Assert.Equal(48, encrypted.Length);
            Assert.NotEqual(datagram, encrypted);
            Assert.Equal(datagram, cryptography.AesDecrypt(encrypted));

            var otherKey = new Cryptography();
            otherKey.Initialize(Encoding.ASCII.GetBytes("fedcba9876543210"), 128, 128);
            // A different key yields padding that does not check out, so decryption is expected to
            // throw.
            Assert.Throws<CryptographicException>(() => otherKey.AesDecrypt(encrypted));
        }
    }
}
