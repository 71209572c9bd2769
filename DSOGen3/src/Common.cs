/*
 * Helpers that touch no WPF type: the input-frequency labels of the header's list, the XML files
 * the program keeps its settings, device history and configurations in, and the waveform CSV files.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace DSOGen3
{
    public static class Common
    {
        private const string InputFreqLabelPrefix = "Rate/";

        /// <summary>
        /// The label of an input frequency (MHz) at a line rate (Gbit/s) is the divider from the line
        /// rate to it: 26.5625 Gbit/s and 1660.15625 MHz give "Rate/16". The divider is rounded to six
        /// decimals, so a frequency computed from a whole divider gets that divider back.
        /// </summary>
        public static string ConvertInputFreqToString(double inputFrequency, double lineRate)
        {
            return InputFreqLabelPrefix + Math.Round(lineRate * 1000.0 / inputFrequency, 6).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The input frequency (MHz) a label gives at a line rate (Gbit/s): "Rate/160" at 25 Gbit/s
        /// gives 156.25. A label without a number after the prefix throws FormatException.
        /// </summary>
        public static double GetInputFreqFromString(string label, double lineRate)
        {
            return lineRate * 1000.0 / double.Parse(label.Substring(InputFreqLabelPrefix.Length), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads an object SaveXml wrote; a file that does not exist gives a new object.
        /// </summary>
        public static T LoadXml<T>(string path) where T : new()
        {
            if (!File.Exists(path)) return new T();
            using (FileStream stream = File.OpenRead(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        /// <summary>
        /// Writes an object as XML, creating the file's folder when needed.
        /// </summary>
        public static void SaveXml<T>(string path, T value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, value);
            }
        }

        /// <summary>
        /// Writes a waveform, per channel an x and a y column headed "{name} x" and "{name} y"; a
        /// channel shorter than the others leaves its cells empty.
        /// </summary>
        public static void SaveWaveformCsv(string path, List<(string Name, double[] X, double[] Y)> waveform)
        {
            var lines = new List<string> { string.Join(",", waveform.Select(c => c.Name + " x," + c.Name + " y")) };
            for (int i = 0; i < waveform.Max(c => c.X.Length); i++)
            {
                lines.Add(string.Join(",", waveform.Select(c => i < c.X.Length ? c.X[i].ToString("R", CultureInfo.InvariantCulture) + "," + c.Y[i].ToString("R", CultureInfo.InvariantCulture) : ",")));
            }
            File.WriteAllLines(path, lines);
        }

        /// <summary>
        /// Reads a waveform SaveWaveformCsv wrote.
        /// </summary>
        public static List<(string Name, double[] X, double[] Y)> LoadWaveformCsv(string path)
        {
            string[][] rows = File.ReadAllLines(path).Select(line => line.Split(',')).ToArray();
            Func<int, double[]> column = i => rows.Skip(1).Where(r => r[i] != "").Select(r => double.Parse(r[i], CultureInfo.InvariantCulture)).ToArray();
            return Enumerable.Range(0, rows[0].Length / 2).Select(c => (rows[0][2 * c].Substring(0, rows[0][2 * c].Length - 2), column(2 * c), column(2 * c + 1))).ToList();
        }
    }
}
