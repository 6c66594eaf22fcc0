/*
 * Turns XML strings into scanner objects. scanndata holds one decoded scan: it reads fixed tags
 * from an XML document by name and turns the space-separated hex text of two of them into byte
 * arrays. XmlReader streams a scanner-list XML and fills caller-supplied Scanner objects in array
 * order, one for each element whose T attribute is in a fixed set. It then copies the text of the
 * tags that follow into that object. Within a call, the last element name, the current scanner and
 * a found flag route each text node to its field.
 */
using System;
using System.Windows.Forms;
using SnapiCs;

namespace DMCSnapi
{
    public class scanndata
    {
        private int _scannerID;
        public int scannerID
        {
            get { return _scannerID; }
            set { _scannerID = value; }
        }

        private string _modelnumber;
        public string modelnumber
        {
            get { return _modelnumber; }
            set { _modelnumber = value; }
        }

        private string _serialnumber;
        public string serialnumber
        {
            get { return _serialnumber; }
            set { _serialnumber = value; }
        }

        private string _GUID;
        public string GUID
        {
            get { return _GUID; }
            set { _GUID = value; }
        }

        private int _datatype;
        public int datatype
        {
            get { return _datatype; }
            set { _datatype = value; }
        }

        private string _datalabel;
        public string datalabel
        {
            get { return _datalabel; }
            set { _datalabel = value; }
        }

        private string _rawdata;
        public string rawdata
        {
            get { return _rawdata; }
            set { _rawdata = value; }
        }


        private string _strXml;
        public string strXml
        {
            get { return _strXml; }
            set { _strXml = value; }
        }


        private byte[] _aryDataLabel;
        public byte[] aryDataLabel
        {
            get { return _aryDataLabel; }
            set { _aryDataLabel = value; }
        }


        private byte[] _aryRawData;
        public byte[] aryRawData
        {
            get { return _aryRawData; }
            set { _aryRawData = value; }
        }

        private CodeTypes _codeType;
        public CodeTypes codeType
        {
            get { return _codeType; }
            set { _codeType = value; }
        }

        public scanndata()
        {
            Clear();
        }



        /// <summary>
        /// Snapi2Obj starts with Clear, so a string that fails to parse still leaves every field at
        /// its default.
        /// </summary>
        public scanndata(string strXml)
        {
            Snapi2Obj(strXml);
        }



        /// <summary>
        /// These are the defaults a failed or partial parse leaves behind: -1 for the numbers,
        /// empty strings, null arrays and CodeTypes.Unknown.
        /// </summary>
        public void Clear()
        {
            scannerID = -1;
            modelnumber = string.Empty;
            serialnumber = string.Empty;
            GUID = string.Empty;
            datatype = -1;
            datalabel = string.Empty;
            rawdata = string.Empty;
            strXml = string.Empty;
            aryDataLabel = null;
            aryRawData = null;
            codeType = CodeTypes.Unknown;
        }



        /// <summary>
        /// A missing tag makes Item(0) return null, and the exception it raises is caught. Fields
        /// read before the failure keep their values, and later ones keep the Clear defaults.
        /// Returns this, so the call can be chained after construction.
        /// </summary>
        public scanndata Snapi2Obj(string strXml)
        {
            Clear();
            // Stored before the try block, so the raw input is kept even when parsing fails.
            this.strXml = strXml;
            try
            {
                System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
                xml.LoadXml(strXml);
                // Empty text yields 0 rather than the -1 set by Clear. Non-numeric text throws,
                // which ends parsing inside the try.
                scannerID = !string.IsNullOrEmpty(xml.DocumentElement.GetElementsByTagName("scannerID").Item(0).InnerText.ToString()) ? Convert.ToInt32(xml.DocumentElement.GetElementsByTagName("scannerID").Item(0).InnerText.ToString()) : 0;
                modelnumber = xml.DocumentElement.GetElementsByTagName("modelnumber").Item(0).InnerText;
                serialnumber = xml.DocumentElement.GetElementsByTagName("serialnumber").Item(0).InnerText;
                GUID = xml.DocumentElement.GetElementsByTagName("GUID").Item(0).InnerText;
                datatype = !string.IsNullOrEmpty(xml.DocumentElement.GetElementsByTagName("datatype").Item(0).InnerText.ToString()) ? Convert.ToInt32(xml.DocumentElement.GetElementsByTagName("datatype").Item(0).InnerText.ToString()) : 0;
                datalabel = xml.DocumentElement.GetElementsByTagName("datalabel").Item(0).InnerText;
                rawdata = xml.DocumentElement.GetElementsByTagName("rawdata").Item(0).InnerText;
                // A malformed hex token throws here, so codeType then stays Unknown even though
                // the text fields are already set.
                aryDataLabel = GetBytes(datalabel);
                aryRawData = GetBytes(rawdata);

                // The numeric value goes through its string form, so datatype 3 is parsed from
                // "3". codeType changes only when the parse succeeds.
                if (CodeTypes.TryParse(datatype.ToString(), out CodeTypes type))
                {
                    codeType = type;
                }
            }
            catch (System.Exception)
            {

            }
            return this;
        }



