using System;
using System.Text;
using System.Text.RegularExpressions;
using static NorneMex.Formating.Packet;

namespace NorneMex.DataConversions
{
    /// <summary>
    /// A block of len bytes, such as one stored record. The type field carries the length as its
    /// second byte, so the instrument knows how many bytes to send.
    /// </summary>
    class DataRaw : IfType
    {
        int len;

        public DataRaw(int len)
        {
            this.len = len;
        }

        public int getFieldLength()
        {
            return len * 2;
        }

        public object getRealData(byte[] data)
        {
            return AsciiByteToHexNibble(data);
        }

        public string ToStringRealData(byte[] data)
        {
            return Encoding.ASCII.GetString(data);
        }

        public byte[] setFieldData(string strData)
        {
            return HexNibbleToAsciiByte(HexStringToBytes(strData));
        }

        public byte[] setFieldType()
        {
            return HexNibbleToAsciiByte(new byte[] { (byte)DataType.RAW, (byte)len });
        }

        public bool checkStringPattern(string text)
        {
            if (text == null || text == "")
            {
                return false;
            }

            Match m = Regex.Match(text, @"^([0-9A-Fa-f]{2})+$");
            return m.Success;
        }

        public bool checkMinMax(string input, string min, string max)
        {
            throw new NotImplementedException();
        }
    }
}
