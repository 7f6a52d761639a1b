/*
 * Maps a Packet.DataType to the IfType that converts that field, as Message does with the type
 * read from a received frame. Only RAW uses len. Any type not listed throws NotSupportedException.
 */
using NorneMex.Formating;
using System;

namespace NorneMex.DataConversions
{
    static class FactoryType
    {
        /// <summary>
        /// len is used by RAW alone, the other types have a fixed length.
        /// </summary>
        public static IfType CreateType(Packet.DataType type, int len)
        {
            switch (type)
            {
                case Packet.DataType.RAW: return new DataRaw(len);
                case Packet.DataType.Serial: return new DataSerial();
                case Packet.DataType.Date: return new DataDate();
                case Packet.DataType.Firmware: return new DataFirmware();
                case Packet.DataType.Float: return new DataFloat();
                case Packet.DataType.TotalRecNum: return new DataTotalRecNum();
                default: throw new NotSupportedException();
            }
        }
    }
}
