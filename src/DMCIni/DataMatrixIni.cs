/*
 * Reads an INI file line by line and splits it into bracketed sections, each turned by the first
 * character of its header into one of six section object kinds and filed into the matching list of
 * an IniObjects store. Each later non-header line is attached as data to the section opened most
 * recently. Read must be called first: Analyse hands the current store to a fresh Dispatcher that
 * does the actual processing, and GetSchemaInfo looks up the "schema" entry in file section 08.
 * Each Read clears the store before filling it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IO = System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DMCConfig;
using DMCTrace;
using System.Text;


namespace DMCIni
{
    public class DataMatrixIni
    {
        /// <summary>
        /// May be null; every AddTrace overload then writes nothing.
        /// </summary>
        public CNorvatecTrace _tracing;
        /// <summary>
        /// Replaced on every Analyse call, so it holds only the dispatcher of the most recent call.
        /// </summary>
        public Dispatcher _dp;
        public const string DEF_FILENAME = "DataMatrix.ini";

        /// <summary>
        /// Filled only by SplitIni, which clears it first, so a second Read replaces the earlier
        /// sections instead of adding to them.
        /// </summary>
        IniObjects _iniObj;
        string _FilenameIni;

        public DataMatrixIni(CNorvatecTrace tracing)
        {
            _iniObj = new IniObjects();
            _FilenameIni = string.Empty;
            _tracing = tracing;

            // Taken from the working directory at construction time, which need not be the folder
            // of the executable.
            FilenameIni = IO.Path.Combine(Environment.CurrentDirectory, DEF_FILENAME);
        }


        #region properties

        /// <summary>
        /// Z.zt. nur als Info für die ausgelesene INI im Status verwendet.
        /// Wird auch gebraucht, wenn man das Auslesen erzwingt (nach Programm- bzw Systemstart)
        /// </summary>
        public string FilenameIni
        {
            get
            {
                return _FilenameIni;
            }
            set
            {
                _FilenameIni = value;
            }
        }

        /// <summary>
        /// INI ist vorhanden
        /// </summary>
        public bool InitExists
        {
            get
            {
                // False for an empty name or a file that is missing right now, so the answer can
                // change between calls.
                return !string.IsNullOrEmpty(_FilenameIni) && IO.File.Exists(_FilenameIni);
            }
        }

        public string InitTimestamp
        {
            get
            {
                if (InitExists)
                {
                    IO.FileInfo fi = new IO.FileInfo(_FilenameIni);
                    // Local time, formatted with the current culture.
                    return fi.LastWriteTime.ToString();
                }
                return "";
            }
        }
        #endregion


        /// <summary>
        /// Die INI einlesen. In die grundlegenden Elemente zerlegen. Hier noch ohne Interpretation
        /// </summary>
        public bool Read()
        {
            bool RetVal = false;

            try
            {
                if (!InitExists)
                {
                    // Uses the single-argument overload, so braces in the path are not read as
                    // format placeholders; the earlier store is left as it was.
                    AddTrace("INI not found: " + _FilenameIni);
                    return false;
                }

                // Die INI-Datei lesen
                List<string> ini = System.IO.File.ReadLines(FilenameIni, Encoding.Default).ToList();

                // The file is read with Encoding.Default, which matters for the '§' header prefix;
                // the result is true whenever the file had any line at all.
                RetVal = SplitIni(ini);
            }
            catch (Exception e)
            {
                // Any exception ends with false, and the store may keep the sections that were
                // completed before the failing line.
                AddTrace("Error in INI Read: {0}", e.Message);
            }

            return RetVal;

        }


        /// <summary>
        /// Zerlegt die Zeilen der INI in Segmente und deren Daten.
        /// </summary>
        bool SplitIni(List<string> aryIni)
        {
            string s = string.Empty;
            int nLineNo = 0;

            char tmpId = ' ';
            object tmpObj = null;
            string ErrSegment = string.Empty;

            // Clearing here makes each parse start from an empty store.
            _iniObj.Clear();

            foreach (string z in aryIni)
            {
                nLineNo++;

                if (!string.IsNullOrEmpty(z.Trim()))
                {
                    s = z.Trim();
                    // Skips trimmed lines shorter than three characters, so "[A]" is the shortest
                    // header that is accepted.
                    if (s.Length < 3) continue;

                    // Only "//" marks a comment; a line starting with ';' is taken as data.
                    if (!s.StartsWith("//"))
                    {
                        if (s.StartsWith("[") && s.EndsWith("]"))
                        {
                            NeuesSegment(s, ref tmpId, ref tmpObj, ref ErrSegment);
                        }
                        else
                        {
                            Adddata2Obj(ref tmpObj, s);
                        }
                    }
                }
            }

            // letztes Element
            if (tmpObj != null) AddObj2Ini(ref tmpObj);

            // Counts blank and comment lines too, so a file with nothing but comments still
            // returns true.
            return nLineNo > 0;
        }


        /// <summary>
        /// The current section travels through o by ref: the finished one is saved here before the
        /// new one replaces it.
        /// </summary>
        void NeuesSegment(string z, ref char c, ref object o, ref string ErrSegment)
        {
            // altes Segment speichern
            if (o != null) AddObj2Ini(ref o);

            // Every bracket is removed, not only the outer pair, so "[a[b]]" gives "ab".
            string s = z.Replace("[", "").Replace("]", "");

            int l = 0;
            // A numeric header becomes a Frankierart section with the digits as Id; TryParse also
            // accepts a sign, so "[-5]" takes this path.
            if (Int32.TryParse(s, out l))
            {
                o = new objFrankierart { Id = s };
            }
            else
            {
                c = s[0];
                switch (c)
                {
                    case '!':
                        // The file is known by its name without the '!', e.g. [!08] as "08".
                        o = new objDatei { Id = s.Substring(1) };
                        break;

                    case '&':
                        // Unlike the file section, the Id keeps its prefix, e.g. [&x] gets Id
                        // "&x".
                        o = new objConcat { Id = s };
                        break;

                    case '§':
                        o = new objRegel { Id = s };
                        break;

                    case ':':
                        o = new objProduktkennung { Id = s };
                        break;

                    default:

                        // Only ASCII letters qualify, so a header starting with an umlaut is
                        // reported as unknown.
                        if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'))
                        {
                            o = new objSteuerbyte { Id = s };
                            break;
                        }
                        else
                        {
                            // Only the latest unknown header is kept; setting o to null stops the
                            // earlier section from being saved a second time.
                            ErrSegment = z;
                            AddTrace("UNKNOWN OBJECT: {0}", ErrSegment);
                            o = null;
                        }
                        break;
                }
            }
        }


        /// <summary>
        /// Matches the exact runtime type; an object of any other type is dropped without a trace
        /// entry.
        /// </summary>
        void AddObj2Ini(ref object o)
        {
            if (o.GetType() == typeof(objDatei)) _iniObj.Dateien.Add((objDatei)o);
            else if (o.GetType() == typeof(objConcat)) _iniObj.Concats.Add((objConcat)o);
            else if (o.GetType() == typeof(objFrankierart)) _iniObj.Frankierarten.Add((objFrankierart)o);
            else if (o.GetType() == typeof(objProduktkennung)) _iniObj.Produktkennungen.Add((objProduktkennung)o);
            else if (o.GetType() == typeof(objRegel)) _iniObj.Regeln.Add((objRegel)o);
            else if (o.GetType() == typeof(objSteuerbyte)) _iniObj.Steuerbyte.Add((objSteuerbyte)o);
        }


        /// <summary>
        /// The object must not be null; a data line that comes before any section, or under an unknown
        /// one, throws, and Read catches that and returns false.
        /// </summary>
        void Adddata2Obj(ref object o, string oData)
        {
            // Concat and Frankierart sections keep raw strings, and the other four wrap each line
            // in an objInt.
            if (o.GetType() == typeof(objDatei)) ((objDatei)o).data.Add(new objInt { Line = oData });
            else if (o.GetType() == typeof(objConcat)) ((objConcat)o).data.Add(oData);
            else if (o.GetType() == typeof(objFrankierart)) ((objFrankierart)o).data.Add(oData);
            else if (o.GetType() == typeof(objProduktkennung)) ((objProduktkennung)o).data.Add(new objInt { Line = oData });
            else if (o.GetType() == typeof(objRegel)) ((objRegel)o).data.Add(new objInt { Line = oData });
            else if (o.GetType() == typeof(objSteuerbyte)) ((objSteuerbyte)o).data.Add(new objInt { Line = oData });
        }


        // ###################################################################################
        // Hauptfunktion der Verarbeitung
        // ###################################################################################
        public bool Analyse(ref List<string> output, byte[] dmc, Config config, bool bFormHasFocus, bool bEnableSendToKeyboard)
        {
            // Built from whatever the last Read left in the store, so calling this without a
            // successful Read dispatches against an empty or outdated set.
            _dp = new Dispatcher(_tracing, _iniObj, config, bFormHasFocus, bEnableSendToKeyboard);
            return _dp.Dispatch(ref output, dmc);
        }


        /// <summary>
        /// Ermittelt das aktuell ermittelte Schema
        /// </summary>
        /// <param name="strSchema">gescanntes Schema</param>
        /// <param name="lSchema">gescanntes Schema versucht umzurechnen</param>
        /// <returns>Das Schema gibt es im DataMatrix.ini</returns>
        public bool GetSchemaInfo(ref string strSchema, ref long lSchema)
        {
            // These defaults, null and -1, remain whenever no schema entry is found.
            bool RetVal = false;
            strSchema = null;
            lSchema = -1;

            // InitExists checks only that the file is on disk now, not that Read succeeded.
            if (InitExists && _iniObj != null && _iniObj.Dateien != null)
            {
                // Matches the file section [!08], whose Id was stored as "08", ignoring case.
                objDatei d = _iniObj.Dateien.Where(c => c.Id.ToLower() == "08").FirstOrDefault();
                if (d != null && d.data != null && d.data.Count > 0)
                {
                    // Takes the first data entry whose first value is "schema" in any case.
                    objInt i = d.data.Where(c => c.strWert1.ToLower() == "schema").FirstOrDefault();
                    if (i != null)
                    {
                        strSchema = i.strWert2;
                        lSchema = i.lWert2;
                        RetVal = true;
                    }
                }
            }
            
            return RetVal;
        }


        void AddTrace(string strMsg)
        {
            // Every message goes out under the dispatch-steps level with "DataMatrixIni" as its
            // source.
            if (_tracing != null) _tracing.Add(enuTraceLev.trcDispatchSteps, "DataMatrixIni", strMsg);
        }

        void AddTrace(string strMsg, object para)
        {
            // Calls with exactly one argument bind to this overload.
            AddTrace(string.Format(strMsg, para));
        }

        void AddTrace(string strMsg, params object[] para)
        {
            // Used for two or more arguments, or for an explicit array.
            AddTrace(string.Format(strMsg, para));
        }


    }
}
