/*
 * Stateless serializable marker whose copy constructor ignores its argument, so copies match new
 * instances.
 */
using System;

namespace cliext;

[Serializable]
internal class _Int_iterator_tag
{
	public _Int_iterator_tag(_Int_iterator_tag other)
	{
	}

	public _Int_iterator_tag()
	{
	}
}
