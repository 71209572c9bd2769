// Stand-in for the native eye-mask measurement configuration behind
// Fenlato.DSO.DotNet.SystemFramework.MaskConfig: a 112-byte block from Module1.@new holding the mask
// type; Destroy is its destructor (it holds nothing else, so it clears the block) and Delete frees
// the 112 bytes, as the native release does.
namespace Fenlato.DSO.Measurements
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 112)]
    public unsafe struct MaskMeasurementConfigNative
    {
        public int MaskType;

        internal static MaskMeasurementConfigNative* Create()
        {
            MaskMeasurementConfigNative* mask = (MaskMeasurementConfigNative*)Module1.@new(112);
            *mask = new MaskMeasurementConfigNative();
            return mask;
        }

        internal static void Destroy(MaskMeasurementConfigNative* mask)
        {
            *mask = default(MaskMeasurementConfigNative);
        }

        internal static void Delete(MaskMeasurementConfigNative* mask)
        {
            Module1.delete(mask, 112);
        }
    }
}
