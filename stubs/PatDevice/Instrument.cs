// Stands in for the PAT instrument at the other end of the serial line: a socat pair of
// pseudo-terminals, one end answered here from a memory image, the other end for the program.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;

namespace PatDevice
{
    public class Instrument : IDisposable
    {
        private readonly byte[] image;
        private readonly int checksumOffset;
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly Process socat;
        private readonly SerialPort port;
        private volatile bool closing;

        /// <summary>
        /// image holds the instrument's memory, byte i at address i. checksumOffset is the model's
        /// addition to the checksum: 1 for the OEM models, 0 for C_F.
        /// </summary>
        public Instrument(byte[] image, int checksumOffset)
        {
            this.image = image;
            this.checksumOffset = checksumOffset;
            Directory.CreateDirectory(folder);
            string device = Path.Combine(folder, "device");
            portName = Path.Combine(folder, "program");
            socat = Process.Start("socat", $"pty,raw,echo=0,link={device} pty,raw,echo=0,link={portName}");
            for (int i = 0; i < 100 && !(File.Exists(device) && File.Exists(portName)); i++)
            {
                Thread.Sleep(50);
            }
            port = new SerialPort(device, 115200, Parity.None, 8, StopBits.One);
            port.Open();
            new Thread(answer) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The end of the line that the program opens.
        /// </summary>
        public string portName { get; }

        private void answer()
        {
            List<byte> frame = new List<byte>();
            try
            {
                while (true)
                {
                    frame.Add((byte)port.ReadByte());
                    if (frame.Count >= 2 && frame[frame.Count - 2] == '\r' && frame[frame.Count - 1] == '\n')
                    {
                        byte[] reply = replyTo(Encoding.ASCII.GetString(frame.ToArray()));
                        if (reply != null)
                        {
                            port.Write(reply, 0, reply.Length);
                        }
                        frame.Clear();
                    }
                }
            }
            catch (Exception) when (closing)
            {
            }
        }

        /// <summary>
        /// A Read frame is S, 8-character id, R, 8-character address, 4-character type, checksum,
        /// CR LF; all but S, R, CR and LF are hex text. Returns null for a frame it cannot serve.
        /// </summary>
        private byte[] replyTo(string frame)
        {
            if (frame.Length != 28 || frame[0] != 'S' || frame[9] != 'R')
            {
                return null;
            }
            byte[] address, type;
            try
            {
                address = fromHex(frame.Substring(10, 8));
                type = fromHex(frame.Substring(18, 4));
            }
            catch (Exception)
            {
                return null;
            }
            int start = address[0] | address[1] << 8 | address[2] << 16 | address[3] << 24;
            int count;
            switch (type[0])
            {
                case 0x00: count = type[1]; break;
                case 0x02:
                case 0x06: count = 2; break;
                case 0x01:
                case 0x04:
                case 0x05: count = 4; break;
                default: return null;
            }
            if (start < 0 || start + count > image.Length)
            {
                return null;
            }
            byte[] bytes = image.Skip(start).Take(count).ToArray();
            // Firmware's characters go as they are, every other type as hex text.
            string data = type[0] == 0x04 ? Encoding.ASCII.GetString(bytes) : toHex(bytes);
            string reply = "S" + frame.Substring(1, 8) + "X" + frame.Substring(10, 12) + data;
            int sum = Encoding.ASCII.GetBytes(reply).Sum(b => b) + checksumOffset;
            return Encoding.ASCII.GetBytes(reply + toHex(new[] { (byte)sum, (byte)(sum >> 8) }) + "\r\n");
        }

        private static string toHex(byte[] bytes)
        {
            return string.Concat(bytes.Select(b => b.ToString("X2")));
        }

        private static byte[] fromHex(string text)
        {
            return Enumerable.Range(0, text.Length / 2).Select(i => Convert.ToByte(text.Substring(i * 2, 2), 16)).ToArray();
        }

        public void Dispose()
        {
            closing = true;
            port.Close();
            socat.Kill();
            socat.WaitForExit();
            Directory.Delete(folder, true);
        }
    }
}
