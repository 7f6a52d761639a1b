/*
 * Decodes a two-bit relation sign: code 1 gives "<", code 2 gives ">", and 0 or 3 give an empty
 * string.
 */
using System.Collections;

namespace NorneMex.RecordTypes
{
    /*RECORD*********************************************************************/
	class Type_RelSign : IfRecordType
    {
        public int len=2;

        public string ToStringRealData(BitArray data, int position, string min, string max, int bit_len) {
            int n=0;

			for (int j=0;j<len;j++) {
				if (data[j+position]) { 
					n |= (1<<j);
				}
			}

            if (n==1) { return "<"; }
            else if (n==2) { return ">"; }
            else { return ""; }
       }
    }
}
