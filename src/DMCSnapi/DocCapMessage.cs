/*
 * Turns scanner document-capture and signature-capture payloads into .NET events. A payload enters
 * through one of two ParseMessage overloads (bulk or HID). It is routed to a parser for a legacy
 * packetised layout, an ISO 15434 envelope, or a bare signature block. Each image found is cut out
 * by SendCaptureImage and raised as DocCapImage. Decoded barcode text carried alongside is raised
 * as DocCapDecode. Every parser reports a malformed payload by throwing an Exception whose message
 * chains prefixes from each nested try/catch.
 */
using System;
using System.IO;
using System.Text;

namespace DMCSnapi
{

    /// <summary>
    /// Carries one extracted image to DocCapImage subscribers: the capture type and image type
    /// bytes from the 6-byte image header, the image bytes without that header, and whether the
    /// payload arrived through the HID path.
    /// </summary>
    public class DocCapImageArgs : EventArgs
    {
        private CaptureTypes m_msgType;
        private SsiImageTypes m_imgType;
        private Byte[] m_imageData;
        private Boolean m_onHID;

        public DocCapImageArgs(CaptureTypes msgType, SsiImageTypes imgType, Byte[] imageData, Boolean onHID)
        {
            m_msgType   = msgType;
            m_imgType   = imgType;
            m_imageData = imageData;
            m_onHID     = onHID;
        }

        public CaptureTypes MsgType
        {
            get { return m_msgType; }
        }

        public SsiImageTypes ImgType
        {
            get { return m_imgType; }
        }

        public Byte[] ImgData
        {
            get { return m_imageData; }
        }

        /// <summary>
        /// True for signature captures and for payloads passed through ParseMessage(DecodeData) on
        /// the HID bus; false for those passed through ParseMessage(UnknownBulkEventArg).
        /// </summary>
        public Boolean OnHID
        {
            get { return m_onHID; }
        }
    }

    // Class to encapsulate Unknown Bulk event
    public class UnknownBulkEventArg : EventArgs
    {
        private byte[] data;
        private byte flags;
        private byte format;
        private int height;
        private int size;
        private int widh;

        /// <summary>
        /// Only data and format are assigned here, so Flags, Height, Size and Width read as 0 and
        /// Format reads as 0 for any instance built by this constructor.
        /// </summary>
        public UnknownBulkEventArg(byte[] rawData)
        {
            // Data
            data   = rawData;
            format = 0;
        }

        public byte[] Data
        {
            get { return data; }
        }

        public byte Flags
        {
            get { return flags; }
        }

        public byte Format
        {
            get { return format; }
        }

        public int Height
        {
            get { return height; }
        }

        public int Size
        {
            get { return size; }
        }

        public int Width
        {
            get { return widh; }
        }
    }




    /// <summary>
    /// Stateless apart from its two events: each ParseMessage call parses one complete payload and
    /// raises zero or more events synchronously before returning.
    /// </summary>
    class DocCapMessage
    {
        public delegate void DocCapImageHandler(object sender, DocCapImageArgs e);
        /// <summary>
        /// Raised once per image by SendCaptureImage; exceptions thrown by a handler propagate into
        /// the calling parser and are re-wrapped there.
        /// </summary>
        public event DocCapImageHandler DocCapImage;

        public delegate void DocCapDecodeHandler(object sender, EventArgs e);
        /// <summary>
        /// Raised with a DecodeData built from legacy doc-cap tag bytes or from ISO 15434 file-type
        /// "21" entries.
        /// </summary>
        public event DocCapDecodeHandler DocCapDecode;


        // ***** Response functions ***** //
        public Boolean ParseMessage(UnknownBulkEventArg ube)
        {
            // Any format value other than 0x53, including the 0 set by the constructor, goes to
            // the ISO 15434 parser.
            if (ube.Format == 0x53)
                processOldDocCapContent(ube.Data, usbBus.BULK);
            else
                processISO15434DocCap(ube.Data, usbBus.BULK);

            // Always true; a malformed payload surfaces as an exception from the parser instead.
            return true;
        }


        /// <summary>
        /// Returns false, with the data untouched, for any code type other than the three handled
        /// here.
        /// </summary>
        public Boolean ParseMessage(DecodeData d)
        {
            // Check for valid CodeType
            if (d.CodeType == DecodeData.CodeTypes.SignatureCapture)
            {
                processSigCapContent(d.RawData, true);
                return true;
            }
            else if (d.CodeType == (DecodeData.CodeTypes)0x98)
            {
                processOldDocCapContent(d.RawData, usbBus.HID);
                return true;
            }
            else if (d.CodeType == (DecodeData.CodeTypes)0xB5)
            {
                processISO15434DocCap(d.RawData, usbBus.HID);
                return true;
            }
            else
                return false;
        }



