// Stand-in for the vehicle's video server. It waits on a UDP port for the request password
// (AES-decrypted first when a key is given), then sends an H.264 byte-stream file to that sender
// as numbered packets: a 4-byte little-endian id counting up from 0, then the next piece of the
// file, AES-128-ECB with PKCS7 padding when a key is given. It loops the file at about 256 KB/s.
// Usage: VideoServer FILE.h264 [PORT] [AES_KEY]
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

static class VideoServer
{
    const string PASSWORD = "VIDEO_REQUEST_PASSWORD";
    const int PIECE_SIZE = 4000;
    const int BYTES_PER_SECOND = 256000;

    static Aes aes;
    static volatile IPEndPoint viewer;

    static void Main(string[] args)
    {
        byte[] video = File.ReadAllBytes(args[0]);
        int port = args.Length > 1 ? int.Parse(args[1]) : 3000;
        if (args.Length > 2)
        {
            aes = Aes.Create();
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = Encoding.ASCII.GetBytes(args[2]);
        }
        var socket = new UdpClient(port);
        new Thread(() => Stream(socket, video)) { IsBackground = true }.Start();
        Console.WriteLine("Waiting for the request password on UDP port {0}", port);
        while (true)
        {
            var sender = new IPEndPoint(IPAddress.Any, 0);
            byte[] request = socket.Receive(ref sender);
            try
            {
                if (aes != null) request = aes.CreateDecryptor().TransformFinalBlock(request, 0, request.Length);
            }
            catch (CryptographicException)
            {
                continue;
            }
            if (Encoding.ASCII.GetString(request) != PASSWORD) continue;
            Console.WriteLine("Streaming to {0}", sender);
            viewer = sender;
        }
    }

    static void Stream(UdpClient socket, byte[] video)
    {
        IPEndPoint current = null;
        int packetId = 0, offset = 0;
        long sent = 0;
        var clock = Stopwatch.StartNew();
        while (true)
        {
            if (viewer != current)
            {
                current = viewer;
                packetId = 0;
                offset = 0;
                sent = 0;
                clock.Restart();
            }
            if (current == null || sent * 1000 > clock.ElapsedMilliseconds * BYTES_PER_SECOND)
            {
                Thread.Sleep(2);
                continue;
            }
            int length = Math.Min(PIECE_SIZE, video.Length - offset);
            byte[] piece = new byte[length];
            Array.Copy(video, offset, piece, 0, length);
            if (aes != null) piece = aes.CreateEncryptor().TransformFinalBlock(piece, 0, length);
            byte[] datagram = new byte[4 + piece.Length];
            BitConverter.GetBytes(packetId++).CopyTo(datagram, 0);
            piece.CopyTo(datagram, 4);
            socket.Send(datagram, datagram.Length, current);
            sent += length;
            offset = (offset + length) % video.Length;
        }
    }
}
