/*
 * Per data type: a field's length, its conversion between hex frame bytes and value or text, and
 * its checks.
 */
namespace NorneMex.DataConversions
{
    interface IfType
    {
        int getFieldLength();
        object getRealData(byte[] data);
        string ToStringRealData(byte[] data);
        byte[] setFieldData(string strData);
        byte[] setFieldType();
        bool checkStringPattern(string text);
        bool checkMinMax(string input, string min, string max);
    }
}