        private void processSigCapContent(byte[] rawData, bool onHID)
        {
            try
            {
                // Byte 1 is the capture type and byte 0 is the image type, matching the header
                // layout SendCaptureImage reads at offset 0.
                if (rawData[1] == 0)
                    throw new Exception(Resources.Resource.imtColorNotSupported);

                if (!Enum.IsDefined(typeof(CaptureTypes), (int)rawData[1]))
                    throw new Exception(Resources.Resource.imtColorNotSupported + rawData[1].ToString());

                if (!Enum.IsDefined(typeof(SsiImageTypes), (int)rawData[0]))
                    throw new Exception(Resources.Resource.imtGreyScaleNotSupported + rawData[0].ToString());

                SendCaptureImage(rawData, 0, onHID);
            }
            catch (Exception X)
            {
                // Any failure, including an index error on a buffer shorter than two bytes or one
                // thrown by SendCaptureImage or a DocCapImage handler, is re-thrown with this
                // prefix.
                throw new Exception(Resources.Resource.imtInvalidSig2 + X.Message);
            }
        }



        // ***** PRIVATE FUNCTIONS ***** //
        private void processOldDocCapContent(byte[] rawData, usbBus theBus)
        {
            // Find number of data bytes (without flags/ACN)
            int dataLen = (rawData[2] << 8) | rawData[3];
            // Example: bytes 2..3 = 0x00,0x10 give dataLen 16, so flagOffset is 20, 'i' must sit
            // at 23, the 32-bit total is read from 26..29, and the first packet's 16-bit length is
            // at 21..22 with payload from 24.
            int flagOffset = dataLen + 4;

            // Check for string identifier
            if ((rawData[0] != 2) ||
                 (flagOffset >= (rawData.Length - 3)) ||
                 (rawData[flagOffset + 3] != 'i'))
                throw new Exception(@"Invalid Doc-Cap Message");

            // Retrieve Total Bytes
            int totalBytes = (rawData[flagOffset + 6] << 24) | (rawData[flagOffset + 7] << 16) | (rawData[flagOffset + 8] << 8) | rawData[flagOffset + 9];
            // Bytes shifted into the top position make the value negative when bit 7 of the first
            // byte is set, which this rejects.
            if ((totalBytes < 0) || (totalBytes > rawData.Length))
                throw new Exception(@"Invalid Doc-Cap Message");

            int dataPtr = flagOffset;
            // Each packet stores a 16-bit length one greater than its payload size; its payload
            // starts 4 bytes after the packet start, and the next packet starts right after that
            // payload.
            int count = ((rawData[dataPtr + 1] << 8) | rawData[dataPtr + 2]) - 1;

            // Put temporary NULL to make data portion of first bulk packet a null terminated string
            try
            {
                // This write changes the caller's array and is never reverted. Because the first
                // packet's payload starts at flagOffset+4, this zero becomes byte 1 of the
                // reassembled stream, which SendCaptureImage reads as the capture type. Its bytes
                // 2..5 are the totalBytes field.
                rawData[flagOffset + 5] = 0;

                // Create a stream and set length
                MemoryStream stream = new MemoryStream();
                stream.SetLength(totalBytes);
                stream.Write(rawData, dataPtr + 4, count);

                dataPtr += (count + 4);

                // Later packets are appended until dataPtr runs past the end. A packet whose
                // stated length overruns the buffer is skipped, though its length still advances
                // dataPtr.
                while (dataPtr < rawData.Length)
                {
                    count = ((rawData[dataPtr + 1] << 8) | rawData[dataPtr + 2]) - 1;
                    if (dataPtr + count < rawData.Length)
                        stream.Write(rawData, dataPtr + 4, count);

                    dataPtr += (count + 4);
                }

                // The reassembled stream is treated as one 6-byte-header image; the header's size
                // field is totalBytes, so the stream must hold at least totalBytes + 6 bytes.
                SendCaptureImage(stream.ToArray(), 0, (theBus == usbBus.HID));

                // The tag is the dataLen bytes after the 4-byte header minus their first byte; the
                // code type comes from byte 0, which the header check fixed at 2.
                byte[] docTag = new byte[dataLen - 1];
                Array.Copy(rawData, 5, docTag, 0, dataLen - 1);

                DecodeData dd = new DecodeData((DecodeData.CodeTypes)rawData[0], docTag);
                if (DocCapDecode != null)
                    this.DocCapDecode(this, dd);
            }
            catch
            {
                // The bare catch replaces every error, including those from event handlers, with a
                // single message and drops the original details.
                throw new Exception(Resources.Resource.imtInvalidOldDocCap);
            }
        }





