using Agilent.Common.MemoryManager;
using Agilent.SA.Utils;
using System;
using System.IO;


namespace Agilent.SA.MAC
{
    internal class IQFileReader
    {
        private System.IO.BinaryReader m_br;
        private System.IO.BinaryReader m_brQ;

        private bool m_isValid;
        private readonly bool m_isSeparated;
        private readonly LteCevmMac.BerFileFormatType m_fileType;

        private IQFileReader.StreamTokenReader m_sr;
        private IQFileReader.StreamTokenReader m_srQ;

        private long previousPoint = -1;
        private int previousLength = -1;

        internal string ErrorMsg = string.Empty;

        const float SHORT_SCALE_FACTOR = 1f / (1 << 15);


        internal IQFileReader(string filename, string Qfilename, bool isSeparated, LteCevmMac.BerFileFormatType fileType)
        {
            this.m_fileType = fileType;
            this.m_isSeparated = isSeparated;
            m_isValid = true;
            if (!File.Exists(filename))
            {
                m_isValid = false;
            }
            if (isSeparated)
            {
                if (!File.Exists(Qfilename))
                {
                    m_isValid = false;
                }
            }

            if (this.m_isValid)
            {
                if (this.m_fileType != LteCevmMac.BerFileFormatType.BIN_SHORT &&
                    this.m_fileType != LteCevmMac.BerFileFormatType.BIN_FLOAT &&
                    this.m_fileType != LteCevmMac.BerFileFormatType.BIN_DOUBLE)
                {
                    try
                    {
                        this.m_sr = new IQFileReader.StreamTokenReader(filename, this.m_isSeparated);
                        this.m_isValid = this.m_sr.IsValid;
                        if (this.m_isSeparated)
                        {
                            this.m_srQ = new IQFileReader.StreamTokenReader(Qfilename, this.m_isSeparated);
                            m_isValid = m_isValid && this.m_srQ.IsValid;
                        }
                    }
                    catch (System.Exception e)
                    {
                        this.HandleException(e);
                        this.m_isValid = false;
                        if (this.m_srQ != null)
                        {
                            this.m_srQ.Close();
                            this.m_srQ = null;
                        }
                        if (this.m_sr != null)
                        {
                            this.m_sr.Close();
                            this.m_sr = null;
                        }
                    }
                }
                else
                {
                    try
                    {
                        this.m_br = new System.IO.BinaryReader( System.IO.File.OpenRead(filename));
                        if (this.m_br == null)
                        {
                            this.m_isValid = false;
                        }
                        if (this.m_isSeparated)
                        {
                            this.m_brQ =new BinaryReader(File.OpenRead((Qfilename)));
                            if (this.m_brQ == null)
                            {
                                this.m_isValid = false;
                            }
                        }
                    }
                    catch (System.Exception e)
                    {
                        this.HandleException(e);
                        this.m_isValid = false;
                        if (this.m_brQ != null)
                        {
                            this.m_brQ.Close();
                            this.m_brQ = null;
                        }
                        if (this.m_br != null)
                        {
                            this.m_br.Close();
                            this.m_br = null;
                        }
                    }
                }
            }

        }

        // Close the files
        internal void Close()
        {
            if (this.m_srQ != null)
            {
                this.m_srQ.Close();
                this.m_srQ = null;
            }

            if (this.m_brQ != null)
            {
                this.m_brQ.Close();
                this.m_brQ = null;
            }

            if (this.m_sr != null)
            {
                this.m_sr.Close();
                this.m_sr = null;
            }

            if (this.m_br != null)
            {
                this.m_br.Close();
                this.m_br = null;
            }
        }    
    

