/*
 * Converts a 32-bit float field between decimal text and field bytes. setFieldData parses the text
 * with Convert.ToSingle, takes its BitConverter bytes in machine byte order and passes them
 * through HexNibbleToAsciiByte. getRealData reverses those steps. checkStringPattern and
 * checkMinMax screen the text beforehand.
 */
using NorneMex.Formating;
using System;
using System.Text;
using System.Text.RegularExpressions;
using static NorneMex.Formating.Packet;

namespace NorneMex.DataConversions
{
    class DataFloat : IfType
    {
        int len = 4;

        public int getFieldLength()
        {
            // Twice the four bytes of a float.
            return len * 2;
        }

        public object getRealData(byte[] data)
        {
            return BitConverter.ToSingle(AsciiByteToHexNibble(data), 0); //shouldnt use ToXXX
        }

        public string ToStringRealData(byte[] data)
        {
            return getRealData(data).ToString();
        }

        public byte[] setFieldData(string strData)
        {
            // Convert.ToSingle parses with the current culture, and text it cannot read throws
            // rather than yielding a value.
            return HexNibbleToAsciiByte(BitConverter.GetBytes(Convert.ToSingle(strData))); //shouldnt use ToXXX
        }

        public byte[] setFieldType()
        {
            return HexNibbleToAsciiByte(BitConverter.GetBytes((short)DataType.Float));
        }

        public bool checkStringPattern(string text)
        {
            if (text == null || text == "")
            {
                return false;
            }

            // Anchored at both ends. The lookahead allows a dot only when a digit follows, so
            // "1.5" and ".5" pass but "1." does not.
            string pattern = @"^([+-]?)\d*(\.(?=\d))?\d*$";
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

            float num_input, num_min, num_max;
            try
            {
                // Any unparsable value, including a single empty bound, lands in the catch and
                // rejects the input. Bounds are inclusive, so input 2.5 passes with min 2.5.
                num_input = Convert.ToSingle(input);
                num_min = Convert.ToSingle(min);
                num_max = Convert.ToSingle(max);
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
