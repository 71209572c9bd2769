/*
 * Serializable holder that keeps the given IComparer, unchanged, in _Mycomp.
 */
using System;
using System.Collections;

namespace cliext;

[Serializable]
internal class ComparerHolder
{
	internal IComparer _Mycomp;

	public ComparerHolder(IComparer _Comp)
	{
		_Mycomp = _Comp;
	}
}
