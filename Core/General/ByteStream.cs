/*
 * Builds and parses a little-endian binary message inside a MemoryStream. The constructor reserves
 * a two-byte length slot. The Write methods append values at the current position, and the
 * matching Read methods consume them in the same order. Lists carry a one-byte count in the Small
 * variants, two bytes in the plain ones and four in the file variants. Strings go out as two bytes
 * per character unless a single-byte code page is requested. Before sending, AddLength fills the
 * reserved slot, AddCheckSum appends a byte sum, and EncodeDecodeByteStream masks the buffered
 * bytes in place.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;
using System.Security.Cryptography;

namespace General
{
    //This class is an extended memory stream class, it gives extra functionality when sending
    //the byte stream.
    public class ByteStream : System.IO.MemoryStream
    {
        /// <summary>
        /// Reserving two zero bytes leaves Position at 2, so every later write lands after the
        /// length header that AddLength overwrites.
        /// </summary>
        public ByteStream()
        {
            //Write to memory stream ushort for length 0, we do this to
            //save place for the ushort add before sending.
            WriteUshort(0);
        }

        /// <summary>
        /// Overwrites the two-byte header with the count of bytes after it, so a 10-byte stream
        /// stores 8. It leaves Position at 2, so call it after all writes. Call it before
        /// AddCheckSum too, because the checksum sums these header bytes.
        /// </summary>
        public void AddLength()
        {
            //Go to the beginning of memory stream.
            Position = 0;

            //Calculate the length of message without the ushort length, and write it to the stream.
            ushort l_Length = (ushort)(Length - 2);
            WriteUshort(l_Length);
        }

        public void ResetPosition()
        {
            Position = 0;
        }

        /// <summary>
        /// Little-endian: 0x1234 is written as 0x34 then 0x12.
        /// </summary>
        public void WriteUshort(ushort a_Value)
        {
            WriteByte((byte)(a_Value & 0xFF));
            WriteByte((byte)((a_Value >> 8) & 0xFF));
        }
        
        /// <summary>
        /// Reassembles the low byte first, mirroring WriteUshort.
        /// </summary>
        public ushort ReadUshort()
        {
            ushort l_Value = (ushort)ReadByte();
            l_Value += (ushort)(ReadByte() << 8);
            return l_Value;
        }

        /// <summary>
        /// The block is prefixed with a four-byte length, and WriteTo copies the whole source
        /// buffer whatever its Position.
        /// </summary>
        public void WriteStream(System.IO.MemoryStream a_Stream)
        {
            //Write the size of stream.
            WriteInteger((int)a_Stream.Length);

            //Write the stream as is to our current stream.
            a_Stream.WriteTo(this);
        }

        /// <summary>
        /// Reads back a block written by WriteStream into a new stream that starts at position
        /// zero.
        /// </summary>
        public System.IO.MemoryStream ReadStream()
        {
            //Read the size of the stream.
            int l_Length = ReadInteger();

            //Read the stream as is to our current stream.
            byte[] l_Buffer = new byte[l_Length];
            Read(l_Buffer, 0, l_Length);
            return new System.IO.MemoryStream(l_Buffer);
        }
        
        /// <summary>
        /// Four bytes, least significant first, so 258 becomes 02 01 00 00.
        /// </summary>
        public void WriteInteger(int a_Value)
        {
            WriteByte((byte)(a_Value & 0xFF));
            WriteByte((byte)((a_Value >> 8) & 0xFF));
            WriteByte((byte)((a_Value >> 16) & 0xFF));
            WriteByte((byte)((a_Value >> 24) & 0xFF));
        }
        
        public int ReadInteger()
        {
            int l_Value = ReadByte();
            l_Value += ReadByte() << 8;
            l_Value += ReadByte() << 16;
            // Shifting the top byte by 24 restores the sign, so FF FF FF FF sums to -1.
            l_Value += ReadByte() << 24;
            return l_Value;
        }

        /// <summary>
        /// The count is stored in one byte, so a reader sees Count modulo 256. Each element still
        /// takes four bytes.
        /// </summary>
        public void WriteSmallIntegerList(List<int> a_IntegerList)
        {
            WriteByte((byte)a_IntegerList.Count);

            foreach(int l_Int in a_IntegerList)
            {
                WriteInteger(l_Int);
            }
        }

        public List<int> ReadSmallIntegerList()
        {
            List<int> l_IntegerList = new List<int>();

            int l_ListSize = ReadByte();

            for(int i = 0; i < l_ListSize; i++)
            {
                l_IntegerList.Add(ReadInteger());
            }

            return l_IntegerList;
        }

        /// <summary>
        /// Same layout as the small list, but with a two-byte count that allows up to 65535
        /// entries.
        /// </summary>
        public void WriteIntegerList(List<int> a_IntegerList)
        {
            WriteUshort((ushort)a_IntegerList.Count);

            foreach(int l_Int in a_IntegerList)
            {
                WriteInteger(l_Int);
            }
        }

        public List<int> ReadIntegerList()
        {
            List<int> l_IntegerList = new List<int>();

            ushort l_ListSize = ReadUshort();

            for(int i = 0; i < l_ListSize; i++)
            {
                l_IntegerList.Add(ReadInteger());
            }

            return l_IntegerList;
        }

        /// <summary>
        /// Each int is cut to its low byte on write and read back as 0 to 255, so values outside
        /// that range do not round-trip.
        /// </summary>
        public void WriteSmallByteList(List<int> a_ByteList)
        {
            WriteByte((byte)a_ByteList.Count);

            foreach(int l_Byte in a_ByteList)
            {
                WriteByte((byte)l_Byte);
            }
        }

        public List<int> ReadSmallByteList()
        {
            List<int> l_ByteList = new List<int>();

            int l_ListSize = ReadByte();

            for(int i = 0; i < l_ListSize; i++)
            {
                l_ByteList.Add(ReadByte());
            }

            return l_ByteList;
        }

        public void WriteByteList(List<int> a_ByteList)
        {
            WriteUshort((ushort)a_ByteList.Count);

            foreach(int l_Byte in a_ByteList)
            {
                WriteByte((byte)l_Byte);
            }
        }

        public List<int> ReadByteList()
        {
            List<int> l_ByteList = new List<int>();

            ushort l_ListSize = ReadUshort();

            for(int i = 0; i < l_ListSize; i++)
            {
                l_ByteList.Add(ReadByte());
            }

            return l_ByteList;
        }

        public void WriteStringList(List<string> a_StringList)
        {
            WriteUshort((ushort)a_StringList.Count);

            foreach(string l_Str in a_StringList)
            {
                WriteString(l_Str);
            }
        }

        /// <summary>
        /// The first string is cut to 20 characters and every later one to 4. ReadSmallStringList
        /// must be given the same encoding argument (null or non-null) to read them back.
        /// </summary>
        public void WriteSmallStringList(List<string> a_StringList, string a_Encoding)
        {
            WriteByte((byte)a_StringList.Count);

            for(int i = 0; i < a_StringList.Count; i++)
            {
                if(i == 0)
                {
                    WriteSmallString(a_StringList[i], 20, a_Encoding);
                }
                else
                {
                    WriteSmallString(a_StringList[i], 4, a_Encoding);
                }
            }
        }

        public List<string> ReadSmallStringList(string a_Encoding)
        {
            List<string> l_StringList = new List<string>();

            int l_Size = ReadByte();

            for(int i = 0; i < l_Size; i++)
            {
                l_StringList.Add(ReadSmallString(a_Encoding));
            }

            return l_StringList;
        }

        /// <summary>
        /// The file form uses four-byte counts and four-byte string lengths, unlike the two-byte
        /// form read by ReadStringList.
        /// </summary>
        public void WriteStringListToFile(List<string> a_StringList)
        {
            WriteInteger(a_StringList.Count);

            foreach(string l_Str in a_StringList)
            {
                WriteStringToFile(l_Str);
            }
        }

        public List<string> ReadStringListFromFile()
        {
            List<string> l_StringList = new List<string>();

            int l_Size = ReadInteger();

            for(int i = 0; i < l_Size; i++)
            {
                l_StringList.Add(ReadStringFromFile());
            }

            return l_StringList;
        }

        public List<string> ReadStringList()
        {
            List<string> l_StringList = new List<string>();

            ushort l_Size = ReadUshort();

            for(int i = 0; i < l_Size; i++)
            {
                l_StringList.Add(ReadString());
            }

            return l_StringList;
        }

        public void WriteBoolean(bool a_Value)
        {
            if(a_Value == true)
            {
                WriteByte(1);
            }
            else
            {
                WriteByte(0);
            }
        }

        public bool ReadBoolean()
        {
            // Only the byte 1 reads as true; 0 or any other value yields false.
            if(ReadByte() == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the character count, then two bytes per character, so "ab" takes 2 + 4 bytes.
        /// </summary>
        public void WriteString(string a_Value)
        {
            WriteUshort((ushort)a_Value.Length);
            Write(StringUtilities.StringToByteArray(a_Value), 0, a_Value.Length * 2);
        }

        /// <summary>
        /// Only whether a_DefaultEncoding is null matters. Non-null reads one windows-1255 byte per
        /// character and converts them to UTF-16 before decoding; null reads two bytes per
        /// character.
        /// </summary>
        public string ReadSmallString(string a_DefaultEncoding)
        {
            int l_Length = ReadByte();

            byte[] l_StringBytes;
            if(a_DefaultEncoding != null)
            {
                l_StringBytes = new byte[l_Length];
                Read(l_StringBytes, 0, l_Length);
                
                byte[] l_ConvertedBytes = Encoding.Convert(Encoding.GetEncoding("windows-1255"), Encoding.Unicode, l_StringBytes);

                return StringUtilities.ByteArrayToString(l_ConvertedBytes);
            }
            else
            {
                l_StringBytes = new byte[l_Length * 2];
                Read(l_StringBytes, 0, l_Length * 2);

                return StringUtilities.ByteArrayToString(l_StringBytes);
            }
        }

        /// <summary>
        /// Truncates to a_MaxSize characters before writing the one-byte length, which counts
        /// characters, not bytes.
        /// </summary>
        public void WriteSmallString(string a_Value, int a_MaxSize, string a_DefaultEncoding)
        {
            string l_ValueToSend = a_Value;
            if(a_Value.Length > a_MaxSize)
            {
                l_ValueToSend = a_Value.Substring(0, a_MaxSize);
            }

            WriteByte((byte)l_ValueToSend.Length);
            byte[] l_StringBytes = StringUtilities.StringToByteArray(l_ValueToSend);

            if(a_DefaultEncoding != null)
            {
                // The windows-1255 code page is single-byte, so writing Length bytes copies the
                // whole encoded text.
                byte[] l_EncodedBytes = Encoding.Convert(Encoding.Unicode, Encoding.GetEncoding("windows-1255"), l_StringBytes);
                Write(l_EncodedBytes, 0, l_ValueToSend.Length);
            }
            else
            {
                Write(l_StringBytes, 0, l_ValueToSend.Length * 2);
            }
        }

        public void WriteStringToFile(string a_Value)
        {
            WriteInteger(a_Value.Length);
            Write(StringUtilities.StringToByteArray(a_Value), 0, a_Value.Length * 2);
        }

        public string ReadStringFromFile()
        {
            int l_Length = ReadInteger();

            byte[] l_StringBytes = new byte[l_Length * 2];
            Read(l_StringBytes, 0, l_Length * 2);

            return StringUtilities.ByteArrayToString(l_StringBytes);
        }

        public string ReadString()
        {
            ushort l_Length = ReadUshort();

            byte[] l_StringBytes = new byte[l_Length * 2];
            Read(l_StringBytes, 0, l_Length * 2);

            return StringUtilities.ByteArrayToString(l_StringBytes);
        }

        /// <summary>
        /// Reads six bytes: four IPv4 address bytes in GetAddressBytes order, then the port as a
        /// little-endian ushort.
        /// </summary>
        public IPEndPoint ReadIPEndPoint()
        {
            byte[] l_IPBytes = new byte[4];
            l_IPBytes[0] = (byte)ReadByte();
            l_IPBytes[1] = (byte)ReadByte();
            l_IPBytes[2] = (byte)ReadByte();
            l_IPBytes[3] = (byte)ReadByte();

            IPEndPoint l_IPEndPoint = new IPEndPoint(new IPAddress(l_IPBytes), ReadUshort());
            return l_IPEndPoint;
        }

        public void WriteIPEndPoint(IPEndPoint a_Value)
        {
            byte[] l_IPBytes = a_Value.Address.GetAddressBytes();
            WriteByte(l_IPBytes[0]);
            WriteByte(l_IPBytes[1]);
            WriteByte(l_IPBytes[2]);
            WriteByte(l_IPBytes[3]);
            WriteUshort((ushort)a_Value.Port);
        }

        /// <summary>
        /// The count is stored in one byte, and each endpoint follows at six bytes.
        /// </summary>
        public void WriteIPEndPointArray(List<IPEndPoint> a_Values)
        {
            WriteByte((byte)a_Values.Count);
            foreach (IPEndPoint l_Ip in a_Values)
            {
                WriteIPEndPoint(l_Ip);
            }
        }

        public List<IPEndPoint> ReadIPEndPointArray()
        {
            List<IPEndPoint> l_Ips = new List<IPEndPoint>();
            int l_Length = ReadByte();
            for (int i = 0; i < l_Length; i++)
            {
                l_Ips.Add(ReadIPEndPoint());
            }

            return l_Ips;
        }

        /// <summary>
        /// CalculateCheckSum reads the whole buffer from position 0 and leaves Position at the end,
        /// so the checksum is appended after the data.
        /// </summary>
        public void AddCheckSum()
        {
            ushort l_CheckSum = CalculateCheckSum(true);
            WriteUshort(l_CheckSum);
        }

        /// <summary>
        /// Expects the last two bytes to be the checksum. It sums everything before them, compares
        /// the two values, and rewinds to position 0 either way.
        /// </summary>
        public bool CheckSum()
        {
            Position = Length - 2;
            ushort l_OriginalCheckSum = ReadUshort();
            int l_NewCheckSum = CalculateCheckSum(false);
            ResetPosition();
            if(l_NewCheckSum == l_OriginalCheckSum)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sums bytes into a ushort that wraps at 65536, so bytes 02 00 05 give 7. With false, the
        /// final two bytes (the stored checksum) are left out.
        /// </summary>
        private ushort CalculateCheckSum(bool a_IncludeLastUshort)
        {
            ushort l_CheckSum = 0;

            byte[] l_Buffer = new byte[Length];

            ResetPosition();
            int l_BytesRead = Read(l_Buffer, 0, (int)Length);

            if (a_IncludeLastUshort == false)
            {
                l_BytesRead = l_BytesRead - 2;
            }

            for (int i = 0; i < l_BytesRead; i++)
            {
                l_CheckSum += l_Buffer[i];
            }

            return l_CheckSum;
        }

        /// <summary>
        /// XORs each byte i with the table entry at i mod 11 plus i, truncated to a byte. XOR is
        /// its own inverse, so calling this again on the result restores the original bytes. Only
        /// the first 8192 bytes are read, and they are written back in place from position 0.
        /// </summary>
        public void EncodeDecodeByteStream()
        {
            byte[] l_EncodeStream = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B };

            byte[] l_Buffer = new byte[8192];

            ResetPosition();
            int l_BytesRead = Read(l_Buffer, 0, 8192);
            int l_EncodeStreamPlace = 0;

            for (int i = 0; i < l_BytesRead; i++)
            {
                l_Buffer[i] = (byte)(l_Buffer[i] ^ ((byte)(l_EncodeStream[l_EncodeStreamPlace] + i)));
                l_EncodeStreamPlace++;

                if (l_EncodeStreamPlace == 11)
                {
                    l_EncodeStreamPlace = 0;
                }
            }

            ResetPosition();    
            
            Write(l_Buffer, 0, l_BytesRead);
        }
    }

    public interface ILoggerInterface
    {
        void AddLog(string a_LogMessage);

        void AddLog(string a_LogMessage, bool a_IsImportant);
    }

// namespace general
}