        internal bool SetSequence(ref ArraySegmentEx<float> output, long startPoint, int length)
        {
            if (!m_isValid)
                return false;

            if (this.previousPoint < 0)	
            {	// first buffer
                if (startPoint > 0)		
                {	// skip the samples before startPoint
                    m_isValid = WasteSamples(startPoint);
                }
                if (m_isValid)
                    m_isValid = SetSequenceElem(ref output, length, 0);	
            }
            else if (previousPoint <= startPoint && startPoint <= previousPoint + previousLength)
            {	// previous buffer contain this buffer
                int preLength = (int)(previousPoint + previousLength - startPoint);
                int preOffset = (int)(startPoint - previousPoint);
                if (preOffset > 0)
                {
                    output.CopyTo<float>((IArraySegmentEx<float>)output, preOffset * 2, 0, preLength * 2);
                }
                int curLength = length - preLength;
                if (curLength > 0)
                {
                    m_isValid = SetSequenceElem(ref output, curLength, preLength * 2);
                }
                else
                {
                    output.Resize(preLength * 2);
                    length = preLength;
                }
            }
            else if (previousPoint + previousLength < startPoint)
            {
                long skipLength = startPoint - (previousPoint + previousLength);
                if (WasteSamples(skipLength))
                {
                    m_isValid = SetSequenceElem(ref output, length, 0);
                }
            }
            else
            {
                m_isValid = false;
            }

            previousPoint = startPoint;
            previousLength = length;

            return m_isValid;
        }

        private bool SetSequenceElem(ref ArraySegmentEx<float> output, int length, int outputOffset)
        {
            if (!m_isValid)
                return false;
            int i = 0;

            output.Resize(outputOffset + length * 2);
            switch (this.m_fileType)
            {
                case LteCevmMac.BerFileFormatType.TXT:
                case LteCevmMac.BerFileFormatType.CSV:
                case LteCevmMac.BerFileFormatType.ASCII:
                default:
                    if (this.m_sr.IsValid)
                    {
                        if (!this.m_isSeparated)
                        {
                            i = 0;
                            while (i < length)
                            {
                                double iValue = this.m_sr.GetNextValue();
                                if (double.IsNaN(iValue))
                                {
                                    break;
                                }
                                double qValue = this.m_sr.GetNextValue();
                                if (double.IsNaN(qValue))
                                {
                                    break;
                                }
                                output[outputOffset++] = (float)iValue;
                                output[outputOffset++] = (float)qValue;
                                i++;                           
                            }
                        }
                        else if (this.m_srQ.IsValid)
                        {
                            i = 0;
                            while (i < length )
                            {
                                double iValue = this.m_sr.GetNextValue();
                                if (double.IsNaN(iValue))
                                {
                                    break;
                                }
                                double qValue = this.m_srQ.GetNextValue();
                                if (double.IsNaN(qValue))
                                {
                                    break;
                                }
                                output[outputOffset++] = (float)iValue;
                                output[outputOffset++] = (float)qValue;
                                i++;
                            }
                        }
                    }
                    break;
                case LteCevmMac.BerFileFormatType.BIN_SHORT:
                    if (this.m_br != null)
                    {
                        try
                        {
                            if (!this.m_isSeparated)
                            {
                                for (i = 0; i < length; i++)
                                {
                                    output[outputOffset++] = (this.m_br.ReadInt16()) * SHORT_SCALE_FACTOR;
                                    output[outputOffset++] = (this.m_br.ReadInt16()) * SHORT_SCALE_FACTOR;
                                }
                            }
                            else if (this.m_brQ != null)
                            {
                                for (i = 0; i < length; i++)
                                {
                                    output[outputOffset++] = (this.m_br.ReadInt16()) * SHORT_SCALE_FACTOR;
                                    output[outputOffset++] = (this.m_brQ.ReadInt16()) * SHORT_SCALE_FACTOR;
                                }
                            }
                        }
                        catch (System.IO.EndOfStreamException)
                        {
                            // not assert this error
                        }
                    }
                    break;
                case LteCevmMac.BerFileFormatType.BIN_FLOAT:
                    if (this.m_br != null)
                    {
                        try
                        {
                            if (!this.m_isSeparated)
                            {
                                for (i = 0; i < length; i++)
                                {
                                    output[outputOffset++] = this.m_br.ReadSingle();
                                    output[outputOffset++] = this.m_br.ReadSingle();
                                }
                            }
                            else if (this.m_brQ != null)
                            {
                                for (i = 0; i < length; i++)
                                {
                                    output[outputOffset++] = this.m_br.ReadSingle();
                                    output[outputOffset++] = this.m_brQ.ReadSingle();
                                }
                            }
                        }
                        catch (System.IO.EndOfStreamException)
                        {
                        }
                    }
                    break;
                case LteCevmMac.BerFileFormatType.BIN_DOUBLE:
                    if (this.m_br != null)
                    {
                        try
                        {
                            if (!this.m_isSeparated)
                            {
                                for (i = 0; i < length; i++)
                                {
                                    output[outputOffset++] = (float)this.m_br.ReadDouble();
                                    output[outputOffset++] = (float)this.m_br.ReadDouble();
                                }
                            }
                            else if (this.m_brQ != null)
                            {
                                for (i = 0; i < length; i++)
                                {
                                    output[outputOffset++] = (float)this.m_br.ReadDouble();
                                    output[outputOffset++] = (float)this.m_brQ.ReadDouble();
                                }
                            }
                        }
                        catch (System.IO.EndOfStreamException)
                        {
                        }
                    }
                    break;
            }

            if (i != length)
            {
                m_isValid = false;
            }
            return m_isValid;
        }