        /// <summary>
        /// Splits on single spaces and reads each token as base 16, so "0A 1b" gives {0x0A, 0x1B}.
        /// An empty or whitespace-only string gives null rather than an empty array.
        /// </summary>
        private byte[] GetBytes(string strhex)
        {
            byte[] aryByte = null;
            if (!string.IsNullOrEmpty(strhex.Trim()))
            {
                string[] strBtyes = strhex.Split(' ');
                aryByte = new byte[strBtyes.Length];
                for (int i = 0; i < strBtyes.Length; i++)
                {
                    aryByte[i] = Convert.ToByte(strBtyes[i], 16);
                }
            }

            return aryByte;
        }
    }


    internal class XmlReader
    {

        /// <summary>
        /// nTotal is only checked against 1. How many objects get filled depends on arScanner's
        /// length. nScannerCount counts only the non-null slots that were filled.
        /// </summary>
        public void ReadXmlString_GetScanners(string strXml, Scanner[] arScanner, int nTotal, out int nScannerCount)
        {
            Scanner scanner = null;
            string strTagType = "";
            string strType = "";

            nScannerCount = 0;
            int nMatchScanner = 0;
            bool bFoundScanner = false;

            // A zero or negative total, or no XML, returns with nScannerCount at 0 and no array
            // element touched.
            if (1 > nTotal || string.IsNullOrEmpty(strXml))
            {
                return;
            }

            try
            {
                System.Xml.XmlTextReader textReader = new System.Xml.XmlTextReader(new System.IO.StringReader(strXml));
                textReader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
                // With a null resolver, external resources referenced by the XML are not fetched.
                textReader.XmlResolver = null;

                while (textReader.Read())
                {
                    switch (textReader.NodeType)
                    {
                        case System.Xml.XmlNodeType.Element:

                            // Kept so the text node that follows can be routed to the field named
                            // by this element.
                            strTagType = textReader.Name;

                            if ("Status" == strTagType) // If Status, No Scanner Found.
                            {
                                bFoundScanner = false;
                            }

                            string strAttribute = textReader.GetAttribute("T");

                            // Each matching element takes the next array slot in order. Once the
                            // array is used up, further matches take no slot.
                            if (textReader.HasAttributes && ("45" == strAttribute || "85" == strAttribute || "58" == strAttribute || "24" == strAttribute || "2b" == strAttribute || "35" == strAttribute || "2e" == strAttribute || "ce" == strAttribute || "84" == strAttribute || "9d" == strAttribute)) // Find Scanner
                            {
                                if (arScanner.GetLength(0) > nMatchScanner)
                                {
                                    bFoundScanner = true;
                                    scanner = (Scanner)arScanner.GetValue(nMatchScanner++);
                                    // A null slot still uses up its index but is not counted. Text
                                    // for it is then dropped, because scanner is null.
                                    if (scanner != null)
                                    {
                                        scanner.ClearValues();           // Clear first
                                        nScannerCount++;          // Increase counter of scanner.
                                        scanner.SCANNERTYPE = strAttribute;
                                    }
                                }
                            }
                            break;

                        case System.Xml.XmlNodeType.Text:

                            // Text is only stored after a matching element and before any Status
                            // element.
                            if (bFoundScanner && scanner != null)
                            {
                                strType = textReader.Value;

                                // Names must match exactly, with the leading dot. Other tags' text
                                // is ignored.
                                switch (strTagType)
                                {
                                    case ".SCANNERID":      scanner.SCANNERID = strType;                break;
                                    case ".SERIALNO":       scanner.SERIALNO = strType;                 break;
                                    case ".MODELNO":        scanner.MODELNO = strType;                  break;
                                    case ".GUID":           scanner.GUID = strType;                     break;
                                    case ".PORT":           scanner.PORT = strType;                     break;
                                    case ".FIRMWAREVER":    scanner.SCANNERFIRMWARE = strType;          break;
                                    case ".MFGDATE":        scanner.SCANNERMNFDATE = strType;           break;
                                }
                            }
                            break;
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any parse error is shown in a message box. Objects filled before the error keep
                // their values, and nScannerCount reflects them.
                MessageBox.Show(e.ToString());
            }
        }

    }
}
