using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Numerics;

namespace Fenlato.DSO.DotNet.SystemFramework
{
    public partial class SignalData : IDisposable
    {
        /// <summary>
        /// A single lock object shared by every SignalData instance, since the field is static.
        /// </summary>
        private static object m_lock = new object();

        /// <summary>
        /// Pointer to the engine-side copy of this data; GetNativeSignalData hands it out as is and
        /// Dispose never frees it.
        /// </summary>
        unsafe Fenlato.DSO.SystemFramework.SignalData* _nativeSignalData;

        unsafe public double[] yValues; ///< Array of Y values
        unsafe public double[] yValuesReduced; ///< Array of Y values which had undergone reduction process
        unsafe public double[] yValuesDoubled; ///< Array of 2 times number of Y values
        unsafe public double[] yValuesDoubledSmoothed; ///< Array of 2 times number of Y values which had undergone smoothing process
        unsafe public double[] yValuesDoubledReduced; ///< Array of 2 times number of Y values which had undergone reduction process
        unsafe public double[] xEye; ///< Array of X value to be used in Eye Diagram
        unsafe public double[] xEyeDoubled; ///< Array of X value of 2 times number of Y values
        unsafe public double[] xEyeDoubledSmoothed; ///< Array of X value of 2 times number of Y values which had undergone smoothing process
        unsafe public double[] xEyeDoubledReduced; ///< Array of X value of 2 times number of Y values which had undergone reduction process
        unsafe public double[] xPattern; ///< Array of X value to be used in Pattern
        unsafe public double[] xPatternReduced; ///< Array of X value to be used in Pattern which had undergone reduction process
        unsafe public double[] yValuesSmoothed; ///< Array of Y values which had undergone smoothing process
        unsafe public double[] xEyeSmoothed; ///< Array of X value to be used in Eye Diagram which had undergone smoothing process

        /// <summary>
        /// Child nodes form a tree that FindById and ReplaceById walk; null means a leaf.
        /// </summary>
        public SignalData[] ChildSignals; ///< Array of SignalData objects to represent childrens of SignalData

        /// <summary>
        /// Back link to the enclosing SignalData in the tree, separate from the owning Signal.
        /// </summary>
        public SignalData ParentSignalData;
        /// <summary>
        /// GenerateHeatMap(width, height) reads the bit time from here, so it must be set before
        /// that call.
        /// </summary>
        public Signal ParentSignal; ///< The parent of SignalData

        public bool Enabled; ///< True to enable the signal data, false to disable the signal data

        public string Id; ///< Id of the SignalData object

        public int heatMapWidth; ///< The width of the heatmap
        public int heatMapHeight; ///< The height of the heatmap

        unsafe public double[,] heatMap; ///< A 2 dimensional array to represent the heatmap
        unsafe public double[,] heatMapPattern; ///< A 2 dimensional array to represent the heatmap of Pattern

        public List<double> PointsDist;

        public bool ShouldCalculateSParam;

        public bool ShouldCalculateJitter;

        /// <summary>
        /// S21 values keyed by frequency, stored as complex numbers.
        /// </summary>
        public Dictionary<double, Complex> s21Data;
        /// <summary>
        /// Jitter counts keyed by a double value.
        /// </summary>
        public Dictionary<double, int> jitterData;

        /// <summary>
        /// Copies one channel of a native signal: its values, their times (xPattern) and the time
        /// within the bit of each (xEye).
        /// </summary>
        unsafe public SignalData(Fenlato.DSO.SystemFramework.SignalData* nativeSignalData, Signal parentSignal, string id)
        {
            _nativeSignalData = nativeSignalData;
            ParentSignal = parentSignal;
            Id = id;
            Enabled = nativeSignalData->Enabled;
            yValues = new double[nativeSignalData->Length];
            xPattern = new double[yValues.Length];
            xEye = new double[yValues.Length];
            for (int i = 0; i < yValues.Length; i++)
            {
                yValues[i] = nativeSignalData->Y[i];
                xPattern[i] = nativeSignalData->X[i];
                xEye[i] = nativeSignalData->EyeX[i];
            }
        }

        private void ReleaseManaged()
        {
        }

        //! A method to find the SignalData object by Id.
        /*!
          \param id The id that will be used to search for the SignalData
          \return The SignalData that have the same id. Null if the SignalData can't be found.
        */
        public SignalData FindById(string id)
        {
            // Search is depth-first and checks this node before its children, so the first match
            // in pre-order wins.
            if (id == this.Id)
            {
                return this;
            }
            else
            {
                // The child array is read once, so the loop walks the array that was current at
                // the start.
                var childSignals = ChildSignals;
                if (ChildSignals != null)
                {
                    foreach (var data in childSignals)
                    {
                        var foundChild = data.FindById(id);
                        if (foundChild != null)
                        {
                            return foundChild;
                        }
                    }
                    // No child subtree held the id.
                    return null;
                }
                else
                {
                    return null;
                }
            }
        }

        //! A method to create a heatmap from the SignalData with specific width and height.
        /*!
          \param width The width of the heatmap.
          \param height The height of the heatmap.
        */
        public void GenerateHeatMap(int width, int height)
        {
            // Uses the parent signal's bit time; throws if ParentSignal is null.
            GenerateHeatMap(width, height, ParentSignal._bitTime);
        }

        //! A method to create a heatmap from the SignalData with specific width, height and bit time.
        /*!
          Counts each sample once: its column from its eye time within one bit time, its row from
          its value within the range of yValues.
        */
        public void GenerateHeatMap(int width, int height, double bitTime)
        {
            heatMapWidth = width;
            heatMapHeight = height;
            heatMap = new double[width, height];
            double min = double.MaxValue, max = double.MinValue;
            foreach (var y in yValues)
            {
                min = Math.Min(min, y);
                max = Math.Max(max, y);
            }
            for (int i = 0; i < yValues.Length; i++)
            {
                var bitFraction = xEye[i] / bitTime - Math.Floor(xEye[i] / bitTime);
                var column = Math.Min((int)(bitFraction * width), width - 1);
                var row = max > min ? Math.Min((int)((yValues[i] - min) / (max - min) * height), height - 1) : 0;
                heatMap[column, row]++;
            }
        }

        //! A method to replace a SignalData object for a currently saved SignalData object.
        /*!
          \param id The id of the SignalData object to replace.
          \param newSD The SignalData object to replace the previous one.
        */
        public void ReplaceById(string id, SignalData newSD)
        {
            // Only direct children are searched, not deeper levels; only the first match is
            // replaced, and nothing happens if none matches.
            int index;
            SignalData[] childSignals;

            index = 0;
            // Throws if ChildSignals is null.
            childSignals = ChildSignals;

            while (index < childSignals.Length)
            {
                if (childSignals[index].Id == id)
                {
                    ChildSignals[index] = newSD;
                    break;
                }

                ++index;
                // The array is read again each pass, so a swap of ChildSignals during the loop is
                // picked up.
                childSignals = ChildSignals;
            }
        }

        //! A method to convert the SignalData object from C# to C++
        /*!
          This method will convert the SignalData from C# to C++ so it can be used
          in the engine processing.
          \return The Signal data in C++ class.
        */

        unsafe public Fenlato.DSO.SystemFramework.SignalData* GetNativeSignalData()
        {
            return this._nativeSignalData;
        }

        /// <summary>
        /// Only managed cleanup runs here; the native pointer is left alone.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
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
