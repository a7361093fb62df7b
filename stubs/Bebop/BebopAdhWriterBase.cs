// Stand-in for the VSA engine's debug-trace writer base (Agilent.SA.InstInterfaces): writes the setup and
// exec steps of engine runs (mediator, measurement, parameters, inputs) as an XML file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace Agilent.SA.InstInterfaces
{
    public class BebopAdhWriterBase : IDisposable
    {
        /// <summary>Writes one value of a registered type.</summary>
        public delegate void WriteMethod(BebopAdhWriterBase writer, string id, object val);

        protected XmlWriter _writer;

        /// <summary>Writers per value type; derived classes add their own.</summary>
        protected Dictionary<Type, WriteMethod> _WriteMethodLUT = new Dictionary<Type, WriteMethod>();

        /// <summary>Mediator -> facade -> batch action, for facades written as one batch exec element.</summary>
        protected Dictionary<string, Dictionary<string, string>> _BATCH_MEDIATOR_LUT =
            new Dictionary<string, Dictionary<string, string>>();

        private readonly string _fileName;
        private int _externalCount;
        private bool _disposed;

        public BebopAdhWriterBase(string filename, string testname = null, string comment = null)
        {
            _fileName = filename;
            string dir = Path.GetDirectoryName(Path.GetFullPath(filename));
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = new UTF8Encoding(false);
            _writer = XmlWriter.Create(filename, settings);
            _writer.WriteStartDocument();
            _writer.WriteStartElement("adh");
            if (testname != null)
            {
                _writer.WriteAttributeString("test", testname);
            }
            if (comment != null)
            {
                _writer.WriteComment(comment);
            }
        }

        #region Steps

        protected void WriteSetup(string mediator, string facade, int facade_idx, IDictionary[] parameters)
        {
            _writer.WriteStartElement("setup");
            WriteActionAttr(mediator, facade, facade_idx, true, null);
            WriteTimeStamp();
            WriteVarSets("parameter", parameters);
            _writer.WriteEndElement();
        }

        protected void WriteExec(string mediator, string facade, int facade_idx, IDictionary[] inputs)
        {
            _writer.WriteStartElement("exec");
            WriteActionAttr(mediator, facade, facade_idx, false, null);
            WriteTimeStamp();
            WriteVarSets("input", inputs);
            _writer.WriteEndElement();
        }

        protected void WriteActionAttr(string mediator, string facade, int facade_idx, bool isSetup, string batch)
        {
            _writer.WriteAttributeString("mediator", mediator ?? string.Empty);
            _writer.WriteAttributeString("facade", facade ?? string.Empty);
            if (facade_idx >= 0)
            {
                _writer.WriteAttributeString("facade_idx", facade_idx.ToString(CultureInfo.InvariantCulture));
            }
            if (batch != null)
            {
                _writer.WriteAttributeString("action", batch);
            }
            else
            {
                _writer.WriteAttributeString("action", isSetup ? "setup" : "go");
            }
        }

        protected void WriteTimeStamp()
        {
            _writer.WriteAttributeString("time", DateTime.Now.ToString("o", CultureInfo.InvariantCulture));
        }

        /// <summary>One element per table (one per carrier), each holding the table's values.</summary>
        protected void WriteVarSets(string name, IDictionary[] sets)
        {
            if (sets == null)
            {
                return;
            }
            for (int i = 0; i < sets.Length; i++)
            {
                _writer.WriteStartElement(name);
                if (sets.Length > 1)
                {
                    _writer.WriteAttributeString("carrier", i.ToString(CultureInfo.InvariantCulture));
                }
                if (sets[i] != null)
                {
                    List<string> keys = new List<string>();
                    foreach (object key in sets[i].Keys)
                    {
                        keys.Add(Convert.ToString(key, CultureInfo.InvariantCulture));
                    }
                    keys.Sort(StringComparer.Ordinal);
                    foreach (string key in keys)
                    {
                        WriteVar(key, sets[i][key]);
                    }
                }
                _writer.WriteEndElement();
            }
        }

        #endregion

        #region Values

        protected void WriteVar(string id, object val)
        {
            if (val == null)
            {
                WriteScalar("null", id, string.Empty);
                return;
            }
            WriteMethod method;
            if (_WriteMethodLUT.TryGetValue(val.GetType(), out method))
            {
                method(this, id, val);
            }
            else if (val is string)
            {
                WriteScalar("string", id, (string)val);
            }
            else if (val is bool)
            {
                WriteScalar("bool", id, ((bool)val) ? "1" : "0");
            }
            else if (val is int || val is short || val is long || val is uint || val is ushort || val is byte)
            {
                WriteScalar("int", id, Convert.ToString(val, CultureInfo.InvariantCulture));
            }
            else if (val is float || val is double)
            {
                WriteScalar("real", id, Convert.ToDouble(val, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (val is Enum)
            {
                WriteScalar("int", id, Convert.ToInt64(val, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            }
            else if (val is IEnumerable<bool>)
            {
                WriteBitVec(id, val);
            }
            else if (val is IEnumerable)
            {
                WriteVec(id, val);
            }
            else
            {
                WriteUnknownParam(id, val.GetType());
            }
        }

        private void WriteScalar(string kind, string id, string value)
        {
            _writer.WriteStartElement(kind);
            _writer.WriteAttributeString("id", id);
            _writer.WriteAttributeString("val", value);
            _writer.WriteEndElement();
        }

        /// <summary>A plain array or sequence of numbers, written as a real vector.</summary>
        protected virtual void WriteVec(string id, object val)
        {
            _writer.WriteStartElement("real_vec");
            _writer.WriteAttributeString("id", id);
            WriteRealVec(val as IEnumerable);
            _writer.WriteEndElement();
        }

        /// <summary>A plain sequence of bools, written as one-bit code words.</summary>
        protected virtual void WriteBitVec(string id, object val)
        {
            IEnumerable<bool> bits = val as IEnumerable<bool>;
            int count = 0;
            if (bits != null)
            {
                foreach (bool b in bits)
                {
                    count++;
                }
            }
            WriteBitVec(bits, id, 1, count);
        }

        protected void WriteBitVec(IEnumerable<bool> bits, string id, int bitPerCode, int numCodes)
        {
            _writer.WriteStartElement("bit_vec");
            _writer.WriteAttributeString("id", id);
            _writer.WriteAttributeString("bits", bitPerCode.ToString(CultureInfo.InvariantCulture));
            _writer.WriteAttributeString("len", numCodes.ToString(CultureInfo.InvariantCulture));
            if (bits != null)
            {
                StringBuilder text = new StringBuilder();
                int n = 0;
                int total = bitPerCode * numCodes;
                foreach (bool b in bits)
                {
                    if (n >= total)
                    {
                        break;
                    }
                    text.Append(b ? '1' : '0');
                    n++;
                    if (n % bitPerCode == 0 && n < total)
                    {
                        text.Append(' ');
                    }
                }
                _writer.WriteString(text.ToString());
            }
            _writer.WriteEndElement();
        }

        protected void WriteRealVec(IEnumerable vec)
        {
            if (vec == null)
            {
                return;
            }
            StringBuilder text = new StringBuilder();
            foreach (object x in vec)
            {
                if (text.Length > 0)
                {
                    text.Append(' ');
                }
                text.Append(Convert.ToDouble(x, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture));
            }
            _writer.WriteString(text.ToString());
        }

        /// <summary>Interleaved I,Q values written as pairs; zerocrossing drops a leading Q.</summary>
        protected void WriteComplexVec(IEnumerable vec, bool zerocrossing)
        {
            if (vec == null)
            {
                return;
            }
            StringBuilder text = new StringBuilder();
            int n = 0;
            foreach (object x in vec)
            {
                if (zerocrossing && n == 0)
                {
                    zerocrossing = false;
                    continue;
                }
                text.Append(n == 0 ? string.Empty : (n % 2 == 0 ? "; " : " "));
                text.Append(Convert.ToDouble(x, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture));
                n++;
            }
            _writer.WriteString(text.ToString());
        }

        /// <summary>A long vector goes to a text file beside the XML file; the element names the file.</summary>
        protected void WriteExternalVec(string id, IEnumerable<float> vec, bool zerocrossing)
        {
            _externalCount++;
            string path = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.txt", _fileName, _externalCount, id);
            int count = 0;
            using (StreamWriter sw = new StreamWriter(path))
            {
                foreach (float x in vec)
                {
                    if (zerocrossing && count == 0)
                    {
                        zerocrossing = false;
                        continue;
                    }
                    sw.WriteLine(x.ToString("R", CultureInfo.InvariantCulture));
                    count++;
                }
            }
            _writer.WriteAttributeString("file", Path.GetFileName(path));
            _writer.WriteAttributeString("count", count.ToString(CultureInfo.InvariantCulture));
        }

        protected void WriteUnknownParam(string id, object what)
        {
            _writer.WriteStartElement("unknown");
            _writer.WriteAttributeString("id", id);
            Type type = what as Type ?? (what == null ? null : what.GetType());
            _writer.WriteAttributeString("type", type == null ? "null" : type.FullName);
            _writer.WriteEndElement();
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            if (disposing && _writer != null)
            {
                _writer.WriteEndElement();
                _writer.WriteEndDocument();
                _writer.Flush();
                _writer.Dispose();
                _writer = null;
            }
        }

        #endregion
    }
}
