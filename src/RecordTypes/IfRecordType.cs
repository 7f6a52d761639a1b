/*
 * Renders bit_len bits of a record from position as text.
 */
using System.Collections;

namespace NorneMex.RecordTypes
{
    interface IfRecordType
    {
        string ToStringRealData(BitArray data, int position, string min, string max, int bit_len);
    }
}
