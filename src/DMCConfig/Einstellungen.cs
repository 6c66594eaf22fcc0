using System;

namespace DMCConfig
{
    /// <summary>
    /// Keyboard emulation: the dispatcher types the decoded value only when State is "AUS". Suffix
    /// is a blank-separated list of decimal character codes typed after it, e.g. "13".
    /// </summary>
    [Serializable]
    public class Emulation
    {
        private string State_bf;
        private string Suffix_bf;
        public string State { get => State_bf; set => State_bf = value; }
        public string Suffix { get => Suffix_bf; set => Suffix_bf = value; }

        public Emulation()
        {
            Default();
        }

        public void Default()
        {
            State = "";
            Suffix = "";
        }
    }

    /// <summary>
    /// What CNorvatecTrace.StartThread needs: on or off, the folder of the day folders, the file
    /// name, how many days are kept and the level mask.
    /// </summary>
    [Serializable]
    public class CfgTrace
    {
        private bool Aktiv_bf;
        private string Pfad_bf;
        private string Dateiname_bf;
        private long MaxTage_bf;
        private long Level_bf;
        public bool Aktiv { get => Aktiv_bf; set => Aktiv_bf = value; }
        public string Pfad { get => Pfad_bf; set => Pfad_bf = value; }
        public string Dateiname { get => Dateiname_bf; set => Dateiname_bf = value; }
        public long MaxTage { get => MaxTage_bf; set => MaxTage_bf = value; }
        public long Level { get => Level_bf; set => Level_bf = value; }

        public CfgTrace()
        {
            Default();
        }

        public void Default()
        {
            Aktiv = true;
            Pfad = "Trace";
            Dateiname = "Bralavio.trc";
            MaxTage = 15;
            Level = 2147483647L;
        }
    }

    /// <summary>
    /// Port settings for SerialComPort.
    /// </summary>
    [Serializable]
    public class Commport
    {
        private string PortName_bf;
        private int BaudRate_bf;
        public string PortName { get => PortName_bf; set => PortName_bf = value; }
        public int BaudRate { get => BaudRate_bf; set => BaudRate_bf = value; }

        public Commport()
        {
            Default();
        }

        public void Default()
        {
            PortName = "COM1";
            BaudRate = 9600;
        }
    }

    /// <summary>
    /// Web settings: nothing is read from them yet.
    /// </summary>
    [Serializable]
    public class Web
    {
        public Web()
        {
            Default();
        }

        public void Default()
        {
        }
    }
}
