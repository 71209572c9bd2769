/*
 * Shared value types for the system framework layer: enums for equalizer, filter, measurement,
 * mode, coding and mask choices, and a two-double Point. No enum sets explicit values, so each
 * member's number is its zero-based position in its list. Inserting or reordering members changes
 * the number of every later member. CtleType members carry DescriptionAttribute display text from
 * System.ComponentModel alongside their identifiers.
 */
using System.ComponentModel;

namespace Fenlato.DSO.DotNet.SystemFramework
{
    /// <summary>
    /// ToString still returns the identifier, such as CTLE_HDMI_2_0. The text "CTLE HDMI 2.0" can
    /// only be read from the Description attribute through reflection or TypeDescriptor.
    /// </summary>
    public enum CtleType
    {
        [Description("CTLE")]
        CTLE_,
        [Description("CTLE HDMI")]
        CTLE_HDMI,
        [Description("CTLE HDMI 2.0")]
        CTLE_HDMI_2_0,
        [Description("CTLE Poles Zeroes")]
        CTLE_POLES_ZEROES,
        [Description("CTLE CEI 112G Linear Pam4")]
        OIF_CEI_112G_LINEAR_PAM4,
        [Description("CTLE IEEE")]
        IEEE,
        [Description("CTLE Modern RX")]
        MODERN_RX,
        [Description("CTLE Modern CDR")]
        MODERN_CDR,
    }

    /// <summary>
    /// None is 0, so a default-initialized field or a new array element of this type reads as None,
    /// not Disabled.
    /// </summary>
    public enum FeatureSupportType
    {
        None,
        Disabled,
        Enabled,
    }

    /// <summary>
    /// Backed by byte, so each value fits in one byte when stored or marshaled. The ten members
    /// take 0 through 9, and None (0) is the default.
    /// </summary>
    public enum Filter : byte
    {
        None,
        Copy,
        BesselThomson,
        FFE,
        SRC,
        CTLE,
        DeEmbedding,
        MovingAverageWindowSmoothing,
        Normalizing,
        DFE,
    }

    /// <summary>
    /// The three levels are numbered 0 to 2 in declaration order. Casting an int outside that range
    /// still compiles and yields an unnamed value, since C# does not range-check enums.
    /// </summary>
    public enum Gain_Level_Enum
    {
        E_firstLevelGain,
        E_secondLevelGain,
        E_ThirdLevelGain,
    }

    /// <summary>
    /// Backed by uint, so converting to and from unsigned 32-bit values needs only a cast; marker
    /// is 0 and range is 3.
    /// </summary>
    public enum MeasurementGraphicType : uint
    {
        marker,
        line,
        polygon,
        range,
    }

