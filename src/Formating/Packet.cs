/*
 * Builds and parses ASCII-hex framed packets laid out as start byte, 8-character id, command byte,
 * 8-character address, 4-character type, an optional data or acknowledge field, 4-character
 * checksum, then CR LF. Every constructor first calls setModelProtocol, which sets the id and the
 * checksum addend from Constants.model. The two outgoing constructors then fill the fields and
 * call insertChecksum only after data is set, because the sum covers it. The parsing constructor
 * slices a received buffer by the same layout, and getBytes concatenates the fields back in that
 * order. getBinaryBytes and binaryToString decode the hex-text fields into raw bytes.
 */
using NorneMex.CST;
using System;
using System.Linq;
using System.Text;

namespace NorneMex.Formating
{

    public class Packet
    {
        /// <summary>
        /// Command byte values; only Read and Write can be built, while ReadResponse and
        /// WriteResponse are only recognized when parsing.
        /// </summary>
        public enum PacketType
        {
            Read = 0x52,
            ReadResponse = 0x58,
            Write = 0x57,
            WriteResponse = 0x59
        }

        /// <summary>
        /// Not read by Packet itself; the Message classes hand it to FactoryType to produce the
        /// 4-byte type field.
        /// </summary>
        public enum DataType
        {
            RAW = 0x00,
            Serial = 0x01,
            Date = 0x02,
            Time = 0x03,
            Firmware = 0x04,
            Float = 0x05,
            TotalRecNum = 0x06
        }

        public enum PacketVerification
        {
            Ack = 0x41,
            Nack = 0x4E
        }
        /// <summary>
        /// Framing bytes; both outgoing constructors write them and IsStartEnd compares against
        /// them.
        /// </summary>
        public enum PacketFields
        {
            Start = 0x53,
            EndCR = 0x0D,
            EndLF = 0x0A
        }

        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Builds a Write request. adr must hold at least 8 bytes and dataType at least 4, since
        /// exactly address.Length and type.Length bytes are copied and any extra is ignored;
        /// secondArg is copied whole as the data field.
        /// </summary>
        public Packet(Packet.PacketType packetType, byte[] adr, byte[] dataType, byte[] secondArg)
        {
            //Reads model from configuration file and assigns protocol constants in AM,AT, AP and AW
            setModelProtocol();

            //Creates a packet for writting with the corresponding Endians set
            start[0] = (byte)PacketFields.Start;
            // command[0] is set before the type check, so the error log prints the rejected byte.
            command[0] = (byte)packetType;

            Array.Copy(adr, 0, this.address, 0, this.address.Length);
            Array.Copy(dataType, 0, this.type, 0, this.type.Length);

            //Differentiate between read and write packets
            if (command[0] == (byte)PacketType.Write)
            {
                // Sized to the caller's array, so the data field can be any length; the checksum
                // and getBytes both include it.
                data = new byte[secondArg.Length]; // Data to write
                Array.Copy(secondArg, 0, data, 0, data.Length);
            }
            else
            {
                logger.Fatal("Wrong PacketType: 0x" + BitConverter.ToString(command));
                throw new NotSupportedException();
            }

            // Must come after data is set, since calcChecksum sums the data bytes; computed
            // earlier, the stored checksum would not match what checkChecksum recomputes.
            insertChecksum();

            end[0] = (byte)PacketFields.EndCR;
            end[1] = (byte)PacketFields.EndLF;

            // The ASCII text excludes the trailing CR LF.
            byte[] p = getBytes();
            logger.Debug("Created TX packet: " + BitConverter.ToString(p) + " ASCII: " + Encoding.ASCII.GetString(p, 0, p.Length - 2));
        }

