/*
 * Holds the pattern Y values a circuit receives on capture done, plus a reference type; the native
 * pointer starts null.
 */
namespace Fenlato.DSP.DotNet
{
    public class SParamDataSource
    {
        public double[] PatternPointsY;
        public ReferenceDataSource ReferenceDataSourceType;

        unsafe private Fenlato.DSP.SParamDataSource* _nativeSParamDataSource;

        unsafe public SParamDataSource()
        {
            this._nativeSParamDataSource = null;
        }
    }
}
