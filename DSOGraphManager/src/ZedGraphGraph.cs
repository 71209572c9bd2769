/*
 * Wraps a ZedGraph WinForms chart in a WPF user control and drives it through the graph
 * interfaces. It draws series and annotations, stacks extra Y axes, manages four draggable marker
 * lines and marker-bounded histograms, autoscales, and exports images. The constructor builds the
 * one GraphPane that every member addresses as MasterPane.PaneList[0]; most members marshal onto
 * the WPF dispatcher with Dispatcher.Invoke, while some read or change that pane on the calling
 * thread. Draw, AddAnnotation and AddSeries store their last X and Y arrays in InitialX and
 * InitialY, which ApplyAutoScale, GetYValueScale and getHistogramGrid read later, and they clear
 * firstRun, after which mouse moves are forwarded. Marker dragging needs AddMarkers first: a
 * mouse-down near one of the four lines picks it and disables zoom, and the next mouse-up stores
 * its new position, redraws all four lines and re-enables zoom.
 */
using Fenlato.UIUtilities.Chart;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using ZedGraph;
using Color = System.Windows.Media.Color;

namespace DSOGraphManager
{
    /// <summary>
    /// Interaction logic for ZedGraphGraph.xaml
    /// </summary>
    public partial class ZedGraphGraph : System.Windows.Controls.UserControl, IGraph, IDSOGraph
    {
        /// <summary>
        /// The one hosted ZedGraph control; the constructor makes it the child of WFH, and every
        /// member works on pane 0 of its MasterPane.
        /// </summary>
        ZedGraphControl zedGraph = new ZedGraphControl();
        /// <summary>
        /// Set together with smoothingWindow by the first SetDensityOfPoints overload.
        /// </summary>
        private int[,] densityOfPoints;
        private int smoothingWindow;
        /// <summary>
        /// Set together with DensityGraphPointsOfX by the second SetDensityOfPoints overload.
        /// </summary>
        private PointList DensityGraphPointsOfY;
        private PointList DensityGraphPointsOfX;
        /// <summary>
        /// Stays true until AddAnnotation, AddSeries or a first Draw runs. While true, mouse moves
        /// are not forwarded, and Draw runs synchronously and attaches the mouse handlers itself.
        /// </summary>
        private bool firstRun = true;
        /// <summary>
        /// Static, so GetClosestLine calls are serialised across every instance of this control,
        /// not just within one.
        /// </summary>
        public static readonly object getClosestLineMonitor = new object();
        /// <summary>
        /// Grid sizes used by GetGraphShift to scale its pixel slack and by YToMatrix as its clamp
        /// limit; ReduceNumberOfPoints declares locals of the same names that hide these.
        /// </summary>
        public const int HistogramXPartition = 500;
        public const int HistogramYPartition = 350;
        /// <summary>
        /// Copies of the last x and y arrays handed to Draw, AddAnnotation or AddSeries, taken
        /// before Draw sorts them. Null until one of those runs, and ApplyAutoScale and
        /// GetYValueScale return early while either is null.
        /// </summary>
        public List<double> InitialX;
        public List<double> InitialY;
        /// <summary>
        /// Set once by AddSeriesSelectionEvent; while true each mouse-down hit-tests the curves and
        /// updates SelectedCurve.
        /// </summary>
        private bool SeriesSelectionEventAdded = false;
        /// <summary>
        /// Set by EnableGraphPointSelection; while true a mouse-down near any chart object is
        /// consumed.
        /// </summary>
        private bool PointSelectionEnabled = false;
        /// <summary>
        /// The LineItem nearest the last mouse-down, or null when that click hit nothing or hit a
        /// non-line object.
        /// </summary>
        private LineItem SelectedCurve;
        /// <summary>
        /// Name of the marker picked by the last mouse-down, or "-1" when none lay within 10
        /// pixels.
        /// </summary>
        private string SelectedMarker;
        /// <summary>
        /// The four marker positions in data units, NaN until AddMarkers or a drag sets them. The
        /// vertical ones are kept in X2 units when X2Unit is not empty; GetMarkersLocation reports
        /// them only when all four are numbers.
        /// </summary>
        private double HorizontalMarker1;
        private double HorizontalMarker2;
        private double VerticalMarker1;
        private double VerticalMarker2;
        public double xAxisShift = 0;
        public double yAxisShift = 0;
        /// <summary>
        /// Gates marker hit-testing in zg_MouseDownEvent; set by AddMarkers and EnableMarker,
        /// cleared by DeleteMarker and RemoveMarkers.
        /// </summary>
        private bool AreMarkersOn = false;
        private bool isColorGraded = false;
        private bool isPeriodic = false;
        private bool lightTheme = false;
        /// <summary>
        /// NaN means no aspect-ratio constraint; any number switches ApplyAutoScale into one of its
        /// two aspect-ratio branches.
        /// </summary>
        private double desiredAspectRatio = double.NaN;
        /// <summary>
        /// The last asynchronously queued Draw; a new Draw aborts it if it has not completed, so
        /// only the newest queued drawing runs.
        /// </summary>
        private DispatcherOperation pendingDraw;
        /// <summary>
        /// Supplied through InitializeGetMarkerMessagesFunc and called by GetMarkerMessages.
        /// </summary>
        private Func<double[], double[], string[]> getMarkerMessages;
        private static readonly System.Drawing.Color[] colorGradingByDensity = new System.Drawing.Color[] {System.Drawing.Color.Purple, System.Drawing.Color.Navy, System.Drawing.Color.MediumBlue, System.Drawing.Color.Blue, System.Drawing.Color.Blue, System.Drawing.Color.FromArgb(0, 124, 95), System.Drawing.Color.FromArgb(0, 124, 95), System.Drawing.Color.FromArgb(0, 124, 95), System.Drawing.Color.Green, System.Drawing.Color.Green, System.Drawing.Color.Green, System.Drawing.Color.Green, System.Drawing.Color.YellowGreen, System.Drawing.Color.YellowGreen, System.Drawing.Color.YellowGreen, System.Drawing.Color.YellowGreen, System.Drawing.Color.YellowGreen, System.Drawing.Color.Gold, System.Drawing.Color.Gold, System.Drawing.Color.Goldenrod, System.Drawing.Color.Goldenrod, System.Drawing.Color.Goldenrod, System.Drawing.Color.Goldenrod, System.Drawing.Color.Goldenrod, System.Drawing.Color.Goldenrod, System.Drawing.Color.Goldenrod, System.Drawing.Color.OrangeRed, System.Drawing.Color.OrangeRed, System.Drawing.Color.OrangeRed, System.Drawing.Color.OrangeRed, System.Drawing.Color.OrangeRed, System.Drawing.Color.OrangeRed, System.Drawing.Color.OrangeRed, System.Drawing.Color.OrangeRed, System.Drawing.Color.OrangeRed, System.Drawing.Color.OrangeRed, System.Drawing.Color.Red, System.Drawing.Color.Red, System.Drawing.Color.Red, System.Drawing.Color.Red, System.Drawing.Color.Red, System.Drawing.Color.Red, System.Drawing.Color.Red, System.Drawing.Color.Red, System.Drawing.Color.Red, System.Drawing.Color.Red, System.Drawing.Color.Red, System.Drawing.Color.Red };
        /// <summary>
        /// Set by GetClosestLine when a drag starts and cleared by zg_MouseUpEvent, which does
        /// nothing while it is false.
        /// </summary>
        private bool isDraggingLine = false;
        private CurveItem dragCurve;
        /// <summary>
        /// Ratio of X2 axis values to primary X axis values, X2 = X × x2Factor. For example, with X
        /// from 0 to 10 and a factor of 20, the X2 axis runs from 0 to 200.
        /// </summary>
        private double x2Factor = 1.0;
        /// <summary>
        /// True when the last line picked by GetClosestLine is one of the vertical LineX markers.
        /// </summary>
        private bool isDraggingOnXaxis = false;
        /// <summary>
        /// Curve labels of the marker lines: LineX1 and LineX2 are vertical, LineY1 and LineY2
        /// horizontal. EnableMarker and DeleteMarker iterate these names.
        /// </summary>
        private static readonly string[] markerNames = { "LineX1", "LineX2", "LineY1", "LineY2" };
        /// <summary>
        /// Optional tick-label formatters consulted by the pane's ScaleFormatEvent handlers set up
        /// in the constructor.
        /// </summary>
        private IAxisLabelProvider xLabelProvider, yLabelProvider;

        /// <summary>
        /// Builds the single styled pane, hooks zoom, mouse-move and context-menu events, enables
        /// double buffering, hosts the control, and turns on pan and XY zoom.
        /// </summary>
        public ZedGraphGraph()
        {
            InitializeComponent();
            zedGraph.MasterPane.IsAntiAlias = true;
            // SetLayout needs a Graphics from the control to lay out the master pane, before its
            // default pane list is emptied below.
            zedGraph.MasterPane.SetLayout(zedGraph.CreateGraphics(), PaneLayout.SingleRow);
            zedGraph.MasterPane.Border.IsVisible = false;
            // Removes the default pane so the pane built below is the only one and sits at index
            // 0.
            zedGraph.MasterPane.PaneList.Clear();
            zedGraph.MasterPane.Margin.All = 0;
            zedGraph.MasterPane.InnerPaneGap = 1;
            zedGraph.ZoomEvent += ZedGraph_ZoomEvent;
            zedGraph.MouseMoveEvent += zg_MouseMoveEvent;
            zedGraph.ContextMenuBuilder += ZedGraph_ContextMenuBuilder;
            // Done before hosting, so drawing goes through an off-screen buffer from the first
            // paint.
            SetDoubleBuffered(zedGraph);
            WFH.Child = zedGraph;
            #region Style graph
            GraphPane TopPane = new GraphPane();
            TopPane.TitleGap = 0;
            // lightTheme is still false here, so the pane starts with white fills and grey grid
            // lines; LightTheme or SetGraphColor repaint these later.
            TopPane.Fill.Color = (lightTheme) ? System.Drawing.Color.Black : System.Drawing.Color.White;
            TopPane.Chart.Fill.Color = (lightTheme) ? System.Drawing.Color.Black : System.Drawing.Color.White;
            TopPane.XAxis.MajorGrid.Color = (lightTheme) ? System.Drawing.Color.Black : System.Drawing.Color.FromArgb(70, 70, 70);
            TopPane.YAxis.MajorGrid.Color = (lightTheme) ? System.Drawing.Color.Black : System.Drawing.Color.FromArgb(70, 70, 70);
            TopPane.Border.IsVisible = false;
            TopPane.Margin.All = 0;
            TopPane.XAxis.MinorTic.IsAllTics = false;
            TopPane.XAxis.MajorGrid.IsVisible = true;
            TopPane.XAxis.MinorGrid.IsVisible = false;
            TopPane.XAxis.Scale.FontSpec.Size = 14;
            TopPane.YAxis.MajorGrid.IsVisible = true;
            TopPane.YAxis.MinorGrid.IsVisible = false;
            TopPane.YAxis.Scale.FontSpec.Size = 14;
            // Tick labels go through the label providers once set; null leaves ZedGraph's own label.
            TopPane.XAxis.ScaleFormatEvent += (pane, axis, val, index) => xLabelProvider?.GetLabel(val);
            TopPane.YAxis.ScaleFormatEvent += (pane, axis, val, index) => yLabelProvider?.GetLabel(val);

            // The secondary X axis starts visible from 0 to 200 with a major step of 200 / 20 =
            // 10; SetAxes, X2Factor, X2Unit and ApplyAutoScale change it later.
            TopPane.X2Axis.IsVisible = true;
            TopPane.X2Axis.MajorGrid.IsVisible = true;
            TopPane.X2Axis.MinorGrid.IsVisible = false;
            TopPane.X2Axis.Scale.FontSpec.Size = 14;
            TopPane.X2Axis.Scale.Max = 200;
            TopPane.X2Axis.Scale.Min = 0;
            TopPane.X2Axis.Scale.MajorStep = TopPane.X2Axis.Scale.Max / 20;
            // Clears again right before the add, so TopPane is guaranteed to be the only pane and
            // the one every PaneList[0] refers to.
            zedGraph.MasterPane.PaneList.Clear();
            #endregion
            zedGraph.MasterPane.PaneList.Add(TopPane);
            // Pan in both directions and zoom in both directions are on by default.
            EnablePan();
            EnableZoomXY();
            RefreshGraphWithoutAxisChange();
        }

        public event RightClickEventHandler OnRightMouseClick;

        /// <summary>
        /// Only when something subscribes to OnRightMouseClick are ZedGraph's own menu items
        /// removed and the event raised with the control; otherwise the default menu shows
        /// unchanged.
        /// </summary>
        private void ZedGraph_ContextMenuBuilder(ZedGraphControl sender, ContextMenuStrip menuStrip, System.Drawing.Point mousePt, ZedGraphControl.ContextMenuObjectState objState)
        {
            if (OnRightMouseClick != null)
            {
                menuStrip.Items.Clear();
                OnRightMouseClick?.Invoke(sender);
            }
        }

        /// <summary>
        /// After any zoom action, if the pane is still zoomed, listeners are asked to stop
        /// autoscaling so their next refresh does not undo the user's zoom. Zooming fully out
        /// leaves IsZoomed false, so no request is sent.
        /// </summary>
        private void ZedGraph_ZoomEvent(ZedGraphControl sender, ZoomState oldState, ZoomState newState)
        {
            if (zedGraph.MasterPane.PaneList[0].IsZoomed)
            {
                OnStopAutoScalingRequestedByGraph(sender, null);
            }
        }

        public event EventHandler StopAutoScalingRequestedByGraph;
        #region Events
        public event EventHandler MarkersDrag;
        public event EventHandler SeriesSelection;
        #endregion
        #region
        public event System.Windows.Forms.MouseEventHandler GraphMouseMove;
        #endregion


        #region Methods
        public void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (GraphMouseMove != null)
                GraphMouseMove(sender, e);
        }

        /// <summary>
        /// Returning false lets ZedGraph go on with its own mouse-move handling (panning, point
        /// values). Moves are forwarded only after firstRun has been cleared.
        /// </summary>
        private bool zg_MouseMoveEvent(ZedGraphControl sender, MouseEventArgs e)
        {
            if (!firstRun)
                OnMouseMove(sender, e);
            return false;
        }

        public void OnStopAutoScalingRequestedByGraph(object sender, EventArgs e)
        {
            if (StopAutoScalingRequestedByGraph != null)
            {
                StopAutoScalingRequestedByGraph(sender, e);
            }
        }

        public event EventHandler GraphMousedown;
        public void OnGraphMousedown(object sender, EventArgs e)
        {
            if (GraphMousedown != null)
            {
                GraphMousedown(sender, e);
            }
        }

        /// <summary>
        /// Raises SeriesSelection with null sender and null arguments whatever was passed in;
        /// listeners read SelectedCurve or GetSelectedCurveName instead.
        /// </summary>
        public void OnSeriesSelection(object sender, EventArgs e)
        {
            if (SeriesSelection != null)
            {
                SeriesSelection(null, null);
            }
        }
        /// <summary>
        /// Raised when a marker drag starts on mouse-down and again when it ends on mouse-up.
        /// </summary>
        public void OnMarkersDragging()
        {
            if (MarkersDrag != null)
            {
                MarkersDrag(null, null);
            }
        }

