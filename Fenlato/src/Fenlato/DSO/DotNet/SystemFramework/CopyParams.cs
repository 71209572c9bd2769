/*
 * Filter parameters with no fields of their own. Applying or resetting only clears ParamsChanged,
 * and only when a native block is attached, so nothing is written to native code or snapshotted.
 */
using System.Security.Permissions;
using System.Runtime.ConstrainedExecution;
using System.Runtime.CompilerServices;
using System.ComponentModel.DataAnnotations;
using System.Runtime.ExceptionServices;

namespace Fenlato.DSO.DotNet.SystemFramework
{
	public class CopyParams : BaseFilterParams
	{

		public CopyParams() { }


		public override unsafe void ApplyChanges()
		{
			if ( this._nativeFilterParams != null )
			{
				this.ParamsChanged = false;
			}
		}

		public override unsafe void ResetChanges()
		{
			if ( this._nativeFilterParams != null )
			{
				this.ParamsChanged = false;
			}
		}
		/// <summary>
		/// Does nothing, so paramsValid keeps whatever value it already had.
		/// </summary>
		public override void isValid() { }

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				try
				{
				}
				finally
				{
					base.Dispose( true );
				}
			}
			else
			{
				base.Dispose( false );
			}
		}
	}

}
