/*
 * Holds MaskConfig's editable mask fields: point coordinates kept as strings, boolean edge and
 * search options, and the margin and target hit ratio. Every setter goes through one Set helper
 * that stores the value and raises PropertyChanged through raise_PropertyChanged, so a binding
 * hears of each assignment. The constructor only allocates the native mask; it does not copy these
 * managed fields into it.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Fenlato.DSO.Measurements;

namespace Fenlato.DSO.DotNet.SystemFramework
{
    /// <summary>
    /// The mask's points (as text), edge flags and margin settings. Each store raises
    /// PropertyChanged with the member's name, even when the value is unchanged, as MaskType does.
    /// </summary>
    public partial class MaskConfig
    {
        /// <summary>
        /// All coordinate strings start as null until they are set.
        /// </summary>
        private string _x1, _x2, _x3, _x4, _x5, _x6, _y0, _y1, _y2, _y3, _y4, _y5, _y6;
        private bool _bIsInMV, _bMaskUsingx1x4, _bMaskUsingy3y4, _bMaskUsingx5x6_y5y6, _bFindMaxMargin, _bIsUserDefined;
        /// <summary>
        /// Both values start at 0.0.
        /// </summary>
        private double _marginPercent, _targetHitRatio;

        /// <summary>
        /// Allocates the native mask (released by Dispose). XmlSerializer needs this constructor.
        /// </summary>
        public unsafe MaskConfig()
        {
            // When a deserializer fills the properties after this constructor runs, each
            // assignment raises PropertyChanged, because Set never compares values.
            _nativeMask = MaskMeasurementConfigNative.Create();
        }

        public string x1 { get { return _x1; } set { Set(ref _x1, value); } }
        public string x2 { get { return _x2; } set { Set(ref _x2, value); } }
        public string x3 { get { return _x3; } set { Set(ref _x3, value); } }
        public string x4 { get { return _x4; } set { Set(ref _x4, value); } }
        public string x5 { get { return _x5; } set { Set(ref _x5, value); } }
        public string x6 { get { return _x6; } set { Set(ref _x6, value); } }
        public string y0 { get { return _y0; } set { Set(ref _y0, value); } }
        public string y1 { get { return _y1; } set { Set(ref _y1, value); } }
        public string y2 { get { return _y2; } set { Set(ref _y2, value); } }
        public string y3 { get { return _y3; } set { Set(ref _y3, value); } }
        public string y4 { get { return _y4; } set { Set(ref _y4, value); } }
        public string y5 { get { return _y5; } set { Set(ref _y5, value); } }
        public string y6 { get { return _y6; } set { Set(ref _y6, value); } }

        public bool bIsInMV { get { return _bIsInMV; } set { Set(ref _bIsInMV, value); } }
        public bool bMaskUsingx1x4 { get { return _bMaskUsingx1x4; } set { Set(ref _bMaskUsingx1x4, value); } }
        public bool bMaskUsingy3y4 { get { return _bMaskUsingy3y4; } set { Set(ref _bMaskUsingy3y4, value); } }
        public bool bMaskUsingx5x6_y5y6 { get { return _bMaskUsingx5x6_y5y6; } set { Set(ref _bMaskUsingx5x6_y5y6, value); } }
        public bool bFindMaxMargin { get { return _bFindMaxMargin; } set { Set(ref _bFindMaxMargin, value); } }
        public bool bIsUserDefined { get { return _bIsUserDefined; } set { Set(ref _bIsUserDefined, value); } }

        public double marginPercent { get { return _marginPercent; } set { Set(ref _marginPercent, value); } }
        public double targetHitRatio { get { return _targetHitRatio; } set { Set(ref _targetHitRatio, value); } }

        /// <summary>
        /// Unlike DeviceConfiguration's Set, this has no equality check, so assigning the same
        /// value again still raises an event. The event name comes from CallerMemberName and
        /// matches the calling property, for example "x1".
        /// </summary>
        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            field = value;
            raise_PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
