using NorneMex.DataConversions;
using NorneMex.Formating;

namespace NorneMex.Interfaces
{
    /// <summary>
    /// One frame, built by createRead or createWrite, or received and stored with SetPacket.
    /// </summary>
    public abstract class Message
    {
        protected Packet m_packet;

        public abstract Packet.PacketType createRead(byte[] hexAddress, Packet.DataType type, int lenRAW);

        public abstract Packet.PacketType createWrite(byte[] hexAddress, Packet.DataType type, byte[] hexData);

        public abstract Packet.PacketType createWrite(byte[] hexAddress, Packet.DataType type, string strData);

        public abstract bool IsOk();

        public void SetPacket(Packet packet)
        {
            m_packet = packet;
        }

        public byte[] GetBytes()
        {
            return m_packet.getBytes();
        }

        public bool checkLengthOfData()
        {
            return m_packet.getData().Length == getType().getFieldLength();
        }

        public object GetRealData()
        {
            return getType().getRealData(m_packet.getData());
        }

        public string GetRealDataToString()
        {
            return getType().ToStringRealData(m_packet.getData());
        }

        /// <summary>
        /// The type field holds the data type and, for RAW, the length in bytes.
        /// </summary>
        private IfType getType()
        {
            byte[] type = Packet.AsciiByteToHexNibble(m_packet.getDataType());
            return FactoryType.CreateType((Packet.DataType)type[0], type[1]);
        }
    }
}
