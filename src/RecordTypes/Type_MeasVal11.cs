/*
 * Decodes a 9-bit integer followed by a 2-bit qualifier into text such as ">300".
 */
using System.Collections;

namespace NorneMex.RecordTypes
{
	/*RECORD*********************************************************************/
	class Type_MeasVal11 : IfRecordType
    {
		public int meas_len=9;
        public int sign_len = 2;


        public string ToStringRealData(BitArray data, int position, string min, string max, int bit_len) {
    	    int n=0;
		    for (int j=0;j<meas_len;j++) {
			    if (data[j+position]) { 
				    n |= (1<<j);
			    }
		    }
		    string val=n.ToString();

            int s = 0;
            // The qualifier bits sit right after the value. Code 1 prefixes "<", code 2 prefixes
            // ">", and 0 or 3 add nothing. For example, n = 300 with s = 2 gives ">300".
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
