/*
 * A stop on a timeline pairs a time with a color and an opaque Tag, and the event-args struct
 * carries one stop.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Skinny.ToolsCommon
{
	public class TimeLineStop
	{
		public TimeLineStop(double time, Color color, object tag)
		{
			Time = time;
			Color = color;
			Tag = tag;
		}

		public double Time;
		public Color Color;
		public object Tag;
	}

	public struct TimeLineStopEventArgs
	{
		public TimeLineStop Item;

		public TimeLineStopEventArgs(TimeLineStop item)
		{
			Item = item;
		}
	}
}
