/*
 * Turns a measurement's graphic items into named annotations on a graph and can hide them again.
 * MeasurementsFactory.Draw goes through the items by type, in the order lines, curves, blobs and
 * then striplines. It picks a color for each kind and builds each annotation's name from the graph
 * name, the measurement item and a shared counter. LineMeasurementFactory.Draw adds the annotation
 * only if a selected measurement in the current mode appears in that name, so the name also does
 * the filtering. Remove hides annotations by the base name, without the counter.
 */
using DSOGen3.Helpers;
using DSOGen3.Sections;
using Fenlato.DSO.DotNet.SystemFramework;
using System;
using System.Linq;
using System.Windows.Media;

namespace DSOGen3.Factory
{
    internal static class LineMeasurementFactory
    {
        /// <summary>
        /// Adds the annotation only when some entry in MeasurementsModel.SelectedMeasurements has
        /// an enum name contained in name and a mode equal to the user's current mode. Otherwise
        /// the call does nothing. Matching is by substring, so G1Jitter_4 passes for a selected
        /// enum that prints as Jitter, and also for one that prints as Jit.
        /// </summary>
        public static void Draw(string name, double[] X, double[] Y, Color c, Graph g, DSOGraphManager.AnnotationType type, bool bShouldFill = true)
        {
            if (MeasurementsModel.SelectedMeasurements.Count > 0 &&
                MeasurementsModel.SelectedMeasurements
                .Where(m => name.Contains(m.MeasurementEnum.ToString()) && m.SelectedMode == App.Context.UserSettings.Mode).ToList().Count > 0)
            {
                // Fill defaults to true, and the last argument is always 0 here.
                g.GraphManager.AddAnnotation(name, type, c, bShouldFill, X, Y, 0);
            }
        }
        /// <summary>
        /// Hides the annotation instead of deleting it. resetZoom is passed straight to the graph
        /// manager.
        /// </summary>
        public static void Remove(string name, Graph g, bool resetZoom = true)
        {
            g.GraphManager.HideAnnotation(name, resetZoom);
        }
    }

    /// <summary>
    /// Abstract class for drawing the measurement graphics.
    /// </summary>
    public abstract class MeasurementsFactory : IDisposable
    {
        /// <summary>
        /// Shared by all calls and never reset in the code shown, so suffixes keep rising across
        /// draws and graphs. For example, if the counter holds 3 and one line and one curve are
        /// drawn, they get _3 and _4 and the counter ends at 5.
        /// </summary>
        static int i = 1;
        public static void Draw(MeasurementItemUI measurementItemUI, MeasurementGraphicItem[] measurementGraphics, Graph g)
        {
            // This check uses App.Context.SelectedMeasurements, while the check for each
            // annotation uses MeasurementsModel.SelectedMeasurements.
            if (App.Context.SelectedMeasurements.Count > 0)
            {
                // The base name joins the graph name and the item text, for example G1 and X give
                // G1X. Each annotation then adds an underscore and the counter.
                string name = g.Name.ToString() + measurementItemUI.ToString();
                foreach (MeasurementGraphicItem measurement in measurementGraphics.Where(mtr => mtr.Type == MeasurementGraphicType.Line))
                {
                    // Items without points are skipped and do not advance the counter.
                    if (measurement.points != null)
                    {
                        LineMeasurementFactory.Draw(
                            name: name + "_" + i,
                            X: measurement.points.Select((p) => p.x).ToArray(),
                            Y: measurement.points.Select((p) => p.y).ToArray(),
                            c: Color.FromRgb(255, 0, 0),
                            g: g,
                            type: DSOGraphManager.AnnotationType.Line);
                        i++;
                    }
                }                                   
                foreach (MeasurementGraphicItem measurement in measurementGraphics.Where(mtr => mtr.Type == MeasurementGraphicType.Curve))
                {
                    if (measurement.points != null)
                    {
                        LineMeasurementFactory.Draw(
                            name: name + "_" + i,
                            X: measurement.points.Select((p) => p.x).ToArray(),
                            Y: measurement.points.Select((p) => p.y).ToArray(),
                            c: Color.FromRgb(255, 0, 0),
                            g: g,
                            type: DSOGraphManager.AnnotationType.Curve);
                        i++;
                    }
                }
                foreach (MeasurementGraphicItem measurement in measurementGraphics.Where(mtr => mtr.Type == MeasurementGraphicType.Blob_StripLine))
                {
                    // Blob items use the xValues and yValues arrays instead of points. An empty
                    // xValues array skips the item.
                    if (measurement.xValues.Length != 0)
                    {
                        string newname = name + "_" + i;
                        switch (measurement.name)
                        {
                            // Mask blobs get one fixed color. Every other blob takes the color
                            // looked up for measurementItemUI in Common.MeasurementColor.
                            case "OpenEyeMask":
                            case "MaskMeasurement":
                                LineMeasurementFactory.Draw(
                                    name: newname,
                                    X: measurement.xValues,
                                    Y: measurement.yValues,
                                    c: Color.FromRgb(255, 165, 0),
                                    g,
                                    type: DSOGraphManager.AnnotationType.Blob);
                                break;
                            default:
                                LineMeasurementFactory.Draw(
                                    name: newname,
                                    X: measurement.xValues,
                                    Y: measurement.yValues,
                                    c: Common.MeasurementColor[measurementItemUI],
                                    g,
                                    type: DSOGraphManager.AnnotationType.Blob);
                                break;
                        }
                        i++;
                    }
                }
                foreach (MeasurementGraphicItem measurement in measurementGraphics.Where(mtr => mtr.Type == MeasurementGraphicType.Stripline_Margin))
                {
                    if (measurement.points != null)
                    {
                        string newname = name + "_" + i;
                        // Both stripline colors have an alpha of 77 out of 255, about 30 percent
                        // opacity, so the band stays see-through over the trace. Items named
                        // with_margin get one color and all other items get the other.
                        if (measurement.name == "with_margin")
                        {
                            LineMeasurementFactory.Draw(
                                name: newname,
                                X: measurement.points.Select((p) => p.x).ToArray(),
                                Y: measurement.points.Select((p) => p.y).ToArray(),
                                c: Color.FromArgb(77, 119, 136, 153),
                                g,
                                type: DSOGraphManager.AnnotationType.Stripline);
                        }
                        else
                        {
                            LineMeasurementFactory.Draw(
                                name: newname,
                                X: measurement.points.Select((p) => p.x).ToArray(),
                                Y: measurement.points.Select((p) => p.y).ToArray(),
                                c: Color.FromArgb(77, 219, 112, 147),
                                g: g,
                                type: DSOGraphManager.AnnotationType.Stripline);
                        }
                        i++;
                    }
                }
            }
        }
        public static void Remove(MeasurementItemUI measurementItemUI, Graph g, bool resetZoom = true)
        {
            // Passes only the base name that Draw puts in front of each annotation name, without
            // the _counter suffix.
            LineMeasurementFactory.Remove(g.Name.ToString() + measurementItemUI.ToString(), g, resetZoom);
        }

        public void Dispose()
        {
        }
    }
}
