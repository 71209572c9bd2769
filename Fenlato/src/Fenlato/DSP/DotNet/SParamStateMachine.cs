/*
 * Managed wrapper holding two native pointers. _nativeSParam is taken from an SParamSetup by
 * SetSparam, and _nativeStateMachine is freed by Dispose. State is a plain integer whose changes
 * raise no PropertyChanged event. Dispose releases only the state machine, not the S-parameter
 * pointer.
 */
using System;
using System.ComponentModel;
using Fenlato.DSP;

namespace Fenlato.DSP.DotNet
{
	//The encapsulated SParamStateMachineNative
	public partial class SParamStateMachine : System.ComponentModel.INotifyPropertyChanged, IDisposable
	{
		private int _state;

		public int State
		{
			get
			{
				return _state;
			}

			set
			{
				_state = value;
			}
		}

		public unsafe void SetSparam(SParamSetup sparam)
		{
			// Stores whatever pointer sparam.getNative returns, and this class never frees it. A
			// null sparam throws NullReferenceException.
			_nativeSParam = sparam.getNative();
		}

		public unsafe SParam* _nativeSParam;

		#region [INotifyPropertyChanged Members]

		/* This indirection allows more events (e.g., PropertyChanging) to be supported. */
		public virtual event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected virtual void raise_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			/* Copy to a temporary variable to be thread-safe. */
			System.ComponentModel.PropertyChangedEventHandler temp = PropertyChanged;
			if (temp != null) temp(sender, e);
		}
		#endregion

		private unsafe global::Fenlato.DSP.SParamStateMachine* _nativeStateMachine;

		private unsafe void ReleaseNativeStateMachine()
		{
			if (_nativeStateMachine != null)
			{
				// Module1.delete receives the pointer and the native struct's size in bytes. The
				// field is then set to null, so a second Dispose does nothing.
				Module1.delete(_nativeStateMachine, (ulong)sizeof(global::Fenlato.DSP.SParamStateMachine));
				_nativeStateMachine = null;
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				/* Cleanup native resources here. */
				ReleaseNativeStateMachine();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
