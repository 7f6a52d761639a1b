/*
 * Handles a 4-character firmware field as plain ASCII text, passing bytes through Encoding.ASCII
 * in both directions without the Packet nibble helpers. Only the type code goes through those
 * helpers.
 */
using NorneMex.Formating;
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace NorneMex.DataConversions
{
    class DataFirmware : IfType
    {
        int len = 4;

        public int getFieldLength()
        {
            // Returned as is, not doubled like the numeric types.
            return len;
        }

        public object getRealData(byte[] data)
        { 
            return Encoding.ASCII.GetString(data);
        }

        public string ToStringRealData(byte[] data)
        {
            
            return getRealData(data).ToString();
        }

        public byte[] setFieldData(string strData)
        {
            // Characters outside ASCII become '?', and the result length is not checked against
            // len.
            return Encoding.ASCII.GetBytes(strData);
        }

        public byte[] setFieldType()
        {
            return Packet.HexNibbleToAsciiByte(BitConverter.GetBytes((short)Packet.DataType.Firmware));
        }

        public bool checkStringPattern(string text)
        {

            //source https://stackoverflow.com/questions/13387146/regex-that-captures-any-number

            if (text == null || text == "")
            {
                return false;
            }

            // The pattern is not anchored, so any text containing a number anywhere is accepted.
            string pattern = @"([+-]?)\s*(?:(?:(?:[^.([{]?(\d+))|(\d+\.\d+(?!\w+)))(?!\w+|\.))(?![([{])";

            Match m = Regex.Match(text, pattern);
            return m.Success;
        }

        public bool checkMinMax(string input, string min, string max)
        {
            // No range check exists for this type, so every call throws.
            throw new NotImplementedException();
        }
    }
}