        /// <summary>
        /// DoubleBuffered is a protected Control property, so it is set through reflection; in a
        /// remote-desktop session the method returns without changing it.
        /// </summary>
        public static void SetDoubleBuffered(System.Windows.Forms.Control c)
        {
            if (System.Windows.Forms.SystemInformation.TerminalServerSession)
                return;
            typeof(System.Windows.Forms.Control).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(c, true, null);
        }

        /// <summary>
        /// Stores the callback used by GetMarkerMessages.
        /// </summary>
        public void InitializeGetMarkerMessagesFunc(Func<double[], double[], string[]> getMarkerMessages)
        { this.getMarkerMessages = getMarkerMessages; }

        /// <summary>
        /// Calls the stored callback directly; before InitializeGetMarkerMessagesFunc the field is
        /// null and this throws NullReferenceException.
        /// </summary>
        public string[] GetMarkerMessages(double[] x, double[] y)
        { return getMarkerMessages(x, y); }


        /// <summary>
        /// Horizontal zoom only; vertical zoom is switched off.
        /// </summary>
        public void EnableZoomX()
        {
            Dispatcher.Invoke(() =>
            {
                zedGraph.IsEnableHZoom = true;
                zedGraph.IsEnableVZoom = false;
            });
        }

        /// <summary>
        /// IsEnableZoom turns on both horizontal and vertical zoom at once.
        /// </summary>
        public void EnableZoomXY()
        {
            Dispatcher.Invoke(() =>
            {
                zedGraph.IsEnableZoom = true;
            });
        }

        /// <summary>
        /// Also called by GetClosestLine at the start of a marker drag, so the drag gesture does
        /// not draw a zoom rectangle; zg_MouseUpEvent turns XY zoom back on.
        /// </summary>
        public void DisableZoom()
        {
            Dispatcher.Invoke(() =>
            {
                zedGraph.IsEnableZoom = false;
            });
        }

        public void EnablePan()
        {
            Dispatcher.Invoke(() =>
            {
                zedGraph.IsEnableHPan = true;
                zedGraph.IsEnableVPan = true;
            });
        }

        /// <summary>
        /// Shows or hides the four marker curves by name; names with no curve are skipped.
        /// </summary>
        public void EnableMarker(bool enable)
        {
            foreach (string marker in markerNames)
            {
                if (enable)
                    ShowAnnotation(marker);
                else
                    HideAnnotation(marker);
            }
            // Hidden markers can't be dragged; shown ones only once AddMarkers has placed them.
            AreMarkersOn = enable && zedGraph.MasterPane.PaneList[0].CurveList["LineX1"]?.Points.Count > 0;
            // When LineX1 is missing, the null-conditional comparison above evaluates to false, so
            // markers stay off. After RemoveMarkers has emptied the lines, the point count is 0
            // and they also stay off.
            RefreshGraphWithoutAxisChange();
        }

        /// <summary>
        /// Removes the marker curves from the pane altogether, unlike RemoveMarkers, which only
        /// empties their points; AddMarkers must run before markers can be shown again.
        /// </summary>
        public void DeleteMarker()
        {
            Dispatcher.Invoke(() =>
            {
                zedGraph.MasterPane.PaneList[0].CurveList.RemoveAll(c => markerNames.Contains(c.Label.Text));
                AreMarkersOn = false;
            });
            RefreshGraphWithoutAxisChange();
        }

        /// <summary>
        /// Makes the named curve visible if it exists; its legend label visibility is left as it
        /// is.
        /// </summary>
        public void ShowAnnotation(string name, bool bringToFront = false, bool sendToBack = false)
        {

            Dispatcher.Invoke(() =>
            {
                CurveItem c = zedGraph.MasterPane.PaneList[0].CurveList[name];
                if (c != null)
                {
                    c.IsVisible = true;
                }
            });
        }

        /// <summary>
        /// Overload resolution picks this one for a one-argument call; it forwards to the
        /// two-argument version.
        /// </summary>
        public void HideAnnotation(string name)
        {
            HideAnnotation(name, true);
        }

        /// <summary>
        /// Hides both the named curve and its legend label; an unknown name is ignored.
        /// </summary>
        public void HideAnnotation(string name, bool resetZoom = true)
        {
            Dispatcher.Invoke(() =>
            {
                CurveItem c = zedGraph.MasterPane.PaneList[0].CurveList[name];
                if (c != null)
                {
                    c.IsVisible = false;
                    c.Label.IsVisible = false;
                }
            });
        }

        /// <summary>
        /// Stores the requested positions in their original units, then draws the vertical lines
        /// across the current Y range and the horizontal lines across the current X range. For
        /// xAxisId 1 the X values are in X2 units and are divided by x2Factor so the lines sit on
        /// the primary axis. For example, an X2 marker at 100 with a factor of 20 is drawn at X =
        /// 5.
        /// </summary>
        public void AddMarkers(int xAxisId = 0, double markerX1 = double.NaN, double markerX2 = double.NaN, double markerY1 = double.NaN, double markerY2 = double.NaN)
        {
            Dispatcher.Invoke(() =>
            {
                HorizontalMarker1 = markerY1;
                HorizontalMarker2 = markerY2;
                VerticalMarker1 = markerX1;
                VerticalMarker2 = markerX2;
                double minX = 0, maxX = 0, minY = 0, maxY = 0;
                // The line extents come from the scale in effect now, so markers added before the
                // axes are scaled span that earlier range.
                GetGraphMinMaxScale(ref minX, ref maxX, ref minY, ref maxY, xAxisId);
                if (xAxisId == 1)
                {
                    markerX1 /= x2Factor;
                    markerX2 /= x2Factor;
                    minX /= x2Factor;
                    maxX /= x2Factor;
                }

                // Each AddAnnotation call also queues ApplyAutoScale, which runs after this
                // delegate finishes and counts the marker lines' own points in its min and max.
                AddAnnotation("LineX1", AnnotationType.LineAnnotation, System.Windows.Media.Colors.Red, false, new double[] { markerX1, markerX1 }, new double[] { minY, maxY }, 0);
                AddAnnotation("LineX2", AnnotationType.LineAnnotation, System.Windows.Media.Colors.Red, false, new double[] { markerX2, markerX2 }, new double[] { minY, maxY }, 0);
                AddAnnotation("LineY1", AnnotationType.LineAnnotation, System.Windows.Media.Colors.Red, false, new double[] { minX, maxX }, new double[] { markerY1, markerY1 }, 0);
                AddAnnotation("LineY2", AnnotationType.LineAnnotation, System.Windows.Media.Colors.Red, false, new double[] { minX, maxX }, new double[] { markerY2, markerY2 }, 0);

                ((LineItem)zedGraph.MasterPane.PaneList[0].CurveList.Where(c => c.Label.Text == "LineX1").FirstOrDefault()).Symbol.Type = SymbolType.Plus;
                ((LineItem)zedGraph.MasterPane.PaneList[0].CurveList.Where(c => c.Label.Text == "LineX2").FirstOrDefault()).Symbol.Type = SymbolType.Plus;
                ((LineItem)zedGraph.MasterPane.PaneList[0].CurveList.Where(c => c.Label.Text == "LineY1").FirstOrDefault()).Symbol.Type = SymbolType.Plus;
                ((LineItem)zedGraph.MasterPane.PaneList[0].CurveList.Where(c => c.Label.Text == "LineY2").FirstOrDefault()).Symbol.Type = SymbolType.Plus;

                ShowAnnotation("LineX1", true, false);
                ShowAnnotation("LineX2", true, false);
                ShowAnnotation("LineY1", true, false);
                ShowAnnotation("LineY2", true, false);
                RefreshGraphWithoutAxisChange();
                // Set last, after all four curves exist, because GetClosestLine reads each of them
                // by name once this is true.
                AreMarkersOn = true;
            });
        }

        /// <summary>
        /// A maximum of 0 hides that X axis; otherwise the axis runs from 0 to the given maximum
        /// with the unit as its title. The primary Y axis only gets its title.
        /// </summary>
        public void SetAxes(double x1Max, string x1Unit, double x2Max, string x2Unit, string yUnit)
        {
            Dispatcher.Invoke(() =>
            {
                GraphPane gp = zedGraph.MasterPane.PaneList[0];
                if (gp != null)
                {
                    // Zooming out first restores the unzoomed scale, so the limits written below
                    // are the ones kept.
                    if (gp.IsZoomed)
                    {
                        zedGraph.ZoomOutAll(gp);
                    }
                    gp.XAxis.IsVisible = (x1Max != 0);
                    gp.X2Axis.IsVisible = (x2Max != 0);

                    if (gp.XAxis.IsVisible)
                    {
                        gp.XAxis.Scale.Min = 0;
                        gp.XAxis.Scale.Max = x1Max;
                        gp.XAxis.Title.Text = x1Unit;
                    }

                    if (gp.X2Axis.IsVisible)
                    {
                        gp.X2Axis.Scale.Min = 0;
                        gp.X2Axis.Scale.Max = x2Max;
                        gp.X2Axis.Title.Text = x2Unit;
                    }
                    gp.YAxis.Title.Text = yUnit;
                    SetAxesSteps();
                }
            });
        }

        /// <summary>
        /// Fixed tick counts: 5 divisions on X, 10 on X2 and 8 on Y. For example, X from 0 to 50
        /// gives a step of 10. Called from inside other Dispatcher.Invoke delegates, where the
        /// nested Invoke runs inline on the same thread.
        /// </summary>
        public void SetAxesSteps()
        {
            Dispatcher.Invoke(() =>
            {
                GraphPane gp = zedGraph.MasterPane.PaneList[0];
                if (gp.XAxis.IsVisible)
                    gp.XAxis.Scale.MajorStep = (gp.XAxis.Scale.Max - gp.XAxis.Scale.Min) / 5;
                if (gp.X2Axis.IsVisible)
                    gp.X2Axis.Scale.MajorStep = (gp.X2Axis.Scale.Max - gp.X2Axis.Scale.Min) / 10;

                gp.YAxis.Scale.MajorStep = (gp.YAxis.Scale.Max - gp.YAxis.Scale.Min) / 8;
            });
        }

        /// <summary>
        /// Empties the points of the four marker curves but keeps the curves in the list, and turns
        /// off marker hit-testing.
        /// </summary>
        public void RemoveMarkers()
        {
            Dispatcher.Invoke(() =>
            {
                Clear("LineY1");
                Clear("LineY2");
                Clear("LineX1");
                Clear("LineX2");
                AreMarkersOn = false;
            });
        }

        /// <summary>
        /// Empties the named curve's points in place; does nothing when there is no pane or no
        /// curve of that name.
        /// </summary>
        public void Clear(string name)
        {
            Dispatcher.Invoke(() =>
            {
                if (zedGraph.MasterPane.PaneList.Count > 0 && zedGraph.MasterPane.PaneList[0].CurveList[name] != null)
                {
                    zedGraph.MasterPane.PaneList[0].CurveList[name].Clear();
                }
            });
        }

        /// <summary>
        /// Merges curves of the same colour into one scatter series per distinct colour, in order
        /// of first appearance. Each merged series is named after the last curve with that colour.
        /// For example, names A, B, C coloured red, blue, red give series "C" (red, A's and C's
        /// points) and "B" (blue). The lists are matched by index, so curvesValue and colors need
        /// at least as many entries as curvesName.
        /// </summary>
        public void AddColoringAnnotation(List<string> curvesName, List<SortedDictionary<double, double>> curvesValue, List<Color> colors)
        {
            Dispatcher.Invoke(() =>
            {
                List<Color> distinctColors = colors.Distinct().ToList();
                for (int c = 0; c < distinctColors.Count(); c++)
                {
                    List<double> xValues = new List<double>();
                    List<double> yValues = new List<double>();
                    int index = 0;

                    for (int i = 0; i < curvesName.Count; i++)
                    {
                        if (colors[i] == distinctColors[c])
                        {
                            for (int j = 0; j < curvesValue[i].Keys.Count; j++)
                            {
                                double key = curvesValue[i].Keys.ElementAt(j);
                                // When X2Unit is empty the keys are multiplied by x2Factor before
                                // plotting; otherwise they are used as given.
                                if (X2Unit == "")
                                {
                                    xValues.Add(key * x2Factor);
                                }
                                else
                                {
                                    xValues.Add(key);
                                }
                                yValues.Add(curvesValue[i].Values.ElementAt(j));
                            }
                            index = i;
                        }
                    }
                    AddAnnotation(curvesName[index], AnnotationType.ScatterSeries, distinctColors[c], false, xValues.ToArray(), yValues.ToArray(), 0);
                }
            });
        }

        /// <summary>
        /// Hides every curve, and its label, whose name starts with the given text.
        /// </summary>
        public void HideAnnotationStarting(string name)
        {
            Dispatcher.Invoke(() =>
            {
                for (int i = 0; i < zedGraph.MasterPane.PaneList[0].CurveList.Count; i++)
                {
                    if (zedGraph.MasterPane.PaneList[0].CurveList[i].Label.Text.StartsWith(name))
                    {
                        zedGraph.MasterPane.PaneList[0].CurveList[i].IsVisible = false;
                        zedGraph.MasterPane.PaneList[0].CurveList[i].Label.IsVisible = false;
                    }
                }
            });
        }

        /// <summary>
        /// Reads the current, possibly zoomed, limits of the primary X axis, or of X2 when xAxisId
        /// is 1, and of the primary Y axis. It runs on the calling thread without going through the
        /// dispatcher.
        /// </summary>
        public void GetGraphMinMaxScale(ref double minX, ref double maxX, ref double minY, ref double maxY, int xAxisId = 0)
        {
            GraphPane gp = zedGraph.MasterPane.PaneList[0];
            minX = xAxisId == 0 ? gp.XAxis.Scale.Min : gp.X2Axis.Scale.Min;
            maxX = xAxisId == 0 ? gp.XAxis.Scale.Max : gp.X2Axis.Scale.Max;
            minY = gp.YAxis.Scale.Min;
            maxY = gp.YAxis.Scale.Max;
        }

        /// <summary>
        /// Builds the density grid from InitialX and InitialY, the last arrays drawn.
        /// </summary>
        public void getHistogramGrid(ref double[,] grid)
        {
            GenerateHistogram.getHistogramGrid(ref grid, InitialX, InitialY);
        }

