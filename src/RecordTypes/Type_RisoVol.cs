/*
 * Maps the single bit at position to a voltage label: a set bit gives 250V, a clear bit gives
 * 500V.
 */
using System;
using System.Collections;

namespace NorneMex.RecordTypes
{
    class Type_RisoVol : IfRecordType
    {
        public int len = 1;

        /// <summary>
        /// min, max and bit_len are not read.
        /// </summary>
        public String ToStringRealData(BitArray data, int position, String min, String max, int bit_len)
        {
            if (data[position]) //check bool
            {
                return "250V";
            }
            else
            {
                return "500V";
            }
        }
    }
}
