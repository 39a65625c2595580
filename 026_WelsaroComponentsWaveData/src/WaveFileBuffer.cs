/*
 * Keeps a whole wave file's samples in memory and serves them in fixed-size blocks, rewinding to
 * the start after the first block that cannot be filled.
 */
using log4net;
using System;

namespace Welsaro.Components.WaveData
{
    public class WaveFileBuffer : ISampleReader
    {
        /// <summary>
        /// Static, so construction is serialised across all instances.
        /// </summary>
        private static object _lockObj = new object();

        private short[] _dataBuffer;
        private Int64 _dataBufferPosition;
        protected ILog LogTo { get; private set; }
        /// <summary>
        /// Open is used only to obtain the sample rate. Its result is ignored, and a failed open
        /// reports Rate8K. If WaveData fails, _dataBuffer is left empty.
        /// </summary>
        public WaveFileBuffer(string filePath, out WaveSampleRate waveSampleRate)
        {
            LogTo = LogManager.GetLogger(string.Format("{0} ", GetType()));
            lock(_lockObj)
            {
                WaveFileReader waveFile = new WaveFileReader();
                waveFile.Open(filePath, out waveSampleRate);
                waveFile.Close();

                try
                {
                    WaveData waveData = new WaveData(filePath);
                    _dataBuffer = new short[waveData.Data.Length];
                    System.Array.Copy(waveData.Data, _dataBuffer, waveData.Data.Length);
                }
                catch (Exception ex)
                {
                    LogTo.Error("Failed to create WaveData", ex);
                    _dataBuffer = new short[0];
                }
            }
        }

        #region ISampleReader Members

        /// <summary>
        /// Copies the next samples.Length values only if that many remain; otherwise it zeros the
        /// array, rewinds and returns false. With 1000 samples and 160-sample reads, six calls
        /// succeed, and the seventh, needing 160 with 40 left, returns false. An empty buffer fails
        /// every non-empty read.
        /// </summary>
        public bool ReadSamples(short[] samples)
        {
            bool result = false;
            if (samples.Length <= (_dataBuffer.Length - _dataBufferPosition))
            {
                Array.Copy(_dataBuffer, _dataBufferPosition, samples, 0, samples.Length);
                _dataBufferPosition += samples.Length;
                result = true;
            }
            else
            {
                result = false;
                _dataBufferPosition = 0;
                Array.Clear(samples, 0, samples.Length);
            }

            return result;
        }

        /// <summary>
        /// Only rewinds; the samples stay in memory.
        /// </summary>
        public void Close()
        {
            _dataBufferPosition = 0;
        }

        public bool ReadSamples(int[] samples)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
