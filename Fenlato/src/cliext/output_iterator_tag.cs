/*
 * Stateless serializable marker whose copy constructor ignores its argument, so copies match new
 * instances.
 */
using System;

namespace cliext;

[Serializable]
internal class output_iterator_tag
{
	public output_iterator_tag(output_iterator_tag other)
	{
	}

	public output_iterator_tag()
	{
	}
}