        private bool WasteSamples(long length)
        {
            if (!m_isValid)
                return false;
            long i = 0;
            switch (this.m_fileType )
            {
                case LteCevmMac.BerFileFormatType.TXT:
                case LteCevmMac.BerFileFormatType.CSV:
                case LteCevmMac.BerFileFormatType.ASCII:
                default:
                    if (this.m_sr.IsValid)
                    {
                        if (!this.m_isSeparated)
                        {
                            for (i = 0L; i < length; i += 1L)
                            {
                                double sample = this.m_sr.GetNextValue();
                                if (double.IsNaN(sample))
                                {
                                    break;
                                }
                                sample = this.m_sr.GetNextValue();
                                if (double.IsNaN(sample))
                                {
                                    break;
                                }
                            }
                        }
                        else if (this.m_srQ.IsValid)
                        {
                            for (i = 0L; i < length; i += 1L)
                            {
                                double sample = this.m_sr.GetNextValue();
                                if (double.IsNaN(sample))
                                {
                                    break;
                                }
                                sample = this.m_srQ.GetNextValue();
                                if (double.IsNaN(sample))
                                {
                                    break;
                                }
                            }
                        }
                    }
                    break;
                case LteCevmMac.BerFileFormatType.BIN_SHORT:
                    if (this.m_br != null)
                    {
                        try
                        {
                            if (!this.m_isSeparated)
                            {
                                for (i = 0L; i < length; i += 1L)
                                {
                                    this.m_br.ReadInt16();
                                    this.m_br.ReadInt16();
                                }
                            }
                            else if (this.m_brQ != null)
                            {
                                for (i = 0L; i < length; i += 1L)
                                {
                                    this.m_br.ReadInt16();
                                    this.m_brQ.ReadInt16();
                                }
                            }
                        }
                        catch (System.IO.EndOfStreamException)
                        {
                        }
                    }
                    break;
                case LteCevmMac.BerFileFormatType.BIN_FLOAT:
                    if (this.m_br != null)
                    {
                        try
                        {
                            if (!this.m_isSeparated)
                            {
                                for (i = 0L; i < length; i += 1L)
                                {
                                    this.m_br.ReadSingle();
                                    this.m_br.ReadSingle();
                                }
                            }
                            else if (this.m_brQ != null)
                            {
                                for (i = 0L; i < length; i += 1L)
                                {
                                    this.m_br.ReadSingle();
                                    this.m_brQ.ReadSingle();
                                }
                            }
                        }
                        catch (System.IO.EndOfStreamException)
                        {
                        }
                    }
                    break;
                case LteCevmMac.BerFileFormatType.BIN_DOUBLE:
                    if (this.m_br != null)
                    {
                        try
                        {
                            if (!this.m_isSeparated)
                            {
                                for (i = 0L; i < length; i += 1L)
                                {
                                    this.m_br.ReadDouble();
                                    this.m_br.ReadDouble();
                                }
                            }
                            else if (this.m_brQ != null)
                            {
                                for (i = 0L; i < length; i += 1L)
                                {
                                    this.m_br.ReadDouble();
                                    this.m_brQ.ReadDouble();
                                }
                            }
                        }
                        catch (System.IO.EndOfStreamException)
                        {
                        }
                    }
                    break;
            }
            if (i != length)
            {
                m_isValid = false;
            }
            return m_isValid;
        }        