        /// <summary>
        /// Builds a Read request with no data field, so data and acknowledge stay null and the
        /// checksum covers only the header; adr and dataType follow the same length rules as the
        /// write constructor.
        /// </summary>
        public Packet(Packet.PacketType packetType, byte[] adr, byte[] dataType)
        {
            //Reads model from configuration file and assigns protocol constants in AM,AT, AP and AW
            setModelProtocol();

            //Creates a packet for reading with the corresponding Endians set
            start[0] = (byte)PacketFields.Start;
            command[0] = (byte)packetType;

            Array.Copy(adr, 0, this.address, 0, this.address.Length);

            //Differentiate between read and write packets
            if (command[0] == (byte)PacketType.Read)
            {
                Array.Copy(dataType, 0, this.type, 0, this.type.Length);
            }
            else
            {
                logger.Fatal("Wrong PacketType: 0x" + BitConverter.ToString(command));
                throw new NotSupportedException();
            }

            insertChecksum();

            end[0] = (byte)PacketFields.EndCR;
            end[1] = (byte)PacketFields.EndLF;

            byte[] p = getBytes();
            logger.Debug("Created TX packet: " + BitConverter.ToString(p) + " ASCII: " + Encoding.ASCII.GetString(p, 0, p.Length - 2));
        }


        /// <summary>
        /// Parses a reply: header fields at fixed offsets from the front, checksum and end from the
        /// back, and whatever lies between is data or acknowledge. Needs at least 28 bytes or the
        /// copies throw. Start, end and checksum are not checked here; callers use IsStartEnd and
        /// checkChecksum. The received id replaces the configured one, but ChecksumToAdd still comes
        /// from settings.
        /// </summary>
        public Packet(byte[] packet)
        {
            //Reads model from configuration file and assigns protocol constants in AM,AT, AP and AW
            setModelProtocol();


            // Header fields come from fixed offsets: start at 0, id at 1 to 8, command at 9,
            // address at 10 to 17, type at 18 to 21.
            Array.Copy(packet, 0, start, 0, start.Length);
            Array.Copy(packet, start.Length, id, 0, id.Length);
            Array.Copy(packet, start.Length + id.Length, command, 0, command.Length);
            Array.Copy(packet, (start.Length + id.Length + command.Length), address, 0, address.Length);
            Array.Copy(packet, (start.Length + id.Length + command.Length + address.Length), type, 0, type.Length);
            // Checksum and end are taken from the back, so a field of any length fits in between;
            // a 36-byte reply has its checksum at 30 to 33 and CR LF at 34 and 35.
            Array.Copy(packet, (packet.Length - checksum.Length - end.Length), checksum, 0, checksum.Length);
            Array.Copy(packet, (packet.Length - end.Length), end, 0, end.Length);

            // Check potential response and save to corresponding variable
            if (command[0] == (byte)PacketType.ReadResponse)
            {
                extractData(packet);
            }
            else if (command[0] == (byte)PacketType.WriteResponse)
            {
                extractAcknowledge(packet);
            }
            else
            {
                // An unknown command is only logged, not thrown; data and acknowledge stay null,
                // so the checksum and getBytes then cover the header alone.
                logger.Fatal("Wrong PacketType: 0x" + BitConverter.ToString(command));
            }

            logger.Debug("Created RX packet: " + BitConverter.ToString(packet) + " ASCII: " + Encoding.ASCII.GetString(packet, 0, packet.Length - 2));
        }

        public void extractData(byte[] Packet)
        {
            // Subtracts the 28 bytes of fixed fields; a 36-byte ReadResponse yields 8 data bytes
            // copied from offset 22. A reply shorter than 28 bytes gives a negative length and the
            // allocation throws.
            int length = Packet.Length - start.Length - id.Length - command.Length - address.Length - type.Length - checksum.Length - end.Length; //extracts length of data field from packet
            data = new byte[length];
            Array.Copy(Packet, (start.Length + id.Length + command.Length + address.Length + type.Length), data, 0, length);
        }

        public void extractAcknowledge(byte[] Packet)
        {
            // Same arithmetic as extractData, but the bytes go to acknowledge, which
            // getBinaryBytes later passes through undecoded.
            int length = Packet.Length - start.Length - id.Length - command.Length - address.Length - type.Length - checksum.Length - end.Length;   //extracts length of data field from packet
            acknowledge = new byte[length];
            Array.Copy(Packet, (start.Length + id.Length + command.Length + address.Length + type.Length), acknowledge, 0, length);
        }

        public bool IsCommand(PacketType packetType)
        {
            return (command[0] == (byte)packetType);
        }

