/*
 * Decodes an 11-bit unsigned field as hundredths and formats it with two decimals in the current
 * culture. A raw 1234 gives 12.34, and the largest raw value, 2047, gives 20.47.
 */
using System.Collections;

namespace NorneMex.RecordTypes
{
    /*RECORD*********************************************************************/
    class Type_MeasVal : IfRecordType
    {
	    public int len=11;

	    public string ToStringRealData(BitArray data, int position, string min, string max, int bit_len) {
    	    int n=0;
		    for (int j=0;j<len;j++) {
			    if (data[j+position]) { 
				    n |= (1<<j);
			    }
		    }
            float n2 = (float)n / 100.00f;
            string val = n2.ToString("n2");
            return val;
	    }

    }
}
