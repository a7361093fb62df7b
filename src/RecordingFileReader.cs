/*
 * Reads a recorded capture file laid out as a 16-byte header followed by three length-prefixed
 * blocks: named double values, segment tags, and interleaved I/Q float samples. Each public
 * instance read opens the file under the shared lock object, seeks to the start and skips the
 * earlier blocks using their Int64 byte-length prefixes, so no read depends on an earlier one. The
 * static helpers take an already open reader, so callers can walk the same layout themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Agilent.Common.MemoryManager;
using Agilent.SA.Types;
using Agilent.SAPhysics.IQPairs;

namespace Agilent.SA.MAC
{
    public class RecordingFileReader
    {
        /// <summary>
        /// Every instance read locks on this object for its whole open, read and close.
        /// </summary>
        private readonly object _lockObject;

        public string Filename { get; private set; }

        public double SampleInterval { get; set; }

        public RecordingFileReader(string filename, object lockObject)
        {
            Filename = filename;
            _lockObject = lockObject;
        }

        public SegmentedCaptureTagBuffer[] ReadSegmentInfo()
        {
            lock (_lockObject)
            {
                using (BinaryReader reader = Open())
                {
                    return ReadSegmentInfo(reader);
                }
            }
        }

        public static SegmentedCaptureTagBuffer[] ReadSegmentInfo(BinaryReader reader)
        {
            reader.BaseStream.Seek(0, SeekOrigin.Begin);

            SkipHeader(reader);
            SkipMiscItems(reader);

            // The block's byte length is divided by 24 because each entry is three Int64 values:
            // start sample, end sample and trigger time. The first two are narrowed to int.
            int numSegs = (int)(reader.ReadInt64() / 24);

            SegmentedCaptureTagBuffer[] result = new SegmentedCaptureTagBuffer[numSegs];
            for (int s = 0; s < numSegs; s++)
            {
                result[s] = new SegmentedCaptureTagBuffer
                {
                    StartSample = (int)reader.ReadInt64(),
                    EndSample = (int)reader.ReadInt64(),
                    TriggerTime = reader.ReadInt64()
                };
            }

            return result;
        }

        public int ReadRecordPoints()
        {
            lock (_lockObject)
            {
                using (BinaryReader reader = Open())
                {
                    reader.BaseStream.Seek(0, SeekOrigin.Begin);

                    SkipHeader(reader);
                    SkipMiscItems(reader);
                    SkipSegmentInfos(reader);

                    return (int)(reader.ReadInt64() / 8);
                }
            }
        }

        /// <summary>
        /// Reads Length points starting at Offset into data as interleaved I,Q floats, stopping at
        /// the file's last point. data is first widened to its capacity for indexing, then shrunk
        /// to what was read. The Length and Offset entries must be boxed longs for the unboxing
        /// casts to succeed. For 100 points at offset 950 in a 1000-point file, 50 are read and the
        /// result is false.
        /// </summary>
        public bool ReadData(Hashtable parameters, ArraySegmentEx<float> data)
        {
            data.Resize(data.MaxLength);

            long length = (long)parameters[FastCaptureRequests.Length];
            long offset = (long)parameters[FastCaptureRequests.Offset];

            int start = (int)offset;
            int stop = (int)(offset + length - 1);
            int readCount = 0;

            lock (_lockObject)
            {
                using (BinaryReader reader = Open())
                {
                    reader.BaseStream.Seek(0, SeekOrigin.Begin);

                    SkipHeader(reader);
                    SkipMiscItems(reader);
                    SkipSegmentInfos(reader);

                    long pts = reader.ReadInt64() / 8;

                    if (start > 0)
                    {
                        // Skips start points of 8 bytes each; 8L keeps the byte offset in long.
                        reader.BaseStream.Seek(start * 8L, SeekOrigin.Current);
                    }

                    stop = Math.Min(stop, (int)pts - 1);

                    for (int s = start; s <= stop; s++)
                    {
                        float iValue = reader.ReadSingle();
                        float qValue = reader.ReadSingle();

                        data[(s - start) * 2] = iValue;
                        data[(s - start) * 2 + 1] = qValue;

                        readCount++;
                    }
                }
            }

            data.Resize(readCount * 2);

            return length == readCount;
        }

        public static Dictionary<string, double> ReadMiscItems(BinaryReader reader)
        {
            reader.BaseStream.Seek(0, SeekOrigin.Begin);

            SkipHeader(reader);

            Dictionary<string, double> result = new Dictionary<string, double>();

            int em = (int)(reader.ReadInt64() / 24);

            for (int i = 0; i < em; i++)
            {
                // Names are 16 characters with trailing NULs trimmed; a repeated name makes Add
                // throw.
                string name = new string(reader.ReadChars(16)).TrimEnd((char)0);
                double value = reader.ReadDouble();

                result.Add(name, value);
            }

            return result;
        }

        public static void SkipHeader(BinaryReader reader)
        {
            reader.BaseStream.Seek(16, SeekOrigin.Current);
        }

        /// <summary>
        /// Reads the block's Int64 byte length and seeks past it, so the stream must sit on that
        /// prefix.
        /// </summary>
        public static void SkipMiscItems(BinaryReader reader)
        {
            long length = reader.ReadInt64();
            reader.BaseStream.Seek(length, SeekOrigin.Current);
        }

        public static void SkipSegmentInfos(BinaryReader reader)
        {
            long length = reader.ReadInt64();
            reader.BaseStream.Seek(length, SeekOrigin.Current);
        }

        private BinaryReader Open()
        {
            return new BinaryReader(new FileStream(Filename, FileMode.Open, FileAccess.Read));
        }
    }
}
