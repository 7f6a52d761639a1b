/*
 * Converts an unsigned 16-bit total record count between decimal text and field bytes.
 * setFieldData parses with Convert.ToUInt16, takes the BitConverter bytes and passes them through
 * HexNibbleToAsciiByte, and getRealData reverses those steps. The checks screen the text
 * beforehand.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using static NorneMex.Formating.Packet;

namespace NorneMex.DataConversions
{
    class DataTotalRecNum : IfType
    {
        int len = 2;
        public int getFieldLength()
        {
            // Twice the two bytes of a UInt16.
            return len * 2;
        }

        public object getRealData(byte[] data)
        {
            // The result is boxed as UInt16. The cast in ToStringRealData needs exactly that type;
            // unboxing it as Int32 would throw.
            return BitConverter.ToUInt16(AsciiByteToHexNibble(data), 0); //shouldnt use ToXXX
        }

        public byte[] setFieldData(string strData)
        {
            // Only 0–65535 is accepted; larger or negative text throws from Convert.ToUInt16.
            return HexNibbleToAsciiByte(BitConverter.GetBytes(Convert.ToUInt16(strData))); //shouldnt use ToXXX
        }


        public byte[] setFieldType()
        {
            return HexNibbleToAsciiByte(BitConverter.GetBytes((short)DataType.TotalRecNum));
        }

        public string ToStringRealData(byte[] data)
        {
            return ((UInt16)getRealData(data)).ToString(); //shouldnt use ToXXX
        }


        public bool checkStringPattern(string text)
        {
            if(text == null || text == "")
            {
                return false;
            }

            // Only '+' is allowed as a sign, since the value is unsigned.
            string pattern = @"^([+]?)\d+$";
            Match m = Regex.Match(text, pattern);
            return m.Success;

        }

        public bool checkMinMax(string input, string min, string max)
        {
            //no min, amx was in file
            if (min == "" && max == "")
            {
                return true;
            }

            ushort num_input, num_min, num_max;
            try
            {
                // Negative or over-65535 values throw an OverflowException and are rejected by the
                // catch. With min 1 and max 100, input 100 passes.
                num_input = Convert.ToUInt16(input);
                num_min = Convert.ToUInt16(min);
                num_max = Convert.ToUInt16(max);
            }
            catch
            {
                return false;
            }

            if (num_min <= num_input && num_input <= num_max)
                return true;
            else
                return false;
        }
    }
}
