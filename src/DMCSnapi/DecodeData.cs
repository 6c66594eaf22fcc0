using System;

namespace DMCSnapi
{
    /// <summary>
    /// One decoded code out of a document-capture message: its code type and its bytes.
    /// </summary>
    public class DecodeData : EventArgs
    {
        public enum CodeTypes
        {
            SignatureCapture
        }

        private CodeTypes m_codeType;
        private byte[] m_rawData;

        public DecodeData(CodeTypes codeType, byte[] rawData)
        {
            m_codeType = codeType;
            m_rawData = rawData;
        }

        public CodeTypes CodeType
        {
            get { return m_codeType; }
        }

        public byte[] RawData
        {
            get { return m_rawData; }
        }
    }
}
