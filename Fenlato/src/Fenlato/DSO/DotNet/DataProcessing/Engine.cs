/*
 * Wraps a native processing engine and turns its three native callbacks into managed events for
 * partitions, errors and capture completion. The constructor hands native code function pointers
 * made from delegate fields, so the native side calls back into PhaseShifterCallback and
 * PhaseShifterPartitionErrorCallback. The engine also keeps one FiltersTemplate per device
 * channel, and ChannelCountChanged must be called after the channel count changes to keep that
 * list in step. CenterSignalData rewrites a channel's eye times in place so the eye sits around
 * zero.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

namespace Fenlato.DSO.DotNet.DataProcessing
{
    using DotNet.SystemFramework;

    public partial class Engine : INotifyPropertyChanged, IDisposable
    {
        private bool isCapturing = false;
        /// <summary>
        /// The setter raises PropertyChanged only when the value really changes, so assigning the
        /// current value is silent.
        /// </summary>
        public bool IsCapturing
        {
            // U1 marshals the bool as a single byte.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return isCapturing; }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                if (isCapturing != value)
                {
                    isCapturing = value;
                    raise_PropertyChanged(this, new PropertyChangedEventArgs("IsCapturing"));
                }
            }
        }

        /// <summary>
        /// Received from the caller, not created here; getNative returns this same pointer.
        /// </summary>
        unsafe private Fenlato.DSO.SystemFramework.IProcessingEngine* _nativeEngine;

        private ObservableCollection<FiltersTemplate> _filtersTemplates;
        private Device _device;

        private bool _isProcessing;

        private NativePartitionCallback _callback;
        private NativeDoneCallback _doneCallback;
        private NativeErrorCallback _errorCallback;

        unsafe public Engine(Fenlato.DSO.SystemFramework.IProcessingEngine* nativeEngine, Device device)
        {
            _nativeEngine = null;
            _filtersTemplates = null;
            _device = null;
            _isProcessing = false;

            _nativeEngine = nativeEngine;
            _device = device;

            // The native engine calls back through these; the fields keep them alive.
            _callback = PhaseShifterCallback;
            _doneCallback = PhaseShifterCaptureDoneCallback;
            _errorCallback = PhaseShifterPartitionErrorCallback;
            // The pointers come from the delegate fields set just above, so these assignments must
            // stay ahead of this call.
            Module1.SetProcessingCallbacks(_nativeEngine, Marshal.GetFunctionPointerForDelegate(_callback), Marshal.GetFunctionPointerForDelegate(_doneCallback), Marshal.GetFunctionPointerForDelegate(_errorCallback));

            // At construction each channel gets a template with Filter.None, empty parameters and
            // a fresh GUID as its id.
            _filtersTemplates = new ObservableCollection<FiltersTemplate>();
            // ChannelCountChanged makes the list follow later channel changes.
            for (int i = 0; i < _device.ConfigurationData.ChannelCount; i++)
            {
                _filtersTemplates.Add(new FiltersTemplate(Filter.None, new BaseFilterParams(), Guid.NewGuid().ToString()));
            }
        }

        //! A method to convert the engine from C# to C++.
        /*!
          This method will convert the Engine from C# to C++ so it can be used
          in the engine processing.
          \return The engine in C++ class.
        */
        unsafe public Fenlato.DSO.SystemFramework.IProcessingEngine* getNative()
        {
            return this._nativeEngine;
        }

        //! A getter for the Device that contains this Engine
        public Device ParentDevice
        {
            get
            {
                return this._device;
            }
        }

        //! A getter for the Engine state, true when processing is currently ongoing.
        public bool IsProcessing
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this._isProcessing;
            }
        }

        public ObservableCollection<FiltersTemplate> FiltersTemplates
        {
            get
            {
                return this._filtersTemplates;
            }
        }

        /// <summary>
        /// Adds a new empty template per added channel, or disposes and removes the last ones.
        /// </summary>
        public void ChannelCountChanged()
        {
            while (_filtersTemplates.Count < _device.ConfigurationData.ChannelCount)
                _filtersTemplates.Add(new FiltersTemplate(Filter.None, new BaseFilterParams(), Guid.NewGuid().ToString()));
            // Surplus templates are disposed before being removed from the end, so with 4
            // templates and 2 channels, index 3 and then index 2 go.
            while (_filtersTemplates.Count > _device.ConfigurationData.ChannelCount)
            {
                _filtersTemplates[_filtersTemplates.Count - 1].Dispose();
                _filtersTemplates.RemoveAt(_filtersTemplates.Count - 1);
            }
        }

        unsafe public void PhaseShifterCallback(Fenlato.DSO.SystemFramework.Signal* signal, bool* cancel)
        {
            // A null native signal is routed to the error path, and the cancel pointer serves as
            // its stop flag.
            if (signal == null)
            {
                PhaseShifterPartitionErrorCallback(cancel);
                return;
            }
            var args = new CapturePartitionEventArgs();
            // This is the bit period: a LineRate of 10 gives 1 / 10e9 = 1e-10.
            var wfmPeriod = 1 / (_device.ConfigurationData.LineRate * 1e9);
            args.Signal = new Signal(signal, wfmPeriod, _device.ConfigurationData.SignalCoding);

            raise_OnCapturePartitionReceived(this, args);
            // The native flag is always overwritten, so when no handler sets Cancel it becomes
            // false.
            if (args.Cancel)
                *cancel = true;
            else
                *cancel = false;
        }

        unsafe public void PhaseShifterPartitionErrorCallback(bool* stop)
        {
            CaptureErrorEventArgs args = new CaptureErrorEventArgs();
            // Handlers start from the native flag's current value; with no handlers it is written
            // back unchanged.
            args.Cancel = *stop;

            raise_OnPhaseShifterPartitionError(this, args);

            *stop = args.Cancel;
        }

        public event capturePartitionReceived OnCapturePartitionReceived;
        public void raise_OnCapturePartitionReceived(object sender, CapturePartitionEventArgs args)
        {
            if (OnCapturePartitionReceived != null)
                OnCapturePartitionReceived(sender, args);
        }

        public event captureDoneReceived OnPhaseShifterCaptureDone;
        public void raise_OnPhaseShifterCaptureDone(object sender, CaptureDoneEventArgs args)
        {
            if (OnPhaseShifterCaptureDone != null)
                OnPhaseShifterCaptureDone(sender, args);
        }

        public event captureErrorReceived OnPhaseShifterPartitionError;
        public void raise_OnPhaseShifterPartitionError(object sender, CaptureErrorEventArgs args)
        {
            if (OnPhaseShifterPartitionError != null)
                OnPhaseShifterPartitionError(sender, args);
        }

        public void CenterSignalData(SignalData sd)
        {
            // With LineRate 10, bitTime is 1e-10 and the cursor sits at 5e-11.
            var bitTime = 1 / (_device.ConfigurationData.LineRate * 1e9);
            var cursorPos = bitTime * 0.5;
            var minimumCroppedPos = bitTime;

            // This finds the smallest eye time in [cursor, bitTime); if none exists it stays at
            // bitTime, and only times at or past one bit move. With times 1e-11, 6e-11 and 9e-11,
            // it settles on 6e-11, and 6e-11 and 9e-11 become -4e-11 and -1e-11.
            foreach (var t in sd.xEye)
            {
                if (t >= cursorPos && t < minimumCroppedPos)
                    minimumCroppedPos = t;
            }
            // The points from there to the bit's end move one bit time back, so the eye spans
            // minimumCroppedPos - bitTime to minimumCroppedPos, centred on zero.
            for (int i = 0; i < sd.xEye.Length; i++)
            {
                if (sd.xEye[i] >= minimumCroppedPos)
                    sd.xEye[i] -= bitTime;
            }
        }

        public virtual event PropertyChangedEventHandler PropertyChanged;
        protected virtual void raise_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the managed branch does anything; a false disposing argument releases nothing
            // here.
            if (disposing)
            {
                ReleaseManaged();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
