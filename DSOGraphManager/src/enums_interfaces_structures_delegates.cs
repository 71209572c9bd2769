/*
 * Declares the contracts for chart graphs and the value types that feed them, with no behaviour of
 * its own. IGraph is the broad surface: it covers series, annotations, markers, histograms, axes,
 * zoom and pan, export, and the events they raise. IDSOGraph is a narrower drawing surface that
 * takes a curve name plus an InitialGraphType. CurveStyle and AxisInfo bundle the options passed
 * to AddSeries, AddYAxis and SetYAxisType, and the enums fill their fields. The two delegates type
 * the marker-drag and right-click events.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using SciChart.Core;
using Fenlato.UIUtilities.Chart;

namespace DSOGraphManager
{
    /// <summary>
    /// Curves are addressed both by int index and by name, and several members match names by
    /// prefix or suffix rather than exactly.
    /// </summary>
    public interface IGraph
    {
        string GraphTitle { get; set; }
        string XUnit { get; set; }
        string YUnit { get; set; }
        string X2Unit { get; set; }
        double X2Factor { get; set; }
        bool IsPeriodic { get; set; }
        bool IsColorGraded { get; set; }
        bool LightTheme { get; set; }
        /// <summary>
        /// Takes parallel x and y arrays, one entry per point; the axis index defaults to 0 when
        /// omitted.
        /// </summary>
        void AddAnnotation(string name, AnnotationType annotationType, Color color, bool fillArea, double[] x, double[] y, int _YAxisIndex = 0);
        /// <summary>
        /// Takes three parallel lists, one entry per curve: name, points, colour. Each
        /// SortedDictionary keys points by x, so every curve's points are kept in ascending x
        /// order.
        /// </summary>
        void AddColoringAnnotation(List<string> curvesName, List<SortedDictionary<double, double>> curvesValue, List<Color> colors);
        void ShowAnnotation(string name, bool bringToFront = false, bool sendToBack = false);
        void ShowAnnotationStarting(string name, bool bringToFront = false, bool sendToBack = false);
        void HideAnnotation(string name);
        void HideAnnotationStarting(string name);
        /// <summary>
        /// The four bounds are outputs through ref, so callers must declare and initialize the
        /// variables before the call.
        /// </summary>
        void GetGraphMinMaxScale(ref double minX, ref double maxX, ref double minY, ref double maxY, int xAxisId = 0);
        void Clear(string name);
        void Refresh(int CurveIndex, bool IsPositive = false);
        void RefreshDynamically(int CurveIndex, double pointsToShow);
        /// <summary>
        /// The grid comes back through ref, so the implementation may replace the caller's array
        /// rather than fill it.
        /// </summary>
        void getHistogramGrid(ref double[,] grid);
        /// <summary>
        /// Takes scale bounds, the four marker positions and a grid such as the one from
        /// getHistogramGrid. Only this X variant reports a standard deviation and range, through
        /// its ref parameters.
        /// </summary>
        void UpdateXHistogram(double minX, double maxX, double minY, double maxY, double markerX1, double markerX2, double markerY1, double markerY2, double[,] grid, ref double stdDeviation, ref double histRange, int xAxisId = 0);
        void UpdateYHistogram(double minX, double maxX, double minY, double maxY, double markerX1, double markerX2, double markerY1, double markerY2, double[,] grid, int xAxisId = 0);
        /// <summary>
        /// Reports marker positions through the four refs; the bool result tells the caller whether
        /// those values apply.
        /// </summary>
        bool GetMarkersLocation(ref double markerX1, ref double markerX2, ref double markerY1, ref double markerY2);
        void EnableZoomX();
        void EnableZoomXY();
        void EnablePan();
        void EnablePanAndZoom();
        void EnableMarker(bool enable);
        /// <summary>
        /// Graph bounds default to NaN rather than 0, so an implementation can detect omitted
        /// bounds with double.IsNaN.
        /// </summary>
        void AddMarkers(int xAxisId = 0, double minGraphX = double.NaN, double maxGraphX = double.NaN, double minGraphY = double.NaN, double maxGraphY = double.NaN);
        void RemoveMarkers();
        void DeleteMarker();
        /// <summary>
        /// The supplied function maps two double arrays to an array of marker message strings.
        /// </summary>
        void InitializeGetMarkerMessagesFunc(Func<double[], double[], string[]> getMarkerMessages);
        event EventHandler StopAutoScalingRequestedByGraph;
        /// <summary>
        /// Each public On... method sits beside its event so that callers can raise that event
        /// themselves.
        /// </summary>
        void OnStopAutoScalingRequestedByGraph(object sender, EventArgs e);
        event EventHandler GraphMousedown;
        void OnGraphMousedown(object sender, EventArgs e);
        event EventHandler MarkersDrag;
        void OnMarkersDragging();
        void SetAxes(double x1Max, string x1Unit, double x2Max, string x2Unit, string yUnit);
        int GetNumberOfCurves();
        void RemoveCurveAt(int index);
        int NumberOfSeriesStartingWith(string curveName);
        /// <summary>
        /// Mouse events use WinForms types, although colours elsewhere use WPF
        /// System.Windows.Media.Color.
        /// </summary>
        event System.Windows.Forms.MouseEventHandler GraphMouseMove;
        void OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e);
        event RightClickEventHandler OnRightMouseClick;
        void GetMouseCoordinates(double eX, double eY, ref double xCoord, ref double yCoord, int xAxisId = 0);
        event EventHandler SeriesSelection;
        void OnSeriesSelection(object sender, EventArgs e);
        bool IsCurveSelected();
        void DeleteSelectedCurve();
        void AddSeriesSelectionEvent();
        string GetSelectedCurveName();
        void HideAndClearAll();
        double GetSurfaceHashCode();
        void SetBorderColorAndThickness(Color color, double Borderthickness);
        /// <summary>
        /// Unlike SetCurveColor and SetBorderColorAndThickness, this takes System.Drawing.Color, so
        /// callers holding WPF colours must convert first.
        /// </summary>
        void SetGraphColor(System.Drawing.Color graphBackgroundColor, System.Drawing.Color graphElementsColor);
        void GetInitialGraphScale(ref double xMin, ref double xMax, ref double yMin, ref double yMax);
        void ClearPoints(string curveName);
        void ClearCurveStartingWith(string curveName);
        void GetGraphShift(double AspectRatio, ref double xShift, ref double yShift);
        int NumberOfSeriesPoints(string curveName);
        /// <summary>
        /// One overload takes a raw int density grid with a smoothing window; the next takes
        /// precomputed X and Y point lists.
        /// </summary>
        void SetDensityOfPoints(int[,] densityOfPoints, int smoothingWindow);
        void SetDensityOfPoints(PointList DensityGraphPointsOfX, PointList DensityGraphPointsOfY);
        void RefreshGraphWithoutAxisChange();
        void ApplyAutoScale(int _YAxisIndex = 0, bool IsPositive = false);
        void SetCurveColor(string name, Color color);
        void ResetMarkersColor(string selectedMarker = null);
        void SetAxesSteps();
        void SetYAxesScale(double yMin, double yMax);
        void SetScaleToDefault();
        void GetYValueScale(ref double minY, ref double maxY);
        void ChangeOverviewVisibility(bool isVisible);
        void SetXAxesScaleLimits(double xMin, double xMax);
        void ExportToFile(string filename, ExportType ExportType);
        /// <summary>
        /// Both AddYAxis overloads return an int, and GetYAxisId looks an axis up by name.
        /// </summary>
        int AddYAxis(string name, Color colors);
        void ClearYAxis();
        void AddPoint(int CurveIndex, double x, double y);
        int GetYAxisId(string name);
        void RemoveSelectedCurve(int CurveIndex);
        void SetYAxesTitle(int index, string title);
        void SetYAxesFormat(int index, string format);
        void RemoveCurve(string axisName, string curveName);
        void RemoveCurvesEndingwith(string name);
        /// <summary>
        /// CurveStyle carries the series kind, colour, axis index and marker in one argument;
        /// Append is a separate flag.
        /// </summary>
        void AddSeries(string name, double[] x, double[] y, bool Append, CurveStyle style);
        void ShowCurvesEndingwith(string name, bool status);
        void ClearGraph();
        void UnzoomAll(AutoScaleInfo info);
        void RemoveYAxis(string axisName);
        void SetYAxisType(int axisID, AxisInfo type);
        int AddYAxis(AxisInfo info);
        /// <summary>
        /// The format defaults to "g3" when no format is given.
        /// </summary>
        void SetXAxisTitle(string title, string format = "g3");
        void Refresh(AutoScaleInfo info);
        event MarkerDragEventHandler OnMarkerDrag;
        void EnableGraphPointSelection();
        void EnableRolloverModifier(bool enable);
        void RemoveMarker();
        void SetXAxisScale(double min, double max, double majorStep);
        void SuspendGraphUpdate(bool suspend);
        void UpdateGraphFrameRate(double maxRate);
    }

    /// <summary>
    /// Sizes are exposed as two separate width/height pairs, and curves are drawn by name with an
    /// InitialGraphType.
    /// </summary>
    public interface IDSOGraph
    {
        double GetActualGraphWidth();
        double GetActualGraphHeight();
        double GetGraphWidth();
        double GetGraphHeight();
        /// <summary>
        /// A null colour and null density grid are the defaults; orderXValues defaults to false and
        /// flashOldData to true.
        /// </summary>
        void Draw(string curveName, double[] x, double[] y, InitialGraphType initialGraphType, bool orderXValues = false, Color? c = null, double[,] densityGrid = null, bool flashOldData = true);
        void AddMarkers(int xAxisID = 0, double minGraphX = double.NaN, double maxGraphX = double.NaN, double minGraphY = double.NaN, double maxGraphY = double.NaN);
        void RemoveMarkers();
        void AddAnnotation(string name, AnnotationType annotationType, Color color, bool fillArea, double[] x, double[] y, int _YAxisIndex = 0);
        void SetupGraph(string curveName, InitialGraphType initialGraphType, Color? c = null);
        void ClearGraph();
        void SetSeriesVisibility(string name, bool value);
        void UpdateGraphFrameRate(double maxRate);
        /// <summary>
        /// Extends the first Draw with two WPF points and an optional PointsDist list, keeping the
        /// same defaults.
        /// </summary>
        void Draw(string curveName, double[] x, double[] y, InitialGraphType initialGraphType, System.Windows.Point p1, System.Windows.Point p2, bool orderXValues = false, Color? c = null, double[,] densityGrid = null, List<double> PointsDist = null, bool flashOldData = true);
        void EnablePanAndZoom();
        /// <summary>
        /// All four bounds default to 0.
        /// </summary>
        void ResetVisibleRange(double minX = 0, double maxX = 0, double minY = 0, double maxY = 0);
        void ChangeOverviewVisibility(bool isVisible);
        void Refresh(int CurveIndex, bool IsPositive = false);
        /// <summary>
        /// The optional data arrays, list and EyeMode all default to null.
        /// </summary>
        void RefreshGraphCurveColor(string name, InitialGraphType initialGraphType, Color newColor, double[] x = null, double[] y = null, double[,] densityGrid = null, List<double> PointsDist = null, string EyeMode = null);
        /// <summary>
        /// Takes a GraphTheme value instead of the background System.Drawing.Color that
        /// IGraph.SetGraphColor uses.
        /// </summary>
        void SetGraphColor(GraphTheme theme, System.Drawing.Color graphElementsColor);
        bool GetMarkersLocation(ref double markerX1, ref double markerX2, ref double markerY1, ref double markerY2);
        event EventHandler MarkersDrag;
        void OnMarkersDragging();
        /// <summary>
        /// Unlike IGraph.HideAnnotation, this adds a resetZoom flag that defaults to true.
        /// </summary>
        void HideAnnotation(string name, bool resetZoom = true);
        void SetXUnitLabelProvider(IAxisLabelProvider axisLabelProvider);
        void SetXUnitLabel(string name);
        void SetYUnitLabelProvider(IAxisLabelProvider axisLabelProvider);
        void SetYUnitLabel(string name);
        void SetXShowUnit(bool value);
        void SetYShowUnit(bool value);
        void UpdateAxis();
    }

    /// <summary>
    /// The handler receives a single x value.
    /// </summary>
    public delegate void MarkerDragEventHandler(double xValue);
    public delegate void RightClickEventHandler(object sender);

    /// <summary>
    /// The names overlap with AnnotationType, but the numeric values differ. For example,
    /// LineSeries is 1 here and 2 in AnnotationType, so an int cast between the two enums would
    /// land on the wrong kind.
    /// </summary>
    public enum InitialGraphType
    {
        SmoothedColorDensitySeries,
        LineSeries,
        ScatterSeries,
        Histogram,
        ConnectedLines,
        Polygon,
    }

    public enum AnnotationType
    {
        LineAnnotation,
        LineAndBoxAnnotation,
        LineSeries,
        ScatterSeries,
        Histogram,
        BarSeries,
        SmoothedColorDensitySeries,
        LogAnnotation,
        Polygon,
        Point
    }

    /// <summary>
    /// Fills CurveStyle.pointMarker.
    /// </summary>
    public enum PointShape
    {
        Point,
        Ellipse,
        ScatterPoint,
        Square,
        Triangle,
        TriangleDown,
        Cross,
        XCross,
        Diamond
    }

    /// <summary>
    /// Fills AxisInfo.alignment.
    /// </summary>
    public enum Alignment
    {
        Right,
        Left
    }

    /// <summary>
    /// Consumed by IDSOGraph.SetGraphColor.
    /// </summary>
    public enum GraphTheme
    {
        BlackSteel,
        BrightSpark,
        Chrome,
        Electric,
        ExpressionDark,
        ExpressionLight,
        Oscilloscope,
        SciChartv4Dark
    }

    /// <summary>
    /// Fills AxisInfo.type.
    /// </summary>
    public enum AxisNumericType
    {
        Linear,
        Logarithmic
    }

    /// <summary>
    /// default(CurveStyle) gives annotationType LineAnnotation, YAxisIndex 0, Opacity 0, Point as
    /// the marker and a null dashArray. Copying the struct copies the dashArray reference, so
    /// copies share one array.
    /// </summary>
    public struct CurveStyle
    {
        public AnnotationType annotationType;
        public System.Windows.Media.Color color;
        public int YAxisIndex;
        public PointShape pointMarker;
        public double[] dashArray;
        public byte Opacity;
        public bool Fill;
        public bool IsSorted;
    }

    /// <summary>
    /// default(AxisInfo) gives Right alignment, a Linear type, and null name and format.
    /// </summary>
    public struct AxisInfo
    {
        public string name;
        public System.Windows.Media.Color color;
        public Alignment alignment;
        public AxisNumericType type;
        public string format;
    }
}
