/*
 * Holds one INI line split at its first '=' into a key and a value, with an optional third part,
 * plus numeric forms of the key and value. Assigning Line does the parsing, and Clear resets every
 * field to an empty string or -1.
 */
using System;
using System.Linq;

namespace DMCIni
{
    public class objInt
    {
        string _line;
        public string Line
        {
            get => _line;
            set
            {
                _line = value.Trim();
                if (!string.IsNullOrEmpty(_line))
                {
                    try
                    {
                        int nPos = _line.IndexOf('=');
                        // A line without '=', or one starting with it, changes none of the parsed
                        // fields, so they keep their earlier values.
                        if (nPos > 0)
                        {
                            strWert1 = _line.Substring(0, nPos).Trim();
                            strWert2 = _line.Substring(nPos + 1).Trim();
                            // A value containing '?' is split again at its own first '=';
                            // "A=5?x=7" gives key "A", strWert2 "5?x" and strWert3 "7".
                            if (strWert2.Contains('?'))
                            {
                                nPos = strWert2.IndexOf('=');
                                if (nPos > 0)
                                {
                                    string strWert = strWert2;
                                    strWert2 = strWert.Substring(0, nPos).Trim();
                                    strWert3 = strWert.Substring(nPos + 1).Trim();
                                }
                            }
                            // Non-numeric text yields -1, so "A" and "5?x" in that example both
                            // become -1.
                            lWert1 = ParseLong(strWert1);
                            lWert2 = ParseLong(strWert2);
                        }
                    }
                    catch (Exception ex)
                    {string strErr = ex.Message; }
                }
            }
        }
        public string strWert1 { get; set; }
        public string strWert2 { get; set; }
        public string strWert3 { get; set; }
        public long lWert1 { get; set; }
        public long lWert2 { get; set; }

        public objInt()
        {
            _line = string.Empty;
            Clear();
        }

        public void Clear()
        {
            // Setting Line to empty parses nothing, so the fields below have to be reset
            // explicitly.
            Line = string.Empty;
            strWert1 = string.Empty;
            strWert2 = string.Empty;
            strWert3 = string.Empty;
            lWert1 = -1;
            lWert2 = -1;
        }

        private long ParseLong(string strWert)
        {
            long lVal = -1;
            if (long.TryParse(strWert, out lVal)) return lVal;
            return -1;
        }
    }
}
