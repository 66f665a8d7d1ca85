using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace FIRMWARE
{
    /// <summary>
    /// Reads an Intel HEX file into a memory image. Bytes not in the file stay 0xFF (erased flash).
    /// Decode throws FormatException on a malformed file or bad checksum.
    /// </summary>
    public class IntelHexDecoder
    {
        /// <summary>Memory image, memorySize bytes.</summary>
        public byte[] data;
        /// <summary>Lowest address present in the file.</summary>
        public int start;
        /// <summary>Highest address present in the file (inclusive).</summary>
        public int end;

        public IntelHexDecoder(int memorySize)
        {
            data = new byte[memorySize];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = 0xFF;
            }
            start = 0;
            // end below start marks an empty range until Decode succeeds.
            end = -1;
        }

        /// <summary>
        /// Returns the byte at address, 0xFF outside the image.
        /// </summary>
        public byte getData(int address)
        {
            if (address < 0 || address >= data.Length)
            {
                return 0xFF;
            }
            return data[address];
        }

        public void Decode(string hexText)
        {
            if (hexText == null)
            {
                throw new FormatException("Hex file is empty.");
            }

            int baseAddress = 0;
            // The first data byte always replaces both start values. highest stays -1 only if no
            // data record carried any bytes.
            int lowest = int.MaxValue;
            int highest = -1;
            bool eof = false;
            int lineNumber = 0;
            StringReader reader = new StringReader(hexText);
            string line;

            while ((line = reader.ReadLine()) != null)
            {
                lineNumber++;
                line = line.Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                // Only blank lines may follow the end of file record.
                if (eof)
                {
                    throw new FormatException("Hex line " + lineNumber + ": data after end of file record.");
                }
                byte[] record = parseRecord(line, lineNumber);

                int count = record[0];
                int offset = (record[1] << 8) | record[2];
                int type = record[3];

                switch (type)
                {
                    case 0x00: // data
                        for (int i = 0; i < count; i++)
                        {
                            // Offset plus i is not wrapped at 0xFFFF. A record at offset 0xFFF8
                            // with 16 bytes runs on to address 0x10007.
                            int address = baseAddress + offset + i;
                            if (address >= data.Length)
                            {
                                throw new FormatException("Hex line " + lineNumber + ": address 0x" + address.ToString("X") + " does not fit into device memory.");
                            }
                            // Bytes written before a later error stay in data. start and end are
                            // set only after the whole file has passed.
                            data[address] = record[4 + i];
                            if (address < lowest)
                            {
                                lowest = address;
                            }
                            if (address > highest)
                            {
                                highest = address;
                            }
                        }
                        break;
                    case 0x01: // end of file
                        eof = true;
                        break;
                    case 0x02: // extended segment address
                        checkLength(count, 2, lineNumber);
                        // The segment base is the value times 16, so 0x1000 gives 0x10000.
                        baseAddress = ((record[4] << 8) | record[5]) << 4;
                        break;
                    case 0x04: // extended linear address
                        checkLength(count, 2, lineNumber);
                        // The linear base is the upper 16 bits, so 0x0001 gives 0x10000.
                        baseAddress = ((record[4] << 8) | record[5]) << 16;
                        break;
                    case 0x03: // start segment address, ignored
                    case 0x05: // start linear address, ignored
                        break;
                    default:
                        throw new FormatException("Hex line " + lineNumber + ": unknown record type " + type + ".");
                }
            }

            if (!eof)
            {
                throw new FormatException("Hex file has no end of file record.");
            }
            if (highest < 0)
            {
                throw new FormatException("Hex file contains no data.");
            }
            start = lowest;
            end = highest;
        }

        /// <summary>
        /// Converts ":LLAAAATT...CC" to bytes and verifies length and checksum.
        /// </summary>
        private static byte[] parseRecord(string line, int lineNumber)
        {
            // line is never empty here, because Decode skips blank lines, so line[0] can be read.
            // Eleven characters is the shortest record: the colon plus five bytes for count, two
            // address bytes, type and checksum.
            if (line[0] != ':' || line.Length < 11 || (line.Length - 1) % 2 != 0)
            {
                throw new FormatException("Hex line " + lineNumber + ": malformed record.");
            }
            byte[] record = new byte[(line.Length - 1) / 2];
            for (int i = 0; i < record.Length; i++)
            {
                if (!byte.TryParse(line.Substring(1 + 2 * i, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out record[i]))
                {
                    throw new FormatException("Hex line " + lineNumber + ": invalid hex digits.");
                }
            }
            // The length must be count plus five: count, two address bytes, type, the data and the
            // checksum. A record with 16 data bytes is 21 bytes, or 43 characters with the colon.
            if (record.Length != record[0] + 5)
            {
                throw new FormatException("Hex line " + lineNumber + ": wrong record length.");
            }
            // Byte addition wraps, so this is the sum modulo 256, and it must be zero with the
            // checksum byte included. For :00000001FF, 0x01 + 0xFF = 0x100 gives 0.
            byte sum = 0;
            for (int i = 0; i < record.Length; i++)
            {
                sum += record[i];
            }
            if (sum != 0)
            {
                throw new FormatException("Hex line " + lineNumber + ": checksum error.");
            }
            return record;
        }

        private static void checkLength(int count, int expected, int lineNumber)
        {
            if (count != expected)
            {
                throw new FormatException("Hex line " + lineNumber + ": wrong record length.");
            }
        }
    }

    /// <summary>
    /// Writes a memory image as Intel HEX, 16 bytes per data record, whole buffer.
    /// </summary>
    public class IntelHexEncoder
    {
        private const int bytesPerLine = 16;

        public IntelHexEncoder()
        {
        }

        public string Encode(byte[] data)
        {
            StringBuilder sb = new StringBuilder();
            int upper = 0;

            // The step of 16 divides 65536, so no data record crosses a 64 KiB boundary. Empty
            // data yields only the end of file record.
            for (int address = 0; address < data.Length; address += bytesPerLine)
            {
                // Extended linear address record when crossing a 64 KiB boundary
                if ((address >> 16) != upper)
                {
                    upper = address >> 16;
                    // This writes the upper address half, high byte first. Address 0x20000 gives
                    // upper 2 and the line :020000040002F8.
                    appendRecord(sb, 0x04, 0, new byte[] { (byte)(upper >> 8), (byte)upper }, 0, 2);
                }
                int count = Math.Min(bytesPerLine, data.Length - address);
                appendRecord(sb, 0x00, address & 0xFFFF, data, address, count);
            }
            // The count is 0, so data is not read, and this always writes :00000001FF.
            appendRecord(sb, 0x01, 0, data, 0, 0);
            return sb.ToString();
        }

        private static void appendRecord(StringBuilder sb, int type, int offset, byte[] data, int index, int count)
        {
            // The cast keeps the sum modulo 256, so adding the full offset counts only its low
            // byte. Offset 0x1234 adds 0x12 + 0x34.
            byte sum = (byte)(count + (offset >> 8) + offset + type);
            sb.Append(':');
            sb.Append(count.ToString("X2"));
            sb.Append(offset.ToString("X4"));
            sb.Append(type.ToString("X2"));
            for (int i = 0; i < count; i++)
            {
                sb.Append(data[index + i].ToString("X2"));
                sum += data[index + i];
            }
            // This is the two's complement of the sum. When the sum is zero, the cast turns 0x100
            // into 0x00.
            sb.Append(((byte)(0x100 - sum)).ToString("X2"));
            sb.Append("\r\n");
        }
    }
}
