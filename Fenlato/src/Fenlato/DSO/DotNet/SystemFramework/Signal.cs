using System;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;

namespace Fenlato.DSO.DotNet.SystemFramework
{
    /// <summary>
    /// Managed wrapper for one captured signal: its per-channel data, the bit time and the line
    /// coding.
    /// </summary>
    public class Signal : IDisposable
    {
        /// <summary>
        /// Native signal that GetNativeSignal returns without copying.
        /// </summary>
        unsafe private Fenlato.DSO.SystemFramework.Signal* _nativeSignal;

        public SignalData[] Data;
        /// <summary>
        /// Bit time in seconds; SignalData.GenerateHeatMap uses it as its default.
        /// </summary>
        public double _bitTime;

        public SignalCodingEnum _signalCoding;

        /// <summary>
        /// Keeps the native signal and builds one SignalData per channel from it, with the channel
        /// index as its id.
        /// </summary>
        unsafe public Signal(Fenlato.DSO.SystemFramework.Signal* nativeSignal, double bitTime, SignalCodingEnum signalCoding)
        {
            _nativeSignal = nativeSignal;
            _bitTime = bitTime;
            _signalCoding = signalCoding;
            Data = new SignalData[nativeSignal->ChannelCount];
            for (int i = 0; i < Data.Length; i++)
                Data[i] = new SignalData(&nativeSignal->Channels[i], this, i.ToString());
        }

        private void ReleaseManaged()
        {
        }

        private void ReleaseUnmanaged()
        {
        }

        //! A method to find the SignalData object by Id.
        /*!
          This method will call the FindById method on each SignalData in Data
          \param id The id that will be used to search for the SignalData
          \return The SignalData that have the same id. Null if the SignalData can't be found.
        */
        public SignalData FindById(string id)
        {
            // Null entries in Data are skipped; the first SignalData tree holding the id wins.
            var signalData = Data;
            if (signalData != null)
            {
                foreach (var data in signalData)
                {
                    if (data != null)
                    {
                        var foundSD = data.FindById(id);
                        if (foundSD != null)
                        {
                            return foundSD;
                        }
                    }
                }
                return null;
            }
            else
            {
                return null;
            }
        }

        //! A method to convert the SignalData object from C# to C++
        /*!
          This method will convert the SignalData from C# to C++ so it can be used
          in the engine processing.
          \return The Signal data in C++ class.
        */
        unsafe public Fenlato.DSO.SystemFramework.Signal* GetNativeSignal()
        {
            return this._nativeSignal;
        }

        /// <summary>
        /// Lets corrupted-state exceptions from native cleanup reach this method instead of passing
        /// it by.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            // The managed branch runs on explicit Dispose; the unmanaged branch runs only from a
            // finalizer call with false.
            if (disposing)
            {
                ReleaseManaged();
            }
            else
            {
                ReleaseUnmanaged();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
