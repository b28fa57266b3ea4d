/*
 * Contract for objects that produce an export Hashtable.
 */
using System.Collections;


namespace Skinny.ToolsCommon
{
	public interface IExportable
	{
		Hashtable Export();
	}
}