    /// <summary>
    /// Members are grouped by name prefix (ber, eye, ieee, jitter, pattern, qam, s). Numbers are
    /// positional, so adding an item anywhere but the end shifts every later value wherever these
    /// are kept as integers.
    /// </summary>
    public enum MeasurementItemType
    {
        berEyeHeight,
        berEyeHeightLow,
        berEyeHeightMid,
        berEyeHeightUp,
        berEyeWidthLow,
        berEyeWidthMid,
        berEyeWidthUp,
        berEyeWidth,
        eyeAmplitude,
        eyeAOP,
        eyeAVLow,
        eyeAVMid,
        eyeAVUpp,
        eyeBase,
        eyeBaseDN,
        eyeCentralMaskFailingPointCount,
        eyeCeq,
        eyeCrossing,
        eyeCrossingNRZ,
        eyeCrossingPercentage,
        eyeDN,
        eyeESMW,
        eyeExtinctionRatio,
        eyeEyeHeight,
        eyeEyeHeightBase,
        eyeEyeHeightTop,
        eyeFallTime,
        eyeFallTimeEndX,
        eyeFallTimeStartX,
        eyeIntersectionX,
        eyeIntersectionY,
        eyeISI,
        eyeJitter,
        eyeJitterEndX,
        eyeJitterNRZ,
        eyeJitterRms,
        eyeJitterStartX,
        eyeLinearFitPulsePeak,
        eyeLowerMaskFailingPoints,
        eyeLowerSkew,
        eyeMaskHitRatio,
        eyeMaskMargin,
        eyeMaskTotalUIPts,
        eyeMax,
        eyeMiddleSkew,
        eyeMin,
        eyeMSADcBalance,
        eyeMSAEHlow,
        eyeMSAEHmid,
        eyeMSAEHupp,
        eyeMSAEWlow,
        eyeMSAEWmid,
        eyeMSAEWupp,
        eyeMSAFailingPoints,
        eyeMSAInterEyeSkew,
        eyeMSASymbolSymmetry,
        eyeMSAVECDeterministic,
        eyeMSAVECStatistical,
        eyeOma,
        eyeOmaBase,
        eyeOmaTop,
        eyeOneLevel,
        eyeOneStd,
        eyeOuterOMA,
        eyeOuterOMABase,
        eyeOuterOMATop,
        eyePeakToPeak,
        eyeQT,
        eyeRiseTime,
        eyeRiseTimeEndX,
        eyeRiseTimeStartX,
        eyeRLM120,
        eyeRLM94,
        eyeRNPP,
        eyeRNrms,
        eyeSig,
        eyeSigGL,
        eyeSigGR,
        eyeSignalToNoiseRatio,
        eyeSNDR,
        eyeSNR,
        eyeSNRMS,
        eyeSteadyStateVoltage,
        eyeTDEC,
        eyeTDECQ,
        eyeTDECQ_Equalizer,
        eyeTDECQRange,
        eyeThreeLevel,
        eyeThreeStd,
        eyeTN,
        eyeTop,
        eyeTopDN,
        eyeTotalMaskFailingPointCount,
        eyeTwoLevel,
        eyeTwoStd,
        eyeUpperMaskFailingPointCount,
        eyeUpperSkew,
        eyeVEC,
        eyeVlow,
        eyeVlow_Base,
        eyeVlow_Top,
        eyeVmid,
        eyeVmid_Base,
        eyeVmid_Top,
        eyeVoltageAmplitude,
        eyeVRMS,
        eyeVupp,
        eyeVupp_Base,
        eyeVupp_Top,
        eyeWidth,
        eyeWidthLow,
        eyeWidthLowEnd,
        eyeWidthLowStart,
        eyeWidthMid,
        eyeWidthMidEnd,
        eyeWidthMidStart,
        eyeWidthUpp,
        eyeWidthUppEnd,
        eyeWidthUppStart,
        eyeZeroLevel,
        eyeZeroStd,
        ieeeEyeHeightLow,
        ieeeEyeHeightMid,
        ieeeEyeHeightUp,
        ieeeEyeWidthLow,
        ieeeEyeWidthMid,
        ieeeEyeWidthUp,
        jitterDJPP,
        jitterEdgeWidth,
        jitterPJPP,
        jitterPJRMS,
        jitterRJPP,
        jitterRJRMS,
        jitterTotalJitterByBER,
        jitterTotalJitterJ2,
        jitterTotalJitterJ9,
        patternFallTime,
        patternPostEmphasisHeightTime,
        patternPostEmphasisWidthTime,
        patternPreEmphasisHeightTime,
        patternPreEmphasisPositiveTime,
        patternRiseTime,
        patternTransitionTime,
        patternVMA,
        patternVRMS,
        qamConstellationCentersX,
        qamConstellationCentersY,
        qamEVMX,
        qamEVMXPercentage,
        qamEVMY,
        qamEVMYPercentage,
        qamTimeDelayChanXY,
        qamTimeDelayIQX,
        qamTimeDelayIQY,
        sDbLossAtNyquist,
        sILD,
        sNbFailingPts,
        sThreeDbPointHz,
    }