        /// <summary>
        /// Checks only the single start byte and the two end bytes, nothing in the body.
        /// </summary>
        public bool IsStartEnd()
        {
            return (start[0] == (byte)PacketFields.Start && end[0] == (byte)PacketFields.EndCR && end[1] == (byte)PacketFields.EndLF);
        }

        /// <summary>
        /// Adds every byte of start, id, command, address and type, then the data bytes or, when
        /// data is null, the acknowledge bytes, plus ChecksumToAdd; the end bytes and the checksum
        /// itself are left out.
        /// </summary>
        public byte[] calcChecksum()
        {
            int cumulative = 0;          //maximum number 65535 due to AM and AT endianness
            int i;
            for (i = 0; i < start.Length; i++)
                cumulative += start[i];
            for (i = 0; i < id.Length; i++)
                cumulative += id[i];
            for (i = 0; i < command.Length; i++)
                cumulative += command[i];
            for (i = 0; i < address.Length; i++)
                cumulative += address[i];
            for (i = 0; i < type.Length; i++)
                cumulative += type[i];

            if (data != null)
            {
                for (i = 0; i < data.Length; i++)
                    cumulative += data[i];
            }
            else if (acknowledge != null)
            {
                for (i = 0; i < acknowledge.Length; i++)
                    cumulative += acknowledge[i];
            }

            cumulative += this.ChecksumToAdd;

            // The cast keeps the low 16 bits under the default unchecked context, GetBytes yields
            // them low byte first on a little-endian machine, and each byte becomes two hex
            // characters: a sum of 0x0123 gives bytes 23 01 and checksum text "2301".
            return HexNibbleToAsciiByte(BitConverter.GetBytes((Int16)cumulative));
        }

        public void insertChecksum()
        {
            // The computed result is always 4 ASCII characters, matching checksum.Length.
            Array.Copy(calcChecksum(), this.checksum, this.checksum.Length);
        }

