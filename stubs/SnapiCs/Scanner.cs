// Stand-in for the SnapiCs library (scanner record and code types of the SNAPI scanner SDK),
// which is not available here. Only the members the program uses.
namespace SnapiCs
{
    /// <summary>
    /// The values of one scanner as the driver lists them.
    /// </summary>
    public class Scanner
    {
        public string SCANNERTYPE { get; set; }
        public string SCANNERID { get; set; }
        public string SERIALNO { get; set; }
        public string MODELNO { get; set; }
        public string GUID { get; set; }
        public string PORT { get; set; }
        public string SCANNERFIRMWARE { get; set; }
        public string SCANNERMNFDATE { get; set; }

        public void ClearValues()
        {
            SCANNERTYPE = SCANNERID = SERIALNO = MODELNO = GUID = PORT = SCANNERFIRMWARE = SCANNERMNFDATE = string.Empty;
        }
    }

    /// <summary>
    /// Code types of a scan's datatype; a number without a name stays as it is.
    /// </summary>
    public enum CodeTypes
    {
        Unknown
    }
}
