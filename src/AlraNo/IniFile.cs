/*
 * Reads and writes single key values in the INI file at path, through the Win32 profile-string
 * functions in kernel32.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace AlraNo
{
    public class IniFile
    {
        public string path;

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        public IniFile(string INIPath)
        {
            path = INIPath;
        }
        /// <summary>
        /// The API's return value is discarded, so the caller gets no result from the write.
        /// </summary>
        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, this.path);
        }

        /// <summary>
        /// The buffer holds 255 characters, and the API cuts longer values to fit it. A missing
        /// section or key yields the default "".
        /// </summary>
        public string IniReadValue(string Section, string Key)
        {
            StringBuilder temp = new StringBuilder(255);
            int i = GetPrivateProfileString(Section, Key, "", temp, 255, this.path);
            return temp.ToString();
        }
    }
}
