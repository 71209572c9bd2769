/*
 * Stateless serializable marker whose copy constructor ignores its argument, so copies match new
 * instances.
 */
using System;

namespace cliext;

[Serializable]
internal class input_iterator_tag
{
	public input_iterator_tag(input_iterator_tag other)
	{
	}

	public input_iterator_tag()
	{
	}
}
