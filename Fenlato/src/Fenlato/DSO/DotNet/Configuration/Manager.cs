/*
 * Wraps a native configuration-manager pointer in managed getters and setters, each forwarding to
 * a matching Module1 function. Every method tests that pointer first: when it is null, setters do
 * nothing and getters return a fallback, usually 0 or false but 255, -1, true, null or an empty
 * array in some methods. Array values cross the boundary by copying. Array getters copy the native
 * block into a managed array and then release it with Module1.FreeBlock. Array setters allocate an
 * aligned native block with Module1.AllocateAligned, copy the managed data in, pass it on and free
 * it. Row lengths are fixed (4096 or 6400), while row counts come from the parent Device's
 * ConfigurationData.ChannelCount, so that configuration must be in place before the per-channel
 * array calls.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
namespace Fenlato.DSO.DotNet.Configuration
{
    /// <summary>
    /// Keeps no configuration values of its own; every value lives behind the native pointer.
    /// Disposal runs Dispose(bool) into ReleaseResources and leaves the pointer as it is, so
    /// getters and setters keep forwarding to it after Dispose.
    /// </summary>
    public unsafe class Manager: IDisposable
    {
        #region Class variables
        /// <summary>
        /// The parent device, read for its ConfigurationData.ChannelCount to size every per-channel
        /// array transfer and for SetOToETypes; ParentDevice also returns it.
        /// </summary>
        private Device _device;
        /// <summary>
        /// May be null; every method checks it before use and falls back instead of dereferencing
        /// it. Nothing in this class frees it.
        /// </summary>
        private Fenlato.DSO.Configuration.Manager* _nativeManager;
        #endregion

        #region Public Class Methods
        /// <summary>
        /// Stores both arguments unchecked. A null native pointer gives an inert manager whose
        /// getters return fallbacks. A null device is only touched by the methods that read
        /// ChannelCount, which would then throw NullReferenceException.
        /// </summary>
        public Manager(Fenlato.DSO.Configuration.Manager* nativeManager, Device device)
        {
            _nativeManager = nativeManager;
            _device = device;
        }
        /// <summary>
        /// Reached only through Dispose(true); its body is empty, so disposal releases neither the
        /// native manager nor the device.
        /// </summary>
        private void ReleaseResources()
        {

        }

        #endregion
        #region CDR
        /// <summary>
        /// Get CDR147 Lock bit
        /// </summary>
        /// <returns>true if CDR RX is locked</returns>
        public byte GetCdrRxLock()
        {
            // The native result is passed through as a raw byte, not turned into a bool, so
            // callers should compare it against zero; a missing manager gives 0.
            if (_nativeManager == null)
                return 0;

            return Module1.GetCdrRxLock(_nativeManager);
        }
        /// <summary>
        /// Gets CDR147 temperature
        /// </summary>
        /// <returns>CDR147 device temperature</returns> 
        public ushort GetCdrTemperature()
        {
            // The 0 returned without a native manager cannot be told apart from a real reading of
            // 0.
            if (_nativeManager == null)
                return 0;

            return Module1.GetCdrTemperature(_nativeManager);
        }
        #endregion

        #region Device Refresh
        /// <summary>
        /// Reset DC chip and set default values
        /// </summary>
        public void ResetDcChip()
        {
            // Like every void method here, a missing manager makes this a silent no-op with no
            // error raised.
            if (_nativeManager != null)
                Module1.ResetDcChip(_nativeManager);
        }
        public void SetUseCDRClock([MarshalAs(UnmanagedType.U1)] bool value)
        {
            if (_nativeManager != null)
                Module1.SetUseCDRClock(_nativeManager, value);
        }
        /// <summary>
        /// ChannelIndex is forwarded without a range check on this side.
        /// </summary>
        public double GetCdrSNR(int ChannelIndex)
        {
            // -1 marks the missing-manager case, in contrast to the 0 fallback most other getters
            // use.
            if (_nativeManager == null)
                return -1;
            return Module1.GetCdrSNR(_nativeManager, ChannelIndex);
        }
        #endregion

        #region Device Capabilities

        /// <summary>
        /// Gets CTS hardware availability for current device
        /// </summary>
        /// <returns>true if CTS available</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetHasCTS()
        {
            // Unlike the other Has* getters, which fall back to false, this one reports true when
            // there is no native manager.
            if (_nativeManager == null)
                return true;
            return Module1.GetHasCTS(_nativeManager);
        }
        /// <summary>
        /// The Has* setters in this region only forward the flag; when the manager is missing the
        /// value is dropped and the caller is not told.
        /// </summary>
        public void SetHasCTS([MarshalAs(UnmanagedType.U1)] bool value)
        {
            if (_nativeManager != null)
                Module1.SetHasCTS(_nativeManager, value);
        }
        /// <summary>
        /// Gets clock recover availability for current device
        /// </summary>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetHasSRC()
        {
            // false without a native manager, the same value as a device reported without that
            // hardware.
            if (_nativeManager == null)
                return false;
            return Module1.GetHasSRC(_nativeManager);
        }
        public void SetHasSRC([MarshalAs(UnmanagedType.U1)] bool value)
        {
            if (_nativeManager != null)
                Module1.SetHasSRC(_nativeManager, value);
        }
        /// <summary>
        /// Gets Jitter module availability
        /// </summary>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetHasPTB()
        {
            if (_nativeManager == null)
                return false;
            return Module1.GetHasPTB(_nativeManager);
        }
        public void SetHasPTB([MarshalAs(UnmanagedType.U1)] bool value)
        {
            if (_nativeManager != null)
                Module1.SetHasPTB(_nativeManager, value);
        }
        /// <summary>
        /// Gets TDECQ measurements availability 
        /// </summary>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetHasTDECQ()
        {
            if (_nativeManager == null)
                return false;
            return Module1.GetHasTDECQ(_nativeManager);
        }
        public void SetHasTDECQ([MarshalAs(UnmanagedType.U1)] bool value)
        {
            if (_nativeManager != null)
                Module1.SetHasTDECQ(_nativeManager, value);
        }
        /// <summary>
        /// Gets S-Parameters measurements availability 
        /// </summary>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetHasSParam()
        {
            if (_nativeManager == null)
                return false;
            return Module1.GetHasSParam(_nativeManager);
        }
        public void SetHasSParam([MarshalAs(UnmanagedType.U1)] bool value)
        {
            if (_nativeManager != null)
                Module1.SetHasSParam(_nativeManager, value);
        }
        /// <summary>
        /// Gets PAM4 measurements availability 
        /// </summary>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetHasPam4()
        {
            if (_nativeManager == null)
                return false;
            return Module1.GetHasPam4(_nativeManager);
        }
        public void SetHasPam4([MarshalAs(UnmanagedType.U1)] bool value)
        {
            if (_nativeManager != null)
                Module1.SetHasPam4(_nativeManager, value);
        }
        /// <summary>
        /// Gets PAM CDR availability
        /// </summary>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetHasCDR()
        {
            if (_nativeManager == null)
                return false;
            return Module1.GetHasCDR(_nativeManager);
        }
        public void SetHasCDR([MarshalAs(UnmanagedType.U1)] bool value)
        {
            if (_nativeManager != null)
                Module1.SetHasCDR(_nativeManager, value);
        }
 
        /// <summary>
        /// Gets if device is optical or electrical
        /// </summary>
        /// <returns></returns>
        public byte GetIsOptical()
        {
            // Falls back to 255 instead of 0, so a caller can tell the missing-manager case apart
            // from a reading of 0.
            if (_nativeManager == null)
                return 255;
            return Module1.GetIsOptical(_nativeManager);
        }
        public void SetIsOptical(byte value)
        {
            if (_nativeManager != null)
                Module1.SetIsOptical(_nativeManager, value);
        }
        /// <summary>
        /// Returns the number of opened channels
        /// </summary>
        public byte GetActiveChannels()
        {
            // Also falls back to 255, whereas GetNumberOfChannels falls back to 0.
            if (_nativeManager == null)
                return 255;
            return Module1.GetActiveChannels(_nativeManager);
        }
        public void SetActiveChannels(byte value)
        {
            if (_nativeManager != null)
                Module1.SetActiveChannels(_nativeManager, value);
        }
        /// <summary>
        /// Sets O2E/E2O mux configuration
        /// </summary>
        /// <returns></returns>
        public void SetOToETypes(byte[] value)
        {
            // Copies through a temporary aligned native block that is freed as soon as the native
            // SetOToETypes returns, so the pointer it receives is valid only for that call.
            if (_nativeManager != null)
            {
                // Memory from native code
                byte* bValue;

                // One byte per pair of channels: 8 channels give 8 / 2 = 4 bytes. Integer division
                // drops an odd channel, so 5 channels also give 2 entries. value needs at least
                // that many bytes or Marshal.Copy throws ArgumentOutOfRangeException; extra bytes
                // are ignored.
                int entryCount = _device.ConfigurationData.ChannelCount / 2;

                // Allocate memory
                bValue = (byte*)Module1.AllocateAligned((ulong)entryCount);

                // Create a IntPtr from it
                IntPtr ptrGrouping = new System.IntPtr(bValue);

                // Copy managed array into unmanaged memory
                Marshal.Copy(value, 0, ptrGrouping, entryCount);

                // Set values
                Module1.SetOToETypes(_nativeManager, bValue);

                // Release memory
                Module1.FreeBlock(bValue);
            }
        }
        #endregion

        #region Public device methods
        /// <summary>
        /// Forwards the request and returns nothing, so the outcome of the write is not reported
        /// back here.
        /// </summary>
        public void WriteDeviceConfigurations()
        {
            if (_nativeManager != null)
                Module1.WriteDeviceConfigurations(_nativeManager);
        }
        #endregion

        #region Device Silabs count
        /// <summary>
        /// 0 is both the fallback and a possible real count.
        /// </summary>
        public ushort GetSilabCount()
        {
            if (_nativeManager == null)
                return 0;
            return Module1.GetSilabCount(_nativeManager);
        }
        public void SetSilabCount(ushort value)
        {
            if (_nativeManager != null)
                Module1.SetSilabCount(_nativeManager, value);
        }
        #endregion

        #region TI Chips Count
        /// <summary>
        /// Gets TI Chips count
        /// </summary>
        public ushort GetTiCount()
        {
            if (_nativeManager == null)
                return 0;
            return Module1.GetTiCount(_nativeManager);
        }
        /// <summary>
        /// The value is forwarded unchecked.
        /// </summary>
        public void SetTiCount(ushort value)
        {
            if (_nativeManager != null)
                Module1.SetTiCount(_nativeManager, value);
        }
        #endregion

        #region PTB Enable
        /// <summary>
        /// Gets PTB enable property
        /// </summary>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetPTBEnabled()
        {
            // false without a native manager, so a missing manager reads the same as disabled.
            if (_nativeManager == null)
                return false;
            return Module1.GetPTBEnabled(_nativeManager);
        }
        public void SetPTBEnabled([MarshalAs(UnmanagedType.U1)] bool value)
        {
            if (_nativeManager != null)
                Module1.SetPTBEnabled(_nativeManager, value);
        }
        #endregion

        #region Line Rate
        /// <summary>
        /// Gets lane line rate
        /// </summary>
        /// <returns></returns>
        public double GetLineRate()
        {
            // Returns 0 without a native manager, as do the input and sampling frequency getters
            // below.
            if (_nativeManager == null)
                return 0;
            return Module1.GetLineRate(_nativeManager);
        }
        public void SetLineRate(double value)
        {
            if (_nativeManager != null)
                Module1.SetLineRate(_nativeManager, value);
        }
        #endregion

        #region Input Frequency
        /// <summary>
        /// Gets input frequency
        /// </summary>
        public double GetInputFrequency()
        {
            if (_nativeManager == null)
                return 0;
            return Module1.GetInputFrequency(_nativeManager);
        }
        public void SetInputFrequency(double value)
        {
            if (_nativeManager != null)
                Module1.SetInputFrequency(_nativeManager, value);
        }
        #endregion

        #region Sampling Frequency
        /// <summary>
        /// Gets sampling frequency
        /// </summary>
        public double GetSamplingFrequency()
        {
            if (_nativeManager == null)
                return 0;
            return Module1.GetSamplingFrequency(_nativeManager);
        }
        public void SetSamplingFrequency(double value)
        {
            if (_nativeManager != null)
                Module1.SetSamplingFrequency(_nativeManager, value);
        }


        #endregion

        #region Clock Dividers
        /// <summary>
        /// Gets clock divider for a particular lane (used to acquire multiple times 
        /// some part of the UI pattern)
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public byte GetClockDivider(byte index)
        {
            // A byte index limits the addressable entries to 0–255; it is passed on unchecked.
            if (_nativeManager == null)
                return 0;
            return Module1.GetClockDivider(_nativeManager, index);
        }
        /// <summary>
        /// Passes the caller's raw pointer straight through without copying or freeing it, so the
        /// caller owns that memory and decides how many entries it holds.
        /// </summary>
        public void SetClockDividers(byte* value)
        {
            if (_nativeManager != null)
                Module1.SetClockDividers(_nativeManager, value);
        }
        #endregion

        #region Single Lane Settings
        /// <summary>
        /// Gets lane gain per lane
        ///  62.5 / gainvalue is the index in the table of available gain
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <returns></returns>
        public ushort GetGain_Ctrl(int channelIndex)
        {
            if (_nativeManager == null)
                return 0;
            // channelIndex is forwarded unchecked, as in every per-channel getter and setter of
            // this class.
            return Module1.GetGain_Ctrl(_nativeManager, channelIndex);
        }
        public void SetGain_Ctrl(int channelIndex, ushort value)
        {
            if (_nativeManager != null)
                Module1.SetGain_Ctrl(_nativeManager, channelIndex, value);
        }
        /// <summary>
        /// Gets resolution per lane
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetResolutionSel(int channelIndex)
        {
            if (_nativeManager == null)
                return false;
            // The native bool result is returned unchanged; false is also the missing-manager
            // fallback.
            return Module1.GetResolutionSel(_nativeManager, channelIndex);
        }
        public void SetResolutionSel(int channelIndex, [MarshalAs(UnmanagedType.U1)] bool value)
        {
            if (_nativeManager != null)
                Module1.SetResolutionSel(_nativeManager, channelIndex, value);
        }
        #endregion
        #region Pattern Length
        /// <summary>
        /// MarshalAs(U1) on a return only sets a one-byte bool layout when the method is marshalled
        /// across an interop boundary; managed callers see a plain bool.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetMon()
        {
            if (_nativeManager == null)
                return false;
            return Module1.GetMon(_nativeManager);
        }

        /// <summary>
        /// Gets pattern length in UI count
        /// </summary>
        public int GetPatternLength()
        {
            if (_nativeManager == null)
                return 0;
            return Module1.GetPatternLength(_nativeManager);
        }
        /// <summary>
        /// The value is passed on unchanged; any range limits apply on the native side, none here.
        /// </summary>
        public void SetPatternLength(int value)
        {
            if (_nativeManager != null)
                 Module1.SetPatternLength(_nativeManager, value);
        }
        #endregion

        #region Capture length
        /// <summary>
        /// Gets capture length in UI count
        /// </summary>
        public int GetCaptureDataLength()
        {
            if (_nativeManager == null)
                return 0;
            return Module1.GetCaptureDataLength(_nativeManager);
        }
        /// <summary>
        /// The value is passed on unchanged, as in SetPatternLength.
        /// </summary>
        public void SetCaptureDataLength(int value)
        {
            if (_nativeManager != null)
                Module1.SetCaptureDataLength(_nativeManager, value);
        }
        #endregion

        #region Scope Status


        /// <summary>
        /// Gets Scope status
        /// </summary>
        public byte GetScopeStatus()
        {
            // 0 is both the fallback and a possible real status value.
            if (_nativeManager == null)
                return 0;
            return Module1.GetScopeStatus(_nativeManager);
        }
        public void SetScopeStatus(byte value)
        {
            if (_nativeManager != null)
                 Module1.SetScopeStatus(_nativeManager, value);
        }
        #endregion

        #region Scope temperature
        /// <summary>
        /// Gets scope temperature
        /// </summary>
        public int GetScopeTemperature()
        {
            if (_nativeManager == null)
                return 0;
            // int reading forwarded as is; 0 is also the missing-manager fallback.
            return Module1.GetScopeTemperature(_nativeManager);
        }
        public void SetScopeTemperature(int value)
        {
            if (_nativeManager != null)
                Module1.SetScopeTemperature(_nativeManager, value);
        }

        #endregion




        #region Sampling phase step number (Number of points computed with the Phase shifter)
        /// <summary>
        /// Gets phase step number (UI sampling resolution)
        /// </summary>
        /// <returns></returns>
        public ushort GetPhaseStepNumber()
        {
            if (_nativeManager == null)
                return 0;
            return Module1.GetPhaseStepNumber(_nativeManager);
        }
        /// <summary>
        /// The value is forwarded unchecked.
        /// </summary>
        public void SetPhaseStepNumber(ushort value)
        {
            if (_nativeManager != null)
                Module1.SetPhaseStepNumber(_nativeManager, value);
        }
        #endregion



        #region Number Of Channels  
        /// <summary>
        /// The array transfers below size themselves from the parent device's ChannelCount, not
        /// from this value, so changing it here does not change how many rows they exchange.
        /// </summary>
        public byte GetNumberOfChannels()
        {
            if (_nativeManager == null)
                return 0;
            return Module1.GetNumberOfChannels(_nativeManager);
        }
        public void SetNumberOfChannels(byte value)
        {
            if (_nativeManager != null)
                Module1.SetNumberOfChannels(_nativeManager, value);
        }
        #endregion

        /// <summary>
        /// Per-channel reading; channelIndex is forwarded unchecked and 0 is returned without a
        /// native manager.
        /// </summary>
        public ushort GetAOP(int channelIndex)
        {
            if (_nativeManager == null)
                return 0;
            return Module1.GetAOP(_nativeManager, channelIndex);
        }

        #region Vertical Calibration

        #region Time Calibration
        /// <summary>
        /// Gets timing calibration array
        /// </summary>
        public double[] GetTimeCalibration()
        {
            // Returns null, not an empty array, without a native manager; only
            // GetSircReferenceRate returns an empty array in that case.
            if (_nativeManager == null)
                return null;

            // Reads exactly 4096 doubles (4096 * 8 = 32768 bytes) from the block the native getter
            // returns and then frees that block, so the native side must supply at least that many
            // entries and hand the block over to this wrapper.
            double[] value;
            // Memory from native code
            double* nativeValue = Module1.GetTimeCalibration(_nativeManager);

            // Create managed array with same length
            value = new double[4096];

            // Create a IntPtr from it
            IntPtr ptrValue = new System.IntPtr(nativeValue);

            // Marshalling data (copy into managed array)
            Marshal.Copy(ptrValue, value, 0, 4096);

            // Release memory
            Module1.FreeBlock(nativeValue);

            return value;
        }
        /// <summary>
        /// Here the length comes from the caller: a 4096-element array allocates 4096 * 8 = 32768
        /// bytes, and value.Length is also passed as the count. A null array throws
        /// NullReferenceException when value.Length is read.
        /// </summary>
        public void SetTimeCalibration(double[] value)
        {
            if (_nativeManager != null)
            {
                // Memory from native code
                double* nativeValue;

                // Allocate memory
                nativeValue = (double*)Module1.AllocateAligned((ulong)value.Length * sizeof(double));


                // Create a IntPtr from it
                IntPtr ptrValue = new System.IntPtr(nativeValue);

                // Copy managed array into unmanaged memory
                Marshal.Copy(value, 0, ptrValue, value.Length);

                // Set values
                Module1.SetTimeCalibration(_nativeManager, nativeValue, value.Length);

                // Release memory
                Module1.FreeBlock(nativeValue);
            }
        }

        #endregion

        #region Amplitude Calibration
        #region AB Calibration
        #region A Factors

        /// <summary>
        /// The plain factor and its AOPG1–AOPG3 variants use separate Module1 functions addressed
        /// by the same index. Each getter returns 0 without a native manager, and index is not
        /// range-checked here.
        /// </summary>
        public double GetACalibrationFactor(int index)
        {
            if (_nativeManager == null)
                return 0;

            return Module1.GetACalibrationFactor(_nativeManager, index);
        }
        public void SetACalibrationFactor(int index, double value)
        {
            if (_nativeManager != null)
                 Module1.SetACalibrationFactor(_nativeManager, index, value);
        }
        public double GetACalibrationFactorAOPG1(int index)
        {
            if (_nativeManager == null)
                return 0;

            return Module1.GetACalibrationFactorAOPG1(_nativeManager, index);
        }
        public void SetACalibrationFactorAOPG1(int index, double value)
        {
            if (_nativeManager != null)
                Module1.SetACalibrationFactorAOPG1(_nativeManager, index, value);
        }
        public double GetACalibrationFactorAOPG2(int index)
        {
            if (_nativeManager == null)
                return 0;

            return Module1.GetACalibrationFactorAOPG2(_nativeManager, index);
        }
        public void SetACalibrationFactorAOPG2(int index, double value)
        {
            if (_nativeManager != null)
                Module1.SetACalibrationFactorAOPG2(_nativeManager, index, value);
        }
        public double GetACalibrationFactorAOPG3(int index)
        {
            if (_nativeManager == null)
                return 0;

            return Module1.GetACalibrationFactorAOPG3(_nativeManager, index);
        }
        public void SetACalibrationFactorAOPG3(int index, double value)
        {
            if (_nativeManager != null)
                Module1.SetACalibrationFactorAOPG3(_nativeManager, index, value);
        }
        #endregion
        #region B Factors
        /// <summary>
        /// Mirrors the A factors: plain and AOPG1–AOPG3 variants, same index, same 0 fallback.
        /// </summary>
        public double GetBCalibrationFactor(int index)
        {
            if (_nativeManager == null)
                return 0;

            return Module1.GetBCalibrationFactor(_nativeManager, index);
        }
        public void SetBCalibrationFactor(int index, double value)
        {
            if (_nativeManager != null)
                Module1.SetBCalibrationFactor(_nativeManager, index, value);
        }
        public double GetBCalibrationFactorAOPG1(int index)
        {
            if (_nativeManager == null)
                return 0;

            return Module1.GetBCalibrationFactorAOPG1(_nativeManager, index);
        }
        public void SetBCalibrationFactorAOPG1(int index, double value)
        {
            if (_nativeManager != null)
                Module1.SetBCalibrationFactorAOPG1(_nativeManager, index, value);
        }
        public double GetBCalibrationFactorAOPG2(int index)
        {
            if (_nativeManager == null)
                return 0;

            return Module1.GetBCalibrationFactorAOPG2(_nativeManager, index);
        }
        public void SetBCalibrationFactorAOPG2(int index, double value)
        {
            if (_nativeManager != null)
                Module1.SetBCalibrationFactorAOPG2(_nativeManager, index, value);
        }
        public double GetBCalibrationFactorAOPG3(int index)
        {
            if (_nativeManager == null)
                return 0;

            return Module1.GetBCalibrationFactorAOPG3(_nativeManager, index);
        }
        public void SetBCalibrationFactorAOPG3(int index, double value)
        {
            if (_nativeManager != null)
                Module1.SetBCalibrationFactorAOPG3(_nativeManager, index, value);
        }
        #endregion
        #endregion
        #region Fenlato Amplitude Calibrations
        #region A Factors
        /// <summary>
        /// Same get/set pattern as the AOPG factors, routed to the AMPG1–AMPG3 functions of
        /// Module1.
        /// </summary>
        public double GetACalibrationFactorAMPG1(int index)
        {
            if (_nativeManager == null)
                return 0;

            return Module1.GetACalibrationFactorAMPG1(_nativeManager, index);
        }
        public void SetACalibrationFactorAMPG1(int index, double value)
        {
            if (_nativeManager != null)
                 Module1.SetACalibrationFactorAMPG1(_nativeManager, index, value);
        }
        public double GetACalibrationFactorAMPG2(int index)
        {
            if (_nativeManager == null)
                return 0;

            return Module1.GetACalibrationFactorAMPG2(_nativeManager, index);
        }
        public void SetACalibrationFactorAMPG2(int index, double value)
        {
            if (_nativeManager != null)
                Module1.SetACalibrationFactorAMPG2(_nativeManager, index, value);
        }
        public double GetACalibrationFactorAMPG3(int index)
        {
            if (_nativeManager == null)
                return 0;

            return Module1.GetACalibrationFactorAMPG3(_nativeManager, index);
        }
        public void SetACalibrationFactorAMPG3(int index, double value)
        {
            if (_nativeManager != null)
                Module1.SetACalibrationFactorAMPG3(_nativeManager, index, value);
        }
        #endregion
        #region B Factors

        /// <summary>
        /// B counterparts of the AMPG A factors, with the same unchecked index and 0 fallback.
        /// </summary>
        public double GetBCalibrationFactorAMPG1(int index)
        {
            if (_nativeManager == null)
                return 0;

            return Module1.GetBCalibrationFactorAMPG1(_nativeManager, index);
        }
        public void SetBCalibrationFactorAMPG1(int index, double value)
        {
            if (_nativeManager != null)
                Module1.SetBCalibrationFactorAMPG1(_nativeManager, index, value);
        }
        public double GetBCalibrationFactorAMPG2(int index)
        {
            if (_nativeManager == null)
                return 0;

            return Module1.GetBCalibrationFactorAMPG2(_nativeManager, index);
        }
        public void SetBCalibrationFactorAMPG2(int index, double value)
        {
            if (_nativeManager != null)
                Module1.SetBCalibrationFactorAMPG2(_nativeManager, index, value);
        }
        public double GetBCalibrationFactorAMPG3(int index)
        {
            if (_nativeManager == null)
                return 0;

            return Module1.GetBCalibrationFactorAMPG3(_nativeManager, index);
        }
        public void SetBCalibrationFactorAMPG3(int index, double value)
        {
            if (_nativeManager != null)
                Module1.SetBCalibrationFactorAMPG3(_nativeManager, index, value);
        }
        #endregion
        #endregion

        #endregion
        #endregion

        #region Sinc Correction

        /// <summary>
        /// Vrms1, Vrms2 and Vrms3 all call the same native GetVrms/SetVrms and differ only in the
        /// fixed slot argument after the index: 0, 1 and 2.
        /// </summary>
        public double GetVrms1(int index)
        {
            if (_nativeManager == null)
                return 0;
            return Module1.GetVrms(_nativeManager, index, 0);
        }
        public void SetVrms1(int index, double value)
        {
            if (_nativeManager != null)
                Module1.SetVrms(_nativeManager, index, 0, value);
        }
        public double GetVrms2(int index)
        {
            if (_nativeManager == null)
                return 0;
            return Module1.GetVrms(_nativeManager, index, 1);
        }

        public void SetVrms2(int index, double value)
        {
            if (_nativeManager != null)
                Module1.SetVrms(_nativeManager, index, 1, value);
        }
        public double GetVrms3(int index)
        {
            if (_nativeManager == null)
                return 0;
            return Module1.GetVrms(_nativeManager, index, 2);
        }

        public void SetVrms3(int index, double value)
        {
            if (_nativeManager != null)
                Module1.SetVrms(_nativeManager, index, 2, value);
        }

        /// <summary>
        /// Returns null without a native manager. Otherwise every (channel, slot) pair costs one
        /// native call, one 6400-double copy and one FreeBlock.
        /// </summary>
        public double[][] GetSIRCGain()
        {
            if (_nativeManager == null)
                return null;
            ulong i, index;
            // Flat jagged array with three rows per channel: 4 channels give 12 rows.
            double[][] value = new double[_device.ConfigurationData.ChannelCount * 3][]; // Array of arrays
            for (index = 0; index < (ulong)_device.ConfigurationData.ChannelCount; index++)
                for (i = 0; i < 3; i++)
                {
                    // Row = channel * 3 + slot, so channel 2, slot 1 lands in row 7. The native
                    // getter takes the slot first and the channel second. SetSIRCGain reads the
                    // same layout, so an array from here can be passed back unchanged.
                    int vi = (int)(index * 3 + i);// Array of arrays
                    // Each row is a fixed 6400 doubles; the native block for that pair is copied
                    // and then freed, so each returned block must be one FreeBlock can release.
                    value[vi] = new double[6400];

                    // Memory from native code
                    double* nativeValue = Module1.GetSIRCGain(_nativeManager, (int)i, (int)index);

                    // Create a IntPtr from it
                    IntPtr ptrValue = new System.IntPtr(nativeValue);

                    // Copy unmanaged memory into managed array
                    Marshal.Copy(ptrValue, value[vi], 0, 6400);


                    // Release memory
                    Module1.FreeBlock(nativeValue);
                }
            return value;
        }
        /// <summary>
        /// value needs ChannelCount * 3 rows in the same channel * 3 + slot layout, each with at
        /// least 6400 doubles. A shorter row makes Marshal.Copy throw, and a longer row has its
        /// tail ignored.
        /// </summary>
        public void SetSIRCGain(double[][] value)
        {
            if (_nativeManager != null)
            {
                ulong i, index;
                for (index = 0; index < (ulong)_device.ConfigurationData.ChannelCount; index++)
                    for (i = 0; i < 3; i++)
                    {
                        // Memory from native code
                        double* nativeValue;

                        // A 6400 * 8 = 51200-byte block is allocated and freed for every row, so 4
                        // channels take 12 allocate/copy/set/free rounds.
                        nativeValue = (double*)Module1.AllocateAligned(6400 * sizeof(double));

                        // Create a IntPtr from it
                        IntPtr ptrValue = new System.IntPtr(nativeValue);

                        // Copy managed array into unmanaged memory
                        Marshal.Copy(value[index * 3 + i], 0, ptrValue, 6400);

                        // Set values
                        Module1.SetSIRCGain(_nativeManager, (int)i, (int)index, nativeValue, 6400);

                        // Release memory
                        Module1.FreeBlock(nativeValue);
                    }
            }
        }
        public double[][] GetSIRCElectrical()
        {
            if (_nativeManager == null)
                return null;
            ulong index;
            // One 6400-double row per channel, indexed by channel directly, with no slot dimension
            // as in GetSIRCGain.
            double[][] value = new double[_device.ConfigurationData.ChannelCount][]; // Array of arrays
            for (index = 0; index < (ulong)_device.ConfigurationData.ChannelCount; index++)
            {
                value[index] = new double[6400];

                // Memory from native code
                double* nativeValue = Module1.GetSIRCElectrical(_nativeManager, (int)index);

                // Create a IntPtr from it
                IntPtr ptrValue = new System.IntPtr(nativeValue);

                // Copy unmanaged memory into managed array
                Marshal.Copy(ptrValue, value[index], 0, 6400);

                // Release memory
                Module1.FreeBlock(nativeValue);
            }
            return value;
        }
        /// <summary>
        /// value needs at least ChannelCount rows of 6400 or more doubles; extra rows and elements
        /// are ignored.
        /// </summary>
        public void SetSIRCElectrical(double[][] value)
        {
            if (_nativeManager != null)
            {
                ulong index;
                for (index = 0; index < (ulong)_device.ConfigurationData.ChannelCount; index++)
                {
                    // Memory from native code
                    double* nativeValue;


                    // Allocate memory
                    nativeValue = (double*)Module1.AllocateAligned(6400 * sizeof(double));

                    // Create a IntPtr from it
                    IntPtr ptrValue = new System.IntPtr(nativeValue);
                    // The int form of the ulong loop counter picks the managed row and is also the
                    // native channel argument, which comes before the pointer here.
                    int pIndex;
                    pIndex = (int)index;
                    // Copy managed array into unmanaged memory
                    Marshal.Copy(value[pIndex], 0, ptrValue, 6400);

                    // Set values
                    Module1.SetSIRCElectrical(_nativeManager, pIndex, nativeValue, 6400);

                    // Release memory
                    Module1.FreeBlock(nativeValue);
                }
            }
        }
        /// <summary>
        /// Same copy-then-free pattern as GetSIRCElectrical, one 6400-double row per channel; null
        /// without a native manager.
        /// </summary>
        public double[][] GetDCA()
        {
            if (_nativeManager == null)
                return null;
            ulong index;
            double[][] value = new double[_device.ConfigurationData.ChannelCount][]; // Array of arrays
            for (index = 0; index < (ulong)_device.ConfigurationData.ChannelCount; index++)
            {
                value[index] = new double[6400];

                // Memory from native code
                double* nativeValue = Module1.GetDCA(_nativeManager, (int)index);

                // Create a IntPtr from it
                IntPtr ptrValue = new System.IntPtr(nativeValue);

                // Copy unmanaged memory into managed array
                Marshal.Copy(ptrValue, value[index], 0, 6400);

                // Release memory
                Module1.FreeBlock(nativeValue);
            }
            return value;
        }
        /// <summary>
        /// value needs at least ChannelCount rows of at least 6400 doubles, as in
        /// SetSIRCElectrical.
        /// </summary>
        public void SetDCA(double[][] value)
        {
            if (_nativeManager != null)
            {
                ulong index;
                for (index = 0; index < (ulong)_device.ConfigurationData.ChannelCount; index++)
                {
                    // Memory from native code
                    double* nativeValue;


                    // Allocate memory
                    nativeValue = (double*)Module1.AllocateAligned(6400 * sizeof(double));


                    // Create a IntPtr from it
                    IntPtr ptrValue = new System.IntPtr(nativeValue);
                    // The native SetDCA takes the channel last, after the pointer and the count,
                    // whereas SetSIRCElectrical takes it before the pointer.
                    int pIndex;
                    pIndex = (int)index;
                    // Copy managed array into unmanaged memory
                    Marshal.Copy(value[pIndex], 0, ptrValue, 6400);

                    // Set values
                    Module1.SetDCA(_nativeManager, nativeValue, 6400, pIndex);

                    // Release memory
                    Module1.FreeBlock(nativeValue);
                }
            }
        }
        /// <summary>
        /// Returns the SIRC's Reference Rate
        /// </summary>
        /// <returns></returns>
        public double[] GetSircReferenceRate()
        {
            // Returns an empty array, not null, when there is no native manager, unlike the other
            // array getters in this class.
            if (_nativeManager == null)
                return new double[0];
            ulong index;
            // One scalar per channel, read by a separate native call, with no native memory
            // allocated or freed.
            double[] value = new double[_device.ConfigurationData.ChannelCount];
            for (index = 0; index < (ulong)_device.ConfigurationData.ChannelCount; index++)
            {
                value[index] = Module1.GetSircReferenceRate(_nativeManager, (int)index);
            }
            return value;
        }
        /// <summary>
        /// Sets the SIRC 's reference Rate
        /// </summary>
        /// <param name="value"></param>
        public void SetSircReferenceRate(double[] value)
        {
            if (_nativeManager != null)
            {
                ulong index;
                // value needs at least ChannelCount entries or indexing throws
                // IndexOutOfRangeException partway through, after the earlier channels have
                // already been set; extra entries are ignored.
                for (index = 0; index < (ulong)_device.ConfigurationData.ChannelCount; index++)
                {
                    Module1.SetSircReferenceRate(_nativeManager, (int)index, value[index]);
                }
            }
        }
        #endregion

        #region Phase Step Index
        public ushort GetPhaseStepIndex(int index)
        {
            if (_nativeManager == null)
                return 0;

            // index is forwarded unchecked; 0 is also the missing-manager fallback.
            return Module1.GetPhaseStepIndex(_nativeManager, index);
        }
        public void SetPhaseStepIndex(int index, ushort value)
        {
            if (_nativeManager != null)
                Module1.SetPhaseStepIndex(_nativeManager, index, value);
        }
        #endregion

        #region Device Capabilities

        /// <summary>
        /// Gets phaseshifter hardware availability 
        /// </summary>
        /// <returns>true if Phase shifter available</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetHasPhaseShifter()
        {
            if (_nativeManager == null)
                return false;
            // false without a native manager, the same as a device reported without the hardware.
            return Module1.GetHasPhaseShifter(_nativeManager);
        }

        /// <summary>
        /// Gets PLL unlock status
        /// </summary>
        /// <returns>true if PLL is locked</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetHasPLL()
        {
            if (_nativeManager == null)
                return false;
            // The native bool result is returned as is; false is also the missing-manager
            // fallback.
            return Module1.GetHasPLL(_nativeManager);
        }
        #endregion

        #region Hardware averages
        /// <summary>
        /// Paired with GetHarwareAverages below, which reads the value back through
        /// Module1.GetHardwareAverages.
        /// </summary>
        public void SetHardwareAverages(byte value)
        {
            if (_nativeManager != null)
                Module1.SetHardwareAverages(_nativeManager, value);
        }
        public byte GetHarwareAverages()
        {
            if (_nativeManager == null)
                return 0;
            return Module1.GetHardwareAverages(_nativeManager);
        }
        #endregion

        #region ParentDevice
        public Device ParentDevice
        {
            // The same Device given to the constructor; its ConfigurationData also sets the array
            // sizes used above.
            get { return _device; }
        }

        /// <summary>
        /// Writes the value to the device's registers
        /// </summary>
        /// <param name="index">deice index</param>
        /// <param name="reg">register index</param>
        /// <param name="value"> value</param>
        public void SetBoardRegister(ushort index, ushort reg, ushort value)
        {
            // All three values are forwarded unchecked. Without a native manager the write is
            // dropped and no error is raised.
            if (_nativeManager != null)
                Module1.SetBoardRegister(_nativeManager, index, reg, value);
        }
        /// <summary>
        /// Writes manager configuration to device flash
        /// </summary>
        public void CommitToFlash()
        {
            // A no-op without a native manager; the call returns nothing, so success is not
            // reported here.
            if (_nativeManager != null)
                Module1.CommitToFlash(_nativeManager);
        }
        #endregion
        #region IDisposable Support
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Only the explicit Dispose() path passes true; with false nothing runs.
            if (disposing)
            {
                ReleaseResources();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime not to run a finalizer for this instance, since cleanup has
            // already gone through Dispose(true).
            GC.SuppressFinalize(this);
        }

        #endregion

    }
}
