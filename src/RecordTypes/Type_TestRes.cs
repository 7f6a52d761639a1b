/*
 * Turns the single bit at position into a test verdict, PASS when set and FAIL when clear.
 */
using System;
using System.Collections;

namespace NorneMex.RecordTypes
{
    class Type_TestRes : IfRecordType
    {
        public int len = 1;

        /// <summary>
        /// min, max and bit_len are not read.
        /// </summary>
        public String ToStringRealData(BitArray data, int position, String min, String max, int bit_len)
        {
            if (data[position])
            {
                return "PASS";
            }
            else
            {
                return "FAIL";
            }
        }
    }
}