        private void HandleException(System.Exception ex)
        {
            if (ex is System.IO.IOException)
            {
                ErrorMsg = ex.Message;
            }
            else
            {
                AssertUtil.DebugAssert("IQFileReader", false, ex.Message, ex.StackTrace);
            }
        }


        internal class StreamTokenReader
        {
            private readonly StreamReader m_sr;
            private readonly int m_minTokenLength;
            private string[] m_Token;
            private int m_tokenResidue;
            private bool m_isValid = true;

            internal bool IsValid
            {
                get { return m_isValid; }
            }

            internal StreamTokenReader(string filename, bool isSepearated)
            {
                this.m_minTokenLength = isSepearated ? 1 : 2;

                if (!File.Exists(filename))
                {
                    m_isValid = false;
                    return;
                }
                m_sr = new StreamReader(filename);
                if (this.m_sr == null)
                {
                    this.m_isValid = false;
                }
            }

            internal void Close()
            {
                if (this.m_sr != null)
                {
                    this.m_sr.Close();
                }
            }

            internal double GetNextValue()
            {
                if (!m_isValid)
                {
                    return double.NaN;
                }

                double result = double.NaN;

                if (!m_sr.EndOfStream)
                {
                    while (!(m_sr.EndOfStream))
                    {
                         if (this.m_tokenResidue == 0)
                            {
                                this.m_Token = GetToken(this.m_sr);
                                if (this.m_Token == null)
                                {
                                    this.m_tokenResidue = 0;
                                    break;
                                }
                                if (this.m_Token.Length < this.m_minTokenLength)
                                {
                                    continue;
                                }
                                this.m_tokenResidue = this.m_Token.Length;
                            }
                            try
                            {
                                result = Convert.ToDouble(this.m_Token[this.m_Token.Length - this.m_tokenResidue]);
                                this.m_tokenResidue--;
                            }
                            catch
                            {
                                this.m_tokenResidue = 0;
                                continue;
                            }
                            break;
                    }
                    return result;
                }
                if (this.m_tokenResidue > 0 && this.m_Token != null)
                {
                    try
                    {
                        result = Convert.ToDouble(this.m_Token[this.m_Token.Length - this.m_tokenResidue]);
                        this.m_tokenResidue--;
                    }
                    catch
                    {
                        this.m_tokenResidue = 0;
                    }
                }
                if (double.IsNaN(result))
                {
                    m_isValid = false;
                }
                return result;              
            }

            /// <summary> Get Token of a line </summary>
            private string[] GetToken(System.IO.StreamReader sr)
            {
                char[] delimiter = new char[]{'\t', ' ', ','};
                string[] tokens_ = null;

                while (!sr.EndOfStream)
                {
                    string line = sr.ReadLine().Trim();

                    if (!line.StartsWith("#") && line != "")
                    {
                        tokens_ = line.Split(delimiter, System.StringSplitOptions.RemoveEmptyEntries);
                        break;
                    }
                }

                return tokens_;
            }
        }
    }
}
