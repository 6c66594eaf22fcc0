/*
 * Checks values decoded from a DMC byte buffer against textual rules and formats a 20-character
 * identifier. A chkRegeln is built once from a trace sink, the parsed ini configuration, the byte
 * buffer and the decoded lines, and it builds a Produktschlüssel helper from those same inputs for
 * lookups in control bytes and scanned values. Validate takes a line and its rule string, picks a
 * check from the part before the first '?' (a range, a single number, a keyword or a named rule in
 * the configuration), and writes any failure back onto the line. The rule methods read the current
 * line from _o, which only Validate sets, so Validate must run before them. ConstIni holds the
 * line-type enum, the marker strings and fixed object ids.
 */
using DMCTrace;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DMCIni
{
    #region CheckRule

    public class chkRegeln
    {
        private CNorvatecTrace _tracing;
        private IniObjects _iniObj;
        private byte[] _dmc;
        /// <summary>
        /// The line most recently passed to Validate; the rule methods read its strText and strType
        /// for error messages and lookups.
        /// </summary>
        private objLine _o;
        private List<objLine> _objLines;
        Produktschlüssel _prodSchlüssel;

        public chkRegeln(CNorvatecTrace tracing, IniObjects iniObj, byte[] dmc, List<objLine> objLines)
        {
            _tracing = tracing;
            _iniObj = iniObj;
            _dmc = dmc;
            _objLines = objLines;
            // Built once from the same arguments, so every rule check in this instance uses the
            // same helper for control-byte lookups, scanned values and range tests.
            _prodSchlüssel = new Produktschlüssel(_tracing, _iniObj, _objLines, _dmc);
        }

        /// <summary>
        /// Returns true only if the rule passes; strErr carries the message to show, and is empty
        /// when a check fails without a message. A rule with '?' is split at the first '?' into a
        /// selector and a message. A selector containing '-' is a range ("10-20?msg"). A selector
        /// that parses to a non-negative integer is an exact value. Keywords such as "EKP" parse to
        /// -1, so they fall through to the keyword tests, and any other selector is taken as the id
        /// of a named rule.
        /// </summary>
        public bool Validate(objLine o, string strRegel, long? Value, out string strErr)
        {
            bool res = false;
            _o = o;
            strErr = string.Empty;
            if (!string.IsNullOrEmpty(strRegel))
            {
                if (strRegel.Contains('?'))
                {
                    int idx = strRegel.IndexOf('?');
                    string[] args = new string[2];
                    args[0] = strRegel.Substring(0, idx);
                    args[1] = strRegel.Substring(idx + 1);

                    // Tested before the integer case, so a negative selector such as "-5" goes to
                    // the range check, where the empty left side fails to parse and the rule
                    // fails.
                    if (args[0].Contains("-"))
                    {
                        res = RegelZahlenbereich(strRegel, Value, out strErr);
                    }
                    else if (ParseInt(args[0].Trim()) >= 0)
                    {
                        res = RegelZahl(strRegel, Value, out strErr);
                    }
                    else if (args[0].Trim() == "EKP")
                    {
                        res = RegelEKP(strRegel, Value, out strErr);
                    }
                    else if (args[0].Trim() == "NichtLeer")
                    {
                        res = RegelNichtLeer(o, strRegel, out strErr);
                    }
                    else if (args[0].Trim() == "Premiumadress")
                    {
                        res = RegelPremiumadress(strRegel, Value, out strErr);
                    }
                    else if (args[0].Trim() == "NichtPremiumadress")
                    {
                        res = RegelNichtPremiumadress(strRegel, Value, out strErr);
                    }
                    else if (args[0].Trim() == "LENB")
                    {
                        res = RegelLENB(o, strRegel, Value, out strErr);
                    }
                    else if (args[0].Trim() == "VAIDE")
                    {
                        res = RegelVAIDE(o, strRegel, Value, out strErr);
                    }
                    else
                    {
                        res = Regel(strRegel, Value, out strErr);
                    }
                }

                else if (strRegel == "FormatFID")
                {
                    res = FormatFID(o, out strErr);
                }

                else if (strRegel == "Plausi")
                {
                    // Plausibility-only rules accept the line and keep its value as it is.
                    o.strWert = o.strWert;
                    res = true;
                }

                else if (strRegel == ConstIni.NUR_PLAUSIBILITÄT)
                {
                    o.strWert = o.strWert;
                    res = true;
                }
            }
            else
            {
                strErr = "Keine Regel vorhanden.";
                AddTrace(strErr);
            }
            // The line is marked only when a message exists. A passing check leaves o.Result
            // untouched, so a result set earlier stays in place.
            if (!res && !string.IsNullOrEmpty(strErr))
            {
                o.Result = res;
                o.strLastErr = strErr;
            }
            return res;
        }

        /// <summary>
        /// Selects an entry from a configured file by the range that contains Value, then compares
        /// two outcomes. One is whether Value lies in that entry's range. The other is whether the
        /// scanned value for a fixed control-byte id lies in the range that the selected entry's
        /// key maps to. The check fails when exactly one of them holds, and the message names both
        /// values.
        /// </summary>
        private bool RegelVAIDE(objLine o, string strRegel, long? Value, out string strErr)
        {
            bool res = false;
            strErr = "";
            if (!string.IsNullOrEmpty(strRegel) && Value.HasValue)
            {
                string[] args = strRegel.Split('?');
                if (args.Length >= 2)
                {
                    // The file id may be configured with or without the "BralaVio_" prefix. The
                    // first match wins.
                    objDatei dTmp = _iniObj.Dateien.Where(c => c.Id == args[0] || c.Id == "BralaVio_" + args[0]).FirstOrDefault();
                    if (dTmp != null)
                    {
                        string strInVal = "";
                        string strInVal_next = "";
                        bool inRange = false;
                        // The first entry whose strWert2 range contains Value wins; with no match,
                        // inRange keeps the result of the last entry tested, which is false.
                        foreach (var dataInt in dTmp.data)
                        {
                            inRange = _prodSchlüssel.ValInWertebereich(Value.Value, dataInt.strWert2);
                            if (inRange == true)
                            {
                                strInVal = dataInt.strWert1;
                                strInVal_next = dataInt.strWert2;
                                break;
                            }
                        }
                        // With no matching entry, or an entry with an empty strWert1, a fixed
                        // fallback key is used for the control-byte lookup.
                        if (string.IsNullOrEmpty(strInVal))
                        {
                            strInVal = "9004";
                        }

                        bool bRangeNext = false;
                        // This repeats the range test on the entry's own range, so bRangeNext can
                        // be true only when an entry matched in the loop.
                        if (inRange == true)
                        {
                            bRangeNext = _prodSchlüssel.ValInWertebereich(Value.Value, strInVal_next);
                        }

                        string strRange = string.Empty;
                        bool bStrBytes = _prodSchlüssel.SucheEintragInSteuerbytes("583C4EB6-4D4A-428C-99F9-EDB8721F15F9", strInVal, out strRange);

                        long lGescannt = -1;
                        bool bInRange_next = _prodSchlüssel.GetValueInGescannt("583C4EB6-4D4A-428C-99F9-EDB8721F15F9", out lGescannt, out strErr);
                        bool next = false;

                        // Both lookups must succeed before the two range results are compared; if
                        // either fails, res stays false.
                        if (bStrBytes && bInRange_next)
                        {
                            next = _prodSchlüssel.ValInWertebereich(lGescannt, strRange);
                            if (bRangeNext && !next)
                            {
                                strErr = string.Format("{0} ({1}.{2} vs. 14.{2})", args[1], Value.Value, lGescannt);
                                res = false;
                            }
                            else if (!bRangeNext && next)
                            {
                                strErr = string.Format("{0} ({1}.{2} vs. 18.{2})", args[1], Value.Value, lGescannt);
                                res = false;
                            }
                            else if (!bRangeNext && !next)
                            {
                                res = true;
                            }
                            else
                            {
                                res = true;
                            }
                        }
                        else if (!string.IsNullOrEmpty(strErr))
                        {
                            strErr = string.Format("{0} {1} {2}", strRegel, bStrBytes, bInRange_next);
                        }
                    }
                    else
                    {
                        strErr = "Datei für nicht vorhanden: " + strRegel;
                        AddTrace(strErr);
                    }
                }
                else
                {
                    AddTrace("Regel '{0}' enthält kein '?'", strRegel);
                }
            }
            else
            {
                AddTrace("Regel, Wert nicht gesetzt");
            }
            return res;
        }
        /// <summary>
        /// Appends the one-digit hex checksum from crc4 to the value and, on success, replaces the
        /// line's value with the hyphenated form. GetFidFormated accepts exactly 20 characters, so
        /// a value of 19 characters plus one checksum digit is formatted. Longer values fail and
        /// leave strWert unchanged. strErr is always empty here, so a failed format does not mark
        /// the line.
        /// </summary>
        private bool FormatFID(objLine o, out string strErr)
        {
            bool res = false;
            strErr = "";
            if (o.strWert.Length >= 19)
            {
                string sTemp = string.Empty;
                res = GetFidFormated(o.strWert + crc4(o.strWert), out sTemp);
                if (res)
                {
                    o.strWert = sTemp;
                }
            }
            return res;
        }

        /// <summary>
        /// Passes when Value equals the integer before '?'. For example, with "5?Falsch", the value
        /// 5 passes, and the value 6 fails with "Falsch (Txt '…' Wert: 6 != 5)". A selector that
        /// does not parse fails without a message.
        /// </summary>
        private bool RegelZahl(string strRegel, long? Value, out string strErr)
        {
            bool res = false;
            strErr = "";
            if (Value.HasValue && !string.IsNullOrEmpty(strRegel))
            {
                string[] args = strRegel.Trim().Split('?');
                if (args.Length >= 2)
                {
                    int iVal = -1;
                    if (Int32.TryParse(args[0].Trim(), out iVal))
                    {
                        if (Value.Value == iVal)
                        {
                            res = true;
                        }
                        else
                        {
                            strErr = string.Format("{0} (Txt '{1}' Wert: {2} != {3})", args[1], _o.strText, Value.Value, args[0]).Trim();
                            res = false;
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Both bounds are inclusive. For example, with "10-20?msg", the values 10 and 20 pass and
        /// 21 fails. Only the first two parts of the split on '-' are used, so negative bounds
        /// cannot be written.
        /// </summary>
        private bool RegelZahlenbereich(string strRegel, long? Value, out string strErr)
        {
            bool res = false;
            strErr = "";
            if (Value.HasValue && !string.IsNullOrEmpty(strRegel))
            {
                string[] args = strRegel.Trim().Split('?');
                if (args.Length >= 2)
                {
                    string[] args_temp = args[0].Trim().Split('-');
                    if (args_temp.Length >= 2)
                    {
                        int begin = -1;
                        int end = -1;
                        if (Int32.TryParse(args_temp[0].Trim(), out begin) && Int32.TryParse(args_temp[1].Trim(), out end))
                        {
                            if (Value.Value >= begin && Value.Value <= end)
                            {
                                res = true;
                            }
                            else
                            {
                                strErr = string.Format("{0} (Txt '{1}' Wert: {2} nicht im Bereich: '{3}')", args[1], _o.strText, Value.Value, args[0]);
                                res = false;
                            }
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// The number is checked in its decimal form, so leading zeros are lost and a value with
        /// fewer than 10 digits always fails. A missing value also fails, with its own message.
        /// </summary>
        private bool RegelEKP(string strRegel, long? Value, out string strErr)
        {
            bool res = false;
            strErr = "";
            if (Value.HasValue)
            {
                res = isValidEKP(Value.Value.ToString());
                if (!res)
                {
                    strErr = string.Format("Prüfung '{0}' = {1}, nicht erfolgreich.", _o.strText, Value.Value);
                    AddTrace(strErr);
                }
            }
            else
            {
                strErr = "Null-Referenz beim Vergleich.";
                AddTrace(strErr);
            }
            return res;
        }

        /// <summary>
        /// Passes when the trimmed value is neither empty nor made entirely of '\0' characters.
        /// '\0' is not whitespace, so Trim keeps such padding and the all-NUL comparison is needed
        /// to treat it as empty.
        /// </summary>
        private bool RegelNichtLeer(objLine o, string strRegel, out string strErr)
        {
            bool res = false;
            strErr = "";
            if (!string.IsNullOrEmpty(o.strWert.Trim()))
            {
                string strIni = o.strWert.Trim();
                int iLen = strIni.Length;
                if (iLen > 0)
                {
                    res = string.Compare(strIni, new string('\0', iLen)) == 0 ? false : true;
                }
                else
                {
                    res = false;
                }
            }

            if (!res)
            {
                strErr = string.Format("Prüfung '{0}', nicht erfolgreich. Feld ist leer.", o.strText);
            }
            return res;
        }

        /// <summary>
        /// Looks up a control-byte entry by the current line's type and the selector, and passes if
        /// Value lies in the range string that the lookup returns. If the entry is not found, the
        /// check fails with only a trace and an empty message.
        /// </summary>
        private bool RegelPremiumadress(string strRegel, long? Value, out string strErr)
        {
            bool res = false;
            strErr = "";
            if (Value.HasValue && !string.IsNullOrEmpty(strRegel))
            {
                string[] args = strRegel.Split('?');
                if (args.Length >= 2)
                {
                    string strByte = string.Empty;
                    if (_prodSchlüssel.SucheEintragInSteuerbytes(_o.strType, args[0], out strByte))
                    {
                        res = _prodSchlüssel.ValInWertebereich(Value.Value, strByte);
                        if (!res)
                        {
                            strErr = string.Format("{0} (Text: '{1}' Wert: {2} nicht im Bereich)", args[1], _o.strText, Value.Value);
                        }
                    }
                    else
                    {
                        AddTrace("Schlüssel '{0}' nicht gefunden.", args[0]);
                    }
                }
                else
                {
                    AddTrace("Regel '{0}' enthält kein '?'", strRegel);
                }
            }
            else
            {
                AddTrace("Regel, Wert nicht gesetzt");
            }
            return res;
        }

        /// <summary>
        /// The inverse of RegelPremiumadress: it passes when Value lies outside the looked-up
        /// range. A failed lookup still returns false, with an empty message.
        /// </summary>
        private bool RegelNichtPremiumadress(string strRegel, long? Value, out string strErr)
        {
            bool res = false;
            strErr = "";
            if (Value.HasValue && !string.IsNullOrEmpty(strRegel))
            {
                string[] args = strRegel.Split('?');
                if (args.Length >= 2)
                {
                    string strByte = string.Empty;
                    if (_prodSchlüssel.SucheEintragInSteuerbytes(_o.strType, args[0], out strByte))
                    {
                        res = _prodSchlüssel.ValInWertebereich(Value.Value, strByte);
                        if (res)
                        {
                            strErr = string.Format("{0} (Text: '{1}' Wert: {2} nicht im Bereich)", args[1], _o.strText, Value.Value);
                            res = false;
                        }
                        else
                            res = true;
                    }
                    else
                    {
                        AddTrace("Schlüssel '{0}' nicht gefunden.", args[0]);
                    }
                }
                else
                {
                    AddTrace("Regel '{0}' enthält kein '?'", strRegel);
                }
            }
            else
            {
                AddTrace("Regel, Wert nicht gesetzt");
            }
            return res;
        }

        /// <summary>
        /// Looks up the named rule whose id equals the trimmed selector and tests its entries in
        /// order. Each non-empty strWert2 is either an inclusive "low-high" range or a single
        /// number, and the first hit ends the search with success. If no entry hits, the message is
        /// built by RegelFehlerQualifizieren.
        /// </summary>
        private bool Regel(string strRegel, long? Value, out string strErr)
        {
            bool res = false;
            strErr = "";
            bool bQualiErr = false;
            if (!string.IsNullOrEmpty(strRegel) && strRegel.Contains('?') && Value.HasValue)
            {
                string[] args = strRegel.Split('?');
                if (args.Length >= 2)
                {
                    objRegel regel = _iniObj.Regeln.Where(x => x.Id == args[0].Trim()).FirstOrDefault();
                    if (regel != null)
                    {
                        foreach (var rTest in regel.data)
                        {
                            if (!string.IsNullOrEmpty(rTest.strWert2))
                            {
                                if (rTest.strWert2.Contains('-'))
                                {
                                    res = CheckWertImBereichVonBis(Value, res, rTest);
                                }
                                else
                                {
                                    // ParseInt returns -1 for text that does not parse, so such an
                                    // entry is compared as -1.
                                    if (Value.Value == ParseInt(rTest.strWert2))
                                    {
                                        res = true;
                                    }
                                }
                                //Bei gefundener Regel -> Exit
                                if (res) break;

                                // This is read after the break, so only entries tested before a
                                // hit can ask for the detailed per-entry message.
                                if (!string.IsNullOrEmpty(rTest.strWert3))
                                {
                                    bQualiErr = true;
                                }
                            }
                        }
                        //Keine Regel gefunden
                        if (!res)
                        {
                            strErr = RegelFehlerQualifizieren(Value, bQualiErr, regel);
                        }
                    }
                    else
                    {
                        strErr = string.Format("Regel '{0}' nicht gefunden.", strRegel);
                        AddTrace("Problem beim bestimmen der Zeit, Regel:");
                    }
                }
                else
                {
                    strErr = string.Format("Regel '{0}' enthält kein '?'", strRegel);
                    AddTrace("Problem beim bestimmen der Zeit, Regel:");
                }
            }
            else
            {
                strErr = string.Format("Regel '{0}' fehlerhaft.", strRegel);
                AddTrace("Problem beim bestimmen der Zeit, Regel:");
            }

            return res;
        }

        /// <summary>
        /// Maps Value to the length stored on the line as Value - 159. Values 160 to 163 fail, with
        /// the length reset to 0, strWert set to "0", and the message showing 1 to 4. Values 164 to
        /// 177 pass with lengths 5 to 18; for example, 170 gives iLENB 11 and strWert "11". Any
        /// other value passes, with length 0 and the line's type set to unknown.
        /// </summary>
        private bool RegelLENB(objLine o, string strRegel, long? Value, out string strErr)
        {
            bool res = false;
            strErr = "";
            if (!string.IsNullOrEmpty(strRegel) && Value.HasValue)
            {
                string[] args = strRegel.Split('?');
                if (args.Length >= 2)
                {
                    if (Value.Value >= 160 && Value.Value <= 163)
                    {
                        o.iLENB = 0;
                        o.strWert = "0";
                        strErr = string.Format("{0} ('*' vs. '{1}')", args[1], Value.Value - 159);
                    }
                    else if (Value.Value >= 164 && Value.Value <= 177)
                    {
                        o.iLENB = (int)Value.Value - 159;
                        o.lWert = o.iLENB;
                        o.strWert = o.lWert.ToString();
                        res = true;
                    }
                    else
                    {
                        o.iLENB = 0;
                        o.RecType = ConstIni.LineType.unknown;
                        res = true;
                    }
                }
                else
                {
                    AddTrace("Problem beim bestimmen der Zeit, Regel:" + strRegel);
                }
            }
            else
            {
                AddTrace("Problem beim bestimmen der Zeit, Regelprüfung");
            }
            return res;
        }

        /// <summary>
        /// Returns the numeric value of the first decoded line whose type equals the trimmed id. It
        /// returns false with lWert -1 when the id is blank, when no line matches, or when the line
        /// has no value.
        /// </summary>
        private bool GetProdSchlüsselFromDmc(string strProduktschluessel, out long lWert)
        {
            bool res = false;
            lWert = -1;

            if (!string.IsNullOrEmpty(strProduktschluessel.Trim()))
            {
                objLine oTmp = _objLines.Where(c => c.strType == strProduktschluessel.Trim()).FirstOrDefault();
                if (oTmp != null)
                {
                    if (oTmp.lWert.HasValue)
                    {
                        lWert = oTmp.lWert.Value;
                        res = true;
                    }
                    else
                    {
                        AddTrace("Problem bei der Suche nach Produktschlüssel der Zeile ID {0} (Strukturfehler).", strProduktschluessel);
                    }
                }
                else
                {
                    AddTrace("Problem bei der Suche nach Produktschlüssel der Zeile ID {0} (Strukturfehler).", strProduktschluessel);
                }
            }
            else
            {
                AddTrace("Problem bei der Suche: Produktschlüssel ID leer");
            }
            return res;
        }

        #region Check Function
        /// <summary>
        /// Returns the incoming res when Value lies outside the "low-high" range or the text has no
        /// '-' part. Because Regel breaks on the first hit, res is false whenever this is called
        /// there.
        /// </summary>
        private bool CheckWertImBereichVonBis(long? Value, bool res, objInt d)
        {
            string[] args_temp = d.strWert2.Split('-');
            if (args_temp.Length >= 2)
            {
                int low = ParseInt(args_temp[0].Trim());
                int hi = ParseInt(args_temp[1].Trim());
                if (Value.Value >= low && Value.Value <= hi)
                {
                    res = true;
                }
            }

            return res;
        }

        /// <summary>
        /// Without qualifier flags, it produces a single message with the tested value. With them,
        /// it produces one message per rule entry, either a range message or an equality message,
        /// followed by a summary. These are joined with no separator, and each part is also traced.
        /// </summary>
        private string RegelFehlerQualifizieren(long? Value, bool bQualiErr, objRegel r)
        {
            string strErr;
            if (!bQualiErr)
            {
                strErr = string.Format("Prüfung '{0}' = {1}, nicht erfolgreich.", _o.strText, Value);
                AddTrace(strErr);
            }
            else
            {
                System.Text.StringBuilder sB = new System.Text.StringBuilder();
                string s = "";
                foreach (var z in r.data)
                {
                    if (z.strWert2.Contains('-'))
                    {
                        s = string.Format("Prüfung '{0}' im Bereich von/bis '{1}', nicht erfolgreich.", _o.strText, z.strWert2);
                        sB.Append(s);
                        AddTrace(s);
                    }
                    else
                    {
                        s = string.Format("Prüfung '{0}' = {1}, nicht erfolgreich.", _o.strText, z.strWert2);
                        sB.Append(s);
                        AddTrace(s);
                    }
                }
                s = string.Format("Prüfung '{0}' nicht erfolgreich.", _o.strText);
                sB.Append(s);
                AddTrace(s);
                strErr = sB.ToString();
            }

            return strErr;
        }

        /// <summary>
        /// Requires exactly 10 characters. The first eight digits are weighted 2 to 9 and summed,
        /// and the two-digit number that follows must equal the sum mod 97. For example,
        /// "1000000002" gives 1*2 = 2, and 2 mod 97 = 2, which matches "02", so it is valid. A
        /// non-digit makes Convert throw, and the empty catch turns that into false.
        /// </summary>
        private bool isValidEKP(string strValue)
        {
            bool isValid = false;
            if (strValue.Length == 10)
            {
                try
                {
                    int iChkVal = 0;
                    int iTemp = 0;
                    for (int i = 0; i < 8; i++)
                    {
                        iTemp = Convert.ToInt16(strValue.Substring(i, 1));
                        iChkVal += iTemp * (i + 2);
                    }
                    iChkVal %= 97;
                    isValid = Convert.ToInt16(strValue.Substring(8, 2)) == iChkVal;
                }
                catch
                {
                }
            }

            return isValid;
        }

        #endregion Check

        /// <summary>
        /// Returns -1 both for the text "-1" and for text that does not parse, so callers treat any
        /// negative result as "not a number".
        /// </summary>
        private int ParseInt(string strWert)
        {
            int iVal = -1;
            if (Int32.TryParse(strWert, out iVal))
            {
                return iVal;
            }

            return -1;
        }

        #region FID_Formatierung

        /// <summary>
        /// Inserts hyphens from the highest position down, so earlier insert positions stay valid.
        /// For example, "ABCDEFGHIJKLMNOPQRST" becomes "AB-CDEF-GHIJ-KL-MNOP-QRST", with groups of
        /// 2, 4, 4, 2, 4 and 4.
        /// </summary>
        public bool GetFidFormated(string strFidTemp, out string strResult)
        {
            bool res = false;
            strResult = string.Empty;
            if (!string.IsNullOrEmpty(strFidTemp) && strFidTemp.Length == 20)
            {
                strResult = strFidTemp.Insert(16, "-").Insert(12, "-").Insert(10, "-").Insert(6, "-").Insert(2, "-");
                res = true;
            }
            return res;
        }

        /// <summary>
        /// Strips hyphens first, so a formatted and an unformatted identifier give the same result.
        /// Each byte in the system default encoding is XORed into temp, followed by eight rounds of
        /// "XOR 0x98 if bit 7 is set, then shift left". The final value is shifted right by four
        /// and printed as uppercase hex.
        /// </summary>
        public string crc4(string sText)
        {
            sText = sText.Replace("-", "");
            const int poly = 0x98;
            int temp = 0;
            temp = 0;
            foreach (byte b1 in System.Text.Encoding.Default.GetBytes(sText))
            {
                temp ^= b1;
                for (int i = 0; i < 8; i++)
                {
                    if ((temp & 0x80) != 0)
                        temp ^= poly;
                    temp = temp << 1;
                }
            }
            temp >>= 4;
            return string.Format("{0:X1}", temp);
        }
        #endregion FID_Formatierung

        #region aux_function
        /// <summary>
        /// Tracing is optional: with a null trace sink, every message is dropped.
        /// </summary>
        private void AddTrace(string strMsg)
        {
            if (_tracing != null)
            {
                _tracing.Add(enuTraceLev.trcDispatchSteps, "chkRegeln.cs: ", strMsg);
            }
        }
        /// <summary>
        /// A call with exactly one extra argument binds here rather than to the params overload;
        /// both format the message and pass it on to the single-string version.
        /// </summary>
        private void AddTrace(string strMsg, object para)
        {
            AddTrace(string.Format(strMsg, para));
        }
        private void AddTrace(string strMsg, params object[] para)
        {
            AddTrace(string.Format(strMsg, para));
        }
        #endregion aux_function
    }
    #endregion CheckRule

    #region CONST_INI_TAGS
    /// <summary>
    /// Shared tag constants and enums for the ini parser and the rule checks.
    /// </summary>
    public class ConstIni
    {

        public enum LineType { HEX, strHEX, NUM, NUMn, ASCII, EURO, DAT, VER, LENB, HEADER, FID, CONCAT, EKP, DEZ, Regel, Verweis, Produktkennung, Steuerbyte, Leerzeile, unknown }

        /// <summary>
        /// Nur Plausibilitätsprüfung (wird keine Wert angezeigt)
        /// </summary>
        public const string NUR_PLAUSIBILITÄT = "#§";

        /// <summary>
        /// Vorsatz einer Zeile, die nur bei der Plausibilitätsprüfung geprüft wird (z.B. "#5;2;NUM;Text").
        /// </summary>
        public const string strDistributionOnlyIf = "#";

        /// <summary>
        /// The values are explicit, so each name keeps a fixed number independent of member order.
        /// </summary>
        public enum ObjektId { Datei = 33, Concat = 38, Regel = 167, Produktkennung = 58, SteuerbyteAlpha = 59, FrankierartNum = 60 }
    }
    #endregion CONST_INI_TAGS
}
