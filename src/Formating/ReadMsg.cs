/*
 * Builds Read request packets for a raw address and a field type, and rejects both write forms
 * with NotSupportedException. createRead turns the address bytes into hex text, gets the type
 * field from FactoryType and stores the new Packet in m_packet, which IsOk later checks.
 */
using NorneMex.Interfaces;
using NorneMex.DataConversions;
using System;

namespace NorneMex.Formating
{
    public class ReadMsg : Message
    {
        public override Packet.PacketType createRead(byte[] hexAddress, Packet.DataType type, int lenRAW)
        {
            byte[] asciiAddress = Packet.HexNibbleToAsciiByte(hexAddress);
            byte[] ExtractedHexType = FactoryType.CreateType( type, lenRAW ).setFieldType();

            this.m_packet = new Packet(Packet.PacketType.Read, asciiAddress, ExtractedHexType);
            return Packet.PacketType.Read;
        }

        public override Packet.PacketType createWrite(byte[] hexAddress, Packet.DataType type, byte[] hexData)
        {
            throw new NotSupportedException();
        }

        public override Packet.PacketType createWrite(byte[] hexAddress, Packet.DataType type, string strData)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Requires the Read command, so it accepts the request built here but not a ReadResponse.
        /// </summary>
        public override bool IsOk()
        {
            bool startEndOk = m_packet.IsStartEnd();
            bool cmdOk = m_packet.IsCommand(Packet.PacketType.Read);
            bool checksumOk = m_packet.checkChecksum();
            return startEndOk && cmdOk && checksumOk;
        }
    }
}
