// Replacement for SciChart.Core.ExportType from the SciChart WPF charting package (not served here):
// the image formats IGraph.ExportToFile accepts.
namespace SciChart.Core
{
    public enum ExportType
    {
        Bmp,
        Jpeg,
        Png,
        Xps
    }
}
