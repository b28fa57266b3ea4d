/*
 * Contract for objects that expose their children as Pairs.
 */
namespace Skinny.ToolsCommon
{
	public interface IHasChildren
	{
		Pairs Children
		{
			get;
		}
	}
}
