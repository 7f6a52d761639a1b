/*
 * Decodes a 13-bit field: an 11-bit value in hundredths, formatted with two decimals, then a 2-bit
 * qualifier that may prefix "<" or ">".
 */
using System.Collections;

namespace NorneMex.RecordTypes
{
    /*RECORD*********************************************************************/
    class Type_MeasVal13 : IfRecordType
    {
        public int meas_len = 11;
        public int sign_len = 2;


        public string ToStringRealData(BitArray data, int position, string min, string max, int bit_len)
        {
            int n = 0;
            for (int j = 0; j < meas_len; j++)
            {
                if (data[j + position])
                {
                    n |= (1 << j);
                }
            }
            float n2 = (float)n / 100.00f;
            string val = n2.ToString("n2");

            int s = 0;
            // The qualifier bits start at position + 11. For example, a raw value of 150 with s =
            // 1 gives "<1.50" in a culture that uses a dot as decimal separator.
            for (int j = 0; j < sign_len; j++)
            {
                if (data[j + position + meas_len]) { s |= (1 << j); }
            }

            string sign;
            if (s == 1) { sign = "<"; }
            else if (s == 2) { sign = ">"; }
            else { sign = ""; }

            val = sign + val;
            return val;
        }
    }
}
