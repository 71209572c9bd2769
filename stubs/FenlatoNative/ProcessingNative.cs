// Stand-in for the native capture/processing engine behind Fenlato's DataProcessing.Engine,
// Signal, SignalData, FiltersTemplate and the filter parameters (their native structs and the
// live half of Module1). The DSO is simulated: a capture is a synthetic PRBS waveform (NRZ, or
// PAM4 when the coding is Pam4 or P225G_PAM4) at the line rate, pattern length and samples per
// bit the managed Engine hands over, with a little noise, delivered in partitions and then whole.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Fenlato.DSO.DotNet.DataProcessing;
using Fenlato.DSO.DotNet.SystemFramework;

// The tests reach the simulated capture only through Module1 (the Engine needs WPF brushes).
[assembly: InternalsVisibleTo("DSO.Tests")]

namespace Fenlato.DSO.SystemFramework
{
    /// <summary>The capture engine: the managed callbacks and the signals of the last capture, which it owns.</summary>
    public unsafe struct IProcessingEngine
    {
        internal IntPtr PartitionCallback, DoneCallback, ErrorCallback;
        internal Signal* Signals; // the partitions, then the whole capture
        internal int SignalCount, Seed;
    }

    /// <summary>One captured signal: one SignalData per channel.</summary>
    public unsafe struct Signal
    {
        internal int ChannelCount;
        internal SignalData* Channels;
    }

    /// <summary>The samples of one channel: values, their times and their times within the bit, in seconds.</summary>
    public unsafe struct SignalData
    {
        internal int ChannelIndex, Length;
        internal bool Enabled;
        internal double* Y, X, EyeX;
    }

    /// <summary>A filter's parameter block: the values last written through, in field order.</summary>
    public unsafe struct BaseFilterParameters
    {
        internal int Count;
        internal double* Values;
    }

    /// <summary>The filter of one template node.</summary>
    public unsafe struct BaseFilter
    {
        internal Filter Type;
        internal BaseFilterParameters* Params;
    }

    /// <summary>A node of the filter chain: its filter, its aligned flag and its children.</summary>
    public unsafe struct FiltersTemplate
    {
        internal BaseFilter Filter;
        internal bool IsAligned;
        internal int ChildCount;
        internal FiltersTemplate** Children;
    }
}

internal unsafe partial class Module1
{
    private const int CapturePartitions = 4;
    // PRBS orders with a feedback tap each (x^order + x^tap + 1).
    private static readonly int[,] PrbsTaps = { { 7, 6 }, { 9, 5 }, { 11, 9 }, { 15, 14 }, { 23, 18 }, { 31, 28 } };

    internal static Fenlato.DSO.SystemFramework.IProcessingEngine* CreateProcessingEngine()
    {
        return (Fenlato.DSO.SystemFramework.IProcessingEngine*)@new((ulong)sizeof(Fenlato.DSO.SystemFramework.IProcessingEngine));
    }

    internal static void SetProcessingCallbacks(Fenlato.DSO.SystemFramework.IProcessingEngine* engine, IntPtr partition, IntPtr done, IntPtr error)
    {
        engine->PartitionCallback = partition;
        engine->DoneCallback = done;
        engine->ErrorCallback = error;
    }