        // **** ISO15434 Doc-Capture Response *** //
        private void processISO15434DocCap(byte[] rawData, usbBus theBus)
        {
            // ** Validate Header
            try
            {
                // Get message length from 4 byte integer
                int msgLen = (rawData[0] << 24) | (rawData[1] << 16) | (rawData[2] << 8) | rawData[3];
                // The first 4 bytes give the length of everything after them; with the checks that
                // follow, the buffer must be 0x00, then "[)>" and a record separator (0x1E), and
                // must end with EOT (0x04).
                if ((msgLen + 4) != rawData.Length)
                    throw new Exception(Resources.Resource.imtProc15434DataSize + (msgLen + 4) + Resources.Resource.imtProc15434Recv + rawData.GetLength(0) + Resources.Resource.imtProc15434Bytes);

                // Check STX Bytes
                if (rawData[4] != 0)
                    throw new Exception(Resources.Resource.imtProc15434InvalidSTX + rawData[4] + Resources.Resource.imtProc15434Expected + 0x00);

                if ((rawData[5] != '[') || (rawData[6] != ')') || (rawData[7] != '>') || (rawData[8] != 0x1E))
                    throw new Exception(Resources.Resource.imtProc15434InvalidHeader);

                // Check ETX Bytes
                if (rawData[rawData.Length - 1] != 0x04)
                    throw new Exception(Resources.Resource.imtProc15434InvalidETX + rawData[rawData.Length - 1] + Resources.Resource.imtProc15434Expected + 0x04);
            }
            catch (Exception X)
            {
                throw new Exception(Resources.Resource.imtProc15434Invalid + X.Message);
            }

            // ** Parse
            try
            {
                // Envelope scanning begins at index 9, immediately after the 0x1E that closes the
                // message header.
                ISO15434formatEnvelope e = new ISO15434formatEnvelope(rawData, 9);

                while (e.getNext())
                {
                    // File type "21" holds one code-type byte followed by decoded data;
                    // getDataLength counts that byte, hence the -1.
                    if (e.getFileType() == "21")    // Decode Data
                    {
                        byte[] message = new byte[e.getDataLength() - 1];
                        Array.Copy(rawData, e.getDataIndex() + 1, message, 0, e.getDataLength() - 1);
                        DecodeData dd = new DecodeData((DecodeData.CodeTypes)rawData[e.getDataIndex()], message);
                        if (DocCapDecode != null)
                            this.DocCapDecode(this, dd);
                    }
                    else   // SSI file type
                    {
                        int i = e.getDataIndex();
                        // An image entry repeats SendCaptureImage's 6-byte header: image type, a
                        // byte that must be 0, then a 32-bit big-endian size.
                        int count = (rawData[i + 2] << 24) | (rawData[i + 3] << 16) | (rawData[i + 4] << 8) | rawData[i + 5];
                        SsiImageTypes imgType = (SsiImageTypes)rawData[i];

                        // The envelope's file-type text must equal the SsiImageTypes name of byte
                        // 0, ignoring case. A byte with no defined name converts to its number and
                        // so fails unless the file type is that number.
                        if (imgType.ToString().ToLower() != e.getFileType().ToLower())
                            throw new Exception(Resources.Resource.imtProc15434FileTypeMismatch + imgType.ToString() + Resources.Resource.imtProc15434Recv + e.getFileType());

                        if (rawData[i + 1] != 0)
                            throw new Exception(Resources.Resource.imtProc15434MissingCompression + rawData[i + 1]);

                        // Example: a 1000-byte image needs an envelope data length of 1006.
                        if ((count + 6) != e.getDataLength())
                            throw new Exception(Resources.Resource.imtProc15434DataLength + (count + 6) + Resources.Resource.imtProc15434Recv + e.getDataLength());

                        SendCaptureImage(rawData, e.getDataIndex(), (theBus == usbBus.HID));
                    }
                }
            }
            catch (Exception X)
            {
                // Errors from the validation above and from getNext arrive here already prefixed,
                // so messages nest several prefixes deep.
                throw new Exception(Resources.Resource.imtProc15434Parse + X.Message);
            }
        }


        private void SendCaptureImage(byte[] rawData, int offset, Boolean onHID)
        {
            // Header at offset: byte 0 image type, byte 1 capture type, bytes 2..5 big-endian
            // image size.
            int imgSize = (rawData[offset + 2] << 24) | (rawData[offset + 3] << 16) | (rawData[offset + 4] << 8) | rawData[offset + 5];

            // Example: with offset 0 and a 106-byte array, a size of 100 passes and 101 throws; a
            // size with the top bit set is negative and also throws.
            if ((imgSize < 0) || (offset < 0) || (offset > rawData.Length - 6) || (imgSize > rawData.Length - offset - 6))
                throw new Exception(Resources.Resource.imtProc15434ImageSize);

            byte[] capture = new byte[imgSize];
            Array.Copy(rawData, offset + 6, capture, 0, imgSize);
            DocCapImageArgs e = new DocCapImageArgs((CaptureTypes)rawData[offset + 1], (SsiImageTypes)rawData[offset], capture, onHID);

            if (DocCapImage != null)
                DocCapImage(this, e);
        }


