/*
 * Holds the application settings as one serializable object tree and saves it to, or loads it
 * from, a single file in the current working directory. Config groups the sections (Darstellung,
 * the active Device, trace, port, web, emulation and window). Default replaces every section with
 * a new instance and clears the active device. Read and Write pass an object of the caller's type
 * to DMCio.IO, together with the path from ConstEnums.
 */
using System;
using DMCio;
using System.IO;
using DMCDevice;

namespace DMCConfig
{
    [Serializable]
    public class Config
    {
        private Darstellung Bedienung_bf;
        private DMCDevice.Device ActiveDevice_bf;
        private CfgTrace Trace_bf;
        private Commport ComPort_bf;
        private Web Web_bf;
        private Emulation Emulation_bf;
        private Window Window_bf;

        public Darstellung Bedienung { get => Bedienung_bf; set => Bedienung_bf = value; }
        public DMCDevice.Device ActiveDevice { get => ActiveDevice_bf; set => ActiveDevice_bf = value; }
        public CfgTrace Trace { get => Trace_bf; set => Trace_bf = value; }
        public Commport ComPort { get => ComPort_bf; set => ComPort_bf = value; }
        public Web Web { get => Web_bf; set => Web_bf = value; }
        public Emulation Emulation { get => Emulation_bf; set => Emulation_bf = value; }
        public Window Window { get => Window_bf; set => Window_bf = value; }
        /// <summary>
        /// Returns the active device's connection type, or unknown when no device is set, as after
        /// Default. The type is written with the DMCDevice namespace because inside DMCConfig the
        /// name ConstEnums binds to this namespace's own class.
        /// </summary>
        public DMCDevice.ConstEnums.ComType GetComType
        {
            get
            {
                DMCDevice.ConstEnums.ComType eComType_ = DMCDevice.ConstEnums.ComType.unknown;

                if (ActiveDevice != null)
                {
                    eComType_ = ActiveDevice.comType;
                }

                return eComType_;
            }
        }

        /// <summary>
        /// After this runs, GetComType returns unknown until ActiveDevice is assigned again.
        /// </summary>
        public void Default()
        {
            ActiveDevice = null;
            Trace = new CfgTrace();
            Emulation = new Emulation();
            Bedienung = new Darstellung();
            Window = new Window();
            Web = new Web();
            ComPort = new Commport();
        }

        /// <summary>
        /// Exist, Write and Read each rebuild the path from Environment.CurrentDirectory, so a
        /// change of working directory changes which file they use.
        /// </summary>
        public bool Exist => System.IO.File.Exists(ConstEnums.GetFilenameKonfiguration);

        public bool Write<T>(T objXml) => DMCio.IO.Write<T>(objXml, ConstEnums.GetFilenameKonfiguration);

        public bool Read<T>(out T objXml) => DMCio.IO.Read<T>(out objXml, ConstEnums.GetFilenameKonfiguration);

    }

    public static class ConstEnums
    {

        private static string _FilenameKonfiguration => "V4_config.cfg";
        public static string GetFilenameKonfiguration => Path.Combine(Environment.CurrentDirectory, _FilenameKonfiguration);

    }


    [Serializable]
    public class Darstellung
    {
        private string ZeigeTabelle_bf;
        public string ZeigeTabelle{ get => ZeigeTabelle_bf; set => ZeigeTabelle_bf = value; }

        /// <summary>
        /// The constructor runs Default, so ZeigeTabelle starts as an empty string rather than
        /// null.
        /// </summary>
        public Darstellung()
        {
            Default();
        }

        public void Default()
        {
            ZeigeTabelle = "";
        }

    }
}
