/*
 * Decodes a two-bit RCD test setting into text giving the trip current and phase angle.
 */
using System.Collections;

namespace NorneMex.RecordTypes
{
	/*RECORD*********************************************************************/
    class Type_RcdTest : IfRecordType
    {
	    public int len=2;

	    public string ToStringRealData(BitArray data, int position, string min, string max, int bit_len) {
    	    int n=0;

		    for (int j=0;j<len;j++) {
			    if (data[j+position]) { 
				    n |= (1<<j);
			    }
		    }
            switch (n)
            {
                case 0: return "30mA/0deg";
                case 1: return "30mA/180deg";
                case 2: return "150mA/0deg";
                // Code 3 is the only two-bit value left, so it reaches the default and reads
                // "150mA/180deg".
                default: return "150mA/180deg";
            } 
	    }
	}
}
