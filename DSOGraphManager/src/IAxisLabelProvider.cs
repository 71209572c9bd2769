using System;

namespace Fenlato.UIUtilities.Chart
{
    /// <summary>
    /// Writes the tick label for an axis value.
    /// </summary>
    public interface IAxisLabelProvider
    {
        string GetLabel(IComparable comparable);
    }
}
