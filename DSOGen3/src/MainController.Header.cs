/*
 * The controller's part for the header (ConfigSettings): Run and Pause take captures through the
 * device's processing engine and draw them on the main window's graph; the channel link opens the
 * channel popup, whose check boxes go to the enabled channels; the mode link switches the signal
 * coding. The settings menu's items (routed in MainController.cs) use the helpers below.
 */
using DSOGen3.Measurements.Measurement_Config_Window;
using DSOGen3.Sections;
using DSOGraphManager;
using Fenlato.DSO.DotNet.SystemFramework;
using Microsoft.Win32;
using ML;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace DSOGen3
{
    public partial class MainController
    {
        private const string ConfigurationFilter = "Configuration (*.xml)|*.xml";
        private const string WaveformFilter = "Waveform (*.csv)|*.csv";

        private ZedGraphGraph graph;
        private readonly object captureLock = new object();
        private CancellationTokenSource captureCancellation = new CancellationTokenSource();
        /// <summary>
        /// The waveform drawn last, captured or loaded: name, x and y of each enabled channel.
        /// </summary>
        private List<(string Name, double[] X, double[] Y)> lastWaveform;
        /// <summary>
        /// The extremes of the waveform the graph was last scaled to, null before the first draw.
        /// </summary>
        private (double MinX, double MaxX, double MinY, double MaxY)? scaledRange;

        private void InitializeHeader(MainWindow mainWindow)
        {
            graph = mainWindow.Graph;
            // Dark themes give a black chart with white curves, the light theme a white chart with black curves.
            graph.LightTheme = App.Context.UserSettings.Theme == MLThemes.Themes.Light;
            ConfigSettings configSettings = DevicePropertiesPanelObj.ConfigSettings;
            configSettings.OnRun += ConfigSettings_OnRun;
            configSettings.OnPause += ConfigSettings_OnPause;
            configSettings.OnChannelSelectionChanged += (sender, e) => configSettings.channelsPopup.IsOpen = true;
            configSettings.channelsPopup.Closed += (sender, e) => WriteEnabledChannels((IEnumerable<ChannelSelectorItem>)configSettings.lstEnabledChannels.DataContext);
            configSettings.OnModeChanged += (sender, e) =>
            {
                var configurationData = App.Context.DSODevice.ConfigurationData;
                configurationData.SignalCoding = configurationData.SignalCoding == SignalCodingEnum.NRZ ? SignalCodingEnum.Pam4 : SignalCodingEnum.NRZ;
            };
        }

        /// <summary>
        /// Off the UI thread, one run at a time: a single run takes one capture and then enables
        /// the Run button again; a continuous run captures until Pause. Each capture is drawn.
        /// </summary>
        private Task ConfigSettings_OnRun()
        {
            // A live run ends the view of a loaded waveform.
            App.Context.Controls.IsSimulatingFromFile = false;
            bool continuous = App.Context.UserSettings.CaptureMode == CaptureModes.Continuous;
            CancellationToken pause = (captureCancellation = new CancellationTokenSource()).Token;
            return Task.Run(() =>
            {
                lock (captureLock)
                {
                    try
                    {
                        do
                        {
                            Signal signal = App.Context.DSODevice.ProcessingEngine.GetSingleSignal();
                            if (signal != null) DrawWaveform(signal.Data.Where(d => d.Enabled).Select(d => ("Channel " + d.Id, App.Context.UserSettings.Mode == Modes.Pat ? d.xPattern : d.xEye, d.yValues)).ToList());
                        } while (continuous && !pause.IsCancellationRequested);
                    }
                    catch (Exception ex)
                    {
                        Application.Current.Dispatcher.Invoke(() => MLMsgBox.Show("Error", ex.Message));
                    }
                    finally
                    {
                        if (!continuous) App.Context.Controls.IsCaptureButtonEnabled = true;
                    }
                }
            });
        }

        private Task ConfigSettings_OnPause()
        {
            captureCancellation.Cancel();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Draws each channel on the graph in place of those drawn before (pattern mode as lines
        /// over time, other modes as eye points) and keeps the waveform for Save Waveform. The graph
        /// drops a queued draw that has not run yet, so each channel's draw runs before the next.
        /// A waveform that spans other times, or leaves the values scaled to last, rescales the
        /// graph; one drawn at the same settings keeps the user's zoom.
        /// </summary>
        private void DrawWaveform(List<(string Name, double[] X, double[] Y)> waveform)
        {
            lastWaveform = waveform;
            graph.ClearCurveStartingWith("Channel ");
            foreach (var channel in waveform)
            {
                // Copies: the graph sorts the arrays it is given.
                graph.Draw(channel.Name, (double[])channel.X.Clone(), (double[])channel.Y.Clone(), App.Context.UserSettings.Mode == Modes.Pat ? InitialGraphType.LineSeries : InitialGraphType.ScatterSeries);
                graph.Dispatcher.Invoke(() => { }, DispatcherPriority.Background);
            }
            IEnumerable<double> xs = waveform.SelectMany(channel => channel.X), ys = waveform.SelectMany(channel => channel.Y);
            if (!xs.Any() || !ys.Any()) return;
            var range = (MinX: xs.Min(), MaxX: xs.Max(), MinY: ys.Min(), MaxY: ys.Max());
            // The noise moves the Y extremes a little from capture to capture; the autoscale leaves a 5% margin for it.
            double margin = scaledRange == null ? 0 : 0.05 * (scaledRange.Value.MaxY - scaledRange.Value.MinY);
            if (scaledRange == null || range.MinX != scaledRange.Value.MinX || range.MaxX != scaledRange.Value.MaxX
                || range.MinY < scaledRange.Value.MinY - margin || range.MaxY > scaledRange.Value.MaxY + margin)
            {
                scaledRange = range;
                graph.ApplyAutoScale();
            }
        }

        /// <summary>
        /// Writes the popup's check boxes to EnabledChannels (bit i: channel i) and shows
        /// Apply/Cancel when that changes it.
        /// </summary>
        private void WriteEnabledChannels(IEnumerable<ChannelSelectorItem> channels)
        {
            var configurationData = App.Context.DSODevice.ConfigurationData;
            int mask = configurationData.EnabledChannels, i = 0;
            foreach (ChannelSelectorItem channel in channels)
            {
                mask = channel.Enabled ? mask | 1 << i : mask & ~(1 << i);
                i++;
            }
            if (mask == configurationData.EnabledChannels) return;
            configurationData.EnabledChannels = mask;
            App.Context.Controls.ApplyCancelVisible = Visibility.Visible;
        }

        /// <summary>
        /// The file the user picks in the dialog, null when cancelled.
        /// </summary>
        private static string PickFile(FileDialog dialog, string filter)
        {
            dialog.Filter = filter;
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        private void SaveScreenshot(string path)
        {
            Window window = Application.Current.MainWindow;
            var bitmap = new RenderTargetBitmap((int)window.ActualWidth, (int)window.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(window);
            // RenderTargetBitmap leaves the graph's WinForms area blank: the pane's own image is drawn over it.
            string graphFile = Path.GetTempFileName();
            graph.ExportToFile(graphFile, SciChart.Core.ExportType.Png);
            var graphVisual = new DrawingVisual();
            using (FileStream stream = File.OpenRead(graphFile))
            using (DrawingContext context = graphVisual.RenderOpen())
            {
                context.DrawImage(BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad), new Rect(graph.TranslatePoint(new System.Windows.Point(), window), graph.RenderSize));
            }
            File.Delete(graphFile);
            bitmap.Render(graphVisual);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (FileStream stream = File.Create(path))
            {
                encoder.Save(stream);
            }
        }

        /// <summary>
        /// On OK the dialog's mask becomes the program's current mask.
        /// </summary>
        private static void ShowMaskDialog()
        {
            var dialog = new MaskMeasurementConfig { Owner = Application.Current.MainWindow };
            if (dialog.ShowDialog() == true) App.Context.CurrentMask = dialog.maskConfig;
        }

        private static void ShowDeviceInfo()
        {
            var device = App.Context.DSODevice;
            var manager = device.ConfigurationManager;
            var capabilities = new[] { ("CTS", manager.GetHasCTS()), ("SRC", manager.GetHasSRC()), ("PTB", manager.GetHasPTB()), ("TDECQ", manager.GetHasTDECQ()), ("S-Parameters", manager.GetHasSParam()),
                ("PAM4", manager.GetHasPam4()), ("CDR", manager.GetHasCDR()), ("Phase Shifter", manager.GetHasPhaseShifter()), ("PLL", manager.GetHasPLL()) };
            MLMsgBox.Show("Device Info", $"IP address: {device.IpAddress}\nChannels: {device.ConfigurationData.ChannelCount}\nCapabilities: {string.Join(", ", capabilities.Where(c => c.Item2).Select(c => c.Item1))}");
        }
    }
}
