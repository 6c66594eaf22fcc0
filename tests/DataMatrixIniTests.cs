/*
 * Checks that DataMatrixIni decodes hex codes by the layouts of DataMatrix.ini and of the fixture
 * files, comparing the output lines that Analyse fills. The helpers Hex, Ini and Analyse and the
 * sample code Beispiel are also used by EmulationTests, FrmMainTests and SnapiTests. Each test
 * reads its ini file afresh from the test binaries' folder, so the fixture files must be copied
 * there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DMCConfig;
using DMCIni;
using Xunit;

namespace Bralavio.Tests
{
    public class DataMatrixIniTests
    {
        /// <summary>
        /// In ShippedIniDecodesSampleCode the tracking code 12 34 56 78 9A BC is expected from the
        /// bytes at offsets 13 to 18.
        /// </summary>
        internal const string Beispiel = "44 50 44 48 4C 03 01 00 91 00 86 DD 01 12 34 56 78 9A BC 07";
        const string Typen = "44 50 44 48 4C 02 01 00 2A 00 2A 04 D2 00 86 DD AB CD 01 02 05 01 00 07 41 42 43 1C BE 99 08 D8 A9 4D 75 73 74 65 72 66 72 61 75";

        /// <summary>
        /// Runs of spaces are skipped. A part that is not hex throws FormatException, and one above
        /// FF throws OverflowException.
        /// </summary>
        internal static byte[] Hex(string s)
        {
            string[] parts = s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return Array.ConvertAll(parts, p => Convert.ToByte(p, 16));
        }

        internal static DataMatrixIni Ini(string file)
        {
            DataMatrixIni ini = new DataMatrixIni(null);
            // The path is made absolute from the base directory, so it still resolves while
            // FrmMainTests has changed the current directory.
            ini.FilenameIni = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);
            // Read must succeed before Analyse can use the layout, so a missing or unreadable
            // fixture fails the test here.
            Assert.True(ini.Read());
            return ini;
        }

        internal static List<string> Analyse(DataMatrixIni ini, string hex)
        {
            List<string> output = null;
            // Analyse creates and fills the list passed in as null. The last argument is false
            // here, while EmulationTests passes true to have the result typed.
            ini.Analyse(ref output, Hex(hex), new Config(), true, false);
            return output;
        }

        [Fact]
        public void ShippedIniDecodesSampleCode()
        {
            List<string> output = Analyse(Ini("DataMatrix.ini"), Beispiel);
            Assert.Contains("Kennung  : DPDHL", output);
            Assert.Contains("Frankierart  : 1 = Marke", output);
            Assert.Contains("Entgelt  : 1,45", output);
            Assert.Contains("Trackingcode  : 12 34 56 78 9A BC", output);
            // This heading appears only when a rule fails, so its absence shows that every check
            // passed.
            Assert.DoesNotContain("   Erkannte Probleme:", output);
        }

        [Fact]
        public void LineTypesAreDecoded()
        {
            DataMatrixIni ini = Ini("Fixtures/Typen.ini");
            List<string> output = Analyse(ini, Typen);
            Assert.Equal(new[] {
                "Kennung  : DPDHL", "Version  : 2", "Art  : 1 = Marke", "Zahl  : 42", "Zahl6  : 000042",
                "Betrag  : 12,34", "Datum  : " + new DateTime(2025, 12, 11).ToShortDateString(), "Hex  : AB CD",
                "StrHex  : 0102", "Produkt  : 105", "Sub  : 1", "SubZahl  : 7", "Verbunden  : ABC",
                "EKP  : 0,1234567846", "Name  : Musterfrau", "Corridor  : 44-5044-484C-DD-ABCD-0105",
                "Ende  : 44-5044-484C-26-6726-1757" }, output);
        }

        [Fact]
        public void UnknownControlByteAndBadLengthByteAreReported()
        {
            // The control byte at offset 6 is changed from 01 to 02, and one byte of the length
            // data from A9 to A1. Both faults must be reported while decoding goes on.
            string code = Typen.Replace("44 50 44 48 4C 02 01", "44 50 44 48 4C 02 02").Replace("D8 A9", "D8 A1");
            List<string> output = Analyse(Ini("Fixtures/Typen.ini"), code);
            Assert.Contains("Art  : 2 nicht valide", output);
            Assert.Contains("        ==> Laenge falsch D,DM,D, ('*' vs. '2')", output);
        }

        [Fact]
        public void LengthRuleIsCheckedWhereverItStands()
        {
            // The ERRlen line stands in the middle of the layout: the lines after it are still decoded.
            DataMatrixIni ini = Ini("Fixtures/Laenge.ini");
            // With six bytes the code fits the layout. Appending one byte below raises the length
            // message, yet Version is still decoded.
            List<string> output = Analyse(ini, "44 50 44 48 4C 07");
            Assert.Contains("Version  : 7", output);
            Assert.DoesNotContain("   Erkannte Probleme:", output);

            output = Analyse(ini, "44 50 44 48 4C 07 00");
            Assert.Contains("Version  : 7", output);
            Assert.Contains("        ==> Mapping-Länge 7, Code länge 6 stimmen nicht überein", output);
        }

        [Fact]
        public void CodesWithoutLayoutAreShownRaw()
        {
            DataMatrixIni ini = Ini("DataMatrix.ini");
            List<string> output = Analyse(ini, "41 42 00 43");
            // A code with no matching layout is shown as hex and then as text, with the 00 byte
            // shown as a space.
            Assert.Equal(new[] { "41 42 00 43", "AB C" }, output);

            output = Analyse(Ini("Fixtures/Andere.ini"), "44 50 44 48 4C");
            Assert.Equal(new[] { "44 50 44 48 4C", " ", "unbekannter Nutzkonfig-Wert 72" }, output);
        }

        [Fact]
        public void SchemaComesFromFile08()
        {
            string strSchema = null;
            long lSchema = 0;
            // GetSchemaInfo returns the schema both as text and as a number, and it reports
            // success.
            Assert.True(Ini("Fixtures/Typen.ini").GetSchemaInfo(ref strSchema, ref lSchema));
            Assert.Equal("7", strSchema);
            Assert.Equal(7, lSchema);
        }

    }
}
