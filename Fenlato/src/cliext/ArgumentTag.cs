/*
 * Empty serializable marker class that holds no state.
 */
using System;

namespace cliext
{
	[Serializable]
	internal class ArgumentTag
	{
		public ArgumentTag()
		{
		}
	}
}