        /// <summary>
        /// Forward-only cursor over ISO 15434 format envelopes that share the caller's array; each
        /// successful getNext sets fileType, dataLength and dataIndex for one format-09 entry.
        /// </summary>
        class ISO15434formatEnvelope
        {
            byte[] data;
            int index;
            string fileType;
            int dataLength;
            int dataIndex;

            public ISO15434formatEnvelope(byte[] rawData, int i)
            {
                data = rawData;
                index = i;
            }

            public string getFileType()
            {
                return this.fileType;
            }

            public int getDataLength()
            {
                return this.dataLength;
            }

            public int getDataIndex()
            {
                return this.dataIndex;
            }

            /// <summary>
            /// Skips formats 01 and 03–08 up to their closing 0x1E and stops on 09, so at most one
            /// 09 entry is yielded per call.
            /// </summary>
            public Boolean getNext()
            {
                Boolean last = false;

                do
                {
                    // Reaching EOT at an envelope boundary ends iteration; no other end condition
                    // is checked, so the buffer must contain it.
                    if (data[index] == 0x04)
                        return false;

                    try
                    {
                        // Two-character format header; non-numeric text makes int.Parse throw,
                        // which is wrapped below.
                        int i = int.Parse(System.Text.Encoding.Default.GetString(data, index, 2));
                        switch (i)
                        {
                            case 01:
                            case 03:
                            case 04:
                            case 05:
                            case 06:
                            case 07:
                            case 08:
                                // Moves to just past the next record separator, skipping that
                                // whole envelope.
                                index = Array.IndexOf(data, (byte)0x1E, index);
                                if (index < 0)
                                    throw new Exception(Resources.Resource.imtProc15434Missing30 + i);
                                index++;
                                break;

                            case 09:
                                last = true;
                                break;

                            default:
                                // Format 02, 00, 10 and above, and any unlisted value are
                                // rejected.
                                throw new Exception(Resources.Resource.imtProc15434InvalidFT + i);
                        }
                    }
                    catch (Exception X)
                    {
                        throw new Exception(Resources.Resource.imtProc15434ParseEntry + X.Message);
                    }
                } while (!last);

                // This local shadows the field of the same name; the field is assigned only after
                // the length has been parsed.
                int dataIndex = index + 2;

                try
                {
                    if (data[dataIndex] != 0x1D)
                        throw new Exception(@"Exception reading ISO15434 stream (1D) " + data[dataIndex]);

                    // Example layout: "09" GS "tif" GS x GS "5" GS, then 5 data bytes and RS,
                    // yields fileType "tif" and dataLength 5. A missing GS makes IndexOf return -1
                    // and the resulting negative count throws inside GetString.
                    int index2 = Array.IndexOf(data, (byte)0x1D, ++dataIndex);
                    fileType = System.Text.Encoding.Default.GetString(data, dataIndex, index2 - dataIndex);

                    dataIndex = index2 + 1;
                    // The field between the second and third group separators is skipped without
                    // being read.
                    index2 = Array.IndexOf(data, (byte)0x1D, dataIndex);

                    dataIndex = index2 + 1;
                    index2 = Array.IndexOf(data, (byte)0x1D, dataIndex);

                    string tmp = System.Text.Encoding.Default.GetString(data, dataIndex, index2 - dataIndex);
                    dataLength = int.Parse(tmp);
                    this.dataIndex = index2 + 1;

                    // The upper bound leaves room for the 0x1E that must follow the data.
                    if ((dataLength < 1) || (dataLength > data.Length - this.dataIndex - 1))
                        throw new Exception(@"Exception reading ISO15434 Stream (5) " + dataLength);

                    if (data[this.dataIndex + dataLength] != 0x1E)
                        throw new Exception(@"Exception reading ISO15434 Stream (5) " + data[this.dataIndex + dataLength]);

                    // Moves the cursor past that 0x1E, so the next call starts at the following
                    // envelope or at EOT.
                    index = this.dataIndex + dataLength + 1;
                }
                catch (Exception e)
                {
                    // This catch also wraps int.Parse format errors and IndexOf-driven range
                    // errors.
                    throw new Exception(@"Exception reading ISO15434 stream " + e.Message);
                }

                return true;
            }
        }
    }
}
