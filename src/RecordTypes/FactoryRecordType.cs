/*
 * Turns a record field, stored as bits in a BitArray, into display text. Interpret picks a decoder
 * for the DataRecType and calls its ToStringRealData with the start bit, the limits and the width.
 * Each decoder rebuilds the field as an unsigned number, where bit position j adds 2^j, and then
 * formats or names that number. Type_DutType is the decoder for device types.
 */
using System.Collections;

namespace NorneMex.RecordTypes
{
	public class FactoryRecordType {
		public enum DataRecType {
			DATE=2,
			VALID=7,
            TEST_RES=8,
            RISO_VOL=9,
            REL_SIGN=10,
			RCD_TEST=11,
            CABLE_VAL=12,
            DUT_TYPE=13,
			RCD_MEAS_VAL=14,
			REC_NUM=15,
			MEAS_VAL=16,
			MEAS_VAL_13 = 0xFF13,
			MEAS_VAL_11 = 0xFF11,
			DNU=-1,
			GUI=-2
        };

	    /// <summary>
	    /// A new decoder is created on every call, so decoders carry no state from one field to the
	    /// next. DNU, and any value without a case, leave rt null and give an empty string.
	    /// </summary>
	    static public string Interpret(DataRecType type, BitArray data, int pos,string min, string max, int bit_len) {
    	    IfRecordType rt=null;
            string ret="";

		    switch (type) {
		    case DataRecType.REC_NUM:       rt=new Type_RecNum();		    break;
		    case DataRecType.MEAS_VAL:      rt=new Type_MeasVal();		    break;
            case DataRecType.RCD_MEAS_VAL:  rt=new Type_RcdMeasVal();		break;
            case DataRecType.DUT_TYPE:      rt=new Type_DutType();		    break;
		    case DataRecType.CABLE_VAL:     rt=new Type_CableVal();		    break;
            case DataRecType.RCD_TEST:      rt=new Type_RcdTest();		    break;
            case DataRecType.REL_SIGN:      rt=new Type_RelSign();		    break;
		    case DataRecType.RISO_VOL:      rt=new Type_RisoVol();		    break;
		    case DataRecType.TEST_RES:      rt=new Type_TestRes();		    break;
            case DataRecType.VALID:         rt=new Type_Valid();		    break;
            case DataRecType.MEAS_VAL_13:   rt = new Type_MeasVal13();      break;
            case DataRecType.MEAS_VAL_11:   rt = new Type_MeasVal11();      break;
            case DataRecType.GUI:           rt = new Type_GUI();            break;
            case DataRecType.DATE:          rt = new Type_Date();           break;
			case DataRecType.DNU: break;
		    }

		    if (rt!=null) {
		        ret=rt.ToStringRealData(data, pos, min, max, bit_len);
		    }

		    return ret;
	    }
    }

	class Type_DutType : IfRecordType {
        public int len=4;

		public string ToStringRealData(BitArray data, int position, string min, string max, int bit_len) {
			// The width comes from the caller's bit_len, which replaces the field's initial value
			// on every call.
			len=bit_len;
    	    int n=0;

			// Example: with bit_len 4 and bits true, false, true, false from position onward, n is
			// 1 + 4 = 5, which gives "3-Phase Adapter". Codes above 8 give an empty string.
			for (int j=0;j<len;j++) {
				if (data[j+position]) { 
					n |= (1<<j);
				}
			}

            switch (n)
            {
                case 0: return "Class I";
                case 1: return "Class II";
                case 2: return "RCD";
                case 3: return "PRCD";
                case 4: return "Cable";
                case 5: return "3-Phase Adapter";
                case 6: return "USB";
                case 7: return "Class I NE";
                case 8: return "Class II FE";
                default: return "";
            }
        }

	}
}
