/*
 * Checks the SNAPI path. scanndata is read from the driver's scan XML, and DocCapMessage is fed
 * ISO 15434 document-capture messages built by Eintrag, Iso15434 and Decode. The stub CoreScanner
 * delivers scans from a file through its event provider. The last test runs the whole chain into
 * the main window. The scan file is named by the environment variable CORESCANNER_SCANS, which
 * each scanner test sets before events are registered.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CoreScanner;
using DMCConfig;
using DMCDevice;
using DMCSnapi;
using Xunit;

namespace Bralavio.Tests
{
    public class SnapiTests
    {
        /// <summary>
        /// Datalabel and rawdata hold space-separated hex, which scanndata turns into byte arrays.
        /// </summary>
        const string ScanXml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><outArgs><scannerID>1</scannerID><arg-xml><scandata>"
            + "<scannerID>1</scannerID><modelnumber>SL3962</modelnumber><serialnumber>S42</serialnumber><GUID>AB12</GUID>"
            + "<datatype>27</datatype><datalabel>44 50 0A</datalabel><rawdata>01 FF</rawdata></scandata></arg-xml></outArgs>";

        [Fact]
        public void ScanDataIsReadFromTheDriversXml()
        {
            scanndata d = new scanndata(ScanXml);
            Assert.Equal(1, d.scannerID);
            Assert.Equal("SL3962", d.modelnumber);
            Assert.Equal("S42", d.serialnumber);
            Assert.Equal("AB12", d.GUID);
            Assert.Equal(27, d.datatype);
            Assert.Equal(new byte[] { 0x44, 0x50, 0x0A }, d.aryDataLabel);
            Assert.Equal(new byte[] { 0x01, 0xFF }, d.aryRawData);

            // Cut-off XML does not throw; it leaves scannerID at -1 and the label null.
            d = new scanndata("<outArgs><scannerID>2</scannerID");
            Assert.Equal(-1, d.scannerID);
            Assert.Null(d.aryDataLabel);
        }

        /// <summary>
        /// One entry is "09" GS type GS "0" GS decimal length GS, then the data and RS. With two
        /// data bytes the length field is "2", so the entry takes 13 bytes.
        /// </summary>
        static byte[] Eintrag(string fileType, byte[] data)
        {
            List<byte> e = new List<byte>(Encoding.ASCII.GetBytes("09\x1D" + fileType + "\x1D" + "0\x1D" + data.Length + "\x1D"));
            e.AddRange(data);
            e.Add(0x1E);
            return e.ToArray();
        }

        /// <summary>
        /// The body is 00 "[)&gt;" RS, the entries and EOT. Its length goes in front as four bytes
        /// in reverse order of BitConverter, which gives big-endian on little-endian machines. One
        /// Decode entry of one code byte gives a body of 5+13+1 = 19 bytes and a message of 23.
        /// </summary>
        internal static byte[] Iso15434(params byte[][] einträge)
        {
            List<byte> body = new List<byte> { 0x00, (byte)'[', (byte)')', (byte)'>', 0x1E };
            foreach (byte[] e in einträge)
                body.AddRange(e);
            body.Add(0x04);
            body.InsertRange(0, Enumerable.Reverse(BitConverter.GetBytes(body.Count)));
            return body.ToArray();
        }

        /// <summary>
        /// The decode entry has type "21", and its data starts with the code type byte 0x1B
        /// followed by the code.
        /// </summary>
        internal static byte[] Decode(byte[] code) => Eintrag("21", new byte[] { 0x1B }.Concat(code).ToArray());

        [Fact]
        public void DocCapMessageYieldsDecodeAndImage()
        {
            byte[] code = DataMatrixIniTests.Hex(DataMatrixIniTests.Beispiel);
            // The decoder is expected to return only the last two bytes of the bmp entry as image
            // data.
            byte[] msg = Iso15434(Decode(code), Eintrag("bmp", new byte[] { 3, 0, 0, 0, 0, 2, 0xAA, 0xBB }));
            DocCapMessage dc = new DocCapMessage();
            DecodeData decoded = null;
            DocCapImageArgs image = null;
            dc.DocCapDecode += (s, e) => decoded = (DecodeData)e;
            dc.DocCapImage += (s, e) => image = e;
            Assert.True(dc.ParseMessage(new UnknownBulkEventArg(msg)));
            Assert.Equal((DecodeData.CodeTypes)0x1B, decoded.CodeType);
            Assert.Equal(code, decoded.RawData);
            Assert.Equal(SsiImageTypes.Bmp, image.ImgType);
            Assert.Equal(new byte[] { 0xAA, 0xBB }, image.ImgData);

            // Without a decode handler the images still come through, in both layouts.
            dc = new DocCapMessage();
            dc.DocCapImage += (s, e) => image = e;
            image = null;
            Assert.True(dc.ParseMessage(new UnknownBulkEventArg(msg)));
            Assert.Equal(new byte[] { 0xAA, 0xBB }, image.ImgData);
            image = null;
            // This is the same image in the second layout, passed in as DecodeData of code type
            // 0x98 rather than as a bulk message.
            byte[] alt = { 2, 0, 0, 3, 0, 0x41, 0x42, 0, 0, 9, (byte)'i', 3, 0, 0, 0, 0, 2, 0xAA, 0xBB };
            Assert.True(dc.ParseMessage(new DecodeData((DecodeData.CodeTypes)0x98, alt)));
            Assert.Equal(new byte[] { 0xAA, 0xBB }, image.ImgData);
        }

        [Fact]
        public void DocCapMessageErrors()
        {
            DocCapMessage dc = new DocCapMessage();
            dc.DocCapDecode += (s, e) => { };
            byte[] msg = Iso15434(Decode(new byte[] { 0x41 }));

            // Dropping the last byte leaves 22 bytes against the 23 the prefix announces.
            byte[] kurz = msg.Take(msg.Length - 1).ToArray();
            Exception ex = Assert.Throws<Exception>(() => dc.ParseMessage(new UnknownBulkEventArg(kurz)));
            Assert.Equal("Invalid ISO 15434 message: Message size: expected 23, received 22 bytes", ex.Message);

            byte[] kopf = (byte[])msg.Clone();
            // Offsets 0 to 3 hold the length and 4 holds 00, so offset 6 is the ')' of "[)>".
            kopf[6] = (byte)'(';
            ex = Assert.Throws<Exception>(() => dc.ParseMessage(new UnknownBulkEventArg(kopf)));
            Assert.Equal("Invalid ISO 15434 message: Invalid header", ex.Message);

            byte[] format = (byte[])msg.Clone();
            // Offset 9 starts the entry's "09", so this turns it into "02" and the format is
            // rejected as 2.
            format[10] = (byte)'2';
            ex = Assert.Throws<Exception>(() => dc.ParseMessage(new UnknownBulkEventArg(format)));
            Assert.Equal("Error parsing ISO 15434 message: Error parsing format entry: Invalid format 2", ex.Message);
        }

        [Fact]
        public void EventProviderAddsAndRemovesSinks()
        {
            CCoreScanner scanner = new CCoreScanner();
            int status;
            // Open must come first; otherwise ExecCommand answers STATUS_NOT_OPENED and no reader
            // starts.
            scanner.Open(0, new short[] { 1 }, 1, out status);
            List<string> a = new List<string>(), b = new List<string>();
            _ICoreScannerEvents_BarcodeEventEventHandler ha = (short t, ref string xml) => a.Add(xml);
            _ICoreScannerEvents_BarcodeEventEventHandler hb = (short t, ref string xml) => b.Add(xml);
            scanner.BarcodeEvent += ha;
            scanner.BarcodeEvent += hb;
            // Only hb stays subscribed, so the provider must remove just the handler that is
            // named.
            scanner.BarcodeEvent -= ha;
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "41 42\n");
            Environment.SetEnvironmentVariable("CORESCANNER_SCANS", path);
            // The first arg-int is the count 1, and the second is event id 1, the barcode event
            // that starts the stub's file reader.
            string inXml = "<inArgs><cmdArgs><arg-int>1</arg-int><arg-int>1</arg-int></cmdArgs></inArgs>", outXml;
            scanner.ExecCommand(1001, ref inXml, out outXml, out status);
            Stopwatch sw = Stopwatch.StartNew();
            // Events arrive on the stub's background thread, so the test polls for up to 5 s.
            while (b.Count == 0 && sw.ElapsedMilliseconds < 5000)
                System.Threading.Thread.Sleep(50);
            // Close clears the stub's reader field, which ends the reading loop.
            scanner.Close(0, out status);
            Assert.Empty(a);
            // Single also checks that exactly one event reached hb.
            Assert.Equal(new byte[] { 0x41, 0x42 }, new scanndata(b.Single()).aryDataLabel);
        }

        [Fact]
        public void MainWindowDecodesScansOfTheSnapiScanner()
        {
            string scans = Path.GetTempFileName();
            // The variable is set before the window starts, since the stub reads it when the
            // barcode events are registered.
            Environment.SetEnvironmentVariable("CORESCANNER_SCANS", scans);
            FrmMainTests.MitHauptfenster(dir =>
            {
                Config cfg = new Config();
                cfg.Default();
                // Index 1 of the default devices is expected to be the SNAPI scanner named in
                // lblScanner.
                cfg.ActiveDevice = DefaultDevices.GetDefaultDevices[1];
                cfg.Write(cfg);
            }, (frm, dir) =>
            {
                ListBox lst = FrmMainTests.Control<ListBox>(frm, "lstAusgabe");
                Assert.StartsWith("SNAPI SL3962-SR3U04U1", FrmMainTests.Control<Label>(frm, "lblScanner").Text);
                // Scans arrive on the stub's reader thread, so the message loop is kept running
                // until the line appears or 5 s pass.
                Func<string, bool> zeigt = zeile =>
                {
                    Stopwatch sw = Stopwatch.StartNew();
                    while (!lst.Items.Contains(zeile) && sw.ElapsedMilliseconds < 5000)
                        Application.DoEvents();
                    return lst.Items.Contains(zeile);
                };
                File.AppendAllText(scans, DataMatrixIniTests.Beispiel + "\n");
                Assert.True(zeigt("Trackingcode  : 12 34 56 78 9A BC"));
                byte[] zweiter = DataMatrixIniTests.Hex(DataMatrixIniTests.Beispiel.Replace("12 34 56", "77 88 99"));
                // The second scan comes as document-capture data: the code is wrapped in an ISO
                // 15434 message and written as spaced hex after "bin ".
                File.AppendAllText(scans, "bin " + BitConverter.ToString(Iso15434(Decode(zweiter))).Replace("-", " ") + "\n");
                // The changed tracking code shows that the second scan was decoded, rather than
                // the first being shown again.
                Assert.True(zeigt("Trackingcode  : 77 88 99 78 9A BC"));
            });
        }
    }
}
