/*
 * Collects machine, user and runtime details as labelled text lines, mainly for display or
 * logging. The constructor fills _Version and _Name from the executing assembly's full name.
 * GetSystemParameters builds the line list, and for the framework lines it calls
 * GetInstalledFrameworkVersions. That method lists the subkeys of the framework setup registry key
 * and adds a line for version 4.5 or later. That line comes from Get45or451FromRegistry, which
 * reads the "Release" number and maps it through the FwVersions table in CheckFor45DotVersion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using System.Net;
using System.Management;
using System.Collections;
using System.Globalization;

namespace AlraNo
{
    public class CNorvatecUtils
    {
        #region -> Struct
        public struct FileExtension
        {
            public const string _TMP = "TMP";
            public const string _XXX = "XXX";
            public const string _DAT = "DAT";
        };
        #endregion
        #region -> Konstruktors

        internal CultureInfo cultureinfo;
        public string _Version; 
        public string _Name; 
        public string _errMsg;

        public CNorvatecUtils() { 
            this._Version = "";
            this._Name = "";
            this._errMsg = "";
            // GetVersion does not use cultureinfo, so it can run before cultureinfo is set.
            this.GetVersion();
            cultureinfo = new CultureInfo("de-DE");
        }
        #endregion

        /// <summary>
        /// The framework list is returned twice: through aryFwVersions, and as "Match.Net-FW" lines
        /// inside the returned array.
        /// </summary>
        public string[] GetSystemParameters(ref string[] aryFwVersions)
        {
            ArrayList lstReturn = new ArrayList();

            lstReturn.Add("PlatformId : ");
            lstReturn.Add("CLR        : " + Environment.Version.ToString());

            aryFwVersions = GetInstalledFrameworkVersions();
            foreach (String fw in aryFwVersions)
            {
                lstReturn.Add("Match.Net-FW : " + fw);
            }
            lstReturn.Add("CPUs       : " + Environment.ProcessorCount.ToString());
            lstReturn.Add("PC-Name    : " + SystemInformation.ComputerName);
            lstReturn.Add("Network    : " + System.Windows.Forms.SystemInformation.Network.ToString());
            lstReturn.Add("Domain     : " + SystemInformation.UserDomainName);
            lstReturn.Add("UserName   : " + SystemInformation.UserName);
            lstReturn.Add("BootMode   : " + SystemInformation.BootMode.ToString());
            lstReturn.Add("MenuFont   : " + SystemInformation.MenuFont);
            lstReturn.Add("MonitorCnt : " + SystemInformation.MonitorCount.ToString());
            lstReturn.Add("SameFormat : " + SystemInformation.MonitorsSameDisplayFormat.ToString());
            lstReturn.Add("Direction  : " + SystemInformation.ArrangeDirection.ToString());
            lstReturn.Add("MousePres  : " + SystemInformation.MousePresent.ToString());
            lstReturn.Add("MousSwap   : " + SystemInformation.MouseButtonsSwapped.ToString());
            lstReturn.Add("UserInter  : " + SystemInformation.UserInteractive.ToString());
            lstReturn.Add("DisplayBnd : " + SystemInformation.VirtualScreen.ToString());

            // A failed host lookup does not abort the method; it adds one line with the exception
            // message and stack trace.
            try
            {
                IPAddress[] addresslist = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
                for (int i = 0; i < addresslist.Length; i++)
                {
                    lstReturn.Add("IP-Adr.[" + string.Format("{0}", i + 1) + "] : " + addresslist[i].ToString());
                }
            }
            catch (Exception e)
            {
                lstReturn.Add("Error IP-Adr. : " + e.Message + e.StackTrace);
            }
            // A trailing empty string always ends the list.
            lstReturn.Add("");

            // Copies the ArrayList into a string array in insertion order.
            string[] lstRe = new string[lstReturn.Count];
            int i1 = 0;
            foreach (string s in lstReturn) lstRe[i1++] = s;
            return (lstRe);
        }


        private void GetVersion()
        {
            try
            {
                string[] aryAssembly = Assembly.GetExecutingAssembly().FullName.Split(',');
                this._Version = aryAssembly[1].Replace("Version=", "").Trim();
                this._Name = aryAssembly[0] + " V4";
          }
          catch
            {
                // Only the version gets a fallback here; _Name keeps the empty string set by the
                // constructor.
                this._Version = "0.0.0.4";
            };
        }

        /// <summary>
        /// The result holds the NDP subkey names as they appear in the registry, then the 4.5+
        /// line, and always ends with the running CLR version line.
        /// </summary>
        public string[] GetInstalledFrameworkVersions()
        {
            string path = "SOFTWARE\\Microsoft\\NET Framework Setup\\NDP";

            List<string> installed_versions = Registry.LocalMachine.OpenSubKey(path).GetSubKeyNames().Select(a => a).ToList();
            string sdotnet452 = Get45or451FromRegistry();
            if (sdotnet452.Length > 0) installed_versions.Add(sdotnet452);
            installed_versions.Add(string.Format("Machine.Net-FW : {0}", Environment.Version));

            var installed_versions_array = installed_versions.Select(a => a).ToArray();

            return installed_versions_array;
        }
        
        String Get45or451FromRegistry()
        {
            string s = "";

            // Reads the 32-bit registry view explicitly, whatever the bitness of the process; the
            // using block disposes the key.
            using (RegistryKey ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\"))
            {
                // Convert.ToInt32 turns a null value into 0, and 0 maps to "" in
                // CheckFor45DotVersion.
                int releaseKey = Convert.ToInt32(ndpKey.GetValue("Release"));
                // The label prefix is always added, so the returned string is never empty, even
                // when no version matched.
                s = "Match.Net-FW  : " + CheckFor45DotVersion(releaseKey);
            }
            return (s);
        }

        String CheckFor45DotVersion(int releaseKey)
        {
            String result = "";
            // Each key is the lowest release number for its version. After sorting in descending
            // order, the first key not above releaseKey wins. For example, 461812 matches 461808
            // and gives "4.7.2". Anything below 378389 gives "".
            foreach (FwVersions Ver in new List<FwVersions>()
            {
                new FwVersions() {iKey = 528040, Version = "4.8 or later"},
                new FwVersions() {iKey = 461814, Version = "4.7.2 fixed"},
                new FwVersions() {iKey = 461808, Version = "4.7.2"},
                new FwVersions() {iKey = 461308, Version = "4.7.1"},
                new FwVersions() {iKey = 460798, Version = "4.7"},
                new FwVersions() {iKey = 394802, Version = "4.6.2"},
                new FwVersions() {iKey = 394254, Version = "4.6.1"},
                new FwVersions() {iKey = 393295, Version = "4.6"},
                new FwVersions() {iKey = 379893, Version = "4.5.2"},
                new FwVersions() {iKey = 378758, Version = "4.5.1"},
                new FwVersions() {iKey = 378675, Version = "4.5.1"},
                new FwVersions() {iKey = 378389, Version = "4.5"},
            }.OrderByDescending(o => o.iKey))
            {
                if (Ver.iKey <= releaseKey)
                {
                    result = string.Format("{0}",Ver.Version);
                    break;
                }
            }
            return result;
        }
    }
    /// <summary>
    /// Each entry pairs a minimum "Release" registry number (iKey) with the version label reported
    /// from that number upward.
    /// </summary>
    public class FwVersions
    {
        private int m_iKey;
        private String m_version;
        public int iKey { get => m_iKey; set => m_iKey = value; }
        public string Version { get => m_version; set => m_version = value; }
    }
}
