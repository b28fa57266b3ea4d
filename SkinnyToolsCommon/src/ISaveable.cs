/*
 * Contract for objects that serialize themselves to a Hashtable.
 */
using System.Collections;


namespace Skinny.ToolsCommon
{
	public interface ISaveable
	{
		Hashtable Save();
	}
}
