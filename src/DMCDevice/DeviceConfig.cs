/*
 * Describes the devices the program knows and uses WMI to check whether one is plugged in and
 * whether it has a matching driver. A DeviceList holds a version, Hinweis entries and Device
 * records, and DMCio.IO stores it in a file in the current directory. DefaultDevices supplies a
 * built-in set of Device records. Each Device builds WQL queries from its PnPIDs and
 * Identifikation, caches each answer in a nullable field, and returns that answer until
 * ResetConnectionStatus clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using System.Management;

using System.Diagnostics;
using System.Xml.Serialization;
using System.ComponentModel;

using Microsoft.Win32;

namespace DMCDevice
{
    public static class ConstEnums
    {
        private static string _FilenameDeviceKonfiguration => "DeviceConfig.device";
        public static string GetFilenameDeviceKonfiguration => Path.Combine(Environment.CurrentDirectory, _FilenameDeviceKonfiguration);

        public enum ComType
        {
            COM,
            SNAPI,
            unknown
        }

        public enum HinweisIdx
        {
            INSTALL_MSG_1,
            INSTALL_MSG_2,
            INSTALL_MSG_3,
            INSTALL_MSG_4
        }

        /// <summary>
        /// HINWEISE is one shared, mutable static list. Each Kennung is a HinweisIdx member name,
        /// such as "INSTALL_MSG_1", so entries can be found by enum name.
        /// </summary>
        public static List<Hinweis> HINWEISE = new List<Hinweis>() { 
            new Hinweis() { Kennung = (ConstEnums.HinweisIdx.INSTALL_MSG_1).ToString(), Text =
                "Für das Programmieren oder Firmware Update wird der Motorola Treiber 'Zebra Virtual Com Port' benötigt. Dieser muss in der Regel nachinstallliert werden." },
            new Hinweis() { Kennung = (ConstEnums.HinweisIdx.INSTALL_MSG_2).ToString(), Text =
                "Die Info-Buttons neben der Device-Auswahl informieren Sie, ob ein passender Treiber gefunden wurde." },
            new Hinweis() { Kennung = (ConstEnums.HinweisIdx.INSTALL_MSG_3).ToString(), Text =
                "Die Setups für einen Treiber finden Sie dort, wo Sie von Motorola bezogen wurden oder im Programmierparameter ordner (falls dort mitgeliefert)." },
            new Hinweis() { Kennung = (ConstEnums.HinweisIdx.INSTALL_MSG_4).ToString(), Text =
                "Bei Verusachen bzgl. Programmierung und Firmware Update können Sie auch versuchen SL39-2 Handscanner als Keyboard zu verbinden. Einfach die beiden " +
                "Pfeiltasten an den beiden Seitenwandungen drücken. Etwas Druck ist dazu erforderlich. Die Tasten streng parallel zur Gehäusewandung drücken." },
            };
        }


    [Serializable]
    [DebuggerDisplay("Device : {Hersteller},{Modell},{Beschreibung}")]
    public class Device
    {
        private ConstEnums.ComType _comType;
        /// <summary>
        /// The attribute writes this property as an XML element named Anschluss, so stored files
        /// depend on that name.
        /// </summary>
        [XmlElement(ElementName = "Anschluss")]
        public ConstEnums.ComType comType { get => _comType; set => _comType = value; }

        private string _Hersteller;
        public string Hersteller { get => _Hersteller; set => _Hersteller = value; }

        private string _Modell;
        public string Modell { get => _Modell; set => _Modell = value; }

        private string _Beschreibung;
        public string Beschreibung { get => _Beschreibung; set => _Beschreibung = value; }

        private string _Identifikation;
        public string Identifikation { get => _Identifikation; set => _Identifikation = value; }

        private List<string> _PnPIDs;
        public List<string> PnPIDs { get => _PnPIDs; set => _PnPIDs = value; }

        private string _SetupAnyCpu;
        public string SetupAnyCpu { get => _SetupAnyCpu; set => _SetupAnyCpu = value; }

        private string _SetupX86;
        public string SetupX86 { get => _SetupX86; set => _SetupX86 = value; }

        private string _SetupX64;
        public string SetupX64 { get => _SetupX64; set => _SetupX64 = value; }

        /// <summary>
        /// null means WMI has not been asked yet. Once set, the stored value is returned until
        /// ResetConnectionStatus runs.
        /// </summary>
        private System.Nullable<bool> nBoDeviceConnectedBf;   // Ob eine ZebraDatacapture Motorola Gerät angeschlossen ist
        private System.Nullable<bool> nBoDeviceDrverInstalledBf;   // Ob ein passender Treiber installiert ist


        /// <summary>
        /// Reports whether any Win32_PnPEntity has a DeviceID equal to one of the PnPIDs. PnPIDs
        /// must not be null, because it is enumerated directly.
        /// </summary>
        public bool IsDeviceIsConnected()
        {
            StringBuilder sbDeviceIds = new StringBuilder();

            // Each ID becomes one equality clause, and the clauses are joined by OR. With two IDs
            // the filter reads (DeviceID = "A") OR (DeviceID = "B"), and the leading space in each
            // clause keeps it apart from WHERE.
            foreach ( string iText in PnPIDs)
            {
                if(sbDeviceIds.Length > 0) sbDeviceIds.Append(" OR ");
                sbDeviceIds.Append(" (DeviceID = " + '"' + EscapeWql(iText) + '"' + ")");
            }

            if (sbDeviceIds.Length > 0)
            {
                // The query runs only on the first call, and a match count above zero is cached as
                // true.
                if (!nBoDeviceConnectedBf.HasValue)
                {
                    // Load all USB devices
                    using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from Win32_PnPEntity WHERE"
                        + ((sbDeviceIds.Length > 0) ? sbDeviceIds.ToString() : "")
                        ))
                        nBoDeviceConnectedBf = (searcher.Get().Count > 0);
                }

                return nBoDeviceConnectedBf.Value;
            }
            // With an empty PnPIDs list no query is made and nothing is cached, so the answer is
            // false.
            return false;
        }

        /// <summary>
        /// Prüft auf Einträge in Win32_PnPSignedDriver
        /// </summary>
        /// <returns></returns>
        public bool IsDeviceHasProperDriverInstalled()
        {
            // With no Identifikation there is nothing to match, so the result is false and is not
            // cached.
            if(string.IsNullOrEmpty(Identifikation))
                return false;

            // On the first call, checks whether any Win32_PnPSignedDriver has a Description LIKE
            // Identifikation and caches the answer. Without % or _ the pattern matches only the
            // whole Description. EscapeWql escapes only backslash and double quote, so a % or _ in
            // Identifikation acts as a wildcard.
            if (!nBoDeviceDrverInstalledBf.HasValue)
            {
                // Ermittelt die Winodws-Geräte.
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(
                    "SELECT * FROM Win32_PnPSignedDriver"
                    + " WHERE ((Description LIKE " + '"'+ EscapeWql(Identifikation) + '"' + ")"
                    + ")"))
                    nBoDeviceDrverInstalledBf = (searcher.Get().Count > 0);
            }

            return nBoDeviceDrverInstalledBf.Value;
        }

        /// <summary>
        /// Escapes each backslash and double quote so the value fits inside a double-quoted WQL
        /// string; for example, USB\VID becomes USB\\VID. A null input returns null.
        /// </summary>
        private static string EscapeWql(string strValue) => strValue?.Replace("\\", "\\\\").Replace("\"", "\\\"");

        /// <summary>
        /// Clears both cached answers, so the next call to either check queries WMI again.
        /// </summary>
        public void ResetConnectionStatus()
        {
            nBoDeviceConnectedBf = null;
            nBoDeviceDrverInstalledBf = null;
        }

        /// <summary>
        /// Converts a WMI property value to T with Convert.ChangeType. Only a ManagementException
        /// yields tDefValue, and any other exception is rethrown; for example, a null value
        /// converted to int raises InvalidCastException.
        /// </summary>
        internal static T GuardedPropertyGetter<T>(System.Management.ManagementBaseObject mo, string strName, T tDefValue)
        {
            T tGPG = tDefValue;
            try { tGPG = (T)System.Convert.ChangeType(mo?.Properties[strName]?.Value, typeof(T)); }
            catch (Exception eX)
            {
                if (eX is ManagementException)
                    tGPG = tDefValue;
                else
                    throw;
            }
            
            // Ausgabe
            return tGPG;
        }

    }

    [Serializable]
    public class DeviceList
    {
        private string _Version;
        public string Version { get => _Version; set => _Version = value; }

        private List<Hinweis> _Hinweise;
        public List<Hinweis> Hinweise { get => _Hinweise; set => _Hinweise = value; }


        private List<Device> _Devices;
        public List<Device> Devices { get => _Devices; set => _Devices = value; }

        public bool Exist => System.IO.File.Exists(ConstEnums.GetFilenameDeviceKonfiguration);

        /// <summary>
        /// Write and Read work on the DeviceList passed in or returned through out, not on this
        /// instance, so new DeviceList() can serve just to save or load one.
        /// </summary>
        public bool Write(DeviceList DevList) => DMCio.IO.Write<DeviceList>(DevList, ConstEnums.GetFilenameDeviceKonfiguration);

        public bool Read(out DeviceList DevList) => DMCio.IO.Read<DeviceList>(out DevList, ConstEnums.GetFilenameDeviceKonfiguration);

    }

    [Serializable]
    public class Hinweis
    {
        private string _Kennung;
        public string Kennung { get => _Kennung; set => _Kennung = value; }

        private string _Text;
        public string Text { get => _Text; set => _Text = value; }
    }

    public static class DefaultDevices
    {
        /// <summary>
        /// Each access builds a new list of new Device objects, so changes to the result do not
        /// affect later results. Model SL3962-SR3U04U1 appears twice, once per ComType, each with
        /// its own Identifikation and PnPIDs. The COM entries name SetupAnyCpu, while the SNAPI
        /// entry names SetupX86 and SetupX64.
        /// </summary>
        public static List<Device> GetDefaultDevices => new List<Device>() { 

                                new Device()
                                {
                                    comType = ConstEnums.ComType.COM,
                                    Hersteller = "Motorola",
                                    Modell = "DS4308-SR3U04U",
                                    Identifikation = "Zebra Virtual Com Port",
                                    PnPIDs = new List<string>() {   @"USB\VID_05E0&PID_17E9",
                                                                },
                                    Beschreibung = "Handscanner",
                                    SetupAnyCpu = "SetupUsbComDriver_AnyCpu_UTF16",
                                },
                                new Device()
                                {
                                    comType = ConstEnums.ComType.SNAPI,
                                    Hersteller = "Motorola",
                                    Modell = "SL3962-SR3U04U1",
                                    Identifikation = @"Motorola Snapi for Symbol Bar Code Peripheral (COM35)",
                                    PnPIDs = new List<string>() {   @"USB\VID_05E0&PID_1B92&REV_2003", },
                                    Beschreibung = "Handscanner",
                                    SetupX86 = @"Setup\Motorola_SNAPI_x86",
                                    SetupX64 = @"Setup\Motorola_SNAPI_x64",
                                },
                                new Device()
                                {
                                    comType = ConstEnums.ComType.COM,
                                    Hersteller = "Motorola",
                                    Modell = "SL3962-SR3U04U1",
                                    Identifikation = @"Zebra Virtual Com Port (COM31)",
                                    PnPIDs = new List<string>() {   @"USB\VID_05E0&PID_17E8",
                                                                    @"USB\VID_05E0&PID_2002&REV_2003"  },
                                    Beschreibung = "Handscanner",
                                    SetupAnyCpu = "SetupUsbComDriver_AnyCpu_UTF16",
                                },
            };
        
        }
}
