/*
 * Checks chkRegeln.Validate on single values with rules written as "check?message". The rules
 * covered are a range, an exact value, a named rule in a § section, the EKP check, not empty, and
 * the Premiumadress pair, which reads ranges from control byte PA. Each case builds its own
 * IniObjects in memory, so no ini file is read.
 */
using System.Collections.Generic;
using DMCIni;
using Xunit;

namespace Bralavio.Tests
{
    public class RegelnTests
    {
        /// <summary>
        /// §Zeit accepts 1 to 5 or exactly 9. Control byte PA gives 10-20 to both PREMIUMADRESS and
        /// NICHTPREMIUMADRESS, one written with a trailing semicolon and one without.
        /// </summary>
        static string Check(string regel, long wert, string strWert = "")
        {
            IniObjects ini = new IniObjects();
            objRegel r = new objRegel { Id = "§Zeit" };
            r.data.Add(new objInt { Line = "a=1-5" });
            r.data.Add(new objInt { Line = "b=9" });
            ini.Regeln.Add(r);
            objSteuerbyte sb = new objSteuerbyte { Id = "PA" };
            sb.data.Add(new objInt { Line = "PREMIUMADRESS=10-20;" });
            sb.data.Add(new objInt { Line = "NICHTPREMIUMADRESS=10-20" });
            ini.Steuerbyte.Add(sb);
            chkRegeln regeln = new chkRegeln(null, ini, new byte[0], new List<objLine>());
            // The third field PA ties the line to the control byte above. Its text T is what the
            // error messages quote.
            objLine o = new objLine("1;1;PA;T") { strWert = strWert };
            string strErr;
            bool res = regeln.Validate(o, regel, wert, out strErr);
            // Validate must return true exactly when it leaves no error text.
            Assert.Equal(res, strErr == "");
            return strErr;
        }

        [Fact]
        public void RangeAndExactValue()
        {
            Assert.Equal("", Check("1-5?Bereich", 5));
            Assert.Equal("Bereich (Txt 'T' Wert: 7 nicht im Bereich: '1-5')", Check("1-5?Bereich", 7));
            Assert.Equal("", Check("4?Falsch", 4));
            Assert.Equal("Falsch (Txt 'T' Wert: 5 != 4)", Check("4?Falsch", 5));
        }

        [Fact]
        public void RuleFromParagraphSection()
        {
            Assert.Equal("", Check("§Zeit?x", 3));
            Assert.Equal("", Check("§Zeit?x", 9));
            // 3 falls in a=1-5 and 9 equals b, but 7 matches neither, so the whole § rule fails.
            Assert.Equal("Prüfung 'T' = 7, nicht erfolgreich.", Check("§Zeit?x", 7));
            Assert.Equal("Regel '§Fehlt?x' nicht gefunden.", Check("§Fehlt?x", 7));
        }

        [Fact]
        public void EkpCheckDigitAndNotEmpty()
        {
            // 1234567846 passes the EKP check and 1234567890 fails it.
            Assert.Equal("", Check("EKP?x", 1234567846));
            Assert.Equal("Prüfung 'T' = 1234567890, nicht erfolgreich.", Check("EKP?x", 1234567890));
            Assert.Equal("", Check("NichtLeer?x", 0, "A"));
            Assert.Equal("Prüfung 'T', nicht erfolgreich. Feld ist leer.", Check("NichtLeer?x", 0, " "));
            // Text of only blanks or only NUL characters counts as empty.
            Assert.Equal("Prüfung 'T', nicht erfolgreich. Feld ist leer.", Check("NichtLeer?x", 0, "\0\0"));
        }

        [Fact]
        public void PremiumadressPair()
        {
            // 15 lies in 10-20, so Premiumadress passes, while 7 and 0 fail. NichtPremiumadress
            // gives the opposite result for the same values.
            Assert.Equal("", Check("Premiumadress?Keine", 15));
            Assert.Equal("Keine (Text: 'T' Wert: 7 nicht im Bereich)", Check("Premiumadress?Keine", 7));
            Assert.Equal("Keine (Text: 'T' Wert: 0 nicht im Bereich)", Check("Premiumadress?Keine", 0));
            Assert.Equal("", Check("NichtPremiumadress?Doch", 7));
            Assert.Equal("Doch (Text: 'T' Wert: 15 nicht im Bereich)", Check("NichtPremiumadress?Doch", 15));
        }
    }
}