        public bool checkChecksum()
        {
            bool retVal = true;
            // For a parsed packet this recomputes from the received fields plus the locally
            // configured ChecksumToAdd, so a reply summed with a different addend fails.
            byte[] chk = calcChecksum();
            for (int i = 0; i < chk.Length; i++)
            {
                if (chk[i] != checksum[i])
                {
                    retVal = false;
                    break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Half the data length, since each data byte is two ASCII characters, written as 4 int
        /// bytes in hex text; 8 data characters give "04000000". Throws when data is null, as in
        /// Read packets.
        /// </summary>
        public byte[] calcLength()
        {
            return HexNibbleToAsciiByte(BitConverter.GetBytes(data.Length / 2));
        }

        public byte[] getBytes()
        {
            // Field order mirrors the offsets used by the parsing constructor.
            byte[] packet = start.Concat(id).Concat(command).Concat(address).Concat(type).ToArray();

            // data takes precedence over acknowledge; each shown constructor sets at most one of
            // them.
            if (data != null)
            {
                packet = packet.Concat(data).ToArray();
            }
            else if (acknowledge != null)
            {
                packet = packet.Concat(acknowledge).ToArray();
            }
            packet = packet.Concat(checksum).Concat(end).ToArray();

            return packet;
        }


        /// <summary>
        /// Hex dump of the fields in packet order without the id; the type field is printed under
        /// the Len label.
        /// </summary>
        public override string ToString()
        {
            string strOut = "";
            strOut = strOut + "Start:" + BitConverter.ToString(start);

            strOut = strOut + " Cmd:" + BitConverter.ToString(command);
            strOut = strOut + " Addr:" + BitConverter.ToString(address);
            strOut = strOut + " Len:" + BitConverter.ToString(type);

            if (data != null)
            {
                strOut = strOut + " Data:" + BitConverter.ToString(data);
            }
            else if (acknowledge != null)
            {
                strOut = strOut + " Ack:" + BitConverter.ToString(acknowledge);
            }

            strOut = strOut + " Chks:" + BitConverter.ToString(checksum);

            strOut = strOut + " End:" + BitConverter.ToString(end);

            return strOut;
        }

        /// <summary>
        /// Decodes each ASCII-hex field to raw bytes, halving it: id and address 8 to 4, type and
        /// checksum 4 to 2, data n to n/2, while start, command, end and the acknowledge keep their
        /// bytes. A Read request shrinks from 28 to 16 bytes.
        /// </summary>
        public byte[] getBinaryBytes()
        {
            byte[] packet;

            byte[] binary_id = AsciiByteToHexNibble(this.id);
            byte[] binary_address = AsciiByteToHexNibble(this.address);
            byte[] binary_type = AsciiByteToHexNibble(this.type);
            byte[] binary_checksum = AsciiByteToHexNibble(this.checksum);


            packet = start.Concat(binary_id).Concat(command).Concat(binary_address).Concat(binary_type).ToArray();

            if (data != null)
            {
                byte[] binary_data = AsciiByteToHexNibble(data);
                packet = packet.Concat(binary_data).ToArray();
            }
            else if ((acknowledge != null))
            {
                packet = packet.Concat(acknowledge).ToArray();
            }
            packet = packet.Concat(binary_checksum).Concat(end).ToArray();
            return packet;
        }

        /// <summary>
        /// Like ToString, but address, type, data and checksum are shown decoded to raw bytes,
        /// while the acknowledge is printed as received.
        /// </summary>
        public string binaryToString()
        {
            string strOut = "";
            strOut = strOut + "Start:" + BitConverter.ToString(start);

            strOut = strOut + " Cmd:" + BitConverter.ToString(command);
            strOut = strOut + " Addr:" + BitConverter.ToString(AsciiByteToHexNibble(address));
            strOut = strOut + " Len:" + BitConverter.ToString(AsciiByteToHexNibble(type));

            if (data != null)
            {
                strOut = strOut + " Data:" + BitConverter.ToString(AsciiByteToHexNibble(data));
            }
            else if (acknowledge != null)
            {
                strOut = strOut + " Ack:" + BitConverter.ToString(acknowledge);
            }

            strOut = strOut + " Chks:" + BitConverter.ToString(AsciiByteToHexNibble(checksum));

            strOut = strOut + " End:" + BitConverter.ToString(end);

            return strOut;
        }

        /// <summary>
        /// The getters return the internal arrays themselves, so a caller changing them changes the
        /// packet and can make checkChecksum fail.
        /// </summary>
        public byte[] getData()
        {
            return this.data;
        }

        public byte[] getDataType()
        {
            return this.type;
        }

        public byte[] getAddress()
        {
            return this.address;
        }

        public byte[] getAcknowledge()
        {
            return this.acknowledge;
        }


        // Each input byte becomes two ASCII hex characters
        public static byte[] HexNibbleToAsciiByte(byte[] input)
        {
            // BitConverter.ToString gives uppercase pairs joined by dashes: {0x01, 0xAB} gives
            // "01-AB", then "01AB", then bytes 0x30 0x31 0x41 0x42; an empty input gives an empty
            // array.
            string hexString = BitConverter.ToString(input);
            hexString = hexString.Replace("-", string.Empty);

            // Convert string to byte array
            byte[] asciiBytes = Encoding.ASCII.GetBytes(hexString);

            return asciiBytes;
        }


        /// <summary>
        /// Inverse of HexNibbleToAsciiByte. Input must be even-length hex text; an odd length makes
        /// the last Substring throw.
        /// </summary>
        public static byte[] AsciiByteToHexNibble(byte[] input)
        {
            string hex = Encoding.ASCII.GetString(input);
            int hexLen = hex.Length;


            byte[] bytes = new byte[hexLen / 2];

            int SPOS = 0;
            for (int i = 0; i < hexLen; i += 2, SPOS += 1)
            {
                // Each two-character slice is parsed as base 16, so "2301" gives {0x23, 0x01}; a
                // non-hex character throws FormatException.
                bytes[SPOS] = Convert.ToByte(hex.Substring(i, 2), 16);
            }
            return bytes;
        }

        /// <summary>
        /// Unlike AsciiByteToHexNibble, the loop stops before a lone trailing character, so an
        /// odd-length string drops it: "ABC" gives {0xAB}.
        /// </summary>
        public static byte[] HexStringToBytes(string source)
        {
            int hexLen = source.Length;
            byte[] bytes = new byte[hexLen / 2];
            
            for (int i= 0; i < hexLen -1; i += 2)
            {
                bytes[i / 2] = Convert.ToByte(source.Substring(i, 2), 16);
            }

            return bytes;
        }

        /// <summary>
        /// The id becomes the model's uint as 4 little-endian bytes in hex text, so E_1 gives
        /// "01000000" and C_F gives "FFFFFFFF". A model with no case leaves the id at its
        /// initializer and ChecksumToAdd at 0.
        /// </summary>
        public void setModelProtocol()
        {
            // Read from configuration file

            switch (Constants.model)
            {
                case App.PAT_Model.H_0:
                    this.ChecksumToAdd = this.PAT_OEM_CRC_ID;
                    this.id = HexNibbleToAsciiByte(BitConverter.GetBytes(this.PAT_H_0_ID));    //Nibble separation due to Endianness
                    break;

                case App.PAT_Model.E_1:
                    this.ChecksumToAdd = this.PAT_OEM_CRC_ID;
                    this.id = HexNibbleToAsciiByte(BitConverter.GetBytes(this.PAT_E_1_ID));    //Nibble separation due to Endianness
                    break;

                case App.PAT_Model.T_2:
                    this.ChecksumToAdd = this.PAT_OEM_CRC_ID;
                    this.id = HexNibbleToAsciiByte(BitConverter.GetBytes(this.PAT_T_2_ID));    //Nibble separation due to Endianness
                    break;

                case App.PAT_Model.P_3:
                    this.ChecksumToAdd = this.PAT_OEM_CRC_ID;
                    this.id = HexNibbleToAsciiByte(BitConverter.GetBytes(this.PAT_P_3_ID));    //Nibble separation due to Endianness
                    break;

                case App.PAT_Model.W_4:
                    this.ChecksumToAdd = this.PAT_OEM_CRC_ID;
                    this.id = HexNibbleToAsciiByte(BitConverter.GetBytes(this.PAT_W_4_ID));    //Nibble separation due to Endianness
                    break;

                case App.PAT_Model.C_F:
                    this.ChecksumToAdd = this.PAT_CO_F_CRC_ID;
                    this.id = HexNibbleToAsciiByte(BitConverter.GetBytes(this.PAT_C_F_ID));    //Nibble separation due to Endianness
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Left at the default 0, so the H_0 id text is "00000000".
        /// </summary>
        uint PAT_H_0_ID;
        uint PAT_C_F_ID = 0xFFFFFFFF;   // The blank model is with 0xFFFFFFFF hardware ID
        uint PAT_E_1_ID = 0x01;
        uint PAT_T_2_ID = 0x02;
        uint PAT_P_3_ID = 0x03;
        uint PAT_W_4_ID = 0x04;

        /// <summary>
        /// Left at the default 0, so C_F packets add nothing to the checksum sum, while every other
        /// listed model adds 1.
        /// </summary>
        Int32 PAT_CO_F_CRC_ID;
        Int32 PAT_OEM_CRC_ID = 001;

        /// <summary>
        /// Added to the byte sum in calcChecksum and set only by setModelProtocol.
        /// </summary>
        private Int32 ChecksumToAdd;

        /// <summary>
        /// These widths fix the layout: 1 + 8 + 1 + 8 + 4 + 4 + 2 = 28 bytes around the variable
        /// data or acknowledge field.
        /// </summary>
        byte[] start = new byte[1],id = { 0x32, 0x31, 0x34, 0x33, 0x36, 0x35, 0x38, 0x37 };
        byte[] command = new byte[1];
        byte[] address = new byte[8];
        byte[] type = new byte[4];
        /// <summary>
        /// Both start null; whichever one is set decides what calcChecksum, getBytes and the dumps
        /// include.
        /// </summary>
        byte[] data;
        byte[] acknowledge;
        byte[] checksum = new byte[4];
        byte[] end = new byte[2];
    }
}
