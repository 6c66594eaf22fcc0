/*
 * Finds satellite resource assemblies named "<App>.<culture>.resources.dll" in the executable's
 * folder and describes each one as a ResObjApp. GetRessourceFileName picks one of them by culture
 * name. GetRessource reads a string from a ResourceSet and falls back to a given default.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Windows.Forms;

namespace CalriZa
{
    public class Globalization
    {

        public ResObjApp[] GetResourcesNames(string AppName)
        {
            ArrayList lstRes = new ArrayList(10);
            String[] AppFiles = new string[0];
            ResObjApp[] aryAppRes = new ResObjApp[0];

            // Removes AppName from the full executable path to get the folder. For example,
            // "C:\App\Bralavio.exe" with AppName "Bralavio.exe" gives "C:\App\". Every occurrence
            // of AppName is removed, not only the last one.
            string RelativeSearchPath = (System.Windows.Forms.Application.ExecutablePath.Replace(AppName, ""));
            string exeWithoutPath = Path.GetFileNameWithoutExtension(AppName);
            try
            {
                AppFiles = Directory.GetFiles(RelativeSearchPath, "*.*.resources.dll"); // Beispiel Bralavio.de.resources.dll
                for (int i = 0; i < AppFiles.Length; i++)
                {
                    // Only the file name is split, e.g. "Bralavio.de.resources" into three parts.
                    string[] splitFileName = Path.GetFileNameWithoutExtension(AppFiles[i]).Split(new char[] { '.' });
                    // Only names with exactly three dot-separated parts that start with the
                    // application name are kept.
                    if ((splitFileName.Length == 3) && (Path.GetFileNameWithoutExtension(AppFiles[i]).StartsWith(exeWithoutPath)))
                    {
                        // If the CultureInfo constructor throws, the outer catch ends the whole
                        // scan; files already added are kept.
                        CultureInfo ci = new CultureInfo(splitFileName[1]);
                        ResObjApp aF = new ResObjApp();
                        aF.Text4Choice = ci.EnglishName.ToString();  // Bralavio.de.resources.dll Endung - de ist das Resource-Dll
                        aF.CultureName = splitFileName[1];
                        aF.FileName = AppFiles[i];
                        lstRes.Add(aF);
                    }
                }
            }
            catch (Exception)
            {
            }

            // Copies the list into a typed array; if nothing matched, the array is empty rather
            // than null.
            aryAppRes = new ResObjApp[lstRes.Count];
            for(int i=0;i<lstRes.Count;i++)
            {
                ResObjApp aF = new ResObjApp();
                aF = (ResObjApp)lstRes[i];
                aryAppRes[i] = aF;
            }
            return (aryAppRes);
        }

        /// <summary>
        /// Compares culture names case-insensitively, and the first matching file wins. With no
        /// match it returns false and ResFileName stays "".
        /// </summary>
        public bool GetRessourceFileName(string GlobId, out string ResFileName, string AppName)
        {
            bool brc = false;
            ResFileName = "";
            try
            {
                ResObjApp[] aryRes = GetResourcesNames(AppName);
                foreach (ResObjApp anyRes in aryRes)
                {
                    if (GlobId.ToLower() == anyRes.CultureName.ToLower())
                    {
                        ResFileName = anyRes.FileName;
                        brc = true;
                        break;
                    }
                }
            }
            catch
            {
            }
            return (brc);
        }

        /// <summary>
        /// The lookup key is MaskNo and ItemRes joined by an underscore, e.g. "F1" and "Title" give
        /// "F1_Title". A null set, a missing key or a lookup exception returns strItemDefault.
        /// </summary>
        public string GetRessource(ResourceSet rs, string MaskNo, string ItemRes, string strItemDefault)
        {
            String strItem =  strItemDefault;
            if (rs != null) {
                try
                {
                    string rsString = rs.GetString(MaskNo + "_" + ItemRes);
                    if (rsString != null) strItem = rsString;
                }
                catch { }
            }
            return (strItem);
        }

    }
    /// <summary>
    /// The constructor sets all three fields to empty strings, so a new instance has no null
    /// fields.
    /// </summary>
    public class ResObjApp
    {
        public string Text4Choice;
        public string CultureName;
        public string FileName;

        public ResObjApp()
        {
            this.Text4Choice = "";
            this.CultureName = "";
            this.FileName = "";
        }
    }
}