    /// <summary>
    /// Captures one pattern on every channel: settings that allow no waveform go to the error
    /// callback; else each partition goes to the partition callback (a cancel there ends the
    /// capture) and the whole capture to the done callback.
    /// </summary>
    internal static void StartSingleCapture(Fenlato.DSO.SystemFramework.IProcessingEngine* engine, double lineRate, int patternLength, int samplesPerBit, SignalCodingEnum coding, int channelCount, int enabledChannels)
    {
        bool cancel = false;
        if (lineRate <= 0 || patternLength <= 0 || samplesPerBit <= 0 || channelCount <= 0)
        {
            if (engine->ErrorCallback != IntPtr.Zero)
                Marshal.GetDelegateForFunctionPointer<NativeErrorCallback>(engine->ErrorCallback)(&cancel);
            return;
        }
        FreeCapture(engine);
        int partitions = Math.Min(CapturePartitions, patternLength);
        engine->SignalCount = partitions + 1;
        engine->Signals = (Fenlato.DSO.SystemFramework.Signal*)@new((ulong)(engine->SignalCount * sizeof(Fenlato.DSO.SystemFramework.Signal)));
        var whole = &engine->Signals[partitions];
        FillSignal(whole, channelCount, enabledChannels, 0, patternLength * samplesPerBit, null);
        var random = new Random(engine->Seed++);
        for (int c = 0; c < channelCount; c++)
            Synthesize(&whole->Channels[c], lineRate * 1e9, patternLength, samplesPerBit, coding == SignalCodingEnum.Pam4 || coding == SignalCodingEnum.P225G_PAM4, random);
        for (int p = 0; p < partitions && !cancel; p++)
        {
            int first = patternLength * p / partitions, next = patternLength * (p + 1) / partitions;
            FillSignal(&engine->Signals[p], channelCount, enabledChannels, first * samplesPerBit, (next - first) * samplesPerBit, whole);
            if (engine->PartitionCallback != IntPtr.Zero)
                Marshal.GetDelegateForFunctionPointer<NativePartitionCallback>(engine->PartitionCallback)(&engine->Signals[p], &cancel);
        }
        if (!cancel && engine->DoneCallback != IntPtr.Zero)
            Marshal.GetDelegateForFunctionPointer<NativeDoneCallback>(engine->DoneCallback)(whole);
    }

    // A signal over `length` samples from `offset`: views into `whole`, or new buffers when whole is null.
    private static void FillSignal(Fenlato.DSO.SystemFramework.Signal* signal, int channelCount, int enabledChannels, int offset, int length, Fenlato.DSO.SystemFramework.Signal* whole)
    {
        signal->ChannelCount = channelCount;
        signal->Channels = (Fenlato.DSO.SystemFramework.SignalData*)@new((ulong)(channelCount * sizeof(Fenlato.DSO.SystemFramework.SignalData)));
        for (int c = 0; c < channelCount; c++)
        {
            var data = &signal->Channels[c];
            data->ChannelIndex = c;
            data->Enabled = (enabledChannels & (1 << c)) != 0;
            data->Length = length;
            data->Y = whole != null ? whole->Channels[c].Y + offset : (double*)@new((ulong)(length * sizeof(double)));
            data->X = whole != null ? whole->Channels[c].X + offset : (double*)@new((ulong)(length * sizeof(double)));
            data->EyeX = whole != null ? whole->Channels[c].EyeX + offset : (double*)@new((ulong)(length * sizeof(double)));
        }
    }

    // One pattern of PRBS symbols, each channel from its own place in the sequence: the level
    // moves to the new symbol over the first 30% of its unit interval; noise of 1% of full scale.
    private static void Synthesize(Fenlato.DSO.SystemFramework.SignalData* data, double symbolRate, int patternLength, int samplesPerBit, bool pam4, Random random)
    {
        int bitsPerSymbol = pam4 ? 2 : 1, row = 0;
        while (row < PrbsTaps.GetLength(0) - 1 && (1L << PrbsTaps[row, 0]) - 1 < (long)patternLength * bitsPerSymbol)
            row++;
        int order = PrbsTaps[row, 0], tap = PrbsTaps[row, 1];
        uint state = (uint)((1L << order) - 1) ^ (uint)data->ChannelIndex;
        var levels = new double[patternLength];
        for (int s = 0; s < patternLength; s++)
        {
            int symbol = 0;
            for (int b = 0; b < bitsPerSymbol; b++)
            {
                uint bit = ((state >> (order - 1)) ^ (state >> (tap - 1))) & 1;
                state = ((state << 1) | bit) & (uint)((1L << order) - 1);
                symbol = (symbol << 1) | (int)bit;
            }
            // PAM4 symbols are Gray-coded onto four levels; NRZ uses the two outer ones.
            levels[s] = pam4 ? -0.5 + (symbol ^ (symbol >> 1)) / 3.0 : symbol - 0.5;
        }
        double unitInterval = 1 / symbolRate;
        for (int s = 0; s < patternLength; s++)
        {
            double previous = levels[(s + patternLength - 1) % patternLength];
            for (int k = 0; k < samplesPerBit; k++)
            {
                double fraction = (double)k / samplesPerBit;
                double edge = fraction < 0.3 ? 0.5 - 0.5 * Math.Cos(Math.PI * fraction / 0.3) : 1;
                double noise = 0.01 * Math.Sqrt(-2 * Math.Log(1 - random.NextDouble())) * Math.Cos(2 * Math.PI * random.NextDouble());
                data->Y[s * samplesPerBit + k] = previous + (levels[s] - previous) * edge + noise;
                data->X[s * samplesPerBit + k] = s * unitInterval + fraction * unitInterval;
                data->EyeX[s * samplesPerBit + k] = fraction * unitInterval;
            }
        }
    }