    /// <summary>
    /// Numbered independently of MeasurementItemType, so similar names do not share values. For
    /// example, EyeAOP here is 2, while eyeAOP there is 9, after the eight ber entries and
    /// eyeAmplitude.
    /// </summary>
    public enum MeasurementItemUI
    {
        EyeAmplitudeNRZ,
        EyeAmplitudePam4,
        EyeAOP,
        EyeCrossingNRZ,
        EyeCrossingPercentage,
        EyeESMW,
        EyeExtinctionRatio,
        EyeFallTime,
        EyeFarend_PreCursor_ISI_Ratio,
        EyeHeightNRZ,
        EyeHeightPam4,
        EyeHeightsBERPam4,
        EyeIEEEPam4,
        EyeJitterNRZ,
        EyeLevelsPam4,
        EyeLinearFitPulsePeak,
        EyeMinMax,
        EyeNoise,
        EyeOma,
        EyeVma,
        EyeOneZeroLevelsNRZ,
        EyeOpticalA0,
        EyeOuterOMA,
        EyeOuterVMA,
        EyePeakToPeak,
        EyeRiseTime,
        EyeRLM,
        EyeSkew,
        EyeSNDR_IEEE,
        EyeSNR,
        EyeSteadyStateVoltage,
        EyeTDEC,
        EyeTDECQEqualizer,
        EyeTDECQOptimized,
        EyeTDECQThreshold,
        EyeTopBase,
        EyeVEC,
        EyeVEO,
        EyeVrms,
        EyeWidthNRZ,
        EyeWidthPam4,
        EyeWidthsBERPam4,
        JitterComponents,
        JitterNoise,
        MaskMeasurement,
        OpenEyeMask,
        PatternFallTime,
        PatternJitter,
        PatternNoise,
        PatternPostEmphasisHeight,
        PatternPostEmphasisWidth,
        PatternPreEmphasisHeight,
        PatternPreEmphasisWidth,
        PatternRiseTime,
        PatternTransitionTime,
        PatternVMA,
        PatternVRMS,
        QamConstellation,
        QamEVM,
        QamTimeDelay,
        S12Mask,
        SDbLossAtNyquist,
        SILD,
        SThreeDbPointHz,
    }

    /// <summary>
    /// Eye is 0, so an uninitialized Mode reads as Eye.
    /// </summary>
    public enum Mode
    {
        Eye,
        Pattern,
        SParameters,
        Jitter,
        Qam,
        Freq,
    }

    /// <summary>
    /// None (0) and Unknown (1) are separate values ahead of the named entries, so default
    /// initialization yields None, not Unknown.
    /// </summary>
    public enum OToEType
    {
        None,
        Unknown,
        RX25AF,
        RX25BF,
        RX25DF,
        Rx38,
        RX42AF,
    }

    /// <summary>
    /// A mutable value type with fields x then y in sequential layout, the C# default for structs,
    /// taking 16 bytes. Assigning or passing it by value copies both fields.
    /// </summary>
    public struct Point
    {
        public double x;
        public double y;
    }

    /// <summary>
    /// _12_34 is 0 and therefore the default.
    /// </summary>
    public enum PortOrderS4P
    {
        _12_34,
        _13_24,
    }

    /// <summary>
    /// AutoDetect is 0, so an unset value of this type is AutoDetect, not NRZ.
    /// </summary>
    public enum SignalCodingEnum
    {
        AutoDetect,
        NRZ,
        Pam4,
        QAM4,
        QAM16,
        P225G_PAM4,
    }

    /// <summary>
    /// User_Defined is the last member, numbered 27 after the 27 named masks. Inserting a new mask
    /// before it would change that number.
    /// </summary>
    public enum maskType
    {
        STM_1,
        STM_4,
        STM_16,
        GB_ETHERNET,
        FIBRE_CHANNEL_1X,
        FIBRE_CHANNEL_2X_4X,
        FIBRE_CHANNEL_8X,
        FIBRE_CHANNEL_10X,
        TEN_GB_ETHERNET,
        QDR_Input,
        QDR_Output,
        FDR_Input,
        FDR_Output_Range_1,
        FDR_Output_Range_2,
        FDR_Output_Range_3,
        EDR_Input,
        EDR_Output_Range_1,
        EDR_Output_Range_2,
        EDR_Output_Range_3,
        SR4_100GBASE_Transmit,
        SR4_100GBASE_Receive,
        LR4_40GBASE_Transmit,
        ER4_40GBASE_Transmit,
        PSM4_100G_Transmit,
        PSM4_100G_Receive,
        CWDM4_100G_Transmit,
        CWDM4_100G_Receive,
        User_Defined,
    }
}
