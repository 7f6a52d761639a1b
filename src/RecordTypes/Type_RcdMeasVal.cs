/*
 * Decodes a 9-bit unsigned field, least significant bit first, into its plain decimal text, from 0
 * to 511.
 */
using System.Collections;

namespace NorneMex.RecordTypes
{
	/*RECORD*********************************************************************/
	class Type_RcdMeasVal : IfRecordType {
        public int len = 9;

		public string ToStringRealData(BitArray data, int position, string min, string max, int bit_len) {
    	    int n=0;
			for (int j=0;j<len;j++) {
			    if (data[j+position]) { 
				    n |= (1<<j);
			    }
		    }
		    string val=n.ToString();
            return val;
	    }
    }
}
