namespace Fenlato.DSP.DotNet
{
    /// <summary>
    /// Where an S-parameter data source's reference points come from.
    /// </summary>
    public enum ReferenceDataSource
    {
        Capture,
        File,
    }
}
