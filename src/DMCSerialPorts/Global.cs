namespace DMCSerialPorts
{
    public static class Global
    {
        /// <summary>
        /// Line end bytes that SerialComPort strips from the end of a scan.
        /// </summary>
        public enum CRLF : byte
        {
            LF = 0x0A,
            CR = 0x0D
        }
    }
}
