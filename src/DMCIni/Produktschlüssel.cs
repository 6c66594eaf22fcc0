/*
 * Answers lookups against parsed INI data: control-byte entries in the IniObjects' Steuerbyte
 * list, numeric values in the objLine list given to the constructor, and checks of a number
 * against a textual range list. Each lookup returns a bool for success and puts its result in an
 * out parameter. Misses are reported through AddTrace, which stays silent when no trace object was
 * given. The instance keeps the lists it receives, so it sees later changes the caller makes to
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DMCTrace;

namespace DMCIni
{
    public class Produktschlüssel
    {   
        private CNorvatecTrace _tracing;
        private IniObjects _iniObj;
        private byte[] _dmc;
        private objLine _o;
        private List<objLine> _objLines;


        public Produktschlüssel(CNorvatecTrace tracing, IniObjects iniObj, List<objLine> objLines, byte[] dmc)
        {
            _tracing = tracing;
            _iniObj = iniObj;
            _dmc = dmc;
            _objLines = objLines;
        }

        /// <summary>
        /// Finds the control byte whose Id matches strSteuerbyteId case-insensitively after
        /// trimming. It then takes that byte's first data entry whose key starts with the trimmed,
        /// upper-cased EintragId and returns that entry's strWert2. strWert stays empty on every
        /// failure.
        /// </summary>
        public bool SucheEintragInSteuerbytes(string strSteuerbyteId, string EintragId, out string strWert)
        {
            bool bRes = false;
            strWert = string.Empty;
            if (!string.IsNullOrEmpty(strSteuerbyteId) && !string.IsNullOrEmpty(EintragId))
            {
                objSteuerbyte objSteuerbyte1 = _iniObj.Steuerbyte.Where(s => s.Id.ToUpper() == strSteuerbyteId.Trim().ToUpper()).FirstOrDefault();
                if (objSteuerbyte1 != null && objSteuerbyte1.data != null)
                {
                    objInt objInt1 = objSteuerbyte1.data.Where(c => c.strWert1.StartsWith(EintragId.Trim().ToUpper())).FirstOrDefault();
                    if (objInt1 != null)
                    {
                        strWert = objInt1.strWert2;
                        bRes = true;
                    }
                    else
                        AddTrace($"Eintrag [{strSteuerbyteId}]/[{EintragId}] nicht gefunden!");
                }
                else AddTrace("Steuerbyteboject ist null.");
            }
            else AddTrace("Übergabeparameter Steuerbyteobject oder Eintrag sind leer!");

            return bRes;
        }

        /// <summary>
        /// Checks lWert against a ';'-separated list of single numbers and inclusive "low-high"
        /// ranges, stopping at the first hit; for "10-20;35", the values 15 and 35 give true and 21
        /// gives false.
        /// </summary>
        public bool ValInWertebereich(long lWert, string strBreich)
        {
            bool bRes = false;
            if(!string.IsNullOrEmpty(strBreich))
            {
                foreach(string strBereich0 in strBreich.Split(';'))
                {
                    if (strBereich0.Contains("-"))
                    {
                        string[] arr = strBereich0.Split('-');
                        if (arr.Length < 2) continue;
                        long lWert1 = -1;
                        long lWert2 = -1;
                        long.TryParse(arr[0].Trim(), out lWert1);
                        long.TryParse(arr[1].Trim(), out lWert2);
                        // A range counts only when its low end is not negative and its high end is
                        // above it, so "5-5" never matches; a single "5" is needed instead.
                        if (lWert1 < 0 || lWert2 <= lWert1) continue;
                        if (lWert >= lWert1 && lWert <= lWert2)
                        { bRes = true; break; }
                    }
                    else
                    {
                        long lWert0 = -1;
                        // An empty or unreadable entry, as after a trailing ';', matches nothing.
                        if (long.TryParse(strBereich0.Trim(), out lWert0) && lWert == lWert0)
                        { bRes = true; break; }
                    }
                }
            }
            return bRes;
        }


        /// <summary>
        /// Returns the value of the first objLine whose strType equals Id exactly; a missing line,
        /// or one without a value, leaves lWert at -1 and returns false. strErr is never set to
        /// anything but empty.
        /// </summary>
        public bool GetValueInGescannt(string Id, out long lWert, out string strErr)
        {
            bool bRes = false;
            lWert = -1;
            strErr = string.Empty;
            if (!string.IsNullOrEmpty(Id))
            {
                objLine objLinesValue = _objLines.Where(c => c.strType == Id).FirstOrDefault();
                if (objLinesValue != null && objLinesValue.lWert != null)
                {
                    lWert = objLinesValue.lWert.Value;
                    bRes = true;
                }
                else AddTrace($"Eintrag mit ID [{Id}] in gescannt.ini nicht gefunden!");
            }
            else AddTrace("ID ist leer!");

            return bRes;
        }

        /// <summary>
        /// Messages go to the trace at the trcDispatchSteps level; with a null trace object they
        /// are dropped.
        /// </summary>
        private void AddTrace(string strMsg)
        {
            if (_tracing != null)
                _tracing.Add(enuTraceLev.trcDispatchSteps, "", strMsg);
        }

        private void AddTrace(string strMsg, object para)
        {
            AddTrace(string.Format(strMsg, para));
        }

        private void AddTrace(string strMsg, params object[] para)
        {
            AddTrace(string.Format(strMsg, para));
        }

    }
}
