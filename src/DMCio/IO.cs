/*
 * Saves and loads any XML-serializable type to and from a file with XmlSerializer, reporting
 * success as a bool. Exceptions are caught and discarded, and the file stream is closed in finally
 * either way.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace DMCio
{

    public class IO
    {
        public static bool Write<T>(T objXml, string Filename)
        {
            bool bRes = false;
            TextWriter txtWriter = null;
            try
            {
                // StreamWriter creates the file or overwrites an existing one.
                txtWriter = new StreamWriter(Filename);
                XmlSerializer xsWriter = new XmlSerializer(typeof(T));
                xsWriter.Serialize(txtWriter, objXml);
                bRes = true;
            }
            catch (Exception ex)
            {
                string.Concat(ex.Message, ex.StackTrace);
            }
            finally
            {
                if (txtWriter != null) txtWriter.Close();
            }
            return bRes;
        }

        public static bool Read<T>(out T objXml, string Filename)
        {
            bool bRes = false;
            objXml = default(T);
            StreamReader strr = null;
            try
            {
                strr = new StreamReader(Filename);
                // With no XmlResolver, external resources the XML refers to are not fetched.
                XmlReader xmlr = new XmlTextReader(strr) { XmlResolver = null };
                XmlSerializer mySerailizer = new XmlSerializer(typeof(T));
                // If the root element does not match T, Read returns false and objXml stays at its
                // default.
                if (mySerailizer.CanDeserialize(xmlr))
                {
                    objXml = (T)mySerailizer.Deserialize(xmlr);
                    bRes = true;
                }
            }
            catch (Exception ex)
            {
                string.Concat(ex.Message, ex.StackTrace);
            }
            finally
            {
                if (strr != null) strr.Close();
            }
            return bRes;
        }
    }

}
