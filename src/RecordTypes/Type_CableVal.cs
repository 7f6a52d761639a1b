/*
 * Decodes a two-bit cable test result, least significant bit first, into GOOD, OPEN, SHORT or
 * CROSS for codes 0 to 3.
 */
using System.Collections;

namespace NorneMex.RecordTypes
{
	/*RECORD*********************************************************************/
    class Type_CableVal : IfRecordType
    {
	    public int len=2;

	    public string ToStringRealData(BitArray data, int position, string min, string max, int bit_len) {
    	    int n=0;

		    for (int j=0;j<len;j++) {
			    if (data[j+position]) { 
				    n |= (1<<j);
			    }
		    }

            // Example: bits true, true give n = 3, which reads "CROSS".
            switch (n)
            {
                case 0: return "GOOD";
                case 1: return "OPEN";
                case 2: return "SHORT";
                case 3: return "CROSS";
                default:return "";
            }
	    }
    }
}
