/*
 * Enumerations shared across the application for measurement mode, capture mode and status, run
 * state, menu order, drag data kind, test patterns, marker shape and theme names. Several carry
 * explicit values that differ from declaration order, so code converting them to or from integers
 * must use the values, not positions.
 */
using System;

namespace DSOGen3
{
    /// <summary>
    /// The main modes of DSOGen3
    /// <para>[value 4] is added for UI purposes. When run mode is set to none, buttons can be enabled
    /// if they are not default to None.
    /// </para> 
    /// </summary>
    public enum Modes
    {
        /// <summary>
        /// Eye Mode 
        /// </summary>
        Eye = 0,

        /// <summary>
        /// Pattern Check Mode
        /// </summary>
        Pat = 1,

        /// <summary>
        /// S21 Mode
        /// </summary>
        S21 = 2,

        /// <summary>
        ///  Frequency Mode
        /// </summary>
        Freq = 5,

        /// <summary>
        ///  Jitter Bathtub Mode
        /// </summary>
        Jit = 3,

        /// <summary>
        /// None or reset
        /// </summary>
        None = 4
    }

    /// <summary>
    /// Captur Mode enum of DSOGen3 
    /// </summary>
    public enum CaptureModes
    {
        /// <summary>
        /// None or reset
        /// </summary>
        None = 0,
        /// <summary>
        /// Single Acquisition
        /// </summary>
        Single,
        /// <summary>
        /// Continuous Acquisition
        /// </summary>
        Continuous,
        /// <summary>
        /// Cumulative Acquisition
        /// </summary>
        Cumulative
    }

    /// <summary>
    /// Ready has value 0, so a CaptureStatus field that is never assigned reads as Ready.
    /// </summary>
    public enum CaptureStatus
    {
        Ready,
        Acquiring,
        Stopped,
        Error
    }

    /// <summary>
    /// Play is value 0 and thus the default of an unassigned field.
    /// </summary>
    public enum RunModeEnum
    {
        Play,
        Pause
    }

    /// <summary>
    /// Enum representing the menuItem for setting the order of the main menu bar
    /// </summary>
    public enum MenuItemOrder
    {
        /// <summary>
        /// Values follow declaration order from 0, so moving a member changes both its integer
        /// value and its place in the menu.
        /// </summary>
        Disconnect,
        LoadLayout,
        SaveLayout,
        LoadConfigurations,
        SaveConfigurations,
        ColorGrading,
        EnableCDR,
        CdrChipReset,
        SetupSParam,
        S21Settings,
        AdditionalSettings,
        MeasurementSettings,
        OpticalSettings,
        SingleModeWavelength,
        MultiModeWavelength,
        DeviceInfo,
        Exit
    }
    public enum MlDraggedDataType
    {
        Filter,
        Measurement,
        Signal
    }

    /// <summary>
    /// enum PATTERN representing all the pattern added so far to the DSOGen3
    /// </summary>
    [Serializable]
    public enum PATTERN
    {
        /// <summary>
        /// Each value equals the number in the member name, except Pattern65535SSPRQ. That member
        /// uses 65536 so it does not collide with Pattern65535; a shared value would make
        /// Enum.GetName and the converter's table ambiguous.
        /// </summary>
        Pattern127 = 127,

        Pattern254 = 254,

        Pattern511 = 511,

        Pattern1022 = 1022,

        Pattern2047 = 2047,

        Pattern4094 = 4094,

        Pattern8191 = 8191,

        Pattern16382 = 16382,

        Pattern32767 = 32767,

        Pattern65534 = 65534,

        Pattern65535 = 65535,

        Pattern65535SSPRQ = 65536
    }

    /// <summary>
    /// (Search) pattern enum to be used internally in the DSOGen3
    /// </summary>
    public enum pattern : int
    {
        /// <summary>
        /// Unlike PATTERN, these values are consecutive from 0 and unrelated to the numbers in the
        /// names.
        /// </summary>
        p7 = 0,

        p9 = 1,

        p11 = 2,

        p13 = 3,

        p15 = 4,

        p16 = 5,

        p16ssprq = 6,
    }

    /// <summary>
    /// Enumeration on what type of measurement indicator will be displayed on the Scope
    /// </summary>
    public enum MeasurementRenderType : int
    {
        /// <summary>
        /// No marker used
        /// </summary>
        None = 0,

        /// <summary>
        /// Cursor-like
        /// </summary>
        Line,

        /// <summary>
        /// Rectangular enclosure for a measurement
        /// </summary>
        Box,

        /// <summary>
        /// Circle to show a search bead
        /// </summary>
        Circle

    }

    public enum SyncSkinStorageThemes : int
    {
        Blend,
        Metro
    }

    /// <summary>
    /// Office2019Black is 0 and Office2019White is 1, in declaration order.
    /// </summary>
    public enum SyncSfSkinManagerThemes: int
    {
        Office2019Black,
        Office2019White
    }
}
