/*
 * Serial link to the instrument, held in one shared instance with one SerialPort. openPort must
 * succeed before sndWithRcv or discardPortBytes; until then port is null and those calls throw
 * NullReferenceException. A caller builds snd, stores the packet type it returns in next_message,
 * and passes snd's bytes to sndWithRcv. sndWithRcv writes the frame and collects the reply up to
 * CR LF. DataReceived then parses the reply, keeps it in rcv as a ReadMsg or WriteMsg chosen by
 * next_message, and checks it.
 */
using NorneMex.Formating;
using NorneMex.Interfaces;
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace NorneMex.Communication
{
    /// <summary>
    /// The serial line to the instrument, 115200 baud 8N1.
    /// </summary>
    public class PatCommunication
    {
        /// <summary>
        /// The private constructor leaves this as the only instance, so snd, rcv and next_message
        /// are shared by every caller.
        /// </summary>
        public static PatCommunication Instance { get; } = new PatCommunication();

        public Message snd;
        public Message rcv;
        /// <summary>
        /// Any value but Read makes DataReceived expect a WriteResponse.
        /// </summary>
        public Packet.PacketType next_message;

        private SerialPort port;

        private PatCommunication()
        {
        }

        public static string[] scanPorts()
        {
            return SerialPort.GetPortNames();
        }

        public bool openPort(string name)
        {
            try
            {
                port = new SerialPort(name, 115200, Parity.None, 8, StopBits.One);
                // The timeout applies to each ReadByte, so sndWithRcv gives up after one second
                // with no new byte, not one second in all.
                port.ReadTimeout = 1000;
                port.Open();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool IsPortOpen()
        {
            return port != null && port.IsOpen;
        }

        public bool closePort()
        {
            if (port != null)
            {
                port.Close();
            }
            // Also true when no port was ever opened.
            return !IsPortOpen();
        }

        /// <summary>
        /// Returns the reply up to and including CR LF, or null when the read times out first.
        /// </summary>
        public byte[] sndWithRcv(byte[] frame)
        {
            port.Write(frame, 0, frame.Length);
            List<byte> reply = new List<byte>();
            try
            {
                // Stops only on a CR LF pair at the end. The count test keeps the indexes from
                // going below zero on the first two bytes.
                while (reply.Count < 2 || reply[reply.Count - 2] != (byte)Packet.PacketFields.EndCR || reply[reply.Count - 1] != (byte)Packet.PacketFields.EndLF)
                {
                    reply.Add((byte)port.ReadByte());
                }
            }
            catch (TimeoutException)
            {
                // Bytes already read are dropped, so a caller never sees part of a reply.
                return null;
            }
            return reply.ToArray();
        }

        /// <summary>
        /// Stores the reply in rcv; true when its start, end, checksum and the response to
        /// next_message are right.
        /// </summary>
        public bool DataReceived(byte[] reply)
        {
            Packet packet = new Packet(reply);
            Packet.PacketType response;
            if (next_message == Packet.PacketType.Read)
            {
                rcv = new ReadMsg();
                response = Packet.PacketType.ReadResponse;
            }
            else
            {
                rcv = new WriteMsg();
                response = Packet.PacketType.WriteResponse;
            }
            rcv.SetPacket(packet);
            // rcv is replaced even when a check fails.
            return packet.IsStartEnd() && packet.checkChecksum() && packet.IsCommand(response);
        }

        public void discardPortBytes()
        {
            // Drops bytes that have arrived but were not read, such as the rest of a reply that
            // came after a timeout.
            port.DiscardInBuffer();
        }
    }
}
