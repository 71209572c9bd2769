/*
 * Empty class with only a parameterless constructor, and no members or state.
 */
namespace Fenlato.DSP.DotNet
{
	public class ConditionParameters
	{
		public ConditionParameters()
		{
		}
	}
}
