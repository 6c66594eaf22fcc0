/*
 * Reads four bytes at offset 136 from the start of a file as a little-endian count of seconds
 * since 1970-01-01. It returns that moment, shifted by the current local UTC offset, as a string.
 */
using System;
using System.IO;

namespace AlraNo
{
    public class NorvatecExeTs
    {
        /// <summary>
        /// Ermittelt die Timestamp von Executable - muss Visual C++ - is gelinkte vrs. sein!
        /// </summary>
        public string GetExeTimeStamp(string FNameExe)
        {
            // Convenience overload that discards the computed DateTime.
            DateTime dtCreate = new DateTime();
            
            return(GetExeTimeStamp(FNameExe,ref dtCreate));
        }
        
        /// <summary>
        /// If opening or reading fails, the string falls back to the current time and dtCreate
        /// keeps its incoming value.
        /// </summary>
        public string GetExeTimeStamp(string FNameExe, ref DateTime dtCreate)
        {
            byte[] bData = new byte[4];
            long seconds = 0;

            FileStream fileStream = null;
            string dateTime = System.DateTime.Now.ToString();
            try
            {
                fileStream = new FileStream(FNameExe, FileMode.Open, FileAccess.Read, FileShare.Read);

                // A new stream starts at position 0, so seeking from Current lands at absolute
                // offset 136.
                fileStream.Seek(136, SeekOrigin.Current);
                fileStream.Read(bData, 0, 4);
                // Little-endian assembly: bytes 01 02 00 00 give 1 + 2×256 = 513 seconds, which is
                // 1970-01-01 00:08:33.
                seconds = bData[0];
                seconds += ((long)bData[1] << 8);
                seconds += ((long)bData[2] << 16);
                seconds += ((long)bData[3] << 24);
                DateTime d = new System.DateTime(1970, 1, 1).AddSeconds(seconds);
                dtCreate = d;
                // Treats the stored value as UTC and adds the machine's present local offset, not
                // the offset that applied at that date.
                dateTime = (d.AddMinutes((System.DateTime.Now - System.DateTime.UtcNow).TotalMinutes)).ToString();

            }
            catch (Exception)
            {
            }
            finally
            {
                if (fileStream != null) fileStream.Close();
            }

            // Drops the last three characters, which removes ":ss" when the culture's time format
            // ends in two-digit seconds, e.g. "01.01.1970 00:08:33" becomes "01.01.1970 00:08".
            dateTime = dateTime.Remove(dateTime.Length - 3, 3);

            return (dateTime);
        }
    }
}
