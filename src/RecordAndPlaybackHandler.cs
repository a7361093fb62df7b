using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading;
using Agilent.Common.MemoryManager;
using Agilent.SA.Types;
using Agilent.SA.MAC;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SAPhysics.IQPairs;
using Keysight.SA.InstConfInterfaces;
using TriggerSource = Agilent.SA.MAC.PhysicsEnums.TriggerSource;
using Math = System.Math;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Records IQ into instrument fast-capture memory and plays windows of it back, either from
    /// that memory or from a recording file; gated captures are played back whole segments at a
    /// time.
    /// </summary>
    internal class RecordAndPlaybackHandler : IDisposable
    {
        #region Fields

        /// <summary>
        /// Gate seement infomation.
        /// </summary>
        private SegmentedCaptureTagBuffer[] _gateInfo;

        /// <summary>
        /// An instance of RfAndBbIQAcqHandler. This must have been initialized first.
        /// </summary>
        private RfAndBbIQAcqHandler _acqHandler;

        /// <summary>
        /// A flag indicating whether the recording is aborted.
        /// </summary>
        private bool _isAborted;

        /// <summary>
        /// To ontian file infomation.
        /// </summary>
        private RecordingFileReader _fileReader;

        /// <summary>
        /// The last write time of the file.
        /// </summary>
        private DateTime _fileLastWriteTime;

        #endregion

        #region Public Properties

        /// <summary>
        /// Record Length
        /// </summary>
        public double RecordLength { get; set; }

        /// <summary>
        /// Window Length
        /// </summary>
        public double WindowLength { get; set; }

        /// <summary>
        /// Playback Start
        /// </summary>
        public double PlaybackStart { get; set; }

        /// <summary>
        /// Playback Stop
        /// </summary>
        public double PlaybackStop { get; set; }

        /// <summary>
        /// Current position during playback.
        /// </summary>
        public double CurrentPosition { get; set; }

        /// <summary>
        /// Sample rate per second.
        /// </summary>
        public double SampleRate { get; set; }

        /// <summary>
        /// Floating Point(IEEE:32bit), or Integer(16bit / 24bit).
        /// </summary>
        public FastCaptureDataFormatType FastCaptureDataFormat { get; set; }

        /// <summary>
        /// Gated Captures begin with an inactive time (Offset) and span only the active part (Lenth)
        /// </summary>
        public bool IsGatedCapture { get; set; }

        /// <summary>
        /// Gate Start Trigger Delay.
        /// </summary>
        public double GateStartTriggerDelay { get; set; }

        /// <summary>
        /// Gate End Trigger Delay.
        /// </summary>
        public double GateEndTriggerDelay { get; set; }

        /// <summary>
        /// Fixed gate length.
        /// </summary>
        public bool IsFixedGateLength { get; set; }

        /// <summary>
        /// Fixed gate length.
        /// </summary>
        public double FixedGateLength { get; set; }

        /// <summary>
        /// Gate Source.
        /// </summary>
        public TriggerSource GateSource { get; set; }

        /// <summary>
        /// Gate Level.
        /// </summary>
        public double GateLevel { get; set; }

        /// <summary>
        /// Gate Event Count.
        /// </summary>
        public int GateEventsCount { get; set; }

        /// <summary>
        /// Gate Time out.
        /// </summary>
        public double GateTimeout { get; set; }

        /// <summary>
        /// Number of segments actually found by the last segment read; zero when that read failed.
        /// </summary>
        public int ActualGateEventsCount { get; private set; }

        /// <summary>
        /// Segmented Capture Infomation.
        /// </summary>
        public SegmentedCaptureTagBuffer[] GateInfo
        {
            get
            {
                return _gateInfo;
            }
        }

        /// <summary>
        /// An instance of RfAndBbIQAcqHandler. This must have been initialized first.
        /// </summary>
        public RfAndBbIQAcqHandler AcqHandler
        {
            get
            {
                return _acqHandler;
            }

            // Each assignment subscribes another Completed handler, so setting this more than once
            // makes Record wake on the first Completed raised by any handler assigned so far.
            set
            {
                _acqHandler = value;
                _acqHandler.Completed += OnAcqDoneEventHandler;
            }
        }

        /// <summary>
        /// The number of points in playback file.
        /// </summary>
        public long RecordPoints { get; private set; }

        /// <summary>
        /// The IQ sample data.
        /// </summary>
        public ArraySegmentEx<float> Data { get; set; }

        /// <summary>
        /// The start time of the first segment.
        /// </summary>
        public double GateStartTime { get; private set; }

        /// <summary>
        /// The start time of the first segment.
        /// </summary>
        public double GateEndTime { get; private set; }

        /// <summary>
        /// The start time of each segment.
        /// </summary>
        public double[] SegmentStartTime { get; private set; }

        /// <summary>
        /// Segment length of the each segment.
        /// </summary>
        public int[] SegmentLength { get; private set; }

        /// <summary>
        /// Block size.
        /// This value priority higher than ScpiData.
        /// </summary>
        public int? PlaybackBlockSize { get; set; }

        /// <summary>
        /// Block offset.
        /// This value priority higher than ScpiData.
        /// </summary>
        public long? PlaybackOffset { get; set; }

        /// <summary>
        /// File to play back.
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// Synchronizes the file access for Record Playback.
        /// </summary>
        public object FileLockObject { get; } = new object();

        #endregion

        #region Private variable

        private AutoResetEvent _recordingWait = new AutoResetEvent(false);

        #endregion

        #region Event handlers

        /// <summary>
        /// Completed Event Handler.
        /// </summary>
        private void OnAcqDoneEventHandler(object sender, EventArgs e)
        {
            _recordingWait.Set();
        }

        #endregion

        /// <summary>
        /// This method acquires the data file for playback.
        /// </summary>
        public void Record()
        {
            _isAborted = false;
            _isDataAvailable = false;
            _fileReader = null;

            // 1. Fast Capture Setup
            _acqHandler.FastCaptureActivated = true;
            // RecordPoints is kept in samples, e.g. 0.5 s at 10e6 samples/s gives 5,000,000; the
            // fractional part is truncated.
            _acqHandler.FastCaptureLength = RecordPoints = (long)(RecordLength * SampleRate);
            _acqHandler.FastCaptureDataFormat = FastCaptureDataFormat;

            // 2. Gate Signal Setup
            if (IsGatedCapture)
            {
                _acqHandler.SegmentedCaptureActivated = true;
                _acqHandler.SegmentCount = GateEventsCount;
                _acqHandler.SegmentTimeout = GateTimeout;
                // The start delay is negated because the acquisition handler takes it as a
                // pre-trigger amount.
                _acqHandler.SegmentPreTrigger = -GateStartTriggerDelay;
                _acqHandler.SegmentPostTrigger = GateEndTriggerDelay;
                _acqHandler.SegmentTrigger = GateSource;

                // The segment length and trigger level are not applicable for vector signal analysis.
                _acqHandler.FixedSegmentLength = IsFixedGateLength;
                _acqHandler.SegmentLength = FixedGateLength;
                _acqHandler.SegmentTriggerLevel = GateLevel;
                _acqHandler.SegmentTriggerSlope = TriggerSlope.Positive;
            }

            // Reset before Execute so a signal left over from an earlier run or abort cannot
            // release the wait below at once.
            _recordingWait.Reset();
            _acqHandler.Execute();
            // Blocks until the acquisition raises Completed or Abort sets the event; it has no
            // timeout.
            _recordingWait.WaitOne();

            // 3. Fast Capture & Gate Signal Off
            _acqHandler.FastCaptureActivated = false;
            // Capture modes are turned off even on abort, so the instrument is never left in fast
            // or segmented capture.
            _acqHandler.SegmentedCaptureActivated = false;

            if (_isAborted)
            {
                return;
            }

            // Only set after a non-aborted record; Play with no file returns early while this is
            // false.
            _isDataAvailable = true;

            if (IsGatedCapture)
            {
                // Segment tags are read from the instrument here because _fileReader was cleared
                // at the start of Record.
                GetSegmentInfo();
            }
        }

        /// <summary>
        /// Reads the next WindowLength of samples into Data, from the file when it exists and
        /// otherwise from instrument memory, then advances CurrentPosition.
        /// </summary>
        public void Play()
        {
            if (File.Exists(Filename))
            {
                DateTime newTime = File.GetLastWriteTime(Filename);

                // The reader is rebuilt only when the file name changes or the file was written
                // since the last read, so repeated calls skip reparsing the header and segment
                // table.
                if (_fileReader == null || _fileReader.Filename != Filename || newTime > _fileLastWriteTime)
                {
                    _fileReader = new RecordingFileReader(Filename, FileLockObject)
                    {
                        SampleInterval = 1.0 / SampleRate
                    };

                    // Must run after _fileReader is assigned so segment info comes from the file
                    // rather than the instrument.
                    GetSegmentInfo();

                    RecordPoints = _fileReader.ReadRecordPoints();

                    _fileLastWriteTime = newTime;
                }
            }
            else
            {
                if (!_isDataAvailable)
                {
                    return;
                }

                // A file that has disappeared falls back to instrument memory holding the last
                // recording.
                _fileReader = null;
            }

            if (IsGatedCapture)
            {
                if (_gateInfo == null || _gateInfo.Length == 0)
                {
                    return;
                }
            }

            // 1. Block Size Setup
            double playbackPointsDouble = WindowLength * SampleRate;
            // Clamped because the window can exceed int range at high sample rates before the
            // cast.
            int playbackPoints = playbackPointsDouble <= int.MaxValue ? (int)playbackPointsDouble : int.MaxValue;

            // 2. Block Offset Setup
            long startPosition = (long)(CurrentPosition * SampleRate);
            int segmentIndex = 0;

            if (IsGatedCapture)
            {
                int startSegmentIndex = GetSegmentIndex(CurrentPosition);
                int endSegmentIndex = GetSegmentIndex(CurrentPosition + WindowLength);

                // Gated playback spans whole segments from the one holding the start time to the
                // one holding the window end, inclusive.
                playbackPoints = _gateInfo[endSegmentIndex].EndSample - _gateInfo[startSegmentIndex].StartSample + 1;

                // Drops trailing segments until the span fits in Data, which holds two floats per
                // IQ sample; at least the start segment is always kept.
                while (playbackPoints > Data.MaxLength / 2 && startSegmentIndex < endSegmentIndex)
                {
                    endSegmentIndex--;
                    playbackPoints = _gateInfo[endSegmentIndex].EndSample - _gateInfo[startSegmentIndex].StartSample + 1;
                }

                startPosition = _gateInfo[startSegmentIndex].StartSample;
                // Index of the segment the next call starts from, held at the last segment so
                // playback stays there at the end.
                segmentIndex = Math.Min(endSegmentIndex + 1, _gateInfo.Length - 1);

                // Array creation frequency of the reduction.
                SegmentStartTime = new double[endSegmentIndex - startSegmentIndex + 1];
                SegmentLength = new int[endSegmentIndex - startSegmentIndex + 1];

                for (int index = startSegmentIndex; index <= endSegmentIndex; index++)
                {
                    // Start time is the trigger time in seconds plus the start delay, e.g. trigger
                    // at sample 20,000 at 1e6 samples/s with 1e-3 delay gives 0.021 s.
                    SegmentStartTime[index - startSegmentIndex] = (double)_gateInfo[index].TriggerTime / SampleRate
                        + GateStartTriggerDelay;

                    SegmentLength[index - startSegmentIndex] = _gateInfo[index].EndSample - _gateInfo[index].StartSample + 1;
                }
            }
            else if (startPosition + playbackPoints > RecordPoints)
            {
                // Shortens the final window to the samples left in the record; zero when the
                // position is already past the end.
                playbackPoints = Math.Max((int)(RecordPoints - startPosition), 0);
            }

            // Explicit block size and offset override everything computed above, including segment
            // alignment.
            if (PlaybackBlockSize != null)
            {
                playbackPoints = (int)PlaybackBlockSize;
            }

            if (PlaybackOffset != null)
            {
                startPosition = (long)PlaybackOffset;
            }

            if (playbackPoints > Data.MaxLength / 2)
            {
                playbackPoints = Data.MaxLength / 2;
            }

            Hashtable parameters = new Hashtable()
            {
                { FastCaptureRequests.Length, (long)playbackPoints },
                { FastCaptureRequests.Offset, startPosition },
                { FastCaptureRequests.DataFormat, FastCaptureDataFormat },
                { FastCaptureRequests.DataMode, FastCaptureOperation.Read }
            };

            // For pre-memory is secured.
            Data.Resize(playbackPoints * 2);

            bool success;
            
            if (_fileReader == null)
            {
                success = _acqHandler.RequestFastCaptureData(parameters, Data);
            }
            else
            {
                success = _fileReader.ReadData(parameters, Data);
            }

            // IsSuccess
            if (success)
            {
                if (IsGatedCapture)
                {
                    CurrentPosition = GetSegmentStartTime(segmentIndex);
                }
                else
                {
                    // 3. Playback Current Position Setup
                    CurrentPosition += WindowLength;

                    // Position is clamped to PlaybackStop so it never runs past the requested
                    // range.
                    if (CurrentPosition >= PlaybackStop)
                    {
                        // Modify for SignalStudio-3076
                        CurrentPosition = PlaybackStop;
                    }
                }
            }
            else
            {
                // On a failed or short read Data is emptied so callers never see partial samples.
                Data.Clear();
            }
        }

        private double GetSegmentStartTime(int segmentIndex)
        {
            return (double)_gateInfo[segmentIndex].TriggerTime / SampleRate + GateStartTriggerDelay;
        }

        /// <summary>
        /// Fills _gateInfo from the instrument or from the file and derives the gate start and end
        /// times; on failure the times and count are zeroed.
        /// </summary>
        private void GetSegmentInfo()
        {
            bool success;

            if (_fileReader == null)
            {
                // The buffer is reused when the requested count is unchanged, avoiding new
                // allocations on every record.
                if (_gateInfo == null || _gateInfo.Length != GateEventsCount)
                {
                    _gateInfo = Enumerable.Range(0, GateEventsCount).Select(seg => new SegmentedCaptureTagBuffer()).ToArray();
                }

                success = _acqHandler.RequestSegmentedInfo(GateEventsCount, ref _gateInfo);
            }
            else
            {
                _gateInfo = _fileReader.ReadSegmentInfo();
                success = _gateInfo != null && _gateInfo.Length > 0;
            }

            if (success)
            {
                ActualGateEventsCount = _gateInfo.Length;
                int lastIndex = ActualGateEventsCount - 1;
                GateStartTime = GetSegmentStartTime(0);
                // End time is the last segment start plus its sample span, e.g. 999 samples at 1e6
                // samples/s adds 0.000999 s.
                GateEndTime = GetSegmentStartTime(lastIndex) + (_gateInfo[lastIndex].EndSample - _gateInfo[lastIndex].StartSample) / SampleRate;

                return;
            }

            ActualGateEventsCount = 0;
            GateStartTime = 0.0;
            GateEndTime = 0.0;
        }

        /// <summary>
        /// Maps a playback time to the segment whose cumulative span contains it; times past every
        /// segment map to the last one.
        /// </summary>
        private int GetSegmentIndex(double time)
        {
            /* The code below doesn't seem to handle double 0 correctly when it's 1.5e-314
             * in some cases due to floating point error interpreting 0 
             * Therefore fixed to work with non-zero subnormal or double min or max
             */
            if (time == 0.0)
            {
                return 0;
            }
            // double.MaxValue is treated as "the end" before the multiply, which would otherwise
            // overflow the long cast.
            if (time == double.MaxValue)
            {
                return _gateInfo.Length - 1;
            }

            // The start delay is converted to a sample offset so positions line up with
            // trigger-relative segment ends.
            long offset = (long)(-GateStartTriggerDelay * SampleRate);
            double result = time * SampleRate;

            if (result > long.MaxValue)
            {
                return _gateInfo.Length - 1;
            }

            long position = (long)Math.Round(result);
            long tempStart = 0;

            for (int index = 0; index < _gateInfo.Length; index++)
            {
                long tempEnd = GetSegmentStopPosition(index, offset);

                // The lower bound is exclusive, so a position exactly on a segment end belongs to
                // the earlier segment.
                if (position > tempStart && position <= tempEnd)
                {
                    return index;
                }

                tempStart = tempEnd;
            }

            return _gateInfo.Length - 1;
        }

        private long GetSegmentStopPosition(int index, long offset)
        {
            // Stop position is the trigger time shifted by the offset plus the segment length
            // minus one.
            return _gateInfo[index].TriggerTime - offset + _gateInfo[index].EndSample - _gateInfo[index].StartSample;
        }

        /// <summary>
        /// Setting the event after the flag lets a blocked Record resume and see the abort.
        /// </summary>
        public void Abort()
        {
            _isAborted = true;
            _recordingWait.Set();
        }

        public void InvalidateData()
        {
            _isDataAvailable = false;
        }

        #region IDisposable 성원

        private bool _isDisposed;

        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            if (disposing)
            {
                // Free managed resources.
                if (_acqHandler != null)
                {
                    _acqHandler.Completed -= OnAcqDoneEventHandler;
                }

                if (_recordingWait != null)
                {
                    _recordingWait.Dispose();
                    _recordingWait = null;
                }
            }

            _isDisposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

        #region For code analysis

        private bool _isDataAvailable;

        #endregion
    }
}
