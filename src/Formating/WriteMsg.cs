/*
 * Builds Write request packets from an address plus either raw data bytes or a data string, and
 * rejects reads with NotSupportedException. Each createWrite turns the address into hex text,
 * takes the type field and data from the IfType returned by FactoryType, and stores the new Packet
 * in m_packet for IsOk to check.
 */
using NorneMex.Interfaces;
using NorneMex.DataConversions;
using System;

namespace NorneMex.Formating
{
    public class WriteMsg : Message
    {
        public override Packet.PacketType createRead(byte[] hexAddress, Packet.DataType type, int len)
        {
            throw new NotSupportedException();
        }

        public override Packet.PacketType createWrite(byte[] hexAddress, Packet.DataType type, byte[] hexData)
        {
            byte[] asciiAddress = Packet.HexNibbleToAsciiByte(hexAddress);
            // Raw data bytes become hex text of double the size, while the factory gets the raw
            // count: 4 data bytes give len 4 and 8 data characters.
            byte[] asciiData = Packet.HexNibbleToAsciiByte(hexData);
            byte[] ExtractedHexType = FactoryType.CreateType(type, hexData.Length).setFieldType();

            this.m_packet = new Packet(Packet.PacketType.Write, asciiAddress, ExtractedHexType, asciiData);
            return Packet.PacketType.Write;
        }

        public override Packet.PacketType createWrite(byte[] hexAddress, Packet.DataType type, string strData)
        {
            byte[] asciiAddress = Packet.HexNibbleToAsciiByte(hexAddress);
            int len = strData.Length / 2;                                //(Length of extraData string was incomplete. float 65500 only filled 1/4 of string)
       
            IfType fieldType = FactoryType.CreateType(type, len);
            byte[] ExtractedHexType = fieldType.setFieldType();
            byte[] asciiData = fieldType.setFieldData(strData);

            this.m_packet = new Packet(Packet.PacketType.Write, asciiAddress, ExtractedHexType, asciiData);
            
            return Packet.PacketType.Write;
        }

        /// <summary>
        /// All four checks must pass. checkChecksum recomputes from the stored fields, so a packet
        /// changed after construction fails.
        /// </summary>
        public override bool IsOk()
        {
            // Each check is stored in a local first, so all four run even when an earlier one has
            // already failed.
            bool lenOk = checkLengthOfData();
            bool startEndOk = m_packet.IsStartEnd();
            bool cmdOk = m_packet.IsCommand(Packet.PacketType.Write);
            bool checksumOk = m_packet.checkChecksum();
            return startEndOk && cmdOk && checksumOk && lenOk;
        }
    }
}
