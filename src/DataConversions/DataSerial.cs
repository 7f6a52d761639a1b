/*
 * Converts a signed 32-bit serial number between decimal text and field bytes. setFieldData parses
 * with Convert.ToInt32, takes the BitConverter bytes and passes them through HexNibbleToAsciiByte,
 * and getRealData reverses those steps. checkStringPattern and checkMinMax screen the text
 * beforehand.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using static NorneMex.Formating.Packet;

namespace NorneMex.DataConversions
{
    class DataSerial : IfType
    {
        int len = 4;

        public int getFieldLength()
        {
            // Twice the four bytes of an Int32.
            return len * 2;
        }

        public object getRealData(byte[] data)
        {
            // The result is boxed as Int32, which the unboxing cast in ToStringRealData relies on.
            return BitConverter.ToInt32(AsciiByteToHexNibble(data), 0); //shouldnt use ToXXX
        }

        public byte[] setFieldData(string strData)
        {
            // Text outside the Int32 range makes Convert.ToInt32 throw an OverflowException, and
            // nothing in this method catches it.
            return HexNibbleToAsciiByte(BitConverter.GetBytes(Convert.ToInt32(strData))); //shouldnt use ToXXX
        }

        public byte[] setFieldType()
        {
            return HexNibbleToAsciiByte(BitConverter.GetBytes((short)DataType.Serial));
        }

        public string ToStringRealData(byte[] data)
        {
            return ((Int32)getRealData(data)).ToString();//shouldnt use ToXXX
        }


        public bool checkStringPattern(string text)
        {
            if (text == null || text == "")
            {
                return false;
            }

            // Allows an optional sign followed by digits only. Length is not limited, so values
            // past the Int32 range pass here and fail later in the conversion.
            string pattern = @"^([+-]?)\d+$";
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

            Int32 num_input, num_min, num_max;
            try
            {
                // Overflow and format errors both land in the catch. For example, input
                // "3000000000" is rejected rather than compared.
                num_input = Convert.ToInt32(input);
                num_min = Convert.ToInt32(min);
                num_max = Convert.ToInt32(max);
            }
            catch
            {
                return false;
            }
            
            if(num_min <= num_input && num_input <= num_max)
                return true;
            else
                return false;
        }
    }
}
