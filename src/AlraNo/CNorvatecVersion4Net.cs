/*
 * CVersion reads a file's version resource with FileVersionInfo and stores the selected fields in
 * an AssemblyInformation object. Callers then read that object through CurrentAssemblyInfo.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace AlraNo
{
    public class CVersion
    {
        private string _errMsg;
        private AssemblyInformation _info;
        private List<AssemblyInformation> _lstReferences;

        public string ErrorMessage
        {
            get { return _errMsg; }
        }

        public AssemblyInformation CurrentAssemblyInfo
        {
            get { return _info; }
        }

        public List<AssemblyInformation> ReferenceAssembly
        {
            get { return _lstReferences; }
        }

        public CVersion()
        {
        }

        /// <summary>
        /// Returns true only when the file exists and its version info was read. If the file is
        /// missing or reading throws, it returns false and leaves _info as it was, which is null
        /// before the first success.
        /// </summary>
        public bool GetVersionFile(string fileName)
        {
            bool bReturn = false;
            try {
                if (File.Exists(fileName))
                {
                    FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(fileName);
                    _info = new AssemblyInformation();
                    // Name comes from the original file name, Version from the product version
                    // rather than the file version, and FullName from the product name.
                    _info.Name = myFileVersionInfo.OriginalFilename;
                    _info.Version = myFileVersionInfo.ProductVersion;
                    _info.FullName = myFileVersionInfo.ProductName;
                    bReturn = true;
                }
            }
            catch(Exception )
            {
                bReturn = false;
            }
            return (bReturn);
        }
    }

    /// <summary>
    /// A plain holder with three string properties and no validation; any of them may be null.
    /// </summary>
    public class AssemblyInformation
    {
        private string _name;
        private string _ver;
        private string _fullName;

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            get {  return _name; }
            set {  _name = value; }
        }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        public string Version
        {
            get { return _ver; }
            set { _ver = value; }
        }

        /// <summary>
        /// Gets or sets the full name.
        /// </summary>
        public string FullName
        {
            get { return _fullName; }
            set { _fullName = value; }
        }
    }
}
