/*
 * Wraps a native mask-measurement configuration. The mask type lives in native memory reached
 * through _nativeMask, while the mask coordinates x1–x6 and y0–y6 and the option flags live on the
 * managed object. Setting MaskType writes the native value, raises PropertyChanged, and then
 * GetPointsFromMask rewrites every coordinate and the usage flags from a fixed table keyed by that
 * value. serialize writes the managed object as indented XML and leaves MaskType out. getNative
 * hands out the same native pointer, and Dispose frees it; after Dispose neither MaskType accessor
 * nor that pointer may be used.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Xml;
using System.Xml.Serialization;
using Fenlato.DSO.Measurements;
using System.Runtime.CompilerServices;

namespace Fenlato.DSO.DotNet.SystemFramework
{
    /// <summary>
    /// Data structure of Mask.
    /// </summary>
    public partial class MaskConfig : INotifyPropertyChanged, IDisposable
    {

		/// <summary>
		/// Native mask configuration owned by this instance. Both MaskType accessors dereference
		/// it, so it must be non-null before either runs. ReleaseNativeMask frees it and clears it.
		/// </summary>
		unsafe MaskMeasurementConfigNative * _nativeMask;

        /// <summary>
        /// Kept out of the XML that serialize writes, because the value is held only in the native
        /// configuration and not on the managed object.
        /// </summary>
        [XmlIgnore]
        public maskType MaskType
        {
            get
            {
                unsafe
                {
                    // Reads the native integer and casts it to maskType. C# enum casts are
                    // unchecked, so an integer with no matching enum member still comes back
                    // without an error.
                    return (maskType)(_nativeMask->MaskType);
                }               
            }
            set
            {
                unsafe
                {
                    // The enum is stored as its integer value. GetPointsFromMask switches on this
                    // same native integer, so this write must happen before that call.
                    _nativeMask->MaskType = (int)value;
                    // Handlers run before GetPointsFromMask, so while this event is being handled
                    // the coordinates and flags still hold the previous type's values.
                    raise_PropertyChanged(this, new PropertyChangedEventArgs("MaskType"));
                    // Assigning any type, even the one already set, overwrites all coordinates
                    // with that type's preset and discards any values set by hand.
                    GetPointsFromMask();
                }               
            }
        }

        /// <summary>
        /// Writes this object's XML-serializable public members to filepath, creating the file or
        /// overwriting it. XmlSerializer needs MaskConfig to be constructible without arguments, or
        /// building the serializer throws.
        /// </summary>
        public void serialize(string filepath)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(MaskConfig));
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // The file is opened here, so a bad path or a missing folder throws before anything is
            // serialized.
            XmlWriter writer = XmlWriter.Create(filepath, settings);

            serializer.Serialize(writer, this);
            // Close flushes the buffered XML to the file and releases it; until then the file may
            // be incomplete.
            writer.Close();
        }

        #region Native Methods

        /// <summary>
        /// Returns the owned pointer itself, not a copy, so writes through it change what MaskType
        /// reads. This object frees the memory on Dispose, and calls made after that return null.
        /// </summary>
        unsafe public MaskMeasurementConfigNative * getNative()
        {
            return _nativeMask;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Maps the native mask type to a preset. Each case assigns all thirteen coordinates as
        /// strings, plus three flags that say which coordinate groups the mask uses.
        /// Convert.ToString formats a double with the current culture, so 0.15 becomes "0,15" under
        /// a culture that uses a comma as the decimal separator.
        /// </summary>
        private unsafe void GetPointsFromMask()
        {
            // Both flags are cleared first, so only the cases that set them leave them true: 19,
            // 20 and 26 for bFindMaxMargin, and the default for bIsUserDefined. marginPercent and
            // targetHitRatio are assigned only in those three cases and otherwise keep their
            // earlier values.
            bFindMaxMargin = false;
            bIsUserDefined = false;

            // Values 0 to 26 select a preset. Any other integer, negatives included, falls through
            // to the user-defined default.
            switch (_nativeMask->MaskType)
            {
                // The fractional presets mirror about 0.5. Here x1 + x4 = 0.15 + 0.85 = 1, x2 + x3
                // = 0.35 + 0.65 = 1 and y1 + y2 = 0.2 + 0.8 = 1, with y0 = 0.5 at the center. The
                // unused groups x5/x6, y3/y4 and y5/y6 are set to 0 and flagged false.
                case 0: // SUMA, equilateral triangular
                    x1 = Convert.ToString(0.15);
                    x2 = Convert.ToString(0.35);
                    x3 = Convert.ToString(0.65);
                    x4 = Convert.ToString(0.85);
                    x5 = Convert.ToString(0);
                    x6 = Convert.ToString(0);

                    y0 = Convert.ToString(0.5);
                    y1 = Convert.ToString(0.2);
                    y2 = Convert.ToString(0.8);
                    y3 = Convert.ToString(0);
                    y4 = Convert.ToString(0);
                    y5 = Convert.ToString(0);
                    y6 = Convert.ToString(0);
                    bIsInMV = false;

                    bMaskUsingx1x4 = true;
                    bMaskUsingy3y4 = false;
                    bMaskUsingx5x6_y5y6 = false;
                    break;
                // Same y values as case 0, but the x points move toward the center: the outer pair
                // spans 0.25 to 0.75 instead of 0.15 to 0.85, and the inner pair spans 0.4 to 0.6.
                case 1: // ISSCC 19 default equilateral triangular, top and bottom the same
                    x1 = Convert.ToString(0.25);
                    x2 = Convert.ToString(0.4);
                    x3 = Convert.ToString(0.6);
                    x4 = Convert.ToString(0.75);
                    x5 = Convert.ToString(0);
                    x6 = Convert.ToString(0);

                    y0 = Convert.ToString(0.5);
                    y1 = Convert.ToString(0.2);
                    y2 = Convert.ToString(0.8);
                    y3 = Convert.ToString(0);
                    y4 = Convert.ToString(0);
                    y5 = Convert.ToString(0);
                    y6 = Convert.ToString(0);
                    bIsInMV = false;

                    bMaskUsingx1x4 = true;
                    bMaskUsingy3y4 = false;
                    bMaskUsingx5x6_y5y6 = false;
                    break;
                // x1 and x4 are 0 and bMaskUsingx1x4 is false, so of the x points only the inner
                // pair x2 = 0.4 and x3 = 0.6 is in use.
                case 2: // ISSCC 16 trapezoid, top way wider than bottom
                    x1 = Convert.ToString(0);
                    x2 = Convert.ToString(0.4);
                    x3 = Convert.ToString(0.6);
                    x4 = Convert.ToString(0);
                    x5 = Convert.ToString(0);
                    x6 = Convert.ToString(0);
                    y0 = Convert.ToString(0.5);
                    y1 = Convert.ToString(0.25);
                    y2 = Convert.ToString(0.75);
                    y3 = Convert.ToString(0);
                    y4 = Convert.ToString(0);
                    y5 = Convert.ToString(0);
                    y6 = Convert.ToString(0);
                    bIsInMV = false;

                    bMaskUsingx1x4 = false;
                    bMaskUsingy3y4 = false;
                    bMaskUsingx5x6_y5y6 = false;
                    break;
                // The first preset that uses y3 and y4. They lie outside 0..1 at -0.2 and 1.3 and,
                // unlike the x pairs, do not mirror about 0.5, since -0.2 + 1.3 = 1.1.
                case 3: // Trapezoid, top is wider than bottom
                    x1 = Convert.ToString(0.22);
                    x2 = Convert.ToString(0.375);
                    x3 = Convert.ToString(0.625);
                    x4 = Convert.ToString(0.78);
                    x5 = Convert.ToString(0);
                    x6 = Convert.ToString(0);

                    y0 = Convert.ToString(0.5);
                    y1 = Convert.ToString(0.2);
                    y2 = Convert.ToString(0.8);
                    y3 = Convert.ToString(-0.2);
                    y4 = Convert.ToString(1.3);
                    y5 = Convert.ToString(0);
                    y6 = Convert.ToString(0);
                    bIsInMV = false;

                    bMaskUsingx1x4 = true;
                    bMaskUsingy3y4 = true;
                    bMaskUsingx5x6_y5y6 = false;
                    break;
                case 4: // ISSCC 19-15 Trapezoid , left is wider than right
                    x1 = Convert.ToString(0.215);
                    x2 = Convert.ToString(0.4);
                    x3 = Convert.ToString(0.6);
                    x4 = Convert.ToString(0.785);
                    x5 = Convert.ToString(0);
                    x6 = Convert.ToString(0);

                    y0 = Convert.ToString(0.5);
                    y1 = Convert.ToString(0.2);
                    y2 = Convert.ToString(0.8);
                    y3 = Convert.ToString(-0.2);
                    y4 = Convert.ToString(1.3);
                    y5 = Convert.ToString(0);
                    y6 = Convert.ToString(0);
                    bIsInMV = false;

                    bMaskUsingx1x4 = true;
                    bMaskUsingy3y4 = true;
                    bMaskUsingx5x6_y5y6 = false;
                    break;
                // Differs from case 4 only in x1 = 0.22 and x4 = 0.78, against 0.215 and 0.785
                // there.
                case 5: // ISSCC Trapezoid, ISSCC 15 bottom line below center
                    x1 = Convert.ToString(0.22);
                    x2 = Convert.ToString(0.4);
                    x3 = Convert.ToString(0.6);
                    x4 = Convert.ToString(0.78);
                    x5 = Convert.ToString(0);
                    x6 = Convert.ToString(0);

                    y0 = Convert.ToString(0.5);
                    y1 = Convert.ToString(0.2);
                    y2 = Convert.ToString(0.8);
                    y3 = Convert.ToString(-0.2);
                    y4 = Convert.ToString(1.3);
                    y5 = Convert.ToString(0);
                    y6 = Convert.ToString(0);
                    bIsInMV = false;
                    bMaskUsingx1x4 = true;
                    bMaskUsingy3y4 = true;
                    bMaskUsingx5x6_y5y6 = false;
                    break;
                // Adds the x5/x6 and y5/y6 points, which also mirror about 0.5: 0.6 + 0.4 = 1 and
                // 0.35 + 0.65 = 1.
                case 6: // continous ISSCC 15 funnel mask
                    x1 = Convert.ToString(0.25);
                    x2 = Convert.ToString(0.45);
                    x3 = Convert.ToString(0.55);
                    x4 = Convert.ToString(0.75);
                    x5 = Convert.ToString(0.6);
                    x6 = Convert.ToString(0.4);
                    y0 = Convert.ToString(0.5);
                    y1 = Convert.ToString(0.32);
                    y2 = Convert.ToString(0.68);
                    y3 = Convert.ToString(-0.4);
                    y4 = Convert.ToString(1.4);
                    y5 = Convert.ToString(0.35);
                    y6 = Convert.ToString(0.65);
                    bIsInMV = false;
                    bMaskUsingx1x4 = true;
                    bMaskUsingy3y4 = false;
                    bMaskUsingx5x6_y5y6 = true;
                    break;
                // Uses y3 and y4 like case 3, but here they are -0.4 and 1.4, which do sum to 1.
                case 7: // Trapezoid, uniform on top and bottom
                    x1 = Convert.ToString(0.3);
                    x2 = Convert.ToString(0.4);
                    x3 = Convert.ToString(0.6);
                    x4 = Convert.ToString(0.7);
                    x5 = Convert.ToString(0);
                    x6 = Convert.ToString(0);

                    y0 = Convert.ToString(0.5);
                    y1 = Convert.ToString(0.25);
                    y2 = Convert.ToString(0.75);
                    y3 = Convert.ToString(-0.4);
                    y4 = Convert.ToString(1.4);
                    y5 = Convert.ToString(0);
                    y6 = Convert.ToString(0);
                    bIsInMV = false;
                    bMaskUsingx1x4 = true;
                    bMaskUsingy3y4 = true;
                    bMaskUsingx5x6_y5y6 = false;
                    break;
                // Sets exactly the same coordinates and flags as cases 21 and 22.
                case 8: // continous ISSCC 15 funnel mask, same as type 6 with isi and mv section
                    x1 = Convert.ToString(0.25);
                    x2 = Convert.ToString(0.45);
                    x3 = Convert.ToString(0.55);
                    x4 = Convert.ToString(0.75);
                    x5 = Convert.ToString(0.6);
                    x6 = Convert.ToString(0.4);
                    y0 = Convert.ToString(0.5);
                    y1 = Convert.ToString(0.25);
                    y2 = Convert.ToString(0.75);
                    y3 = Convert.ToString(-0.4);
                    y4 = Convert.ToString(1.4);
                    y5 = Convert.ToString(0.28);
                    y6 = Convert.ToString(0.72);
                    bIsInMV = false;
                    bMaskUsingx1x4 = true;
                    bMaskUsingy3y4 = true;
                    bMaskUsingx5x6_y5y6 = true;
                    break;
                // Cases 9 to 18 set bIsInMV. Their y values are whole numbers centered on y0 = 0,
                // here -250 and 250 for the inner pair and -600 and 600 for the outer pair, rather
                // than fractions around 0.5. x2 = x3 = 0.5, so the two inner x points coincide.
                case 9: // old maximum margin of 64mV and 32 gb/s (row 294)
                    x1 = Convert.ToString(0.15);
                    x2 = Convert.ToString(0.5);
                    x3 = Convert.ToString(0.5);
                    x4 = Convert.ToString(0.85);
                    x5 = Convert.ToString(0);
                    x6 = Convert.ToString(0);
                    y0 = Convert.ToString(0);
                    y1 = Convert.ToString(-250);
                    y2 = Convert.ToString(250);
                    y3 = Convert.ToString(-600);
                    y4 = Convert.ToString(600);
                    y5 = Convert.ToString(0);
                    y6 = Convert.ToString(0);
                    bIsInMV = true;
                    bMaskUsingx1x4 = true;
                    bMaskUsingy3y4 = true;
                    bMaskUsingx5x6_y5y6 = false;
                    break;
                case 10: // maximum margin of 200mV and 16 gb/s (row 296)
                    x1 = Convert.ToString(0.36);
                    x2 = Convert.ToString(0.5);
                    x3 = Convert.ToString(0.5);
                    x4 = Convert.ToString(0.64);
                    x5 = Convert.ToString(0);
                    x6 = Convert.ToString(0);
                    y0 = Convert.ToString(0);
                    y1 = Convert.ToString(-100);
                    y2 = Convert.ToString(100);
                    y3 = Convert.ToString(-600);
                    y4 = Convert.ToString(600);
                    y5 = Convert.ToString(0);
                    y6 = Convert.ToString(0);
                    bIsInMV = true;
                    bMaskUsingx1x4 = true;
                    bMaskUsingy3y4 = true;
                    bMaskUsingx5x6_y5y6 = false;
                    break;
                case 11: // maximum margin of 110mV and 32 gb/s, (%10 statics, row 297)
                    x1 = Convert.ToString(0.11);
                    x2 = Convert.ToString(0.31);
                    x3 = Convert.ToString(0.69);
                    x4 = Convert.ToString(0.89);
                    x5 = Convert.ToString(0);
                    x6 = Convert.ToString(0);
                    y0 = Convert.ToString(0);
                    y1 = Convert.ToString(-95);
                    y2 = Convert.ToString(95);
                    y3 = Convert.ToString(-350);
                    y4 = Convert.ToString(350);
                    y5 = Convert.ToString(0);
                    y6 = Convert.ToString(0);
                    bIsInMV = true;
                    bMaskUsingx1x4 = true;
                    bMaskUsingy3y4 = true;
                    bMaskUsingx5x6_y5y6 = false;
                    break;
                case 12: // maximum margin of 70mV and 32 gb/s (row 300)
                    x1 = Convert.ToString(0.3);
                    x2 = Convert.ToString(0.5);
                    x3 = Convert.ToString(0.5);
                    x4 = Convert.ToString(0.7);
                    x5 = Convert.ToString(0);
                    x6 = Convert.ToString(0);
                    y0 = Convert.ToString(0);
                    y1 = Convert.ToString(-50);
                    y2 = Convert.ToString(50);
                    y3 = Convert.ToString(-225);
                    y4 = Convert.ToString(225);
                    y5 = Convert.ToString(0);
                    y6 = Convert.ToString(0);
                    bIsInMV = true;
                    bMaskUsingx1x4 = true;
                    bMaskUsingy3y4 = true;
                    bMaskUsingx5x6_y5y6 = false;
                    break;
                case 13: // maximum margin of 40mV and 40 gb/s (row 301)
                    x1 = Convert.ToString(0.3);
                    x2 = Convert.ToString(0.5);
                    x3 = Convert.ToString(0.5);
                    x4 = Convert.ToString(0.7);
                    x5 = Convert.ToString(0);
                    x6 = Convert.ToString(0);
                    y0 = Convert.ToString(0);
                    y1 = Convert.ToString(-100);
                    y2 = Convert.ToString(100);
                    y3 = Convert.ToString(-350);
                    y4 = Convert.ToString(350);
                    y5 = Convert.ToString(0);
                    y6 = Convert.ToString(0);
                    bIsInMV = true;
                    bMaskUsingx1x4 = true;
                    bMaskUsingy3y4 = true;
                    bMaskUsingx5x6_y5y6 = false;
                    break;
                case 14: // maximum margin of 64mV and 32 gb/s (row 300)
                    x1 = Convert.ToString(0.3);
                    x2 = Convert.ToString(0.5);
                    x3 = Convert.ToString(0.5);
                    x4 = Convert.ToString(0.7);
                    x5 = Convert.ToString(0);
                    x6 = Convert.ToString(0);
                    y0 = Convert.ToString(0);
                    y1 = Convert.ToString(-150);
                    y2 = Convert.ToString(150);
                    y3 = Convert.ToString(-450);
                    y4 = Convert.ToString(450);
                    y5 = Convert.ToString(0);
                    y6 = Convert.ToString(0);
                    bIsInMV = true;
                    bMaskUsingx1x4 = true;
                    bMaskUsingy3y4 = true;
                    bMaskUsingx5x6_y5y6 = false;
                    break;
                // Cases 15 to 18 repeat earlier presets value for value: 15 matches 11, 16 matches
                // 12, 17 matches 13 and 18 matches 14.
                case 15: // inverted of typeMaxMargin110mV (row 301)
                    x1 = Convert.ToString(0.11);
                    x2 = Convert.ToString(0.31);
                    x3 = Convert.ToString(0.69);
                    x4 = Convert.ToString(0.89);
                    x5 = Convert.ToString(0);
                    x6 = Convert.ToString(0);
                    y0 = Convert.ToString(0);
                    y1 = Convert.ToString(-95);
                    y2 = Convert.ToString(95);
                    y3 = Convert.ToString(-350);
                    y4 = Convert.ToString(350);
                    y5 = Convert.ToString(0);
                    y6 = Convert.ToString(0);
                    bIsInMV = true;
                    bMaskUsingx1x4 = true;
                    bMaskUsingy3y4 = true;
                    bMaskUsingx5x6_y5y6 = false;
                    break;
                case 16: // inverted of typeMaxMargin90mV (row 302)
                    x1 = Convert.ToString(0.3);
                    x2 = Convert.ToString(0.5);
                    x3 = Convert.ToString(0.5);
                    x4 = Convert.ToString(0.7);
                    x5 = Convert.ToString(0);
                    x6 = Convert.ToString(0);
                    y0 = Convert.ToString(0);
                    y1 = Convert.ToString(-50);
                    y2 = Convert.ToString(50);
                    y3 = Convert.ToString(-225);
                    y4 = Convert.ToString(225);
                    y5 = Convert.ToString(0);
                    y6 = Convert.ToString(0);
                    bIsInMV = true;
                    bMaskUsingx1x4 = true;
                    bMaskUsingy3y4 = true;
                    bMaskUsingx5x6_y5y6 = false;
                    break;
                case 17: // inverted of typeMaxMargin60mV (row 303)
                    x1 = Convert.ToString(0.3);
                    x2 = Convert.ToString(0.5);
                    x3 = Convert.ToString(0.5);
                    x4 = Convert.ToString(0.7);
                    x5 = Convert.ToString(0);
                    x6 = Convert.ToString(0);
                    y0 = Convert.ToString(0);
                    y1 = Convert.ToString(-100);
                    y2 = Convert.ToString(100);
                    y3 = Convert.ToString(-350);
                    y4 = Convert.ToString(350);
                    y5 = Convert.ToString(0);
                    y6 = Convert.ToString(0);
                    bIsInMV = true;
                    bMaskUsingx1x4 = true;
                    bMaskUsingy3y4 = true;
                    bMaskUsingx5x6_y5y6 = false;
                    break;
                case 18: // inverted of typeMaxMargin80mV (row 304)
                    x1 = Convert.ToString(0.3);
                    x2 = Convert.ToString(0.5);
                    x3 = Convert.ToString(0.5);
                    x4 = Convert.ToString(0.7);
                    x5 = Convert.ToString(0);
                    x6 = Convert.ToString(0);
                    y0 = Convert.ToString(0);
                    y1 = Convert.ToString(-150);
                    y2 = Convert.ToString(150);
                    y3 = Convert.ToString(-450);
                    y4 = Convert.ToString(450);
                    y5 = Convert.ToString(0);
                    y6 = Convert.ToString(0);
                    bIsInMV = true;
                    bMaskUsingx1x4 = true;
                    bMaskUsingy3y4 = true;
                    bMaskUsingx5x6_y5y6 = false;
                    break;
                // One of the three presets that set bFindMaxMargin, each with marginPercent = 0.
                // targetHitRatio differs: 0.0015 here against 0.00005 in cases 20 and 26.
                case 19: // oval mask, below average crossing point
                    x1 = Convert.ToString(0.3);
                    x2 = Convert.ToString(0.45);
                    x3 = Convert.ToString(0.55);
                    x4 = Convert.ToString(0.7);
                    x5 = Convert.ToString(0.62);
                    x6 = Convert.ToString(0.38);
                    y0 = Convert.ToString(0.5);
                    y1 = Convert.ToString(0.35);
                    y2 = Convert.ToString(0.65);
                    y3 = Convert.ToString(-0.5);
                    y4 = Convert.ToString(1.5);
                    y5 = Convert.ToString(0.41);
                    y6 = Convert.ToString(0.59);
                    bIsInMV = false;
                    bFindMaxMargin = true;
                    marginPercent = 0;
                    targetHitRatio = 0.0015;
                    bMaskUsingx1x4 = true;
                    bMaskUsingy3y4 = true;
                    bMaskUsingx5x6_y5y6 = true;
                    break;   
                // No x5/x6 or y5/y6 points are used, and x2 = x3 = 0.5.
                case 20: // oval mask, below average crossing point
                    x1 = Convert.ToString(0.28);
                    x2 = Convert.ToString(0.5);
                    x3 = Convert.ToString(0.5);
                    x4 = Convert.ToString(0.72);
                    x5 = Convert.ToString(0);
                    x6 = Convert.ToString(0);
                    y0 = Convert.ToString(0.5);
                    y1 = Convert.ToString(0.33);
                    y2 = Convert.ToString(0.67);
                    y3 = Convert.ToString(-0.4);
                    y4 = Convert.ToString(1.4);
                    y5 = Convert.ToString(0);
                    y6 = Convert.ToString(0);
                    bIsInMV = false;
                    targetHitRatio = 0.00005;
                    bFindMaxMargin = true;
                    marginPercent = 0;
                    bMaskUsingx1x4 = true;
                    bMaskUsingy3y4 = true;
                    bMaskUsingx5x6_y5y6 = false;
                    break;
                case 21: // funnel ISSCC 16 mask
                    x1 = Convert.ToString(0.25);
                    x2 = Convert.ToString(0.45);
                    x3 = Convert.ToString(0.55);
                    x4 = Convert.ToString(0.75);
                    x5 = Convert.ToString(0.6);
                    x6 = Convert.ToString(0.4);
                    y0 = Convert.ToString(0.5);
                    y1 = Convert.ToString(0.25);
                    y2 = Convert.ToString(0.75);
                    y3 = Convert.ToString(-0.4);
                    y4 = Convert.ToString(1.4);
                    y5 = Convert.ToString(0.28);
                    y6 = Convert.ToString(0.72);
                    bIsInMV = false;
                    bMaskUsingx1x4 = true;
                    bMaskUsingy3y4 = true;
                    bMaskUsingx5x6_y5y6 = true;
                    break;
                case 22: // 24.5gbps default mask
                    x1 = Convert.ToString(0.25);
                    x2 = Convert.ToString(0.45);
                    x3 = Convert.ToString(0.55);
                    x4 = Convert.ToString(0.75);
                    x5 = Convert.ToString(0.6);
                    x6 = Convert.ToString(0.4);
                    y0 = Convert.ToString(0.5);
                    y1 = Convert.ToString(0.25);
                    y2 = Convert.ToString(0.75);
                    y3 = Convert.ToString(-0.4);
                    y4 = Convert.ToString(1.4);
                    y5 = Convert.ToString(0.28);
                    y6 = Convert.ToString(0.72);
                    bIsInMV = false;
                    bMaskUsingx1x4 = true;
                    bMaskUsingy3y4 = true;
                    bMaskUsingx5x6_y5y6 = true;
                    break;
                // Each pair still sums to 1: 0.23 + 0.77, 0.43 + 0.57, 0.66 + 0.34, 0.26 + 0.74
                // and 0.36 + 0.64.
                case 23: // 26.5gbps default mask
                    x1 = Convert.ToString(0.23);
                    x2 = Convert.ToString(0.43);
                    x3 = Convert.ToString(0.57);
                    x4 = Convert.ToString(0.77);
                    x5 = Convert.ToString(0.66);
                    x6 = Convert.ToString(0.34);
                    y0 = Convert.ToString(0.5);
                    y1 = Convert.ToString(0.26);
                    y2 = Convert.ToString(0.74);
                    y3 = Convert.ToString(-0.4);
                    y4 = Convert.ToString(1.4);
                    y5 = Convert.ToString(0.36);
                    y6 = Convert.ToString(0.64);
                    bIsInMV = false;
                    bMaskUsingx1x4 = true;
                    bMaskUsingy3y4 = true;
                    bMaskUsingx5x6_y5y6 = true;
                    break;
                // Here x2 = x3 = 0.5 meet at the center, while x5 and x6 stay apart at 0.66 and
                // 0.34.
                case 24: // 28.5gbps default mask
                    x1 = Convert.ToString(0.2);
                    x2 = Convert.ToString(0.5);
                    x3 = Convert.ToString(0.5);
                    x4 = Convert.ToString(0.8);
                    x5 = Convert.ToString(0.66);
                    x6 = Convert.ToString(0.34);
                    y0 = Convert.ToString(0.5);
                    y1 = Convert.ToString(0.17);
                    y2 = Convert.ToString(0.83);
                    y3 = Convert.ToString(-0.4);
                    y4 = Convert.ToString(1.4);
                    y5 = Convert.ToString(0.32);
                    y6 = Convert.ToString(0.68);
                    bIsInMV = false;
                    bMaskUsingx1x4 = true;
                    bMaskUsingy3y4 = true;
                    bMaskUsingx5x6_y5y6 = true;
                    break;
                case 25: // 36.5gbps default mask
                    x1 = Convert.ToString(0.31);
                    x2 = Convert.ToString(0.45);
                    x3 = Convert.ToString(0.55);
                    x4 = Convert.ToString(0.69);
                    x5 = Convert.ToString(0.6);
                    x6 = Convert.ToString(0.4);
                    y0 = Convert.ToString(0.5);
                    y1 = Convert.ToString(0.34);
                    y2 = Convert.ToString(0.66);
                    y3 = Convert.ToString(-0.4);
                    y4 = Convert.ToString(1.4);
                    y5 = Convert.ToString(0.38);
                    y6 = Convert.ToString(0.62);
                    bIsInMV = false;
                    bMaskUsingx1x4 = true;
                    bMaskUsingy3y4 = true;
                    bMaskUsingx5x6_y5y6 = true;
                    break;
                // Apart from y3 and y4, every point lies on 0.39, 0.5 or 0.61, and x5 = x6 = 0.5
                // coincide just as x2 and x3 do.
                case 26: // max margin 20pct mask
                    x1 = Convert.ToString(0.39);
                    x2 = Convert.ToString(0.5);
                    x3 = Convert.ToString(0.5);
                    x4 = Convert.ToString(0.61);
                    x5 = Convert.ToString(0.5);
                    x6 = Convert.ToString(0.5);
                    y0 = Convert.ToString(0.5);
                    y1 = Convert.ToString(0.39);
                    y2 = Convert.ToString(0.61);
                    y3 = Convert.ToString(-0.4);
                    y4 = Convert.ToString(1.4);
                    y5 = Convert.ToString(0.39);
                    y6 = Convert.ToString(0.61);
                    bIsInMV = false;
                    bFindMaxMargin = true;
                    marginPercent = 0;
                    targetHitRatio = 0.00005;
                    bMaskUsingx1x4 = true;
                    bMaskUsingy3y4 = true;
                    bMaskUsingx5x6_y5y6 = true;
                    break;   
                // Reached for any value not listed above. All coordinates become "0" and all three
                // usage flags become false. bIsInMV is not assigned here and keeps its previous
                // value.
                default: // user_defined
                    x1 = Convert.ToString(0);
                    x2 = Convert.ToString(0);
                    x3 = Convert.ToString(0);
                    x4 = Convert.ToString(0);
                    x5 = Convert.ToString(0);
                    x6 = Convert.ToString(0);
                    y0 = Convert.ToString(0);
                    y1 = Convert.ToString(0);
                    y2 = Convert.ToString(0);
                    y3 = Convert.ToString(0);
                    y4 = Convert.ToString(0);
                    y5 = Convert.ToString(0);
                    y6 = Convert.ToString(0);
                    bIsUserDefined = true;
                    bMaskUsingx1x4 = false;
                    bMaskUsingy3y4 = false;
                    bMaskUsingx5x6_y5y6 = false;
                    break;
            }
        }

        #endregion

        #region [INotifyPropertyChanged Members]

        /// <summary>
        /// Raised by the MaskType setter with the property name "MaskType".
        /// </summary>
        public virtual event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Invoking a local copy of the delegate means a handler removed on another thread between
        /// the null check and the call cannot leave the call with a null delegate. With no
        /// subscribers, nothing happens.
        /// </summary>
        protected virtual void raise_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            /* Copy to a temporary variable to be thread-safe. */
            System.ComponentModel.PropertyChangedEventHandler temp = PropertyChanged;
            if (temp != null) temp(sender, e);
        }
        #endregion

		#region [IDisposable Members]

		/// <summary>
		/// Frees the native configuration at most once. The pointer is passed to Destroy and then
		/// Delete, and the field is cleared so that a later call finds null and does nothing.
		/// </summary>
		private unsafe void ReleaseNativeMask()
		{
			MaskMeasurementConfigNative* maskMeasurementConfigNativePtr = _nativeMask;
			if (maskMeasurementConfigNativePtr != null)
			{
				MaskMeasurementConfigNative.Destroy(maskMeasurementConfigNativePtr);
				MaskMeasurementConfigNative.Delete(maskMeasurementConfigNativePtr);
				// From here on getNative returns null, and the MaskType accessors must not be
				// called.
				_nativeMask = null;
			}
		}

		/// <summary>
		/// Only the disposing path releases the native mask; Dispose(false) does nothing here. An
		/// override that does not call this base method skips ReleaseNativeMask.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				/* Cleanup native resources here. */
				ReleaseNativeMask();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// Tells the runtime not to run a finalizer for this object, because the native memory
			// has already been released.
			GC.SuppressFinalize(this);
		}

		#endregion
    }
}