    // Frees the signals of the previous capture (the partitions' samples are views into the whole's).
    private static void FreeCapture(Fenlato.DSO.SystemFramework.IProcessingEngine* engine)
    {
        if (engine->Signals == null)
            return;
        var whole = &engine->Signals[engine->SignalCount - 1];
        for (int c = 0; c < whole->ChannelCount; c++)
        {
            FreeBlock(whole->Channels[c].Y);
            FreeBlock(whole->Channels[c].X);
            FreeBlock(whole->Channels[c].EyeX);
        }
        for (int i = 0; i < engine->SignalCount; i++)
            FreeBlock(engine->Signals[i].Channels);
        FreeBlock(engine->Signals);
        engine->Signals = null;
    }

    /// <summary>Drops the values written through, so they are written again before the filter runs.</summary>
    internal static void ReleaseFilterParameters(Fenlato.DSO.SystemFramework.BaseFilterParameters* parameters)
    {
        FreeBlock(parameters->Values);
        parameters->Values = null;
        parameters->Count = 0;
    }

    internal static void SetFilterParameters(Fenlato.DSO.SystemFramework.BaseFilterParameters* parameters, double[] values)
    {
        ReleaseFilterParameters(parameters);
        parameters->Values = (double*)@new((ulong)(values.Length * sizeof(double)));
        Marshal.Copy(values, 0, (IntPtr)parameters->Values, values.Length);
        parameters->Count = values.Length;
    }

    internal static Fenlato.DSO.SystemFramework.FiltersTemplate* CreateFiltersTemplate(Filter filter, Fenlato.DSO.SystemFramework.BaseFilterParameters* parameters)
    {
        var template = (Fenlato.DSO.SystemFramework.FiltersTemplate*)@new((ulong)sizeof(Fenlato.DSO.SystemFramework.FiltersTemplate));
        template->Filter.Type = filter;
        template->Filter.Params = parameters;
        return template;
    }

    /// <summary>Links child as the last child of parent (AddChild's native link).</summary>
    internal static void AddChild(Fenlato.DSO.SystemFramework.FiltersTemplate* parent, Fenlato.DSO.SystemFramework.FiltersTemplate* child)
    {
        var children = (Fenlato.DSO.SystemFramework.FiltersTemplate**)@new((ulong)((parent->ChildCount + 1) * sizeof(IntPtr)));
        for (int i = 0; i < parent->ChildCount; i++)
            children[i] = parent->Children[i];
        children[parent->ChildCount++] = child;
        FreeBlock(parent->Children);
        parent->Children = children;
    }

    /// <summary>The template's aligned flag (SetIsAligned).</summary>
    internal static void SetIsAligned(Fenlato.DSO.SystemFramework.FiltersTemplate* template, bool value)
    {
        template->IsAligned = value;
    }
}
