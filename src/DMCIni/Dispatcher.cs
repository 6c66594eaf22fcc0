/*
 * Decodes a code held as a byte array into labelled text lines, using field layouts and lookup
 * tables from the INI objects, and gathers the problems it finds along the way. It can also type a
 * chosen value into the focused application through SendKeys. Dispatch checks for the DPDHL
 * prefix, picks a layout by byte 3, and hands that layout's lines to DispatchFrankierart.
 * DispatchFrankierart turns each line into an objLine and decodes it in GetValue according to its
 * record type. A reference line recurses into DispatchFrankierart with its own list, so the nested
 * lines end up right after their parent. All helpers share _dmc, _Frankierart, _objLines and
 * _output, so Dispatch must set the first two before any decoding helper runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DMCTrace;

using System.Globalization;

namespace DMCIni
{
    /// <summary>
    /// Holds the state of one decoding run. Dispatch resets the per-call fields, and every other
    /// member reads or writes them, so calls for different codes must not overlap.
    /// </summary>
    public class Dispatcher
    {
        
        /// <summary>
        /// Trace sink. It may be null; the AddTrace overloads then drop every message.
        /// </summary>
        private CNorvatecTrace _tracing;
        /// <summary>
        /// Configuration tables that drive all decoding: layouts (Frankierarten), concat blocks,
        /// control-byte tables and product-key tables.
        /// </summary>
        private IniObjects _iniObj;
        private DMCConfig.Config _config;
        /// <summary>
        /// Bytes of the code being decoded. Dispatch sets them, and every GetValue call reads them
        /// to cut out a field by offset and length.
        /// </summary>
        private byte[] _dmc;
        /// <summary>
        /// Layout selected from byte 3 of the code. IstGültigeLänge reads its ERRlen line on every
        /// DispatchFrankierart call, including recursive ones, so it must be set first.
        /// </summary>
        private objFrankierart _Frankierart;
        /// <summary>
        /// Display lines. The constructor creates this list, and Dispatch hands the same list back
        /// through its ref parameter without clearing it.
        /// </summary>
        private List<string> _output;
        /// <summary>
        /// Rule checker. It takes the byte array and the line list in its constructor, so Dispatch
        /// builds a new one once _dmc holds the current code.
        /// </summary>
        private chkRegeln _regel;

        /// <summary>
        /// Product-key helper. Its ValInWertebereich decides which of several reference targets
        /// matches a control-byte range.
        /// </summary>
        private Produktschlüssel _prodSchlüssel;
        private bool _bFormHasFocus;
        private bool _bEnableSendToKeyboard;

        /// <summary>
        /// Top-level decoded lines in display order. Length variables and the {name=key} selectors
        /// in reference targets look up earlier values here by strType. Dispatch does not clear
        /// this list.
        /// </summary>
        public List<objLine> _objLines;
        /// <summary>
        /// Error texts collected by ObjLine2Output during the last Dispatch. Duplicates stay in the
        /// list and are removed only when ErkannteProbleme2Output prints it.
        /// </summary>
        public List<string> ErkannteProbleme;
        /// <summary>
        /// Text of the layout line processed before the current one. It persists across
        /// DispatchFrankierart calls, including recursive ones.
        /// </summary>
        string _lastLine = "";

        /// <summary>
        /// First length mismatch message of the current run. Only the setter's rule below and
        /// direct field writes change it.
        /// </summary>
        string _strLengthError;
        public string StrLengthError 
        { 
            // Write-once setter. A value is stored only while the field is empty and the new value
            // is non-empty, so assigning string.Empty through the property changes nothing. The
            // code clears it by writing _strLengthError directly.
            set
            {
                if (string.IsNullOrEmpty(_strLengthError))
                {
                    if (!string.IsNullOrEmpty(value))
                             _strLengthError = value;
                }
            } 
                get { return _strLengthError ; } 
        }
        
        /// <summary>
        /// Returns the first LENB line in _objLines if it carries an error text, otherwise null.
        /// Only the first LENB line is checked, even if later ones hold errors.
        /// </summary>
        public objLine GetLENBerror()
        {
            objLine oLENB = null;
            if (_objLines != null)
            {
                objLine o = _objLines.Where(c => c.RecType == ConstIni.LineType.LENB).FirstOrDefault();
                if ((o != null) && (!string.IsNullOrEmpty(o.strLastErr)))
                {
                    oLENB = o;
                }
            }
            return oLENB;
        }
        /// <summary>
        /// Builds the helpers with an empty line list. The rule checker made here sees _dmc as
        /// null; Dispatch replaces it before decoding. bFormHasFocus and bEnableSendToKeyboard are
        /// fixed for the object's lifetime and gate keyboard emulation.
        /// </summary>
        public Dispatcher(CNorvatecTrace tracing, IniObjects iniObj, DMCConfig.Config config, bool bFormHasFocus,
             bool bEnableSendToKeyboard )
        {
            _strLengthError = string.Empty;
            _tracing = tracing;
            _iniObj = iniObj;
            _output = new List<string>();
            _objLines = new List<objLine>();
            _regel = new chkRegeln(_tracing, _iniObj, _dmc, _objLines);
            _config = config;
            _bFormHasFocus = bFormHasFocus;
            _bEnableSendToKeyboard = bEnableSendToKeyboard;
        }
        
        
        /// <summary>
        /// Decodes one code. A DPDHL-prefixed code is decoded field by field; any other code is
        /// dumped as hex and text. The decoded lines are returned in output. The return value is
        /// the result of the last decoded layout line, and it stays false for codes without the
        /// prefix or with an unknown layout byte.
        /// </summary>
        public bool Dispatch(ref List<string> output, byte[] dmc)
        {
            bool res = false;
            
            // A fresh problem list for every call. It is filled only by ObjLine2Output and by the
            // branch without the prefix.
            ErkannteProbleme = new List<string>();
            _dmc = dmc;
            // Rebuilt here so the rule checker and the product-key helper work on this call's
            // bytes rather than the bytes from the constructor or an earlier call.
            _regel = new chkRegeln(_tracing, _iniObj, _dmc, _objLines);

            _prodSchlüssel = new Produktschlüssel(_tracing, _iniObj, _objLines, dmc);

            // Written directly because the StrLengthError setter cannot clear a value.
            _strLengthError = string.Empty;

            // The full code is traced as continuous hex, e.g. bytes 0x44 0x50 become "4450".
            AddTrace("Dispatch: dmc.Length({0}) {1}", dmc.Length,
                    BitConverter.ToString(dmc).Replace("-", ""));
            // Prefix check only; isDeutschPostDmc also requires more than 3 bytes, which keeps the
            // dmc[3] read below in range.
            if (isDeutschPostDmc(dmc))
            {
                res = BearbeitungDpagDmc(dmc, res, ErkannteProbleme);
            }
            else
            {
                BearbeitungKeinDpagDmc();
                string strH = String.Format("        ==>  No DP-Code found in this DataBralaVio.");
                ErkannteProbleme.Add(strH);
            }
            AddTrace("return {0}", res);
            // The caller's variable now refers to _output itself, so later calls keep adding to
            // the same list.
            output = _output;
            return res;
        }

        /// <summary>
        /// Decodes a prefixed code with the layout chosen by byte 3, renders the lines and problems
        /// into _output, and may type the key value. An unknown layout byte yields a hex dump and
        /// an error line, and the incoming res is returned unchanged.
        /// </summary>
        private bool BearbeitungDpagDmc(byte[] dmc, bool res, List<string> ErkannteProbleme)
        {
            // Byte 3 is matched by its decimal text, e.g. byte 0x12 looks up layout Id "18".
            _Frankierart = GetFrankierart(dmc[3]);

            if (_Frankierart != null)
            {
                res = DispatchFrankierart(_Frankierart.data, _objLines, false);
                
            }
            else
            {
                // With no layout to apply, the raw bytes are shown space-separated, e.g. "44 50
                // 44", followed by a blank line and the error.
                _output.Add(BitConverter.ToString(_dmc).Replace("-", " "));
                _output.Add(" ");
                
                string strErr = string.Format("unbekannter Nutzkonfig-Wert {0}", dmc[3]);
                _output.Add(strErr);
                AddTrace(strErr);
            }
            // Runs even when no layout was found. It then renders whatever _objLines holds from
            // earlier calls.
            ObjLine2Output(ErkannteProbleme);
            if (ErkannteProbleme.Count() > 0)
            {
                ErkannteProbleme2Output(ErkannteProbleme);
            }
            // Keyboard emulation requires an Emulation section whose State is "AUS" in any letter
            // case, the form not focused, and sending enabled. GetKeybEmulationSuffix relies on
            // the Emulation null check made here.
            if ((_config.Emulation != null) && (_config.Emulation.State.ToUpper() == "AUS") &&
                 (!_bFormHasFocus) && (_bEnableSendToKeyboard))
            {
                CheckPriorityAndSendToKeybBuffer();
            }

            return res;
        }

        /// <summary>
        /// Handles a code without the prefix: the bytes as hex and as text go to _output, and the
        /// text may be typed. A null or empty code only produces a trace line.
        /// </summary>
        private void BearbeitungKeinDpagDmc()
        {
            if (((_dmc != null) && (_dmc.Length > 0)))
            {
                _output.Add(BitConverter.ToString(_dmc).Replace("-", " "));
                // Decodes with the system default code page. NUL bytes become spaces before
                // trimming, so embedded padding does not cut the text short.
                string strCode = System.Text.Encoding.Default.GetString(_dmc).Replace("\0", " ").Trim();
                _output.Add(strCode);
                if ((_config.Emulation != null) && (_config.Emulation.State.ToUpper() == "AUS") &&
                    (!_bFormHasFocus) && (_bEnableSendToKeyboard))
                {
                    SendToKeybBufferNoDpagCode(strCode);
                }
            }
            else
            {
                AddTrace("Dispatch: no DMC");
            }
        }

        /// <summary>
        /// Chooses one value to type. The first line whose rule text contains "Portoklasse" wins;
        /// failing that, the first containing "Trackingcode"; failing both, the first FID line's
        /// value. At most one value is sent, and true is returned if one was.
        /// </summary>
        private bool CheckPriorityAndSendToKeybBuffer()
        {
            bool r = false;
            // The order of this list is the priority order: a postage-class match stops the loop
            // before tracking codes are considered.
            List<string> vP = new List<string> {"Portoklasse", "Trackingcode" };
            List<char> cSuffix = GetKeybEmulationSuffix();
            
            if (_objLines != null)
            {
                //Wenn Eintrag, dann an den Tastaturbuffer damit!!
                foreach(string s in vP)
                {
                    // Matches by substring on strRegel, so any rule text containing the word
                    // qualifies, whatever else it holds.
                    objLine o = _objLines.Where(c => c.strRegel.Contains(s)).FirstOrDefault();
                    if ((o != null))
                    {
                        string strTemp = o.strWert;
                        SendToKeyBuf(s, strTemp, cSuffix);
                        r = true;
                        break;
                    }
                }
                //0xDB-Corridorcode darf nur ohne Trackingcode ausgegeben werden -> eigentlich overkill, da
                //            in diesem Fall der Trackingcode fehlt
                if (!r)
                {
                    // The corridor value of an FID line is sent only when neither priority entry
                    // was found. An empty prefix name means its spaces are removed before sending.
                    objLine o = _objLines.Where(c => c.RecType == ConstIni.LineType.FID).FirstOrDefault();
                    if (o != null)
                    {
                        string strTemp = o.strWert;
                        SendToKeyBuf("", strTemp, cSuffix);
                        r = true;
                    }
                }
                
            }
            return r;
        }


        /// <summary>
        /// Types strTemp followed by the suffix characters. For every entry except "Portoklasse",
        /// all spaces are removed first, e.g. "1234 5678" is sent as "12345678". SendKeys.Send
        /// needs an active message loop and sends to whichever window has focus.
        /// </summary>
        private static void SendToKeyBuf(string s, string strTemp, List<char> cSuffix)
        {
            //Falls die Tracking-ID in Klartext benötigt wird, dann die 4-stelligen Trennzeichen-
            //Abstände (zu belassen  für gemappte 2DModule) auf einfassche Wort-Separierung ändern

            if ((s != "Portoklasse") && (!string.IsNullOrEmpty(strTemp)))
                strTemp = strTemp.Replace(" ", "");


            //      Erst string
            List<char> vTeil = EscapeSendKeys(strTemp).ToCharArray().ToList();
            //      dann die Token
            foreach (char c in  cSuffix)
            {
                // Suffix characters are appended after escaping, so control codes such as 13 are
                // sent as they are and not treated as SendKeys syntax.
                vTeil.Add(c);
            }
            //nun als string an den Emulationsbuffer weiterleiten
            SendKeys.Send(new string(vTeil.ToArray()));
        }

        /// <summary>
        /// Wraps every character that SendKeys treats as syntax in braces so it is typed literally,
        /// e.g. "a+b(1)" becomes "a{+}b{(}1{)}". Null or empty input is returned unchanged.
        /// </summary>
        private static string EscapeSendKeys(string strText)
        {
            if (string.IsNullOrEmpty(strText))
                return strText;
            StringBuilder sb = new StringBuilder(strText.Length);
            foreach (char c in strText)
            {
                // The set holds the SendKeys modifier and grouping characters: plus, caret,
                // percent, tilde, parentheses, braces and brackets.
                if ("+^%~(){}[]".IndexOf(c) >= 0)
                    sb.Append('{').Append(c).Append('}');
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }



        /// <summary>
        /// Types the plain text of a code without the prefix, escaped, then the suffix. Nothing is
        /// sent for empty text.
        /// </summary>
        private void SendToKeybBufferNoDpagCode(string strToSend)
        {
            if (!string.IsNullOrEmpty(strToSend))
            {
                List<char> cSuffix = GetKeybEmulationSuffix();

                //nun als string an den Emulationsbuffer weiterleiten
                SendKeys.Send(EscapeSendKeys(strToSend) + new string(cSuffix.ToArray()));
            }
        }


        /// <summary>
        /// Turns the Suffix setting into characters from space-separated decimal codes, e.g. "13
        /// 10" gives a carriage return and a line feed. Tokens that are not numbers or are negative
        /// are skipped, including the empty tokens produced by double spaces. Requires
        /// _config.Emulation to be non-null.
        /// </summary>
        private List<char> GetKeybEmulationSuffix()
        {
            List<char> cSuffix = new List<char>();
            if (!string.IsNullOrEmpty(_config.Emulation.Suffix.Trim()))
            {
                // The length test below always passes, since Split returns at least one element.
                string[] vVonHost = _config.Emulation.Suffix.Trim().Split(' ');

                if (vVonHost.Length > 0)
                    foreach (string s in vVonHost)
                    {
                        // ParseInt returns -1 when parsing fails, which the test below filters out
                        // together with genuinely negative numbers.
                        long l = ParseInt(s);
                        if (l >= 0)
                        {
                            // The cast keeps only the low 16 bits, so values above 65535 wrap
                            // around.
                            cSuffix.Add((char)l);
                        }
                    }
            }

            return cSuffix;
        }

        /// <summary>
        /// Appends two blank lines, a heading and one "==&gt;" line for each distinct problem text,
        /// in order of first occurrence.
        /// </summary>
        private void ErkannteProbleme2Output(List<string> ErkannteProbleme)
        {
            _output.Add(" ");
            _output.Add(" ");

            _output.Add("   Erkannte Probleme:");
            foreach (string s in ErkannteProbleme.Distinct().ToList())
            {
                _output.Add(string.Format("        ==> {0}", s));
            }
            
        }

        /// <summary>
        /// Renders each decoded line as "text : value" and collects the error texts of failed
        /// lines. Lines of type unknown are skipped entirely.
        /// </summary>
        private void ObjLine2Output(List<string> ErkannteProbleme)
        {
            foreach(objLine l in _objLines)
            {
                if (l.RecType != ConstIni.LineType.unknown)
                {
                    // && binds tighter than ||. Lines shown are those that are neither
                    // plausibility-only nor LENB, plus LENB lines that failed.
                    if ((!l.nurPlausibilität) && (l.RecType != ConstIni.LineType.LENB) ||
                        ((l.RecType == ConstIni.LineType.LENB) && (!l.Result)))
                    {
                        // With an empty strText the separator is dropped, so only the value
                        // follows the leading space.
                        string item = string.Format("{0} {1}{2}", l.strText.Trim(),
                                                (string.IsNullOrEmpty(l.strText) ? "" : " : "), l.strWert.Trim());
                        
                        // Blank items, such as the separator produced for a header, are always
                        // added so spacing is kept; other items are added only if no trimmed-equal
                        // line is already in _output.
                        bool bExInVar = string.IsNullOrEmpty(item) || item.Trim().Length == 0;
                        if ((_output.Where(c =>  c.Trim() == item.Trim()).FirstOrDefault() == null) | bExInVar)
                            _output.Add(item);
                    }
                    // Every failed line with an error text is listed, whether or not it was
                    // displayed above, and is flagged so other code can tell it was reported.
                    if (((!l.Result) && (!string.IsNullOrEmpty(l.strLastErr))))
                    {
                        l.isErkanntesProblenListeItem = true;
                        ErkannteProbleme.Add(l.strLastErr);
                    }
                }
            }
        }

        /// <summary>
        /// Decodes the lines of one layout or concat block into objLines and returns the result of
        /// the last line decoded. It recurses through GetValue for reference lines, passing
        /// bForceNurPlausibilität down so that nested lines inherit plausibility-only mode.
        /// </summary>
        private bool DispatchFrankierart(List<string> DatenInitial, List<objLine> objLines, bool bForceNurPlausibilität)
        {
            bool result = false;
            // Has no effect on a non-empty value, because of the write-once setter; the length
            // check below therefore only records a first mismatch.
            StrLengthError = string.Empty;
            string strLengthError = string.Empty;
            // The code length is checked against the layout's ERRlen list on every call, including
            // nested ones, using the top-level _Frankierart.
            bool resLength = IstGültigeLänge(_dmc.Length, out strLengthError);
            StrLengthError = strLengthError;
            // Receives the lines produced by a reference line; it is emptied after each use so
            // they are attached only to their own parent.
            List<objLine> objAusVerweis = new List<objLine>();
            foreach (string strLine in DatenInitial)
            {
                // Blank lines and lines starting with ERR (blanks ignored), such as ERROR lines and
                // the ERRlen length rule, are not field definitions. The length rule is read
                // separately by IstGültigeLänge.
                if (! string.IsNullOrEmpty(strLine) && 
                    (! strLine.Trim().Replace(" ", "").StartsWith("ERR")))
                {
                    // The comparison result is not read in this method; only _lastLine is carried
                    // forward.
                    bool bItemAlreadyInErrorlist = _lastLine == strLine;
                    _lastLine = strLine;
                    // The objLine constructor parses the layout text into type, start, length,
                    // rule and label.
                    objLine ol = new objLine(strLine);
                    bool bBracketImMappingW = ol.strText.Contains("(");
                    //Falls Header, dann erstmal ohne Plausibilitätsprüfung versuchen
                    
                    if (ol.RecType == ConstIni.LineType.HEADER)
                    {
                        //Headerzeile trennen = Leerzeile
                        AddLine(new objLine() { RecType=ConstIni.LineType.Leerzeile}, objLines);
                    }
                    // A parse error on any line stops the whole block: later lines of this layout
                    // are not decoded, and result keeps the previous line's value.
                    if (!string.IsNullOrEmpty(ol.strLastErr))
                    {
                        AddTrace("{0}; found Error {1}", strLine, ol.strLastErr);
                        break;
                    }

                    //"Line files the Data"
                    ol.nurPlausibilität |= bForceNurPlausibilität;
                    // Overwrites result on each line, so a failure early in the block is not
                    // visible in the return value if a later line succeeds.
                    result = GetValue(ol, objAusVerweis, objLines);
                    
                    if (ol != null)
                    {
                        AddLine(ol, objLines);
                    }
                    //Handelt es sich um eine Line mit Verweis, 
                    //nehmen wir die enthaltenen Sublines mit in diese Hierarchiestufe
                    //mit auf
                    if ((objAusVerweis.Count() > 0) || (! string.IsNullOrEmpty(StrLengthError)))
                    {
                        // A pending length error is emitted once as a LENB line, right after the
                        // line being processed. Clearing the field lets a later nested call record
                        // it again.
                        if (!string.IsNullOrEmpty(StrLengthError))
                        {
                            objLine oLv = new objLine();
                            oLv.RecType = ConstIni.LineType.LENB;
                            oLv.strLastErr = StrLengthError;
                            AddLine(oLv, objLines);
                            _strLengthError = string.Empty;

                        }

                        // An empty objLine is inserted before the nested lines so the referenced
                        // block appears as a separate group in the output.
                        if (objAusVerweis.Count() > 0)
                        {
                            //Platz für Verweis
                            objLines.Add(new objLine());
                            //Verweis senden
                            foreach (objLine oV in objAusVerweis)
                            {
                                AddLine(oV, objLines);
                            }
                        }
                        objAusVerweis = new List<objLine>();

                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Plausibility-only lines are kept only when they failed with an error text; otherwise
        /// they are checked but not shown.
        /// </summary>
        private void AddLine(objLine o, List<objLine> objLines)
        {
            if (!o.nurPlausibilität)
            {
                objLines.Add(o);
            }
            else
            {
                if ((!o.Result) && (!string.IsNullOrEmpty(o.strLastErr)))
                    objLines.Add(o);

            }
        }

        /// <summary>
        /// Decodes a single line with no reference-list target and no local line list. GetConcat
        /// uses it, so length variables there are resolved from _objLines only.
        /// </summary>
        private bool GetValue(objLine o)
        {
            List<objLine> objAusVerweis = new List<objLine>();
            return GetValue(o, objAusVerweis);
        }
        /// <summary>
        /// Same as the three-argument form with no local line list; any nested lines go to
        /// objAusVerweis.
        /// </summary>
        private bool GetValue(objLine o, List<objLine> objAusVerweis)
        {
            return GetValue(o, objAusVerweis, null);
        }

        /// <summary>
        /// Cuts the field for o out of _dmc and decodes it by RecType, setting o.strWert, o.lWert,
        /// o.strLastErr and o.Result. Reference lines add nested lines to objAusVerweis. Any
        /// exception is traced and treated as failure. The return value equals o.Result.
        /// </summary>
        private bool GetValue(objLine o, List<objLine> objAusVerweis, List<objLine> objLines)
        {
            bool res = false;
            try
            {
                // Layout start positions count from 1; 0 or less is treated as the first byte,
                // e.g. iStart 5 reads from index 4.
                long iNr = o.iStart > 0 ?  o.iStart - 1 : 0;
                //Variable length?
                int iLengthAusVaraible = -1;
                int iLengthGültigLENB = -1;
                // Only applies when the layout gave length -1 and names a variable. The length
                // then comes from an earlier line's decoded value, and its LENB value can adjust
                // the start or replace the length.
                if (CheckAndUserLenVaraible(o, objLines, out iLengthAusVaraible, out iLengthGültigLENB))
                {
                    o.iLänge = iLengthAusVaraible;
                    //0??? dann einfach RESTLÄNGE?? ... 1Byte mehr am Anfang -> Postapp.ini
                    if ((iLengthGültigLENB == 0) && (iNr > 1))
                    {
                        // A LENB value of 0 moves the start one byte back, so the field begins one
                        // byte earlier than the layout says.
                        iNr--;
                    }
                    else if (iLengthGültigLENB > 0)
                    {
                        o.iLänge = iLengthGültigLENB;
                    }
                }
                //Rest des Databralavios, falls Länge größer als gültige Länge
                int iLength = o.iLänge > _dmc.Length ? _dmc.Length : o.iLänge;
                
                
                // A field that would run past the end is shortened. For example, with a 40-byte
                // code, iStart 38 and length 5 (iNr 37) read only 3 bytes. A start beyond the end
                // leaves length 0.
                if ((iNr + iLength) > _dmc.Length)
                {
                    //VersionsNr erscheint "hinten" in Databralavio gesondert
                    //sonst ist man "hinten"-Überlaufend...
                    iLength = _dmc.Length - iNr > 0 ? (int)(_dmc.Length - iNr) : 0;
                }
                
                
                
                
                // False only when the start itself lies beyond the code, e.g. iNr 44 on 40 bytes.
                // That case goes to the trace branch below.
                if ((iNr + iLength <= _dmc.Length))
                {
                    
                    byte[] data = new byte[iLength];
                    Array.Copy(_dmc, iNr, data, 0, iLength);

                    switch (o.RecType)
                    {
                        case ConstIni.LineType.HEADER:
                            res = true;
                            break;
                        case ConstIni.LineType.HEX:
                            // HEX shows the bytes space-separated, e.g. "01 A2", and never fails.
                            o.strWert = BitConverter.ToString(data).Replace("-", " ").Trim();
                            res = true;
                            break;
                        case ConstIni.LineType.strHEX:
                            res = GetHexString(o, data);
                            break;
                        case ConstIni.LineType.ASCII:
                            res = GetAsciiString(o, data);
                            break;
                        case ConstIni.LineType.VER:
                            // VER reads the bytes as a big-endian number via GetLongfromBytes and
                            // shows it in decimal.
                            o.lWert = GetLongfromBytes(data);
                            o.strWert = o.lWert.ToString();
                            res = true;
                            break;
                        case ConstIni.LineType.DEZ:
                            // DEZ, NUM and LENB share the plain numeric decoder.
                            res = GetValueNUM(o, res, data);
                            break;
                        case ConstIni.LineType.NUM:
                            res = GetValueNUM(o, res, data);
                            break;
                        case ConstIni.LineType.LENB:
                            res = GetValueNUM(o, res, data);
                            break;
                        case ConstIni.LineType.NUMn:
                            res = GetValueNUMn(o, res, data);
                            break;
                        case ConstIni.LineType.EURO:
                            res = GetValueEURO(o, res, data);
                            break;
                        case ConstIni.LineType.DAT:
                            res = GetValueDAT(o, res, data);
                            break;
                        case ConstIni.LineType.CONCAT:
                            res = GetValueCONCAT(o, res);
                            break;
                        case ConstIni.LineType.EKP:
                            res = GetValueEKP(o, data);
                            break;

                        case ConstIni.LineType.FID:
                            res = GetValueFID(o, res);
                            break;
                        case ConstIni.LineType.Steuerbyte:
                            res = GetValueSteuerbyte(o, data);
                            break;

                        // A reference line: its numeric value selects a concat block whose lines
                        // are then decoded recursively into objAusVerweis. A failing rule check
                        // stops here with the raw number shown as the value.
                        case ConstIni.LineType.Verweis:
                            res = true;
                            string strVerweis = string.Empty;
                            o.lWert = GetLongfromBytes(data);
                            string strRegelErgebnis;
                            
                            if (! string.IsNullOrEmpty(o.strRegel))
                            {
                                strRegelErgebnis = "";
                                res = _regel.Validate(o, o.strRegel, o.lWert, out strRegelErgebnis);
                                if (!res)
                                {
                                    o.strLastErr = strRegelErgebnis;
                                    o.strWert = o.lWert.ToString();
                                }
                            }
                            if (!res)
                                break;

                            // In plausibility-only mode the value text stays as set by the failed
                            // rule branch or unset.
                            if (!o.nurPlausibilität)
                                o.strWert = o.lWert.ToString();
                            //es darf nur ein concat sein
                            List<objConcat> oc = _iniObj.Concats.Where(c => c.Id.StartsWith(o.strType)).ToList();
                            
                            // Concat blocks are matched by an Id prefix equal to strType. With
                            // none, the line fails with a trace; with exactly one, it is used
                            // whatever the value.
                            if (oc.Count() > 0)
                            {
                                if (oc.Count() == 1)
                                {
                                    strVerweis = oc[0].Id;
                                    if (res &&
                                        (!string.IsNullOrEmpty(strVerweis)))
                                    {
                                        res = GetValueVerweisSubDispatch(o, strVerweis, objAusVerweis);
                                    }
                                    // With a single candidate the line counts as successful even
                                    // if the nested block failed; nested failures still show up
                                    // through their own lines.
                                    res = true;
                                }
                                else //Mehere vorhanden->den nehmen, wo Inhalt ebenfalls diesem entspricht
                                {
                                    // Several candidates are narrowed by value. For example,
                                    // strType "V" with value 2 accepts Ids "V-2" and "V-2-..." but
                                    // not "V-20".
                                    string strTypeSel = o.strType + "-" + o.lWert.ToString();
                                    List<objConcat> ocA = oc.Where(c => (c.Id == strTypeSel) ||
                                                                        (c.Id.StartsWith(strTypeSel + "-"))).ToList();
                                    if (ocA != null)
                                    {
                                        foreach (objConcat objCon in ocA)
                                        {
                                            //jetzt den Wert prüfen, ob Ergebnissatz vorhanden,
                                            int iPos1 = objCon.Id.IndexOf(('{'));
                                            int iPos2 = objCon.Id.IndexOf(('}'));
                                            // A candidate without braces is dispatched right away,
                                            // and the loop continues with the next candidate, so
                                            // several unconditional matches are all decoded.
                                            if (iPos1 == -1)
                                            {
                                                strVerweis = objCon.Id;
                                                if (!string.IsNullOrEmpty(strVerweis))
                                                {
                                                    res = GetValueVerweisSubDispatch(o, strVerweis, objAusVerweis);
                                                    
                                                }
                                            }
                                            else
                                            {
                                                // A candidate such as "V-2-{K=A}" is conditional. K
                                                // names an already decoded line and a control-byte
                                                // table, and A selects a table entry whose strWert2
                                                // gives the accepted range for K's value.
                                                string[] sArg = objCon.Id.Substring(iPos1 + 1, (iPos2 - iPos1 - 1)).Split('=');
                                                if (sArg.Length >= 2)
                                                {
                                                    // Searches only the top-level _objLines, so the
                                                    // named line must be decoded before this reference
                                                    // at the top level.
                                                    objLine op = _objLines.Where(c => c.strType == sArg[0].Trim()).FirstOrDefault();
                                                    if (op != null)
                                                    {
                                                        if (op.lWert != null)
                                                        {
                                                            long iWert = op.lWert.Value;
                                                            objSteuerbyte ost = _iniObj.Steuerbyte.Where(sb => sb.Id == sArg[0].Trim()).FirstOrDefault();

                                                            if (ost != null)
                                                            {
                                                                objInt os = ost.data.Where(sbd => sbd.strWert1 == sArg[1].Trim()).FirstOrDefault();
                                                                if (os != null)
                                                                {
                                                                    // The first candidate whose range contains the value
                                                                    // and whose nested block decodes ends the search. A
                                                                    // range that does not match moves on to the next
                                                                    // candidate.
                                                                    res = _prodSchlüssel.ValInWertebereich(iWert, os.strWert2);
                                                                    if (res)
                                                                    {
                                                                        o.strLastErr = string.Empty;
                                                                        strVerweis = objCon.Id;
                                                                        if (res &&
                                                                            (!string.IsNullOrEmpty(strVerweis)))
                                                                        {
                                                                            res = GetValueVerweisSubDispatch(o, strVerweis, objAusVerweis);
                                                                        }
                                                                        // A nested block that fails lets the next
                                                                        // conditional candidate be tried.
                                                                        if (!res)
                                                                            continue;
                                                                        break;
                                                                    }
                                                                    else
                                                                    {
                                                                        res = false;
                                                                        continue;
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    //objInt ?
                                                                    AddTrace(
                                                                            "Dispatch: RecType({0}) Line({1}) => Steuerbyte.{2} nicht gefunden",
                                                                            o.RecType.ToString(), o.Line, 
                                                                            strTypeSel );
                                                                    res = false;
                                                                    continue;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                //Steuerbyte ?
                                                                AddTrace(
                                                                    "Dispatch: RecType({0}) Line({1}) => Steuerbyte.{2} nicht gefunden",
                                                                    o.RecType.ToString(), o.Line, 
                                                                    strTypeSel);
                                                                res = false;
                                                                continue;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Wert außerhalb des Ergebnissatzes??
                                                            AddTrace(
                                                                "Dispatch: RecType({0}) Line({1}) => objLines.{2} Typ nicht gefunden",
                                                                o.RecType.ToString(), o.Line, 
                                                                strTypeSel);
                                                            res = false;
                                                            continue;
                                                        }
                                                    }
                                                    else
                                                    {
                                                       //Vergleichstyp nicht gefunden!!
                                                        AddTrace(
                                                            "Dispatch: RecType({0}) Line({1}) => objLines.{2} Typ nicht gefunden",
                                                            o.RecType.ToString(), o.Line,
                                                            strTypeSel);
                                                        res = false;
                                                        continue;

                                                    }
                                                }
                                                else
                                                {
                                                    //Fehlerhafter Idezinfizierer Lookahe??!!??
                                                    AddTrace("Dispatch: RecType({0}) Line({1}) => Syntaxfehler({2})",
                                                    o.RecType.ToString(), o.Line,
                                                    strTypeSel);
                                                    res = false;
                                                    
                                                    
                                                }


                                            }
                                        }
                                    }
                                    else
                                    {
                                        AddTrace("Dispatch: RecType({0}) Line({1}) => objConcat.{2} Auswahl nicht gefunden",
                                            o.RecType.ToString(), o.Line,
                                            strTypeSel);
                                    }
                                }
                                // Ends the reference case; the result is whatever the chosen path
                                // left in res.
                                break;
                            }
                            else
                            {
                                res = false;
                                AddTrace("Dispatch: RecType({0}) Line({1}) => objConcat.{2} nicht gefunden",
                                    o.RecType.ToString(), o.Line,
                                    o.strType);
                                break;

                            }
                           
                        case ConstIni.LineType.Produktkennung:
                            res = GetProduktkennung(o, data);
                            break;
                        default:
                            AddTrace("Dispatch: RecType({0}) Line({1}) => unerwarteter Typ",
                                    o.RecType.ToString(), o.Line);
                            break;
                    }
                }
                else 
                {
                    // Reached only when the field starts beyond the end of the code. The rule may
                    // still be checked, but the line always fails.
                    AddTrace("Dispatch: Line: {0} StartlNr: {1} Length: {2} DMC_Length: {3})",
                        o.Line, iNr, iLength, _dmc.Length);

                    if (!string.IsNullOrEmpty(o.strRegel))
                    {
                        if (o.strRegel.Contains("D,DM,D,"))
                        {
                            
                            string strRegelErgebnis = "";
                            res = _regel.Validate(o, o.strRegel, o.lWert, out strRegelErgebnis);
                        }
                    }

                    res = false;
                }
                
              }
            catch (Exception e)
            {
                // Conversion errors, for example a hex value too long for Int64 or a negative
                // length from an undeclared variable, end here. The line then fails.
                AddTrace("{0} Dispatch: {1}", o.Line, e.Message);
            }
            // Stored on the line so AddLine, ObjLine2Output and GetLENBerror can act on it.
            o.Result = res;
            return res;
        }

        
        
        

        /// <summary>
        /// Maps a decoded number through the product-key table named by strType. A number missing
        /// from the table still succeeds, with value -1 and empty text; a missing table fails with
        /// an error.
        /// </summary>
        private bool GetProduktkennung(objLine o, byte[] ary)
        {
            bool res = false;

            objProduktkennung objP = _iniObj.Produktkennungen.Where(c => c.Id == o.strType.Trim()).FirstOrDefault();
            if (objP != null)
            {
                // Fills strWert with the decimal number, which is then matched against the table's
                // strWert1 entries as text. The result of this call is not used.
                bool res2 = GetValueNUM(o, res, ary);
                objInt objInt = objP.data.Where(c => c.strWert1 == o.strWert).FirstOrDefault();
                if (objInt == null)
                {
                    o.lWert = -1;
                    o.strWert = string.Empty;
                    res = true;
                }
                else
                {
                    o.lWert = objInt.lWert2;
                    o.strWert = objInt.lWert2.ToString();
                    res = true;
                }
            }
            else
            {
                o.strLastErr = string.Format("Produktkennung {0} nicht in den Produktkennungen vorhanden", o.strType);
                AddTrace("Error: " + o.strLastErr);
                res = false;
            }
            return res;
        }

        /// <summary>
        /// Decodes the concat block with exactly Id strVerweis (trimmed) as a nested layout,
        /// appending its lines to objAusVerweis. The nested lines inherit the parent's
        /// plausibility-only flag. An unknown Id fails with a trace.
        /// </summary>
        private bool GetValueVerweisSubDispatch(objLine o, string strVerweis, List<objLine> objAusVerweis)
        {
            bool res = false;

            objConcat objC = _iniObj.Concats.Where(p => p.Id == strVerweis.Trim()).FirstOrDefault();

            if (objC != null)
            {
                res = DispatchFrankierart(objC.data,
                    objAusVerweis, o.nurPlausibilität);
            }
            else
            {
                AddTrace("Concat {0} nicht gefunden, Line {1}", strVerweis, o.Line);
            }
            
            return res;
        }

        /// <summary>
        /// Resolves a length given by variable name. Returns true and the variable's value and LENB
        /// value when the named line exists; otherwise false. When the variable is missing, it also
        /// writes an error into o.strLastErr.
        /// </summary>
        private bool CheckAndUserLenVaraible(objLine o, List<objLine> objLines, 
                        out int iLängeAusVaraible, out int iLängeGültigLENB)
        {
            bool res = false;
            iLängeAusVaraible = -1;
            iLängeGültigLENB = -1;
            string strError = string.Empty;
            // Lines with a fixed length, or without a variable name, leave both outputs at -1 and
            // return false without an error.
            if (o.iLänge == -1 && ! string.IsNullOrEmpty(o.strLänge))
            {
                //Länge in einer Variablen abgelegt
                //zuerst in den bereits bearbeiteten Lines suchen
                objLine objL = objLines?.Where(c => c.strType == o.strLänge).FirstOrDefault();
                // The local list is searched first, so inside a nested block a variable decoded in
                // that block wins over a top-level one of the same name.
                if (objL != null)
                {
                     iLängeAusVaraible = (int)objL.lWert.Value;
                    iLängeGültigLENB = objL.iLENB.HasValue? objL.iLENB.Value : -1 ;
                    res = true;
                }
                
                // Falls back to the top-level lines, which covers nested blocks and concat lines
                // referring to outer fields.
                if (!res)
                {
                    //Versuch über bereits frei definierte Werte
                    objLine ol = _objLines.Where(c => c.strType == o.strLänge).FirstOrDefault();
                    if (ol != null)
                    {
                        iLängeAusVaraible = (int)ol.lWert.Value;
                        iLängeGültigLENB = ol.iLENB.HasValue ? ol.iLENB.Value : -1;
                        res = true;
                    }
                }
                if (!res)
                {
                    strError = string.Format("Variable {0} nicht deklariert -> Abbruch der Verarbeitung!", o.strLänge);
                    AddTrace("Error: {0}", strError);
                    o.strLastErr = strError;
                }
                
            }
            return res;
            
        }

        /// <summary>
        /// Decodes a number and shows it with its meaning from the control-byte table named by
        /// strType, e.g. "3 = text". A value missing from the table shows "3 nicht valide" and
        /// fails unless the rule check below passes.
        /// </summary>
        private bool GetValueSteuerbyte(objLine o, byte[] ary)
        {
            bool res = false;
            string strData = string.Empty;
            
            // GetLongfromBytes returns a value of 0 or more for fields of up to 7 bytes, so the
            // check below only rejects 8-byte values with the top bit set.
            o.lWert = GetLongfromBytes(ary);
            if (o.lWert.Value >= 0 )
            {
                strData = GetSteuerbyte(o.strType, o.lWert.Value);
                if (!string.IsNullOrEmpty(strData))
                {
                    o.strWert =  string.Format("{0} = {1}", o.lWert.Value, strData);
                    res = true;
                }
                else
                {
                    o.strWert = string.Format("{0} nicht valide", o.lWert.Value);
                }
                // The rule checker is called only for rules containing "D,DM,D,"; other rule texts
                // leave res as set above.
                if (!string.IsNullOrEmpty(o.strRegel))
                {
                    if (o.strRegel.Contains("D,DM,D,"))
                    {
                        string strRegelErgebnis = "";
                        res = _regel.Validate(o, o.strRegel, o.lWert, out strRegelErgebnis);
                    }
                }
            }
            return res;

        }
        /// <summary>
        /// Shows the bytes as text in the system default code page, with NUL padding turned into
        /// spaces and trimmed. With no rule the line succeeds; with a rule, the result comes only
        /// from the rule check, and stays false for rules without the "D,DM,D," marker.
        /// </summary>
        private bool GetAsciiString(objLine o, byte[] ary)
        {
            bool res = false;
            o.strWert = System.Text.Encoding.Default.GetString(ary).Replace("\0", " ").Trim();
            if (!string.IsNullOrEmpty(o.strRegel))
            {
                if (o.strRegel.Contains("D,DM,D,"))
                {
                    string strRegelErgebnis = "";
                    res = _regel.Validate(o, o.strRegel, o.lWert, out strRegelErgebnis);
                }
            }
            else
            {
                res = true;
            }

            return res;
        }        
        
        /// <summary>
        /// Reads the field as a hexadecimal number and divides it by 100 with integer division. For
        /// example, bytes 0x27 0x10 give hex 2710, i.e. 10000, then 100, shown as "0,100".
        /// </summary>
        private bool GetValueEKP(objLine o, byte[] ary)
        {
            // Fails only for an empty field; lWert is then left unchanged and traced.
            bool res = GetHexString( o, ary);
            if (res && (o.lWert != null))
            {
                //Zahl als Hex '00186E400' -> 'eigentlicher Wert 10034
                //Zehntellen ? als Hex???!!! 
                o.lWert = o.lWert.Value / 100;
                if (!o.nurPlausibilität)
                    o.strWert = string.Format("0,{0}", o.lWert).Trim();

                if (!string.IsNullOrEmpty(o.strRegel))
                {
                    if (o.strRegel.Contains("D,DM,D,"))
                    {
                        string strRegelErgebnis = "";
                        res = _regel.Validate(o, o.strRegel, o.lWert, out strRegelErgebnis);
                    }
                }
            }
            else
            {
                res = false;
                AddTrace("Dispatch: RecType({0}) Line({1}) => Wert:{2})",
                                o.RecType.ToString(), o.Line, o.lWert.Value);
            }


            return res;

        }

        /// <summary>
        /// Builds the value by decoding a named concat block and joining its line values. A missing
        /// link fails with a trace; otherwise the rule check, if any, decides after a successful
        /// build.
        /// </summary>
        private bool GetValueCONCAT(objLine o, bool res)
        {
            if (! string.IsNullOrEmpty(o.strConcatLink))
            {
                string strResult = string.Empty;
                // On failure strResult holds the error text, which is also shown as the value
                // unless the line is plausibility-only.
                res = GetConcat(o.strConcatLink, ref strResult);
                if (!res)
                    o.strLastErr = strResult;

                if (!o.nurPlausibilität)
                    o.strWert = strResult;
                if ((res) && (!string.IsNullOrEmpty(o.strRegel)))
                {
                    string strRegelErgebnis = "";
                    res = _regel.Validate(o, o.strRegel, o.lWert, out strRegelErgebnis);
                }

            }
            else
            {
                res = false;
                AddTrace("Dispatch: GetValueConcat Line({0})",o.Line);

            }
            return res;
        }
        /// <summary>
        /// Builds a corridor code from the FID rule, appends its crc4 check value and formats it
        /// with the rule checker. Every failure path leaves an error text on the line. The incoming
        /// res is ignored.
        /// </summary>
        private bool GetValueFID(objLine o, bool res)
        {
            res = false;
            string strResult = string.Empty;
            if (! string.IsNullOrEmpty(o.strRegel))
            {
                string strUsdData = string.Empty;
                // Fails unless the rule starts with '*' and yields exactly 19 characters; see
                // GetFidString.
                res = GetFidString(o.strRegel, out strUsdData);
                if (res)
                {
                    // The check value is computed over the 19 assembled characters and appended
                    // before formatting.
                    strUsdData += _regel.crc4(strUsdData);
                    string strDecode = string.Empty;
                    res = _regel.GetFidFormated(strUsdData, out strDecode);
                    if (res)
                    {
                        o.strWert = strDecode;
                    }
                    else
                    {
                        o.strLastErr = string.Format("Line {0} invalider Corridorcode {1} erkannt", o.Line, strUsdData);
                        AddTrace("Error: " + o.strLastErr);
                    }
                }
                else
                {
                    o.strLastErr = string.Format("Line {0}, Fehler bei Aufbau des Corridorcodes erkannt", o.Line);
                    AddTrace("Error: " + o.strLastErr);
                }
            }
            else
            {
                o.strLastErr = string.Format("Line {0}, Fehler beim Decodieren des Corridorcodes erkannt => keine Corridorcode-Regel gefunden", o.Line);
                AddTrace("Error: " + o.strLastErr);
            }
            return res;
        }

        /// <summary>
        /// Decodes a number as a day-in-year date via GetDatum. The result comes only from a rule
        /// containing "D,DM,D,"; otherwise the incoming res is returned.
        /// </summary>
        private bool GetValueDAT(objLine o, bool res, byte[] ary)
        {
            long result = GetLongfromBytes(ary);

            o.lWert = result;
            if (o.lWert.Value >= 0)
            {
                // An impossible combination, such as a day number past the year's range, makes
                // AddDays or the DateTime constructor throw, and GetValue then fails the line.
                o.strWert = GetDatum(o.lWert.Value);
                if (!string.IsNullOrEmpty(o.strRegel))
                {
                    if (o.strRegel.Contains("D,DM,D,"))
                    {
                        string strRegelErgebnis = "";
                        res = _regel.Validate(o, o.strRegel, o.lWert, out strRegelErgebnis);
                    }
                }
            }
            else
            {
                res = false;
                AddTrace("Dispatch:GetValueNUM Line({0})", o.Line);
            }
            return res;
        }
        
        
        
        /// <summary>
        /// Decodes an amount in cents and shows it in German number format with two decimals. For
        /// example, 1234 becomes "12,34 ", and the space inside the format string is kept as a
        /// trailing character.
        /// </summary>
        private bool GetValueEURO(objLine o, bool res, byte[] ary)
        {
            long result = GetLongfromBytes(ary);

            o.lWert = result;
            if (o.lWert.Value >= 0)
            {
                o.strWert = String.Format(CultureInfo.GetCultureInfo("de-DE"), "{0:0.00 }", Convert.ToDouble(o.lWert.Value) / 100);
                if (!string.IsNullOrEmpty(o.strRegel))
                {
                    if (o.strRegel.Contains("D,DM,D,"))
                    {
                        string strRegelErgebnis = "";
                        res = _regel.Validate(o, o.strRegel, o.lWert, out strRegelErgebnis);
                    }
                }
            }
            else
            {
                res = false;
                AddTrace("Dispatch:GetValueNUM Line({0})", o.Line);
            }
            return res;
        }

        /// <summary>
        /// Decodes a plain unsigned number and shows it in decimal unless the line is
        /// plausibility-only. The result comes only from a rule containing "D,DM,D,"; otherwise the
        /// incoming res is returned.
        /// </summary>
        private bool GetValueNUM(objLine o, bool res, byte[] ary)
        {
            long result = GetLongfromBytes(ary);

            o.lWert = result;
            if (o.lWert.Value >= 0)
            {
                if (!o.nurPlausibilität)
                    o.strWert = o.lWert.ToString();
                if (!string.IsNullOrEmpty(o.strRegel))
                {
                    if (o.strRegel.Contains("D,DM,D,"))
                    {
                        string strRegelErgebnis = "";
                        res = _regel.Validate(o, o.strRegel, o.lWert, out strRegelErgebnis);
                    }
                }
            }
            else
            {
                res = false;
                AddTrace("Dispatch:GetValueNUM Line({0})", o.Line);
            }
            return res;
        }
        /// <summary>
        /// Like the plain numeric decoder, but left-pads to the digit count from the layout. For
        /// example, 42 with argument 5 gives "00042". A missing argument fails the line.
        /// </summary>
        private bool GetValueNUMn(objLine o, bool res, byte[] ary)
        {
            long result = GetLongfromBytes(ary);

            o.lWert = result;
            if ((o.lWert.Value >= 0) && (o.numArgument != null))
            {
                if (!o.nurPlausibilität)
                {
                    // In display mode the padded value alone counts as success, unless a matching
                    // rule check below overrides it.
                    o.strWert = o.lWert.ToString().PadLeft(o.numArgument.Value, '0');
                    res = true;
                }
                if (!string.IsNullOrEmpty(o.strRegel))
                {
                    if (o.strRegel.Contains("D,DM,D,"))
                    {
                        string strRegelErgebnis = "";
                        res = _regel.Validate(o, o.strRegel, o.lWert, out strRegelErgebnis);
                    }
                }
            }
            else
            {
                res = false;
                AddTrace("Dispatch:GetValueNUM Line({0})", o.Line);
            }
            return res;
        }

        
        /// <summary>
        /// Splits the decimal value into a 3-digit day of year and a year after 2000. For example,
        /// 1524 pads to "01524", giving day 15 and year offset 24.
        /// </summary>
        private string GetDatum(long lDate)
        {
            // Padding to 5 digits keeps the day part at three digits for small values. Values with
            // more than 5 digits put all remaining digits into the year part.
            string input = lDate.ToString().PadLeft(5, '0');
            string substringTage = input.Substring(0, 3);
            string substringJahre = input.Substring(3);
            
            int i = Convert.ToInt32(substringTage);
            int iYear = 2000 + Convert.ToInt32(substringJahre);

            DateTime dtm = new DateTime(iYear, 1, 1);

            // Day 1 is the first of January; a day value of 0 lands on the last day of the
            // previous year.
            dtm = dtm.AddDays(i - 1);
            // The short date format follows the current culture.
            return dtm.ToShortDateString();

        }

        /// <summary>
        /// Shows the bytes as continuous uppercase hex and parses that as a base-16 number into
        /// lWert. An empty field fails, and more than 16 hex digits throw an overflow that the
        /// caller catches.
        /// </summary>
        private static bool GetHexString(objLine o, byte[] ary)
        {
            o.strWert = BitConverter.ToString(ary).Replace("-", "").Trim();
            bool res;
            if (!string.IsNullOrEmpty(o.strWert))
            {
                o.lWert = Convert.ToInt64(o.strWert, 16);
                res = true;
            }
            else
                res = false;

            return res;
        }

        /// <summary>
        /// Decodes every line of the concat block with Id strConcatLink or "&amp;" followed by it,
        /// and joins their values in order. The first failing line stops the build and returns
        /// false with an empty result. An unknown block returns "Line: " plus the link as the error
        /// text.
        /// </summary>
        private bool GetConcat(string strConcatLink, ref string strResult)
        {
            bool res = false;
            strResult = string.Empty;
            string strTemp = string.Empty;
            objConcat objC = _iniObj.Concats.Where(x => ((x.Id == strConcatLink) || (x.Id == '&'.ToString() + strConcatLink))).FirstOrDefault();

            if ((objC != null) && (objC.data != null))
            {
                res = true;
                foreach (var s in objC.data)
                {
                    // Each concat line is decoded on its own through the one-argument GetValue.
                    // Its lines are not added to any line list, and reference lines have nowhere
                    // to put nested lines.
                    objLine ol = new objLine(s);
                    if (ol != null)
                    {
                        res = GetValue(ol);
                        if (!res)
                            break;
                        strTemp += ol.strWert;

                    }
                }
            }
            else
            {
                res = false;
                strResult = "Line: " + strConcatLink;
            }
            // An empty block still succeeds and yields an empty string.
            if (res)
                strResult = strTemp;

            return res;

        }
        /// <summary>
        /// Looks up the text for a control-byte value in the table with Id strType. It returns an
        /// empty string when either the table or the value is missing, which callers treat as
        /// invalid.
        /// </summary>
        private string GetSteuerbyte(string strType, long iWert)
        {
            string strWertRes = string.Empty;
            objSteuerbyte objS = _iniObj.Steuerbyte.Where(x => x.Id == strType).FirstOrDefault();
            if (objS != null)
            {
                objInt objInt = objS.data.Where(x => x.lWert1 == iWert).FirstOrDefault();
                if (objInt != null)
                {
                    strWertRes = objInt.strWert2;
                }
            }
            return strWertRes;

        }

        /// <summary>
        /// Checks the code length against the layout's "ERRlen=" line, whose value is a semicolon
        /// list. For example, "ERRlen=32;48" accepts 32 or 48 bytes. With no such line every length
        /// passes; a malformed line fails with an empty error text.
        /// </summary>
        private bool IstGültigeLänge(int iDmcLength, out string strErr)
        {
            bool res = false;
            //Länge muss i.d.R. übereinstimmen
            strErr = "";
            // Matches only lines that begin with "ERRlen" exactly, with no leading spaces, unlike
            // the skip test in DispatchFrankierart, which ignores blanks.
            string strLength = _Frankierart.data.Where(x => x.StartsWith("ERRlen")).FirstOrDefault();
            if (!string.IsNullOrEmpty(strLength))
            {
                int iPos = strLength.IndexOf('=');

                // An '=' before index 3, or none at all, is treated as a malformed rule.
                if (iPos >= 3)
                {
                    List<string> vLength = strLength.Substring(iPos + 1).Trim().Split(';').ToList();

                    if (vLength.Count() > 0)
                    {
                        // The comparison is textual on trimmed entries, so " 48" matches a 48-byte
                        // code, but "048" does not.
                        if (vLength.Select(c => (c.Trim())).Contains(_dmc.Count().ToString()))
                        {
                            res = true;
                        }
                        else
                        {
                            // The message reports the actual length and the raw list, which
                            // DispatchFrankierart turns into a LENB line.
                            strErr = string.Format("Mapping-Länge {0}, Code länge {1} stimmen nicht überein",iDmcLength, strLength.Substring(iPos + 1));
                            AddTrace("{0} != ({1}) {2}", _dmc.Count(), strLength, strErr);
                        }
                    }
                }
                else
                {
                    AddTrace("Error, Invalid LenCheck {0}", strLength);
                }
            }
            else
                res = true;

            return res;
        }

        /// <summary>
        /// Finds the layout whose Id equals the byte's decimal text. Returns null when none
        /// matches, which BearbeitungDpagDmc reports as an unknown value.
        /// </summary>
        private objFrankierart GetFrankierart(byte bfArt)
        {
            string strP = bfArt.ToString();
            //Frankierung durch IAV im Panel abgefragt
            return  _iniObj.Frankierarten.Where(c => c.Id == bfArt.ToString()).FirstOrDefault();
        }
        /// <summary>
        /// True when the code has more than 3 bytes and its ASCII text begins with "DPDHL". Bytes
        /// above 127 decode as '?', which does not affect the prefix test.
        /// </summary>
        private bool isDeutschPostDmc(byte[] dmc)
        {
            bool res = false;
            if (dmc != null && dmc.Length > 3)
            {
                res = ((new System.Text.ASCIIEncoding()).GetString(dmc).StartsWith("DPDHL"));
            }
            return res;
        }

        
        //Corridorcode über's Panel decodieren
        //Für die Manualusereingabe ist hier der Datamatrix-Code als alltext eingecodet -> wird ignoriert
        // != Aufruf Verweis per [ 
        private bool GetFidString(string strRegel, out string strErgebnis)
        {
            // Assembles the corridor code from a rule of the form "*part+part+...", using the
            // whole code as continuous uppercase hex. A part without a comma is copied literally;
            // a part "start,length" copies that many hex characters from that 0-based hex
            // position. Succeeds only for exactly 19 characters.
            bool res = false;
            strErgebnis = string.Empty;

            // Each byte gives two hex characters, so positions and lengths in the rule count hex
            // digits, not bytes.
            string strDec = BitConverter.ToString(_dmc).Replace(" ", "").Replace("-", "");
            int dmcLen = strDec.Length;

            if ((!string.IsNullOrEmpty(strRegel)) && (strRegel.Trim().StartsWith("*")))
            {
                // The leading '*' marks the rule as a corridor rule; a rule without it returns
                // false with an empty result.
                string[] vFidParts = strRegel.Trim().Substring(1).Split('+');

                foreach(string strFidPart in vFidParts)
                {
                    string s = strFidPart.Trim();
                    if (!(string.IsNullOrEmpty(s)))
                    {
                        string[] vPart = s.Split(',');
                        // Parts with more than one comma are ignored.
                        switch (vPart.Length)
                        {
                            case 1:
                                strErgebnis += vPart[0];
                                break;
                            case 2:
                                long iStart = ParseInt(vPart[0]);
                                long iLength = ParseInt(vPart[1]);
                                // An out-of-range part is skipped silently, which usually leaves
                                // the result short of 19 characters and so fails the check.
                                if ((iStart + iLength) <= dmcLen)
                                {
                                    strErgebnis += strDec.Substring((int)iStart, (int)iLength);
                                }
                                break;
                        }
                    }
                }
                // For example, "*AB+0,4+10,13" yields 2+4+13 = 19 characters when the code is long
                // enough.
                if (strErgebnis.Length == 19)
                {
                    res = true;
                }
            }
            return res;

        }

        /// <summary>
        /// Reads the bytes as an unsigned big-endian number into a long. For example, {0x01, 0x02}
        /// gives 258 and an empty array gives 0.
        /// </summary>
        private long GetLongfromBytes(byte[] ary)
        {
            //jetzt wird es eklig ---> Little Endian ---> Warum auch immer....
            int iLength = 8;
            //Einfacher: Inhalt drehen und dann umwandeln
            byte[] aryRev = new byte[ary.Length];
            // A copy is reversed, so the caller's field bytes stay unchanged.
            Array.Copy(ary, 0, aryRev, 0, ary.Length);
            Array.Reverse(aryRev);

            // Resizing pads with zero high bytes. For input longer than 8 bytes, only the first 8
            // reversed bytes remain, i.e. the last 8 of the field.
            Array.Resize(ref aryRev, iLength);
            
            // BitConverter uses the machine's byte order. Reversing a big-endian field gives the
            // correct value on little-endian machines.
            return BitConverter.ToInt64(aryRev, 0);
        }

        /// <summary>
        /// Parses a decimal long and returns -1 on failure. Callers cannot tell a failed parse from
        /// a literal -1, and other negative numbers are returned as they are.
        /// </summary>
        private long ParseInt(string strWert)
        {
            long ires = -1;
            if (long.TryParse(strWert, out ires))
                return ires;
            return -1;
        }

        /// <summary>
        /// Writes one message to the trace at the dispatch-steps level with tag "440". The text is
        /// not formatted, so braces in error messages are safe here.
        /// </summary>
        private void AddTrace(string strMsg)
        {
            if (_tracing != null)
                _tracing.Add(enuTraceLev.trcDispatchSteps, "440", strMsg);
        }
        /// <summary>
        /// Formats with a single argument. The format string must contain valid placeholders, or
        /// string.Format throws.
        /// </summary>
        private void AddTrace(string strMsg, object para)
        {
            AddTrace(string.Format(strMsg, para));
        }
        /// <summary>
        /// Formats with any number of arguments under the same placeholder rule; with one argument,
        /// the single-object overload above is chosen instead.
        /// </summary>
        private void AddTrace(string strMsg, params object[] para)
        {
            AddTrace(string.Format(strMsg, para));
        }

    }
}