        /// <summary>
        /// Copies the four stored marker positions out and returns true only when none of them is
        /// NaN; otherwise the ref arguments are left untouched and it returns false.
        /// </summary>
        public bool GetMarkersLocation(ref double markerX1, ref double markerX2, ref double markerY1, ref double markerY2)
        {
            if (!double.IsNaN(VerticalMarker1) && !double.IsNaN(VerticalMarker2) && !double.IsNaN(HorizontalMarker1) && !double.IsNaN(HorizontalMarker2))
            {
                markerX1 = VerticalMarker1;
                markerX2 = VerticalMarker2;
                markerY1 = HorizontalMarker1;
                markerY2 = HorizontalMarker2;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a histogram of the grid cells inside the marker box, draws it as "XHistogram",
        /// and fits the view to the marker span. It also returns a count-weighted standard
        /// deviation, and a range: the distance between the first and last non-zero bins once the
        /// two extreme keys are excluded. For example, keys 0–4 with counts 5, 0, 3, 2, 7 leave
        /// inner non-zero keys 2 and 3, so histRange is 1. With no such inner bin, First() throws
        /// InvalidOperationException.
        /// </summary>
        public void UpdateXHistogram(double minX, double maxX, double minY, double maxY, double markerX1, double markerX2, double markerY1, double markerY2, double[,] grid, ref double stdDeviation, ref double histRange, int xAxisId = 0)
        {
            Dictionary<double, double> histogram = GenerateHistogram.UpdateXHistogram(minX, maxX, minY, maxY, markerX1, markerX2, markerY1, markerY2, grid, 0);
            // The weights are bin counts, and the normaliser is their total, as Weighted_Std requires.
            double totalCount = histogram.Values.Sum();
            stdDeviation = MathFunctions.Weighted_Std(histogram.Keys.ToList(), histogram.Values.ToList(), totalCount);
            double minRange = histogram.Keys.Min();
            double maxRange = histogram.Keys.Max();
            IEnumerable<double> innerKeys = histogram.Where(v => v.Key > minRange && v.Key < maxRange && v.Value != 0).Select(k => k.Key);
            double firstKey = innerKeys.First();
            double lastKey = innerKeys.Last();
            histRange = lastKey - firstKey;
            // After the first run Draw only queues the drawing, so the scale written below may be
            // set before the curve is added; Draw then does not rescale it.
            Draw("XHistogram", histogram.Keys.ToArray(), histogram.Values.ToArray(), InitialGraphType.Histogram, false, null, null, true);
            GraphPane gp = zedGraph.MasterPane.PaneList[0];
            gp.XAxis.Scale.Min = markerX1;
            gp.XAxis.Scale.Max = markerX2;
            gp.YAxis.Scale.Min = 0;
            // Y gets 5% headroom over the tallest bin, measured on the spread of the counts. For
            // example, counts from 2 to 42 give a maximum of 42 + 40 × 0.05 = 44.
            gp.YAxis.Scale.Max = histogram.Values.Max() + (histogram.Values.Max() - histogram.Values.Min()) * 0.05;
            RefreshGraphWithoutAxisChange();
            SetAxesSteps();
        }

        /// <summary>
        /// Same flow as UpdateXHistogram for the distribution across the Y markers. The horizontal
        /// axis is set to the markerY1–markerY2 span and the vertical axis from 0 to the highest
        /// count exactly, with no headroom.
        /// </summary>
        public void UpdateYHistogram(double minX, double maxX, double minY, double maxY, double markerX1, double markerX2, double markerY1, double markerY2, double[,] grid, int xAxisId = 0)
        {
            Dictionary<double, double> histogram = GenerateHistogram.UpdateYHistogram(minX, maxX, minY, maxY, markerX1, markerX2, markerY1, markerY2, grid, 0);
            Draw("YHistogram", histogram.Keys.ToArray(), histogram.Values.ToArray(), InitialGraphType.Histogram, false, null, null, true);
            GraphPane gp = zedGraph.MasterPane.PaneList[0];
            gp.XAxis.Scale.Min = markerY1;
            gp.XAxis.Scale.Max = markerY2;
            gp.YAxis.Scale.Min = 0;
            gp.YAxis.Scale.Max = histogram.Values.Max();
            RefreshGraphWithoutAxisChange();
            SetAxesSteps();
        }

        /// <summary>
        /// Counts every curve on the pane, including marker lines and annotations.
        /// </summary>
        public int GetNumberOfCurves()
        {
            int curvesNbr = 0;
            Dispatcher.Invoke(() =>
            {
                curvesNbr = zedGraph.MasterPane.PaneList[0].CurveList.Count;
            });
            return curvesNbr;
        }

        public void RemoveCurveAt(int index)
        {
            Dispatcher.Invoke(() =>
            {
                zedGraph.MasterPane.PaneList[0].CurveList.RemoveAt(index);
            });
        }

        /// <summary>
        /// Removes every Y axis except the first, walking backwards so earlier indices stay valid;
        /// the YAxisIndex values of curves are not changed.
        /// </summary>
        public void ClearYAxis()
        {
            Dispatcher.Invoke(() =>
            {
                for (int i = zedGraph.MasterPane.PaneList[0].YAxisList.Count - 1; i >= 1; i--)
                {
                    zedGraph.MasterPane.PaneList[0].YAxisList.RemoveAt(i);
                }
            });
        }

        /// <summary>
        /// Adds a curve, or a bar series for BarSeries, then styles it by type. Only the first
        /// point is checked for NaN: if x[0] or y[0] is NaN, that pair is dropped from both lists.
        /// x and y must be non-empty, since x[0] is read directly. Afterwards the mouse handlers
        /// are re-attached, autoscaling is queued and firstRun is cleared.
        /// </summary>
        public void AddAnnotation(string name, AnnotationType annotationType, Color color, bool fillArea, double[] x, double[] y, int _YAxisIndex = 0)
        {
            Dispatcher.Invoke(() =>
            {
                GraphPane gp = zedGraph.MasterPane.PaneList[0];
                List<double> PointsOfX = x.ToList<double>();
                List<double> PointsOfY = y.ToList<double>();
                if (double.IsNaN(x[0]) || double.IsNaN(y[0]))
                {
                    PointsOfX.RemoveAt(0);
                    PointsOfY.RemoveAt(0);
                }
                bool IsPositive = false;
                bool smoothArea = true;
                // Filled areas are built unsmoothed; all other annotations ask Curves.AddCurve for
                // smoothing.
                if (fillArea)
                {
                    smoothArea = false;
                }
                CurveItem c;
                System.Drawing.Color ColorConverted = MediaColorToDrawingColor(color);
                if (annotationType != AnnotationType.BarSeries)
                {
                    c = Curves.AddCurve(gp, name, PointsOfX.ToArray(), PointsOfY.ToArray(), ref IsPositive, smoothArea);
                }
                else
                    c = Curves.AddBar(gp, name, PointsOfX.ToArray(), PointsOfY.ToArray(), ref IsPositive, smoothArea);

                c.YAxisIndex = _YAxisIndex;
                c.Color = ColorConverted;
                // Exactly one of these casts yields an object, depending on which builder was
                // used; each switch case touches only the matching one.
                LineItem series = c as LineItem;
                BarItem barSeries = c as BarItem;

                switch (annotationType)
                {
                    case AnnotationType.LineAnnotation:
                    case AnnotationType.LineAndBoxAnnotation:
                        series.Label.IsVisible = false;
                        series.Line.Width = 2;
                        series.Symbol.IsVisible = true;
                        series.Symbol.Type = SymbolType.Square;
                        series.Symbol.Size = 10;
                        break;
                    case AnnotationType.ScatterSeries:
                        series.Symbol.Type = SymbolType.Circle;
                        series.Symbol.Size = 1.5f;
                        series.Line.IsVisible = false;
                        series.Label.IsVisible = false;
                        series.Symbol.IsVisible = true;
                        series.Symbol.Fill = new Fill(ColorConverted);
                        series.Symbol.Border.GradientFill = series.Symbol.Fill;
                        break;
                    case AnnotationType.LogAnnotation:
                        series.Symbol.Type = SymbolType.Circle;
                        series.Symbol.Size = 1.5f;
                        series.Line.IsVisible = true;
                        series.Label.IsVisible = false;
                        series.Symbol.IsVisible = true;
                        series.Symbol.Fill = new Fill(ColorConverted);
                        series.Symbol.Border.GradientFill = series.Symbol.Fill;
                        // Switches the pane's primary Y axis to logarithmic, which affects every
                        // curve on that axis, not just this one.
                        gp.YAxis.Type = AxisType.Log;
                        break;
                    case AnnotationType.LineSeries:
                        // A filled line draws a same-colour area under the curve with no symbols;
                        // otherwise it is a plain line with small, unfilled circle markers.
                        if (fillArea)
                        {
                            series.Line.Fill = new Fill(ColorConverted, ColorConverted, 45f);
                            series.Symbol.Size = 0;
                            series.Label.IsVisible = false;
                        }
                        else
                        {
                            series.Symbol.Border.IsVisible = false;
                            series.Symbol.Type = SymbolType.Circle;
                            series.Symbol.Size = 1.5f;
                            series.Symbol.Fill = new Fill(ColorConverted);
                            series.Symbol.Fill.Type = FillType.None;
                            series.Symbol.Fill.RangeMax = 15;
                            series.Line.IsVisible = true;
                            series.Label.IsVisible = false;
                        }
                        break;
                    case AnnotationType.Histogram:
                        // Histogram areas fade from transparent into the curve colour at 45
                        // degrees.
                        series.Line.Fill = new Fill(System.Drawing.Color.Transparent, ColorConverted, 45f);
                        series.Label.IsVisible = false;
                        series.Symbol.Size = 0;
                        break;
                    case AnnotationType.BarSeries:
                        barSeries.Bar.Fill = new Fill(ColorConverted);
                        barSeries.Bar.Fill.Type = FillType.GradientByX;
                        barSeries.Label.IsVisible = false;
                        // BarBase.X makes the bars rise vertically from the X axis.
                        gp.BarSettings.Base = BarBase.X;
                        break;

                }
       
                // Copies are taken from the original arrays, including any NaN pair dropped above.
                InitialX = x.ToList<double>();
                InitialY = y.ToList<double>();
                // Unsubscribing before subscribing keeps each handler attached exactly once,
                // however often this runs.
                zedGraph.MouseDownEvent -= zg_MouseDownEvent;
                zedGraph.MouseUpEvent -= zg_MouseUpEvent;
                zedGraph.MouseDownEvent += zg_MouseDownEvent;
                zedGraph.MouseUpEvent += zg_MouseUpEvent;
                // ApplyAutoScale uses BeginInvoke, so the rescale runs only after this delegate
                // returns.
                ApplyAutoScale(0, false);
                // From now on mouse moves are forwarded, and Draw queues asynchronously instead of
                // running inline.
                firstRun = false;
                zedGraph.Invalidate();
            });
        }

        /// <summary>
        /// Returning true tells ZedGraph the click is handled, so its own zoom or pan drag does not
        /// start. The checks run in a fixed order: marker pick first, then series selection, then
        /// point selection.
        /// </summary>
        public bool zg_MouseDownEvent(object sender, MouseEventArgs e)
        {
            GraphPane gp = zedGraph.MasterPane.PaneList[0];
            if (!(sender is ZedGraphControl))
                return false;
            OnGraphMousedown(sender, e);
            if (AreMarkersOn)
            {
    
                // Passing true also starts the drag: zoom is disabled, the picked line turns
                // yellow and isDraggingLine is set for the mouse-up.
                SelectedMarker = GetClosestLine(e.X, e.Y, true);
                if (SelectedMarker == "LineX1" || SelectedMarker == "LineX2" || SelectedMarker == "LineY1" || SelectedMarker == "LineY2")
                {
                    OnMarkersDragging();
                    return true;
                }
            }
            if (gp != null && SeriesSelectionEventAdded)
            {
                System.Drawing.Graphics g = zedGraph.CreateGraphics();
                System.Drawing.PointF p = new System.Drawing.PointF(e.X, e.Y);
                zedGraph.MasterPane.PaneList[0].FindNearestObject(p, g, out object nearestCurve, out int npp);
                g.Dispose();
                // Bar series on the pane are no LineItem and are skipped.
                LineItem curve = gp.CurveList.OfType<LineItem>().Where(d => d == nearestCurve).FirstOrDefault();
                // SelectedCurve is overwritten on every click, so clicking empty space clears a
                // previous selection.
                SelectedCurve = curve;
                if (curve != null)
                {
                    // A hit raises SeriesSelection and consumes the click. A miss also raises it,
                    // with SelectedCurve now null, but lets ZedGraph handle the click.
                    OnSeriesSelection(sender, e);
                    return true;
                }
                else
                    OnSeriesSelection(sender, e);
            }


            // Any object near the click consumes it; nothing about the hit is stored.
            if (gp != null && PointSelectionEnabled)
            {
                System.Drawing.Graphics g = zedGraph.CreateGraphics();
                zedGraph.GraphPane.FindNearestObject(new System.Drawing.PointF(e.X, e.Y), g, out object nearestObject, out int npp);
                g.Dispose();
                if (nearestObject != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Acts only while a drag is in progress. The release point is converted to data units with
        /// the primary axes, and only the coordinate matching the marker's orientation is used. For
        /// example, releasing LineX1 at X = 5 with X2Unit set and X2Factor 20 stores 100. All four
        /// lines are then emptied and redrawn through AddMarkers, which divides by the factor again
        /// to place them. Returns true so ZedGraph ignores the release.
        /// </summary>
        public bool zg_MouseUpEvent(object sender, MouseEventArgs e)
        {
            if (isDraggingLine)
            {
                isDraggingLine = false;
                Dispatcher.Invoke(() =>
                {
                    if (SelectedMarker != "-1")
                    {
                        double xVal = 0;
                        double yVal = 0;
                        PointF p = new PointF(e.X, e.Y);
                        zedGraph.MasterPane.PaneList[0].ReverseTransform(p, out xVal, out yVal);
                        if (SelectedMarker == "LineX1")
                        {
                            VerticalMarker1 = X2Unit == "" ? xVal : xVal * X2Factor;
                        }
                        else if (SelectedMarker == "LineX2")
                        {
                            VerticalMarker2 = X2Unit == "" ? xVal : xVal * X2Factor;
                        }
                        else if (SelectedMarker == "LineY1")
                        {
                            HorizontalMarker1 = yVal;

                        }
                        else if (SelectedMarker == "LineY2")
                        {

                            HorizontalMarker2 = yVal;
                        }
                        // RemoveMarkers and AddMarkers are both dispatcher calls nested in this
                        // delegate, so they run inline before the drag-end event below.
                        RemoveMarkers();
                        AddMarkers(X2Unit == "" ? 0 : 1, VerticalMarker1, VerticalMarker2, HorizontalMarker1, HorizontalMarker2);
                    }
                    OnMarkersDragging();
                    // Restores the zoom that GetClosestLine turned off at drag start.
                    EnableZoomXY();
                });
                return true;
            }

            return false;
        }

        /// <summary>
        /// Averages each cell over the neighbours within a Manhattan distance of window / 2,
        /// counting only cells inside the grid, so edge cells average fewer values. For example,
        /// window 3 gives half 1: an inner cell averages 5 cells and a corner cell 3. An even
        /// window behaves like the next odd one (4 acts like 5), and a window of 0 or 1 keeps each
        /// cell as it is. minD and maxD return the extremes of the smoothed grid.
        /// </summary>
        private static double[,] ApplySmoothingBlurOnZ(int[,] densities, int window, ref double minD, ref double maxD)
        {
            minD = double.MaxValue;
            maxD = double.MinValue;

            var half = window / 2;
            double[,] smoothedDensity = new double[densities.GetLength(0), densities.GetLength(1)];

            for (int x = 0; x < densities.GetLength(0); x++)
            {
                for (int y = 0; y < densities.GetLength(1); y++)
                {
                    int pixelNo = 0;
                    double val = 0;

                    for (int xx = x - half; xx <= x + half; xx++)
                    {
                        for (int yy = y - half; yy <= y + half; yy++)
                        {
                            if (xx >= 0
                                 && xx < densities.GetLength(0)
                                 && yy >= 0
                                 && yy < densities.GetLength(1))

                                if (Math.Abs(yy - y) + Math.Abs(xx - x) <= half)
                                {
                                    val += densities[xx, yy];

                                    pixelNo++;
                                }
                        }
                    }

                    smoothedDensity[x, y] = val / pixelNo;

                    if (smoothedDensity[x, y] < minD) minD = smoothedDensity[x, y];
                    else if (smoothedDensity[x, y] > maxD) maxD = smoothedDensity[x, y];
                }
            }

            return smoothedDensity;

        }

        /// <summary>
        /// Orders the list by X value in place.
        /// </summary>
        private void SortPoints(PointPairList pointList)
        {
            pointList.Sort(SortType.XValues);
        }

        /// <summary>
        /// Thins the points against a density grid refined by 2 on each side (1000 by 350 × 2
        /// cells). A point is kept only when its cell holds a positive value, and that cell is then
        /// zeroed so later points in it are dropped. densityOfPoints must be at least 500 by 350,
        /// and X and Y must be non-empty because of Min and Max.
        /// </summary>
        private void ReduceNumberOfPoints(List<double> X, List<double> Y, ref List<double> newX, ref List<double> newY, int[,] densityOfPoints)
        {
            int density = 2;

            int HistogramXPartition = 500, HistogramYPartition = 350;
            int[,] grid = new int[HistogramXPartition * density, HistogramYPartition * density];

            // Each source cell (i, j) is copied into cells (2i + k, 2j + k) for k = 0 and 1.
            for (int i = 0; i < HistogramXPartition; i++)
                for (int j = 0; j < HistogramYPartition; j++)
                    for (int k = 0; k < density; k++)
                        grid[i * density + k, j * density + k] = densityOfPoints[i, j];

            HistogramXPartition *= density;
            HistogramYPartition *= density;

            double MinX = X.Min(), MaxX = X.Max(), MinY = Y.Min(), MaxY = Y.Max();
            // The 1e-10 added to each range keeps the maximum value's index below the partition
            // count. For example, X at MaxX maps to floor(1000 * range / (range + 1e-10)) = 999
            // rather than 1000. A wide range loses the 1e-10, so the index is also capped.
            double rangeX = (MaxX - MinX) + 1e-10, rangeY = (MaxY - MinY) + 1e-10;


            // Walks only as far as the shorter of the two lists.
            for (int i = 0; i < X.Count && i < Y.Count; i++)
            {
                int x = Math.Min((int)Math.Floor((X[i] - MinX) * HistogramXPartition / rangeX), HistogramXPartition - 1);
                int y = Math.Min((int)Math.Floor((Y[i] - MinY) * HistogramYPartition / rangeY), HistogramYPartition - 1);
                if (grid[x, y] > 0)
                {
                    newX.Add(X[i]);
                    newY.Add(Y[i]);
                    grid[x, y] = 0;
                }
            }
        }

        /// <summary>
        /// Reads and writes the pane title through the dispatcher, so it can be used from any
        /// thread.
        /// </summary>
        public string GraphTitle
        {
            get
            {
                string title = null;
                Dispatcher.Invoke(() =>
                {
                    title = zedGraph.MasterPane.PaneList[0].Title.Text;
                });
                return title;
            }
            set
            {
                Dispatcher.Invoke(() =>
                {
                    zedGraph.MasterPane.PaneList[0].Title.Text = value;
                });
            }
        }

        /// <summary>
        /// Title text of the primary X axis, read and written on the dispatcher thread.
        /// </summary>
        public string XUnit
        {
            get
            {
                string unit = null;
                Dispatcher.Invoke(() =>
                {
                    unit = zedGraph.MasterPane.PaneList[0].XAxis.Title.Text;
                });
                return unit;
            }
            set
            {
                Dispatcher.Invoke(() =>
                {
                   zedGraph.MasterPane.PaneList[0].XAxis.Title.Text = value;
                });
                
            }
        }

        public string YUnit
        {
            get
            {
                string unit = null;
                Dispatcher.Invoke(() =>
                {
                    unit = zedGraph.MasterPane.PaneList[0].YAxis.Title.Text;
                });
                return unit;
            }
            set
            {
                Dispatcher.Invoke(() =>
                {
                    zedGraph.MasterPane.PaneList[0].YAxis.Title.Text = value;
                });
            }
        }

        /// <summary>
        /// An empty X2Unit is treated elsewhere as "no X2 units in use": the mouse-up handler then
        /// stores vertical markers unconverted, and AddColoringAnnotation multiplies X by x2Factor.
        /// </summary>
        public string X2Unit
        {
            get
            {
                string unit = null;
                Dispatcher.Invoke(() =>
                {
                    unit = zedGraph.MasterPane.PaneList[0].X2Axis.Title.Text;
                });
                return unit;
            }
            set
            {
                Dispatcher.Invoke(() =>
                {
                    // A null value hides the X2 axis and leaves its title alone; a non-null value
                    // sets the title but does not make a hidden axis visible.
                    if (value != null)
                    {
                        zedGraph.MasterPane.PaneList[0].X2Axis.Title.Text = value;
                    }
                    else
                    {
                        zedGraph.MasterPane.PaneList[0].X2Axis.IsVisible = false;
                    }
                });
            }
        }

        /// <summary>
        /// When true, Draw builds curves with Curves.AddColorGradedCurve instead of
        /// Curves.AddCurve.
        /// </summary>
        public bool IsColorGraded
        {
            get
            {
                return isColorGraded;
            }
            set
            {
                isColorGraded = value;
            }
        }
       
        /// <summary>
        /// Together with a DesiredAspectRatio, selects the periodic branch of ApplyAutoScale.
        /// </summary>
        public bool IsPeriodic
        {
            get
            {
                return isPeriodic;
            }
            set
            {
                isPeriodic = value;
            }
        }

        /// <summary>
        /// Light gives a white background with slate-grey elements; dark gives black with white.
        /// Draw and SetupGraph also pick their default curve colour from this flag.
        /// </summary>
        public bool LightTheme
        {
            get
            {
                return lightTheme;
            }
            set
            {
                lightTheme = value;
                if (lightTheme)
                    SetGraphColor(System.Drawing.Color.White, System.Drawing.Color.SlateGray);
                else
                    SetGraphColor(System.Drawing.Color.Black, System.Drawing.Color.White);
            }
        }

        public double X2Factor
        {
            get
            {
                return x2Factor;
            }

            // NaN is ignored; any other value realigns X2 with the current X scale. For example, X
            // from 2 to 8 with a factor of 10 puts X2 at 20 to 80.
            set
            {
                Dispatcher.Invoke(() =>
                {
                    if (!double.IsNaN(value))
                    {
                        x2Factor = value;
                        zedGraph.MasterPane.PaneList[0].X2Axis.Scale.Min = zedGraph.MasterPane.PaneList[0].XAxis.Scale.Min * x2Factor;
                        zedGraph.MasterPane.PaneList[0].X2Axis.Scale.Max = zedGraph.MasterPane.PaneList[0].XAxis.Scale.Max * x2Factor;
                    }
                });
            }
        }

        /// <summary>
        /// NaN disables the aspect-ratio handling in ApplyAutoScale.
        /// </summary>
        public double DesiredAspectRatio
        {
            get { return desiredAspectRatio; }

            set { desiredAspectRatio = value; }
        }

        /// <summary>
        /// Write-only; shows or hides the pane title.
        /// </summary>
        public bool DisplayTitle
        {
            set
            {
                Dispatcher.Invoke(() =>
                {
                    zedGraph.MasterPane.PaneList[0].Title.IsVisible = value;
                });
            }
        }

        /// <summary>
        /// Rolling view: fits the Y axis at curveIndex exactly to that curve's values, with no
        /// margin, and scrolls X to the last pointsToShow points. curveIndex must index both
        /// CurveList and YAxisList, and the curves must hold PointPairLists. A fractional
        /// pointsToShow is truncated when used as a count.
        /// </summary>
        public void RefreshDynamically(int curveIndex, double pointsToShow)
        {
            GraphPane GP = zedGraph.MasterPane.PaneList[0];
            if (GP.CurveList.Count > 0)
            {
                List<double> allX = new List<double>();
                List<double> allY = new List<double>();
                // X values come from curve 0 only and Y values from curveIndex only.
                allX = ((PointPairList)GP.CurveList[0].Points).Select(p => p.X).ToList();
                allY = ((PointPairList)GP.CurveList[curveIndex].Points).Select(p => p.Y).ToList();

                if (allY.Count() > 0 && allX.Count() > 0)
                {
                    var minY = allY.Min();
                    var maxY = allY.Max();
                    var minX = allX.Min();
                    var maxX = allX.Max();

                    var marginY = Math.Ceiling((maxY - minY) * 0.05);

                    // Zooming out first keeps the zoom stack from restoring old limits over the
                    // ones set next. For example, 1000 points with pointsToShow 200 start the X
                    // window at allX[800].
                    zedGraph.ZoomOutAll(GP);
                    (GP.YAxisList[curveIndex]).Scale.Min = minY;
                    (GP.YAxisList[curveIndex]).Scale.Max = maxY;
                    (GP.YAxisList[curveIndex]).Scale.MajorStep = (maxY - minY) / 10;

                    // Shows only the last pointsToShow points. The window starts at the X of the
                    // point that many entries from the end of the list.
                    if (allX.Count() > pointsToShow)
                    {
                        (GP.XAxis).Scale.Min = allX[allX.Count() - (int)pointsToShow];
                        (GP.XAxis).Scale.Max = maxX;
                    }
                    else
                    {
                        (GP.XAxis).Scale.Min = minX;
                        (GP.XAxis).Scale.Max = maxX;
                    }

                    (GP.XAxis).Scale.MajorStep = (maxX - minX) / 10;
                }
            }

            RefreshGraphWithAxisChange();
        }

        /// <summary>
        /// Fits X and the given Y axis to the visible curves on that axis. It does nothing while
        /// the user is zoomed in, and swallows ArgumentOutOfRangeException, which a bad axisIndex
        /// raises. For example, on a linear axis Y from 0 to 100 becomes -5 to 105 (5% margins),
        /// and X from 0 to 50 becomes -1 to 51 (2% margins).
        /// </summary>
        public void Refresh(int axisIndex, bool IsPositive = false)
        {
            try
            {
                GraphPane gp = zedGraph.MasterPane.PaneList[0];
                if (gp.IsZoomed)
                {
                    return;
                }
                if (gp.CurveList.Count > 0)
                {
                    List<double> allX = new List<double>();
                    List<double> allY = new List<double>();
                    IEnumerable<CurveItem> series = gp.CurveList.Where(s => s != null && s.IsVisible && s.YAxisIndex == axisIndex);
                    if (series.Count() > 0)
                    {
                        allX = series.SelectMany(c => ((PointPairList)c.Points).Select(p => p.X)).ToList();
                        allY = series.SelectMany(c => ((PointPairList)c.Points).Select(p => p.Y)).ToList();

                        if (allY.Count() > 0 && allX.Count() > 0)
                        {
                            double minY = allY.Min();
                            double maxY = allY.Max();
                            double minX = allX.Min();
                            double maxX = allX.Max();

                            bool isYLog = gp.YAxisList[axisIndex].Type == AxisType.Log;
                            if (isYLog)
                            {
                                // Log10(0) is negative infinity, so a zero minimum is replaced by
                                // the smallest positive value among these curves, starting from
                                // maxY.
                                if (minY == 0)
                                {
                                    minY = maxY;
                                    foreach (var item in series)
                                    {
                                        List<double> positiveYs = ((PointPairList)item.Points).Select(p => p.Y).Where(v => v > 0).ToList();
                                        if (positiveYs.Count > 0)
                                        {
                                            double minPositiveY = positiveYs.Min();
                                            if (minPositiveY < minY)
                                            {
                                                minY = minPositiveY;
                                            }
                                        }
                                    }
                                }

                                // Margins are applied in log space, so they widen by a factor
                                // rather than an amount. For example, Y from 1 to 1000 becomes log
                                // 0 to 3 and, after margins, about 0.71 to 1413.
                                minY = Math.Log10(minY);
                                maxY = Math.Log10(maxY);
                            }
                            double rangeX = maxX - minX, rangeY = maxY - minY;
                            if (minY != maxY)
                            {
                                minY -= rangeY * 0.05;
                                maxY += rangeY * 0.05;
                            }
                            minX -= rangeX * 0.02;
                            maxX += rangeX * 0.02;
                            zedGraph.ZoomOutAll(gp);
                            // A flat series gets ±1 around its value, which on a log axis is one
                            // decade either way.
                            if (minY == maxY)
                            {
                                minY = minY - 1;
                                maxY = maxY + 1;
                            }
                            // When either end is infinite, the Y axis keeps its old limits and
                            // only X is updated below.
                            if (!Double.IsInfinity(minY) & !Double.IsInfinity(maxY))
                            {
                                if (isYLog)
                                {
                                    minY = Math.Pow(10,minY);
                                    maxY = Math.Pow(10,maxY);
                                }
                                // Positive mode pins the linear Y axis at 0 and keeps its top at
                                // least 1e-12, so the range never collapses to zero.
                                if (IsPositive && !isYLog)
                                {
                                    minY = 0;
                                    maxY = Math.Max(maxY, 1E-12);
                                }
                                (gp.YAxisList[axisIndex]).Scale.Min = minY;
                                (gp.YAxisList[axisIndex]).Scale.Max = maxY;
                                (gp.YAxisList[axisIndex]).Scale.MajorStep = (maxY - minY) / 10;

                            }
                            gp.XAxis.Scale.Min = minX;
                            gp.XAxis.Scale.Max = maxX;
                            gp.XAxis.Scale.MajorStep = (maxX - minX) / 10;
                        }
                    }
                }

                RefreshGraphWithAxisChange();
            }
            catch (ArgumentOutOfRangeException) { }
        }

        /// <summary>
        /// True while SelectedCurve is set, including after that curve has been deleted.
        /// </summary>
        public bool IsCurveSelected()
        {
            if (SelectedCurve != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Removes the selected curve from the pane; SelectedCurve itself is not cleared.
        /// </summary>
        public void DeleteSelectedCurve()
        {
            Dispatcher.Invoke(() =>
            {
                zedGraph.MasterPane.PaneList[0].CurveList.Remove(SelectedCurve);
            });
            RefreshGraphWithoutAxisChange();
        }

        public void AddSeriesSelectionEvent()
        {
            SeriesSelectionEventAdded = true;
        }

        /// <summary>
        /// Throws NullReferenceException when nothing is selected; check IsCurveSelected first.
        /// </summary>
        public string GetSelectedCurveName()
        {
            return SelectedCurve.Label.Text;
        }

        /// <summary>
        /// Compares the mouse position with each marker's first point in pixels: Y distance for
        /// horizontal lines, X distance for vertical ones. A line is picked only if it is strictly
        /// closer than 10 pixels, and ties go to the earlier line in the order LineY2, LineY1,
        /// LineX1, LineX2. For example, LineY2 at 5 pixels and LineX1 at 3 pixels select LineX1.
        /// All four marker curves must exist and hold at least one point.
        /// </summary>
        private string GetClosestLine(int mouseX, int mouseY, bool isBeginningDrag)
        {
            string selected ="-1";
            Dispatcher.Invoke(() =>
            {
                lock(getClosestLineMonitor)
                {
                    PointF pointFromMouse;
                    GraphPane gp = zedGraph.MasterPane.PaneList[0];
                    double minDistance = 10;
                    PointPair pair = gp.CurveList["LineY2"].Points[0];
                    pointFromMouse = gp.GeneralTransform(pair.X, pair.Y, CoordType.AxisXYScale);
                    double distance = Math.Abs(pointFromMouse.Y - mouseY);
                    if (minDistance > distance)
                    {
                        minDistance = distance;
                        selected = "LineY2";
                    }
                    pair = gp.CurveList["LineY1"].Points[0];
                    pointFromMouse = gp.GeneralTransform(pair.X, pair.Y, CoordType.AxisXYScale);
                    distance = Math.Abs(pointFromMouse.Y - mouseY);
                    if (minDistance > distance)
                    {
                        minDistance = distance;
                        selected = "LineY1";
                    }
                    pair = gp.CurveList["LineX1"].Points[0];
                    pointFromMouse = gp.GeneralTransform(pair.X, pair.Y, CoordType.AxisXYScale);
                    distance = Math.Abs(pointFromMouse.X - mouseX);
                    if (minDistance > distance)
                    {
                        minDistance = distance;
                        selected = "LineX1";
      
                    }
                    pair = gp.CurveList["LineX2"].Points[0];
                    pointFromMouse = gp.GeneralTransform(pair.X, pair.Y, CoordType.AxisXYScale);
                    distance = Math.Abs(pointFromMouse.X - mouseX);
                    if (minDistance > distance)
                    {
                        minDistance = distance;
                        selected = "LineX2";
                   }
                    // Updated on every call, whether or not a drag starts.
                    isDraggingOnXaxis = selected.StartsWith("LineX");
                    // Starting a drag disables zoom, remembers the curve, paints it yellow and the
                    // other markers red, and flags the drag for zg_MouseUpEvent.
                    if (selected != "-1" & isBeginningDrag)
                    {
                        DisableZoom();
                        dragCurve = gp.CurveList[selected];
                        ResetMarkersColor(selected);
                        isDraggingLine = true;
                     
                    }
                }
                
            });
            return selected;
        }

        /// <summary>
        /// Curves stay in the list, hidden and with fresh empty point lists, so later lookups by
        /// name still find them.
        /// </summary>
        public void HideAndClearAll()
        {
            Dispatcher.Invoke(() =>
            {
                zedGraph.MasterPane.PaneList[0].CurveList.ForEach(curve =>
                {
                    curve.IsVisible = false;
                    curve.Label.IsVisible = false;
                    curve.Points = new PointPairList();
                });
            });
        }

        /// <summary>
        /// Returns the hosted control's hash code as a double, which callers can use to tell
        /// drawing surfaces apart.
        /// </summary>
        public double GetSurfaceHashCode()
        {
            return zedGraph.GetHashCode();
        }

        /// <summary>
        /// The border is shown only for a thickness above 0; the colour's alpha is replaced with
        /// full opacity.
        /// </summary>
        public void SetBorderColorAndThickness(Color color, double Borderthickness)
        {
            Dispatcher.Invoke(() =>
            {
                GraphPane gp = zedGraph.MasterPane.PaneList[0];
                gp.Border.Color = MediaColorToDrawingColor(color);
                gp.Border.Width = (float)Borderthickness;
                gp.Border.IsVisible = Borderthickness > 0;
                RefreshGraphWithoutAxisChange();
            });
        }

        /// <summary>
        /// Shows every curve whose name starts with the prefix, and optionally moves it to index 0,
        /// which ZedGraph draws on top, or to the end, drawn underneath. The loop walks a copy of
        /// the list because it removes and re-inserts items. Label visibility is not changed.
        /// </summary>
        public void ShowAnnotationStarting(string name, bool bringToFront = false, bool sendToBack = false)
        {
            Dispatcher.Invoke(() =>
            {
                foreach (CurveItem series in zedGraph.MasterPane.PaneList[0].CurveList.ToList())
                {
                    if (series != null)
                    {
                        if (series.Label.Text.StartsWith(name))
                        {
                            series.IsVisible = true;
                            if (bringToFront)
                            {
                                zedGraph.MasterPane.PaneList[0].CurveList.Remove(series);
                                zedGraph.MasterPane.PaneList[0].CurveList.Insert(0, series);
                            }
                            else if (sendToBack)
                            {
                                zedGraph.MasterPane.PaneList[0].CurveList.Remove(series);
                                zedGraph.MasterPane.PaneList[0].CurveList.Add(series);
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Recolours background, texts, axes and chart border. Curves whose ARGB equals the new
        /// background are switched to the element colour so they stay visible. For example, a white
        /// curve turns slate grey when the background becomes white.
        /// </summary>
        public void SetGraphColor(System.Drawing.Color graphBackgroundColor, System.Drawing.Color graphElementsColor)
        {
            Dispatcher.Invoke(() =>
            {
                GraphPane gp = zedGraph.MasterPane.PaneList[0];
                gp.Title.FontSpec.FontColor = graphElementsColor;
                gp.Chart.Fill = new Fill(graphBackgroundColor);
                gp.Fill = new Fill(graphBackgroundColor);

                gp.XAxis.Scale.FontSpec.FontColor = graphElementsColor;
                gp.XAxis.Title.FontSpec.FontColor = graphElementsColor;

                gp.X2Axis.Scale.FontSpec.FontColor = graphElementsColor;
                gp.X2Axis.Title.FontSpec.FontColor = graphElementsColor;
                gp.X2Axis.MajorTic.Color = graphElementsColor;

                gp.YAxis.Scale.FontSpec.FontColor = graphElementsColor;
                gp.YAxis.Title.FontSpec.FontColor = graphElementsColor;
                gp.YAxis.Color = graphElementsColor;

                gp.Chart.Border.Color = graphElementsColor;

                List<CurveItem> curvesToHandle = gp.CurveList.Where(c => c.Color.ToArgb() == graphBackgroundColor.ToArgb()).ToList();
                // Color.Name is "Black" for the named colour Color.Black, as passed by LightTheme;
                // slate-grey curves from the light theme are then recoloured too.
                if(graphBackgroundColor.Name == "Black")
                    curvesToHandle = curvesToHandle.Concat(gp.CurveList.Where(c => c.Color == System.Drawing.Color.SlateGray).ToList()).ToList();

                foreach (CurveItem c in curvesToHandle)
                {
                    c.Color = graphElementsColor;
                }

                RefreshGraphWithoutAxisChange();
            });
        }

        /// <summary>
        /// Converts a pixel position to data units using the primary axes; for xAxisId 1 the X
        /// result is scaled into X2 units. For example, X = 4 with a factor of 25 gives 100. Y is
        /// always on the primary Y axis.
        /// </summary>
        public void GetMouseCoordinates(double eX, double eY, ref double xCoord, ref double yCoord, int xAxisId = 0)
        {
            double xVal = 0;
            double yVal = 0;
            Dispatcher.Invoke(() =>
            {
                double x = 0;
                double y = 0;
                PointF p = new PointF((float)eX, (float)eY);
                zedGraph.MasterPane[0].ReverseTransform(p, out x, out y);
                if (xAxisId == 1)
                    x *= x2Factor;

                xVal = x;
                yVal = y;
            });
            xCoord = xVal;
            yCoord = yVal;
        
        }

        /// <summary>
        /// Returns the current primary X and Y limits at the time of the call, read on the calling
        /// thread.
        /// </summary>
        public void GetInitialGraphScale(ref double xMin, ref double xMax, ref double yMin, ref double yMax)
        {
            GraphPane gp = zedGraph.MasterPane.PaneList[0];
            xMin = gp.XAxis.Scale.Min;
            xMax = gp.XAxis.Scale.Max;
            yMin = gp.YAxis.Scale.Min;
            yMax = gp.YAxis.Scale.Max;
        }

        /// <summary>
        /// Swaps in an empty point list, keeping the curve and its style; an unknown name is
        /// ignored.
        /// </summary>
        public void ClearPoints(string curveName)
        {
            Dispatcher.Invoke(() =>
            {
                if (zedGraph.MasterPane.PaneList[0].CurveList[curveName] != null)
                {
                    zedGraph.MasterPane.PaneList[0].CurveList[curveName].Points = new PointPairList();
                }
            });
        }

        /// <summary>
        /// Removes every curve whose name starts with the given text, with no redraw.
        /// </summary>
        public void ClearCurveStartingWith(string curveName)
        {
            Dispatcher.Invoke(() =>
            {
                zedGraph.MasterPane.PaneList[0].CurveList.RemoveAll(c => c.Label.Text.StartsWith(curveName));
            });
        }

        public void GetGraphHeightWidth(ref double height, ref double width)
        {
            // GetImage renders the pane to a bitmap just to read its size, so this is relatively
            // costly; the bitmap is disposed at once.
            using (Bitmap image = zedGraph.MasterPane.PaneList[0].GetImage())
            {
                // Pixel size of the rendered pane image.
                height = image.Height;
                width = image.Width;
            }
        }

        /// <summary>
        /// Counts curves whose names start with the given text.
        /// </summary>
        public int NumberOfSeriesStartingWith(string curveName)
        {
            int seriesNbr = 0;
            Dispatcher.Invoke(() =>
            {
                seriesNbr = zedGraph.MasterPane.PaneList[0].CurveList.Where(c => c.Label.Text.StartsWith(curveName)).ToList().Count;
            });
            return seriesNbr;
        }

        /// <summary>
        /// An unknown name makes the indexer return null, and reading Count then throws.
        /// </summary>
        public int NumberOfSeriesPoints(string curveName)
        {
            int nbrOfPoints = 0;
            Dispatcher.Invoke(() =>
            {
                nbrOfPoints = zedGraph.MasterPane.PaneList[0].CurveList[curveName].Points.Count;
            });
            return nbrOfPoints;
        }

        /// <summary>
        /// Compares the control's shape with AspectRatio and returns how far to widen one side, as
        /// pixel slack divided by the partition count and halved. For example, an 800 × 600 control
        /// with ratio 2 is too narrow (800 &lt; 1200), so the height at that ratio is 400, the
        /// slack 200, and yShift = 200 / 350 / 2 ≈ 0.286. ApplyAutoScale multiplies the result by
        /// the data range.
        /// </summary>
        public void GetGraphShift(double AspectRatio, ref double xShift, ref double yShift)
        {
            double xShiftTemp = 0;
            double yShiftTemp = 0;
            Dispatcher.Invoke(() =>
            {
                System.Drawing.Size actualGraphSize = zedGraph.Size;
                if (zedGraph.Width < zedGraph.Height * AspectRatio)
                {
                    double actualHeight = actualGraphSize.Width / AspectRatio;
                    yShiftTemp = Math.Abs((actualGraphSize.Height - actualHeight) / HistogramYPartition) / 2;

                }
                else
                {
                    double actualWidth = actualGraphSize.Height * AspectRatio;
                    xShiftTemp = Math.Abs((actualGraphSize.Width - actualWidth) / HistogramXPartition) / 2;
                }
            }, DispatcherPriority.Loaded);
            xShift = xShiftTemp;
            yShift = yShiftTemp;
        }

        /// <summary>
        /// Stores the density grid and smoothing window for later use.
        /// </summary>
        public void SetDensityOfPoints(int[,] densityOfPoints, int smoothingWindow)
        {
            this.densityOfPoints = densityOfPoints;
            this.smoothingWindow = smoothingWindow;
        }

        /// <summary>
        /// Stores the X and Y density point lists for later use.
        /// </summary>
        public void SetDensityOfPoints(PointList DensityGraphPointsOfX, PointList DensityGraphPointsOfY)
        {
            this.DensityGraphPointsOfY = DensityGraphPointsOfY;
            this.DensityGraphPointsOfX = DensityGraphPointsOfX;
        }

        /// <summary>
        /// Scales x by numberOfPartitionesX / (2 + 1e-10) and floors it, with no clamping. For
        /// example, x = 1 with 500 partitions gives 249.
        /// </summary>
        public int XToMatrix(double x, int numberOfPartitionesX)
        {
            int val = 0;
            Dispatcher.Invoke(() =>
            {
                val = Convert.ToInt32(Math.Floor(x/(2+1E-10) * numberOfPartitionesX));
            });
            return val;
        }

        /// <summary>
        /// Maps y into a row index by its offset from minY over rangeY, clamped to 0 through
        /// HistogramYPartition - 1 (349). The upper bound comes from the constant, not from
        /// numberOfPartitionesY. For example, y = minY + rangeY with 350 partitions gives 349.
        /// </summary>
        public int YToMatrix(double y, int numberOfPartitionesY, double rangeY, double minY)
        {
            int val = 1;
            Dispatcher.Invoke(() =>
            {
                int res = Convert.ToInt32(Math.Floor((y -minY)/ (rangeY + 1E-10) * numberOfPartitionesY));
                if(res >= HistogramYPartition)
                {
                    val = HistogramYPartition - 1;
                }
                else if (res < 0)
                {
                    val = 0;
                }
                else
                {
                    val = res;
                }

            });
            return val;
        }

        /// <summary>
        /// The media colour's own alpha is dropped; the result uses the opacity argument, fully
        /// opaque by default.
        /// </summary>
        private System.Drawing.Color MediaColorToDrawingColor(System.Windows.Media.Color color, byte opacity = 255)
        {
            return System.Drawing.Color.FromArgb(opacity, color.R, color.G, color.B);
        }

        /// <summary>
        /// Only repaints; scale limits and steps are left as they are.
        /// </summary>
        public void RefreshGraphWithoutAxisChange()
        {
            Dispatcher.Invoke(() =>
            {
                zedGraph.Invalidate();
            });
        }

        /// <summary>
        /// AxisChange lets ZedGraph recompute automatic ranges and steps before the repaint.
        /// </summary>
        public void RefreshGraphWithAxisChange()
        {
            Dispatcher.Invoke(() =>
            {
                zedGraph.AxisChange();
                zedGraph.Invalidate();
            });

        }

        /// <summary>
        /// Paints all four markers red and then the selected one yellow; each marker curve must
        /// exist, or SetColor throws.
        /// </summary>
        public void ResetMarkersColor(string selectedMarker = null)
        {
            SetColor("LineY1", System.Drawing.Color.Red);
            SetColor("LineY2", System.Drawing.Color.Red);
            SetColor("LineX1", System.Drawing.Color.Red);
            SetColor("LineX2", System.Drawing.Color.Red);
            if (selectedMarker != null)
            {
                SetColor(selectedMarker, System.Drawing.Color.Yellow);
            }
        }

        /// <summary>
        /// An unknown name makes the indexer return null, and setting its Color throws.
        /// </summary>
        private void SetColor(string curveName, System.Drawing.Color color)
        {
            Dispatcher.Invoke(() =>
            {
                zedGraph.MasterPane.PaneList[0].CurveList[curveName].Color = color;
            });
        }

        /// <summary>
        /// Queued with BeginInvoke, so it returns before the scale changes. It zooms out, then fits
        /// the primary X and Y axes to all curves in one of three ways: periodic with an aspect
        /// ratio, aspect ratio alone, or plain data limits. Afterwards X2 is mirrored through
        /// x2Factor and the tick steps are reset. Unlike the Refresh methods, it also runs when the
        /// user is zoomed in.
        /// </summary>
        public void ApplyAutoScale(int _YAxisIndex = 0, bool IsPositive = false)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {

            GraphPane gp = zedGraph.MasterPane.PaneList[0];
            if (gp.IsZoomed)
            {
                zedGraph.ZoomOutAll(gp);
            }
            RefreshGraphWithAxisChange();
            // Nothing has been drawn yet, so the axes keep the range from AxisChange.
            if (InitialX == null || InitialY == null)
                return;
            List<double> allY = gp.CurveList.SelectMany(c => ((PointPairList)c.Points).Select(p => p.Y)).ToList();
            List<double> allX = gp.CurveList.SelectMany(c => ((PointPairList)c.Points).Select(p => p.X)).ToList();
            if (allY.Count() == 0 || allX.Count() == 0)
                return;
            double miX = allX.Min();
            double maX = allX.Max();

            double miY = allY.Min();
            double maY = allY.Max();
            // The periodic branch measures the chart's current pixel aspect ratio and scales the
            // data's pixel height by desired / current, centred on the data. It converts the new
            // top and bottom pixels back to values and widens them where needed so there is at
            // least 5% margin beyond the data. For example, a 2:1 chart with a desired ratio of 4
            // and data 200 pixels tall yields a 400-pixel span.
            if (isPeriodic && !double.IsNaN(desiredAspectRatio))
            {
                System.Drawing.PointF pBottomLeft = gp.GeneralTransform(gp.XAxis.Scale.Min, gp.YAxis.Scale.Min, CoordType.AxisXYScale);
                System.Drawing.PointF pTopRight = gp.GeneralTransform(gp.XAxis.Scale.Max, gp.YAxis.Scale.Max, CoordType.AxisXYScale);
                System.Drawing.PointF pDataMaxY = gp.GeneralTransform(gp.XAxis.Scale.Min, maY, CoordType.AxisXYScale);
                System.Drawing.PointF pDataMinY = gp.GeneralTransform(gp.XAxis.Scale.Min, miY, CoordType.AxisXYScale);

                float originalAspectRatio = (pTopRight.X - pBottomLeft.X) / (pBottomLeft.Y - pTopRight.Y);

                float adjustedHeight = (pDataMinY.Y - pDataMaxY.Y) * (float)desiredAspectRatio / originalAspectRatio;
                float centralY = (pDataMinY.Y + pDataMaxY.Y) / 2;
                // In pixel space a larger Y is lower on screen, so bottomY is the pixel for the
                // new minimum value and topY the pixel for the new maximum value.
                float bottomY = centralY + adjustedHeight / 2;
                float topY = centralY - adjustedHeight / 2;

                pTopRight.Y = topY;
                pBottomLeft.Y = bottomY;
                double newMinY = 0, newMaxY = 0;
                double dummyX = 0;
                // Only the Y values of the reverse transforms are used; the X outputs go into a
                // dummy variable.
                gp.ReverseTransform(pTopRight, out dummyX, out newMaxY);
                gp.ReverseTransform(pBottomLeft, out dummyX, out newMinY);
                //add the margins
                double marginY = Math.Abs((maY - miY) * 0.05);

                // Ensures at least a 5% margin beyond the data above; the adjusted range can
                // exceed it but not fall short.
                if (newMaxY < maY + marginY)
                    newMaxY = maY + marginY;
                if (newMinY > miY - marginY)
                    newMinY = miY - marginY;

                miY = newMinY;
                maY = newMaxY;

                (gp.YAxis).Scale.Min = miY;
                (gp.YAxis).Scale.Max = maY;
            }
            else
            {
                // With only an aspect ratio, Y comes from InitialY, the last drawn arrays, rather
                // than from every curve. Both ranges are widened by GetGraphShift's fractions. For
                // example, xShift 0.1 over X from 0 to 50 gives -5 to 55.
                if (!double.IsNaN(desiredAspectRatio))
                {
                    miY = InitialY.Min();
                    maY = InitialY.Max();

                    double xShift = 0;
                    double yShift = 0;
                    GetGraphShift(desiredAspectRatio, ref xShift, ref yShift);

                    xShift *= (maX - miX);
                    yShift *= (maY - miY);
                    miX -= xShift;
                    maX += xShift;
                    miY -= yShift;
                    maY += yShift;

                }
                else
                {
                    List<double> ysList = gp.CurveList.SelectMany(c => ((IList<PointPair>)c.Points).Select(p => p.Y)).ToList();
                    if (ysList.Count > 0)
                    {
                        miY = ysList.Min();
                        maY = ysList.Max();
                    }
                    else
                    {
                        maY = 10;
                        miY = -10;
                    }
                }

                //add the margins
                double marginY = (maY - miY);
                // Both non-periodic branches add 5% of the Y range at each end. For example, Y
                // from 0 to 100 becomes -5 to 105. X gets no margin here.
                miY -= marginY * 0.05;
                maY += marginY * 0.05;
            }
            (gp.XAxis).Scale.Min = miX;
            (gp.XAxis).Scale.Max = maX;

            // A visible X2 axis is kept in step with X through the factor.
            if (gp.X2Axis.IsVisible)
            {
                gp.X2Axis.Scale.Min = miX * x2Factor;
                gp.X2Axis.Scale.Max = maX * x2Factor;
            }

            // Positive mode pins the Y axis at 0 and keeps its top at least 1e-12.
            if (IsPositive)
            {
                miY = 0;
                maY = Math.Max(maY, 1e-12);
            }

            (gp.YAxis).Scale.Min = miY;
            (gp.YAxis).Scale.Max = maY;
            SetAxesSteps();

            RefreshGraphWithAxisChange();

            }));
            
        }

        /// <summary>
        /// Recolours every curve with exactly this name; the media colour's alpha is ignored.
        /// </summary>
        public void SetCurveColor(string name, System.Windows.Media.Color color)
        {
            Dispatcher.Invoke(() =>
            {
                foreach (var item in zedGraph.MasterPane.PaneList[0].CurveList.Where(c => c.Label.Text == name).ToList())
                {
                    item.Color = MediaColorToDrawingColor(color);
                }
            });
        }

        /// <summary>
        /// Sets only the primary Y axis, and only when it is visible; steps are recomputed either
        /// way.
        /// </summary>
        public void SetYAxesScale(double yMin, double yMax)
        {
            Dispatcher.Invoke(() =>
            {
                GraphPane gp = zedGraph.MasterPane.PaneList[0];
                if (gp != null)
                {
                    if (gp.YAxis.IsVisible)
                    {
                        gp.YAxis.Scale.Min = yMin;
                        gp.YAxis.Scale.Max = yMax;
                    }
                    SetAxesSteps();
                    RefreshGraphWithoutAxisChange();
                }
            });
        }

        /// <summary>
        /// Hands the pane back to ZedGraph's automatic scaling, discarding manual limits.
        /// </summary>
        public void SetScaleToDefault()
        {
            Dispatcher.Invoke(() =>
            {
                zedGraph.RestoreScale(zedGraph.MasterPane.PaneList[0]);
                RefreshGraphWithoutAxisChange();
            });
        }

        /// <summary>
        /// Min and max of the last drawn Y array; when nothing has been drawn the ref arguments are
        /// left unchanged.
        /// </summary>
        public void GetYValueScale(ref double minY, ref double maxY)
        {
            if (InitialX == null || InitialY == null)
                return;

            minY = InitialY.Min();
            maxY = InitialY.Max();
        }

        /// <summary>
        /// Returns immediately without changing anything.
        /// </summary>
        public void ChangeOverviewVisibility(bool isVisible)
        {

            return;
        }

        /// <summary>
        /// Sets the primary X limits, recomputes the steps and repaints without an AxisChange, so
        /// the limits are not recomputed.
        /// </summary>
        public void SetXAxesScaleLimits(double xMin, double xMax)
        {
            Dispatcher.Invoke(() =>
            {
                GraphPane gp = zedGraph.MasterPane.PaneList[0];
                gp.XAxis.Scale.Min = xMin;
                gp.XAxis.Scale.Max = xMax;
                SetAxesSteps();
                RefreshGraphWithoutAxisChange();
            });
        }

        /// <summary>
        /// Renders pane 0 to a bitmap. Bmp and Jpeg map to their GDI+ formats, and every other type
        /// except Xps is saved as PNG.
        /// </summary>
        public void ExportToFile(string filename, SciChart.Core.ExportType ExportType)
        {
            Dispatcher.Invoke(() =>
            {
                using (Bitmap image = zedGraph.MasterPane.PaneList[0].GetImage())
                {
                    if (ExportType != SciChart.Core.ExportType.Xps)
                    {
                        image.Save(filename, ExportType == SciChart.Core.ExportType.Bmp ? System.Drawing.Imaging.ImageFormat.Bmp : ExportType == SciChart.Core.ExportType.Jpeg ? System.Drawing.Imaging.ImageFormat.Jpeg : System.Drawing.Imaging.ImageFormat.Png);
                        return;
                    }
                    // GDI+ has no XPS encoder: the image becomes the one page of a WPF XPS document.
                    System.IO.MemoryStream png = new System.IO.MemoryStream();
                    // The PNG stream is rewound so BitmapFrame.Create reads it from the start.
                    image.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                    png.Position = 0;
                    System.Windows.Controls.Image page = new System.Windows.Controls.Image { Source = System.Windows.Media.Imaging.BitmapFrame.Create(png), Width = image.Width, Height = image.Height };
                    // Arrange gives the element its size; without a layout pass the XPS writer
                    // would have nothing sized to render.
                    page.Arrange(new Rect(0, 0, image.Width, image.Height));
                    using (System.Windows.Xps.Packaging.XpsDocument xps = new System.Windows.Xps.Packaging.XpsDocument(filename, System.IO.FileAccess.Write))
                        System.Windows.Xps.Packaging.XpsDocument.CreateXpsDocumentWriter(xps).Write(page);
                }
            });
        }

        /// <summary>
        /// Adds an axis on the calling thread and returns its YAxisList index. The same colour is
        /// applied to the axis line, title, labels, grid and ticks.
        /// </summary>
        public int AddYAxis(string name, Color color)
        {
            System.Drawing.Color ConvertedColor = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
            int pos = 0;
            GraphPane gp = zedGraph.MasterPane.PaneList[0];
            pos = gp.AddYAxis(name);
            gp.YAxisList[pos].Color = ConvertedColor;
            gp.YAxisList[pos].Title.FontSpec.FontColor = ConvertedColor;
            gp.YAxisList[pos].Scale.FontSpec.FontColor = ConvertedColor;
            gp.YAxisList[pos].MajorGrid.Color = ConvertedColor;
            gp.YAxisList[pos].MajorTic.Color = ConvertedColor;

            return pos;
        }

        /// <summary>
        /// Ignores -1 and indices beyond the list; each accepted point triggers a full AxisChange
        /// and repaint.
        /// </summary>
        public void AddPoint(int CurveIndex, double x, double y)
        {
            if (CurveIndex != -1 && zedGraph.MasterPane.PaneList[0].CurveList.Count > CurveIndex)
            {
                zedGraph.MasterPane.PaneList[0].CurveList[CurveIndex].AddPoint(x, y);
                zedGraph.MasterPane.PaneList[0].AxisChange();
                zedGraph.Invalidate();
            }
        }

        /// <summary>
        /// Looks the axis up by title text; -1 when no axis has that title.
        /// </summary>
        public int GetYAxisId(string name)
        {
            return zedGraph.MasterPane.PaneList[0].YAxisList.IndexOf(name);
        }

        /// <summary>
        /// -1 is ignored; any other out-of-range index throws. For example, with axes 0, 1 and 2,
        /// removing the last curve on axis 1 drops that axis and moves curves on axis 2 to axis 1.
        /// </summary>
        public void RemoveSelectedCurve(int CurveIndex)
        {
            if (CurveIndex != -1)
            {
                var series = zedGraph.MasterPane.PaneList[0].CurveList[CurveIndex];
                zedGraph.MasterPane.PaneList[0].CurveList.Remove(series);
                // As in RemoveCurve, the curve's axis is cleared and dropped only when no other
                // curve still uses it, and a lone primary axis is kept.
                bool axisFree = !zedGraph.MasterPane.PaneList[0].CurveList.Any(c => c.YAxisIndex == series.YAxisIndex);
                bool axisRemoved = axisFree && zedGraph.MasterPane.PaneList[0].YAxisList.Count > 1;
                if (axisFree)
                    zedGraph.MasterPane.PaneList[0].YAxisList[series.YAxisIndex].Title.Text = "";
                if (axisRemoved)
                {
                    zedGraph.MasterPane.PaneList[0].YAxisList.RemoveAt(series.YAxisIndex);
                }
                for (int i = 0; i < zedGraph.MasterPane.PaneList[0].CurveList.Count; i++)
                {
                 
                    // Curves on higher axes than the removed one shift their YAxisIndex down by
                    // one to match the shortened axis list; when the axis stays, none moves.
                    if (axisRemoved && zedGraph.MasterPane.PaneList[0].CurveList[i].YAxisIndex > series.YAxisIndex)
                        zedGraph.MasterPane.PaneList[0].CurveList[i].YAxisIndex = zedGraph.MasterPane.PaneList[0].CurveList[i].YAxisIndex - 1;
                }
            }
        }

        /// <summary>
        /// An index at or beyond the axis count is ignored.
        /// </summary>
        public void SetYAxesTitle(int index, string title)
        {
            if (zedGraph != null && zedGraph.MasterPane.PaneList[0].YAxisList.Count > index)
            {
                zedGraph.MasterPane.PaneList[0].YAxisList[index].Title.Text = title;
            }
        }

        /// <summary>
        /// Sets the numeric format string used for that axis's tick labels.
        /// </summary>
        public void SetYAxesFormat(int index, string format)
        {
            if (zedGraph != null && zedGraph.MasterPane.PaneList[0].YAxisList.Count > index)
            {
                zedGraph.MasterPane.PaneList[0].YAxisList[index].Scale.Format = format;
            }
        }

        /// <summary>
        /// Removes every curve with the exact name. If the named axis then has no curves, its title
        /// is cleared, and when other axes exist it is removed and higher curve indices shift down
        /// by one. For example, removing the only curve on axis 1 of three moves curves on axis 2
        /// to axis 1. An unknown axis name gives -1 and leaves the axes alone.
        /// </summary>
        public void RemoveCurve(string axisName, string curveName)
        {
            int axisId = GetYAxisId(axisName);
            List<CurveItem> series = zedGraph.MasterPane.PaneList[0].CurveList.Where(r => r.Label.Text == curveName).ToList();
            for (int i = 0; i < series.Count; i++)
            {
                zedGraph.MasterPane.PaneList[0].CurveList.Remove(series[i]);
            }

            List<CurveItem> axisSeries = zedGraph.MasterPane.PaneList[0].CurveList.Where(r => r.YAxisIndex == axisId).ToList();
            if (axisId >= 0 && axisSeries.Count == 0)
            {
                zedGraph.MasterPane.PaneList[0].YAxisList[axisId].Title.Text = "";
                if (zedGraph.MasterPane.PaneList[0].YAxisList.Count > 1)
                {
                    zedGraph.MasterPane.PaneList[0].YAxisList.RemoveAt(axisId);
                    for (int i = 0; i < zedGraph.MasterPane.PaneList[0].CurveList.Count; i++)
                    {

                        if (zedGraph.MasterPane.PaneList[0].CurveList[i].YAxisIndex > axisId)
                        {
                            zedGraph.MasterPane.PaneList[0].CurveList[i].YAxisIndex = zedGraph.MasterPane.PaneList[0].CurveList[i].YAxisIndex - 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes every curve whose name ends with the given text; axes and their titles are not
        /// touched.
        /// </summary>
        public void RemoveCurvesEndingwith(string name)
        {
            List<CurveItem> series = zedGraph.MasterPane.PaneList[0].CurveList.Where(r => r.Label.Text.EndsWith(name)).ToList();
            for (int i = 0; i < series.Count; i++)
            {
                zedGraph.MasterPane.PaneList[0].CurveList.Remove(series[i]);
            }
        }

        /// <summary>
        /// With Append and an existing series of that name, the series is re-shown, moved to the
        /// style's axis, recoloured, and the points are appended. No autoscale runs in that case.
        /// Otherwise any existing series is removed and rebuilt from scratch, which also updates
        /// InitialX and InitialY, re-attaches mouse handlers and queues ApplyAutoScale.
        /// </summary>
        public void AddSeries(string name, double[] x, double[] y, bool Append, CurveStyle style)
        {
            Dispatcher.Invoke(() =>
            {
                System.Drawing.Color ConvertedColor = MediaColorToDrawingColor(style.color, style.Opacity);

                CurveItem series = zedGraph.MasterPane.PaneList[0].CurveList.Where(r => r.Label.Text == name).FirstOrDefault();
                if (series != null)
                {
                    series.IsVisible = true;
                    series.YAxisIndex = style.YAxisIndex;
                    series.Color = ConvertedColor;
                    if (Append)
                    {
                        // Appends pairwise by the x index, so y needs at least as many entries as
                        // x.
                        for (int i = 0; i < x.Length; i++)
                        {
                            series.AddPoint(x[i], y[i]);
                        }
                        zedGraph.MasterPane.PaneList[0].AxisChange();
                        zedGraph.Invalidate();
                    }
                    else
                    {
                        zedGraph.MasterPane.PaneList[0].CurveList.Remove(series);
                    }
                }
                if (!Append || series == null)
                {
                    GraphPane gp = zedGraph.MasterPane.PaneList[0];
                    List<double> PointsOfX = x.ToList<double>();
                    List<double> PointsOfY = y.ToList<double>();
                    // As in AddAnnotation, only a NaN in the first pair is dropped, and x and y
                    // must be non-empty.
                    if (double.IsNaN(x[0]) || double.IsNaN(y[0]))
                    {
                        PointsOfX.RemoveAt(0);
                        PointsOfY.RemoveAt(0);
                    }
                    bool IsPositive = false;
                    bool smoothArea = true;
                    CurveItem c;
                    if (style.annotationType != AnnotationType.BarSeries)
                        c = Curves.AddCurve(gp, name, PointsOfX.ToArray(), PointsOfY.ToArray(), ref IsPositive, smoothArea);
                    else
                        c = Curves.AddBar(gp, name, PointsOfX.ToArray(), PointsOfY.ToArray(), ref IsPositive, smoothArea);

                    c.YAxisIndex = style.YAxisIndex;
                    c.Color = ConvertedColor;
                    LineItem newseries = c as LineItem;
                    BarItem barSeries = c as BarItem;

                    switch (style.annotationType)
                    {
                        case AnnotationType.LineAnnotation:
                        case AnnotationType.LineAndBoxAnnotation:
                            newseries.Label.IsVisible = false;
                            newseries.Line.Width = 2;
                            newseries.Symbol.IsVisible = true;
                            newseries.Symbol.Type = SymbolType.Square;
                            newseries.Symbol.Size = 10;
                            break;
                        case AnnotationType.ScatterSeries:
                            // Scatter and line series take their symbol from GetPointMarker, which
                            // applies the style's shape and fill flag.
                            newseries.Symbol = GetPointMarker(style.pointMarker, ConvertedColor, style.Fill);
                            newseries.Line.IsVisible = false;
                            newseries.Label.IsVisible = false;
                            break;
                        case AnnotationType.LogAnnotation:
                            newseries.Symbol.Type = SymbolType.Circle;
                            newseries.Symbol.Size = 1.5f;
                            newseries.Line.IsVisible = true;
                            newseries.Label.IsVisible = false;
                            newseries.Symbol.IsVisible = true;
                            newseries.Symbol.Fill = new Fill(ConvertedColor);
                            newseries.Symbol.Border.GradientFill = newseries.Symbol.Fill;
                            gp.YAxis.Type = AxisType.Log;
                            break;
                        case AnnotationType.LineSeries:
                            newseries.Symbol.Border.IsVisible = false;
                            newseries.Symbol = GetPointMarker(style.pointMarker, ConvertedColor, style.Fill);
                            // The first two dashArray entries become the custom dash and gap
                            // lengths; a shorter or null array keeps the default solid line.
                            if (style.dashArray != null && style.dashArray.Length > 1)
                            {
                                newseries.Line.Style = System.Drawing.Drawing2D.DashStyle.Custom;
                                newseries.Line.DashOn = (float)style.dashArray[0];
                                newseries.Line.DashOff = (float)style.dashArray[1];
                            }
                            newseries.Line.IsVisible = true;
                            newseries.Label.IsVisible = false;
                            break;
                        case AnnotationType.Histogram:
                            newseries.Line.Fill = new Fill(System.Drawing.Color.Transparent, ConvertedColor, 45f);
                            newseries.Label.IsVisible = false;
                            newseries.Symbol.Size = 0;
                            break;
                        case AnnotationType.BarSeries:
                            // Without Fill, bars are drawn transparent, so only their outline
                            // shows.
                            barSeries.Bar.Fill = (style.Fill) ? new Fill(ConvertedColor) : new Fill(System.Drawing.Color.Transparent);
                            barSeries.Bar.Fill.Type = FillType.GradientByX;
                            barSeries.Label.IsVisible = false;
                            gp.BarSettings.Base = BarBase.X;
                            break;
                    }
                    InitialX = x.ToList<double>();
                    InitialY = y.ToList<double>();
                    zedGraph.MouseDownEvent -= zg_MouseDownEvent;
                    zedGraph.MouseUpEvent -= zg_MouseUpEvent;
                    zedGraph.MouseDownEvent += zg_MouseDownEvent;
                    zedGraph.MouseUpEvent += zg_MouseUpEvent;
                    ApplyAutoScale(0, false);
                    firstRun = false;
                    zedGraph.Invalidate();
                }
            });
        }

        /// <summary>
        /// Turns on pan and zoom in both directions.
        /// </summary>
        public void EnablePanAndZoom()
        {
            EnablePan();
            EnableZoomXY();
        }

        /// <summary>
        /// Sets visibility for every curve whose name ends with the given text; no repaint is
        /// triggered.
        /// </summary>
        public void ShowCurvesEndingwith(string name, bool status)
        {
            List<CurveItem> series = zedGraph.MasterPane.PaneList[0].CurveList.Where(r => r.Label.Text.EndsWith(name)).ToList();
            for (int i = 0; i < series.Count; i++)
            {
                series[i].IsVisible = status;
            }
        }
 
        /// <summary>
        /// Removes every curve, marker lines included; Y axes and scales stay, and no repaint is
        /// triggered.
        /// </summary>
        public void ClearGraph()
        {
            if (zedGraph.MasterPane.PaneList.Count > 0 && zedGraph.MasterPane.PaneList[0].CurveList.Count > 0)
            {
                zedGraph.MasterPane.PaneList[0].CurveList.Clear();
            }
        }

        /// <summary>
        /// Zooming out first clears IsZoomed, so the Refresh that follows refits instead of
        /// returning early.
        /// </summary>
        public void UnzoomAll(AutoScaleInfo info)
        {
            try
            {
                GraphPane gp = zedGraph.MasterPane.PaneList[0];
                zedGraph.ZoomOutAll(gp);
                Refresh(info);
            }
            catch (NullReferenceException) { }
        }

        /// <summary>
        /// Builds a fresh symbol for a shape. Most shapes are size 5; Point and any unlisted value
        /// give a 1.5 circle. isFilled picks the marker colour or transparent. ScatterPoint and
        /// Diamond always fill with the colour and hide the border. Triangle, TriangleDown, Square,
        /// Ellipse and Point set FillType.None, so their interior is not filled.
        /// </summary>
        private Symbol GetPointMarker(PointShape pointMarker, System.Drawing.Color color, bool isFilled = false)
        {
            Symbol sym = new Symbol();
            System.Drawing.Color c = isFilled ? color : System.Drawing.Color.Transparent;
            switch (pointMarker)
            {
                case PointShape.Cross:
                    sym.Type = SymbolType.Plus;
                    sym.Border.IsVisible = true;
                    sym.Size = 5;
                    sym.Fill = new Fill(c);
                    sym.Fill.RangeMax = 15;
                    return sym;
                case PointShape.Triangle:
                    sym.Type = SymbolType.Triangle;
                    sym.Border.IsVisible = true;
                    sym.Size = 5;
                    sym.Fill = new Fill(c);
                    sym.Fill.Type = FillType.None;
                    sym.Fill.RangeMax = 15;
                    return sym;
                case PointShape.TriangleDown:
                    sym.Type = SymbolType.TriangleDown;
                    sym.Border.IsVisible = true;
                    sym.Size = 5;
                    sym.Fill = new Fill(c);
                    sym.Fill.Type = FillType.None;
                    sym.Fill.RangeMax = 15;
                    return sym;
                case PointShape.XCross:
                    sym.Type = SymbolType.XCross;
                    sym.Border.IsVisible = true;
                    sym.Size = 5;
                    sym.Fill = new Fill(c);
                    sym.Fill.RangeMax = 15;
                    return sym;
                case PointShape.Square:
                    sym.Type = SymbolType.Square;
                    sym.Border.IsVisible = true;
                    sym.Size = 5;
                    sym.Fill = new Fill(c);
                    sym.Fill.Type = FillType.None;
                    sym.Fill.RangeMax = 15;
                    return sym;
                case PointShape.Ellipse:
                    sym.Type = SymbolType.Circle;
                    sym.Border.IsVisible = true;
                    sym.Size = 5;
                    sym.Fill = new Fill(c);
                    sym.Fill.Type = FillType.None;
                    sym.Fill.RangeMax = 15;
                    return sym;
                case PointShape.ScatterPoint:
                    sym.Type = SymbolType.Circle;
                    sym.Border.IsVisible = false;
                    sym.Size = 5;
                    sym.Fill = new Fill(color);
                    sym.Border.GradientFill = sym.Fill;
                    sym.Fill.RangeMax = 15;
                    return sym;
                case PointShape.Diamond:
                    sym.Type = SymbolType.Diamond;
                    sym.Border.IsVisible = false;
                    sym.Size = 5;
                    sym.Fill = new Fill(color);
                    sym.Border.GradientFill = sym.Fill;
                    sym.Fill.RangeMax = 15;
                    return sym;
                case PointShape.Point:
                default:
                    sym.Type = SymbolType.Circle;
                    sym.Border.IsVisible = false;
                    sym.Size = 1.5f;
                    sym.Fill = new Fill(c);
                    sym.Fill.Type = FillType.None;
                    sym.Fill.RangeMax = 15;
                    return sym;
            }
        }

        /// <summary>
        /// Removes every curve on the named axis, then clears the axis title and, when other axes
        /// remain, removes the axis and shifts higher curve indices down by one.
        /// </summary>
        public void RemoveYAxis(string axisName)
        {

            int axisId = GetYAxisId(axisName);
            List<CurveItem> series = zedGraph.MasterPane.PaneList[0].CurveList.Where(r => r.YAxisIndex == axisId).ToList();
            for (int i = 0; i < series.Count; i++)
            {
                zedGraph.MasterPane.PaneList[0].CurveList.Remove(series[i]);
            }
            if (axisId >= 0)
            {
                zedGraph.MasterPane.PaneList[0].YAxisList[axisId].Title.Text = "";
                if (zedGraph.MasterPane.PaneList[0].YAxisList.Count > 1)
                {
                    zedGraph.MasterPane.PaneList[0].YAxisList.RemoveAt(axisId);
                    for (int i = 0; i < zedGraph.MasterPane.PaneList[0].CurveList.Count; i++)
                    {
                        if (zedGraph.MasterPane.PaneList[0].CurveList[i].YAxisIndex > axisId)
                        {
                            zedGraph.MasterPane.PaneList[0].CurveList[i].YAxisIndex = zedGraph.MasterPane.PaneList[0].CurveList[i].YAxisIndex - 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies colour, title, log or linear type and label format to an existing axis, then
        /// rescales. A bad index or missing info parts are swallowed by the catches.
        /// </summary>
        public void SetYAxisType(int axisID, AxisInfo info)
        {
            try
            {
                System.Drawing.Color ConvertedColor = System.Drawing.Color.FromArgb(info.color.A, info.color.R, info.color.G, info.color.B);
                zedGraph.MasterPane.PaneList[0].YAxisList[axisID].Color = ConvertedColor;
                zedGraph.MasterPane.PaneList[0].YAxisList[axisID].Title.Text = info.name;
                zedGraph.MasterPane.PaneList[0].YAxisList[axisID].Title.FontSpec.FontColor = ConvertedColor;
                zedGraph.MasterPane.PaneList[0].YAxisList[axisID].Scale.FontSpec.FontColor = ConvertedColor;
                zedGraph.MasterPane.PaneList[0].YAxisList[axisID].MajorGrid.Color = ConvertedColor;
                zedGraph.MasterPane.PaneList[0].YAxisList[axisID].MajorTic.Color = ConvertedColor;
                zedGraph.MasterPane.PaneList[0].YAxisList[axisID].Type = (info.type == AxisNumericType.Logarithmic) ? AxisType.Log : AxisType.Linear;
                zedGraph.MasterPane.PaneList[0].YAxisList[axisID].Scale.Format = info.format;
                RefreshGraphWithAxisChange();
            }
            catch (NullReferenceException) { }
            catch (ArgumentOutOfRangeException) { }
        }

        /// <summary>
        /// Like the other AddYAxis overload, but also applies type and format and runs AxisChange;
        /// returns the new axis index.
        /// </summary>
        public int AddYAxis(AxisInfo info)
        {
            System.Drawing.Color ConvertedColor = System.Drawing.Color.FromArgb(info.color.A, info.color.R, info.color.G, info.color.B);
            int pos = -1;
            GraphPane gp = zedGraph.MasterPane.PaneList[0];
            pos = gp.AddYAxis(info.name);
            gp.YAxisList[pos].Color = ConvertedColor;
            gp.YAxisList[pos].Title.FontSpec.FontColor = ConvertedColor;
            gp.YAxisList[pos].Scale.FontSpec.FontColor = ConvertedColor;
            gp.YAxisList[pos].MajorGrid.Color = ConvertedColor;
            gp.YAxisList[pos].MajorTic.Color = ConvertedColor;
            gp.YAxisList[pos].Type = (info.type == AxisNumericType.Logarithmic) ? AxisType.Log : AxisType.Linear;
            gp.YAxisList[pos].Scale.Format = info.format;
            RefreshGraphWithAxisChange();
           
            return pos;
        }

        /// <summary>
        /// Sets the primary X axis title and tick format when a pane exists.
        /// </summary>
        public void SetXAxisTitle(string title, string format)
        {
            if (zedGraph.MasterPane.PaneList != null && zedGraph.MasterPane.PaneList.Count > 0)
            {
                zedGraph.MasterPane.PaneList[0].XAxis.Title.Text = title;
                zedGraph.MasterPane.PaneList[0].XAxis.Scale.Format = format;
            }
        }

        /// <summary>
        /// Does nothing while zoomed. Otherwise it fits X over every visible curve and then each Y
        /// axis separately over the visible curves on it. Null or out-of-range failures are
        /// swallowed.
        /// </summary>
        public void Refresh(AutoScaleInfo info)
        {
            try
            {
                GraphPane gp = zedGraph.MasterPane.PaneList[0];
                if (gp.IsZoomed)
                {
                    return;
                }
                zedGraph.ZoomOutAll(gp);
                RefreshX();
                for (int i = 0; i < gp.YAxisList.Count; i++)
                {
                    RefreshYAxes(i, info.isPositive);
                }
                RefreshGraphWithAxisChange();
      
            }
            catch (NullReferenceException) { }
            catch (ArgumentOutOfRangeException) { }
        }

        /// <summary>
        /// Fits one Y axis to its visible curves with 5% margins and leaves the step to ZedGraph.
        /// On a log axis spanning less than one decade, each end is first widened by half a decade.
        /// For example, 2 to 5 becomes about 0.63 to 15.8, then about 0.54 to 18.6 after margins.
        /// </summary>
        private void RefreshYAxes(int _YAxisIndex = 0, bool IsPositive = false)
        {
            try
            {
                GraphPane gp = zedGraph.MasterPane.PaneList[0];
                if (gp.CurveList.Count > 0)
                {
                    List<double> allY = new List<double>();
                    IEnumerable<CurveItem> series = gp.CurveList.Where(s => s != null && s.IsVisible && s.YAxisIndex == _YAxisIndex);
                    if (series.Count() > 0)
                    {
                        allY = series.SelectMany(c => ((PointPairList)c.Points).Select(p => p.Y)).ToList();

                        if (allY.Count() > 0)
                        {
                            double minY = allY.Min();
                            double maxY = allY.Max();
                            bool isYLog = gp.YAxisList[_YAxisIndex].Type == AxisType.Log;
                            if (isYLog)
                            {
                                if (minY == 0)
                                {
                                    minY = maxY;
                                    foreach (var item in series)
                                    {
                                        List<double> positiveYs = ((PointPairList)item.Points).Select(p => p.Y).Where(v => v > 0).ToList();
                                        if (positiveYs.Count > 0)
                                        {
                                            double minPositiveY = positiveYs.Min();
                                            if (minPositiveY < minY)
                                            {
                                                minY = minPositiveY;
                                            }
                                        }
                                    }
                                }
                                // maxY / minY under 10 means less than one decade; multiplying and
                                // dividing by √10 makes the span at least one decade.
                                if (maxY / minY < 10)
                                {
                                    minY /= Math.Pow(10, 0.5);
                                    maxY *= Math.Pow(10, 0.5);
                                }
                                minY = Math.Log10(minY);
                                maxY = Math.Log10(maxY);
                            }
                            
                            
                            double rangeY = maxY - minY;
                            if (minY != maxY)
                            {
                                minY -= rangeY * 0.05;
                                maxY += rangeY * 0.05;
                            }
                            // Unlike Refresh(int, bool), a flat range is widened only when both
                            // ends are finite.
                            if (!Double.IsInfinity(minY) & !Double.IsInfinity(maxY))
                            {
                                if (minY == maxY)
                                {
                                    minY = minY - 1;
                                    maxY = maxY + 1;
                                }
                                if (isYLog)
                                {
                                    minY = Math.Pow(10, minY);
                                    maxY = Math.Pow(10, maxY);
                                }
                                if (IsPositive && !isYLog)
                                {
                                    minY = 0;
                                    maxY = Math.Max(maxY, 1E-12);
                                }
                                (gp.YAxisList[_YAxisIndex]).Scale.Min = minY;
                                (gp.YAxisList[_YAxisIndex]).Scale.Max = maxY;
                                (gp.YAxisList[_YAxisIndex]).Scale.MajorStepAuto = true;
                            }

                        }
                    }
                }

            }
            catch (ArgumentOutOfRangeException) { }
        }

        /// <summary>
        /// Fits the primary X axis to every visible curve with 2% margins and 10 divisions. For
        /// example, 0 to 50 becomes -1 to 51 with a step of 5.2.
        /// </summary>
        private void RefreshX()
        {
            try
            {
                GraphPane gp = zedGraph.MasterPane.PaneList[0];
                if (gp.CurveList.Count > 0)
                {
                    List<double> allX = new List<double>();
                    IEnumerable<CurveItem> series = gp.CurveList.Where(s => s != null && s.IsVisible);
                    if (series.Count() > 0)
                    {
                        allX = series.SelectMany(c => ((PointPairList)c.Points).Select(p => p.X)).ToList();
                        if (allX.Count() > 0)
                        {
                            double minX = allX.Min();
                            double maxX = allX.Max();

                            double rangeX = maxX - minX;

                            minX -= rangeX * 0.02;
                            maxX += rangeX * 0.02;

                            (gp.XAxis).Scale.Min = minX;
                            (gp.XAxis).Scale.Max = maxX;
                            (gp.XAxis).Scale.MajorStep = (maxX - minX) / 10;
                        }
                    }
                }
            }
            catch (NullReferenceException) { }
        }
        #endregion
        public event MarkerDragEventHandler OnMarkerDrag;

        /// <summary>
        /// Turns on the point hit-test in zg_MouseDownEvent.
        /// </summary>
        public void EnableGraphPointSelection()
        {
            Dispatcher.Invoke(() =>
            {
                PointSelectionEnabled = true;
            });
        }

        /// <summary>
        /// Toggles ZedGraph's tooltip showing point values under the mouse.
        /// </summary>
        public void EnableRolloverModifier(bool enable)
        {
            Dispatcher.Invoke(() =>
            {
                zedGraph.IsShowPointValues = enable;
            });
        }

        /// <summary>
        /// Returns immediately without changing anything.
        /// </summary>
        public void RemoveMarker()
        {
            return;
        }

        /// <summary>
        /// Sets the primary X limits and step only when that axis is visible, then repaints.
        /// </summary>
        public void SetXAxisScale(double min, double max, double majorStep)
        {
            try
            {
                Dispatcher.Invoke(() =>
                {
                    GraphPane gp = zedGraph.MasterPane.PaneList[0];
                    if (gp != null)
                    {
                        if (gp.XAxis.IsVisible)
                        {
                            gp.XAxis.Scale.Min = min;
                            gp.XAxis.Scale.Max = max;
                            gp.XAxis.Scale.MajorStep = majorStep;
                        }
                        RefreshGraphWithoutAxisChange();
                    }
                });
            }
            catch (ArgumentOutOfRangeException) { }

        }

        /// <summary>
        /// Returns immediately without changing anything.
        /// </summary>
        public void SuspendGraphUpdate(bool suspend)
        {
            return;
        }

        /// <summary>
        /// Returns immediately without changing anything.
        /// </summary>
        public void UpdateGraphFrameRate(double maxRate)
        {
            return;
        }

        /// <summary>
        /// Renders the pane to an image to read its width; see GetGraphHeightWidth.
        /// </summary>
        public double GetGraphWidth()
        {
            double height = 0, width = 0;
            GetGraphHeightWidth(ref height, ref width);
            return width;
        }

        /// <summary>
        /// Renders the pane to an image to read its height.
        /// </summary>
        public double GetGraphHeight()
        {
            double height = 0, width = 0;
            GetGraphHeightWidth(ref height, ref width);
            return height;
        }

        /// <summary>
        /// Renders the pane to an image just to read its width.
        /// </summary>
        public double GetActualGraphWidth()
        {
            using (Bitmap image = zedGraph.MasterPane.PaneList[0].GetImage())
            {
                return image.Width;
            }
        }

        public double GetActualGraphHeight()
        {
            using (Bitmap image = zedGraph.MasterPane.PaneList[0].GetImage())
            {
                return image.Height;
            }
        }

        /// <summary>
        /// Aborts any queued draw that has not completed, then builds the drawing action. That
        /// action ignores empty input, records unsorted copies, sorts x and y together, adds the
        /// curve in the given or theme colour and styles it by type. On the first run it also
        /// attaches the mouse handlers and autoscales.
        /// </summary>
        public void Draw(string curveName, double[] x, double[] y, InitialGraphType initialGraphType, bool orderXValues = false, Color? c = null, double[,] densityGrid = null, bool flashOldData = true)
        {
            if(pendingDraw != null)
            {
                if(pendingDraw.Status != DispatcherOperationStatus.Completed)
                {
                    pendingDraw.Abort();
                }
            }
            Action drawAction = delegate ()
            {
            GraphPane gp = zedGraph.MasterPane.PaneList[0];
            if (x.Length == 0 || y.Length == 0)
                return;
            InitialX = x.ToList();
            InitialY = y.ToList();
            // Sorting happens after InitialX and InitialY are copied, so those keep the caller's
            // order.
            Helper.Sort(ref x, ref y);
          
                if (!c.HasValue)
                {
                    c = lightTheme ? System.Windows.Media.Colors.Black : System.Windows.Media.Colors.White;
                }


            bool IsPositive = false;
            LineItem myCurve;
            // A colour-graded curve is built by Curves.AddColorGradedCurve; otherwise a smoothed
            // curve comes from Curves.AddCurve.
            if (isColorGraded)
                myCurve = Curves.AddColorGradedCurve(gp, curveName, x, y, ref IsPositive);
            else
                myCurve = Curves.AddCurve(gp, curveName, x, y, ref IsPositive, true);
            System.Drawing.Color ConvertedColor = MediaColorToDrawingColor((Color)c);
            myCurve.Color = ConvertedColor;
            switch (initialGraphType)
            {
                case InitialGraphType.Histogram:
                    // Histogram curves always get a white-to-red area fill, whatever colour was
                    // passed.
                    myCurve.Line.Fill = new Fill(System.Drawing.Color.White, System.Drawing.Color.Red, 45f);
                    myCurve.Symbol.Size = 0;
                    break;
                case InitialGraphType.ScatterSeries:
                    myCurve.Symbol.Type = SymbolType.Circle;
                    myCurve.Symbol.Size = 2.5f;
                    myCurve.Line.IsVisible = false;
                    myCurve.Label.IsVisible = false;
                    myCurve.Symbol.IsVisible = true;
                    myCurve.Symbol.Fill = new Fill(ConvertedColor);
                    myCurve.Symbol.Border.GradientFill = new Fill(ConvertedColor);
                    break;
                case InitialGraphType.LineSeries:
                    myCurve.Symbol.Border.IsVisible = false;
                    myCurve.Symbol.Type = SymbolType.Circle;
                    myCurve.Symbol.Size = 1.5f;
                    myCurve.Symbol.Fill = new Fill(ConvertedColor);
                    myCurve.Symbol.Fill.Type = FillType.None;
                    myCurve.Line.IsVisible = true;
                    myCurve.Label.IsVisible = false;
                    break;
                // Density series show symbols only, with no connecting line.
                case InitialGraphType.SmoothedColorDensitySeries:
                    myCurve.Line.IsVisible = false;
                    myCurve.Symbol.IsVisible = true;
                    break;
            }
            // Only the first draw attaches the mouse handlers and autoscales; later draws keep the
            // current scale.
            if (firstRun)
            {
                zedGraph.MouseDownEvent += zg_MouseDownEvent;
                zedGraph.MouseUpEvent += zg_MouseUpEvent;
                firstRun = false;
                ApplyAutoScale(0, false);
            }
            zedGraph.Invalidate();
            };
            // The first draw runs synchronously, so mouse handlers and the initial autoscale are
            // in place before Draw returns. Later draws are queued asynchronously and kept in
            // pendingDraw so they can be aborted.
            if(firstRun)
            {
                // Later draws are queued with BeginInvoke, so Draw returns before the curve
                // appears.
                Dispatcher.Invoke(drawAction);
            }
            else
                pendingDraw = Dispatcher.BeginInvoke(drawAction);
        }

        /// <summary>
        /// Explicit interface member that sets the primary X and then the primary Y limits.
        /// </summary>
        void IDSOGraph.ResetVisibleRange(double minX, double maxX, double minY, double maxY)
        {
            SetXAxesScaleLimits(minX, maxX);
            SetYAxesScale(minY, maxY);
        }

        /// <summary>
        /// Has an empty body and draws nothing.
        /// </summary>
        public void Draw(string curveName, double[] x, double[] y, InitialGraphType initialGraphType, System.Windows.Point p1, System.Windows.Point p2, bool orderXValues = false, Color? c = null, double[,] densityGrid = null, List<double> PointsDist = null, bool flashOldData = true)
        {
        }

        public void SetupGraph(string curveName, InitialGraphType initialGraphType, Color? c = null)
        {
            Dispatcher.Invoke(() =>
            {
                // An empty curve of this name, in its colour, that later Draw calls fill.
                bool IsPositive = false;
                // Lines are used for line-type series; scatter and smoothed density series show
                // symbols instead.
                LineItem curve = Curves.AddCurve(zedGraph.MasterPane.PaneList[0], curveName, new double[0], new double[0], ref IsPositive);
                curve.Color = MediaColorToDrawingColor(c ?? (lightTheme ? System.Windows.Media.Colors.Black : System.Windows.Media.Colors.White));
                curve.Line.IsVisible = initialGraphType != InitialGraphType.ScatterSeries && initialGraphType != InitialGraphType.SmoothedColorDensitySeries;
                curve.Symbol.IsVisible = !curve.Line.IsVisible;
            });
        }

        /// <summary>
        /// Shows or hides the named curve if it exists, then repaints.
        /// </summary>
        public void SetSeriesVisibility(string name, bool value)
        {
            Dispatcher.Invoke(() =>
            {
                CurveItem c = zedGraph.MasterPane.PaneList[0].CurveList[name];
                if (c != null)
                {
                    c.IsVisible = value;
                }
                zedGraph.Invalidate();
            });
        }

        public void RefreshGraphCurveColor(string name, InitialGraphType initialGraphType, Color newColor, double[] x = null, double[] y = null, double[,] densityGrid = null, List<double> PointsDist = null, string EyeMode = null)
        {
            // With new points the curve is redrawn in the new colour; otherwise only recoloured.
            if (x != null && y != null)
                Draw(name, x, y, initialGraphType, false, newColor, densityGrid);
            else
                SetCurveColor(name, newColor);
            // When Draw queued the new points, this repaint may run before they are drawn.
            RefreshGraphWithoutAxisChange();
        }

        /// <summary>
        /// BrightSpark, Chrome and ExpressionLight count as light themes and get a white
        /// background; every other theme gets black.
        /// </summary>
        public void SetGraphColor(GraphTheme theme, System.Drawing.Color graphElementsColor)
        {
            lightTheme = theme == GraphTheme.BrightSpark || theme == GraphTheme.Chrome || theme == GraphTheme.ExpressionLight;
            SetGraphColor(lightTheme ? System.Drawing.Color.White : System.Drawing.Color.Black, graphElementsColor);
        }

        /// <summary>
        /// The repaint runs the axis ScaleFormatEvent handlers again, so labels pick up the new
        /// provider.
        /// </summary>
        public void SetXUnitLabelProvider(IAxisLabelProvider axisLabelProvider)
        {
            xLabelProvider = axisLabelProvider;
            RefreshGraphWithoutAxisChange();
        }

        /// <summary>
        /// The repaint runs the axis ScaleFormatEvent handlers again, so Y labels pick up the new
        /// provider.
        /// </summary>
        public void SetYUnitLabelProvider(IAxisLabelProvider axisLabelProvider)
        {
            yLabelProvider = axisLabelProvider;
            RefreshGraphWithoutAxisChange();
        }

        /// <summary>
        /// Sets the primary X axis title through the XUnit property.
        /// </summary>
        public void SetXUnitLabel(string name)
        {
            XUnit = name;
        }

        public void SetYUnitLabel(string name)
        {
            YUnit = name;
        }

        /// <summary>
        /// Shows or hides the primary X axis title.
        /// </summary>
        public void SetXShowUnit(bool value)
        {
            Dispatcher.Invoke(() =>
            {
                zedGraph.MasterPane.PaneList[0].XAxis.Title.IsVisible = value;
            });
        }

        /// <summary>
        /// Shows or hides the primary Y axis title.
        /// </summary>
        public void SetYShowUnit(bool value)
        {
            Dispatcher.Invoke(() =>
            {
                zedGraph.MasterPane.PaneList[0].YAxis.Title.IsVisible = value;
            });
        }

        /// <summary>
        /// Recomputes scale ranges and repaints.
        /// </summary>
        public void UpdateAxis()
        {
            RefreshGraphWithAxisChange();
        }
    }
}
