/*
 * Rounds a positive number to the nearest value of the form 1, 2 or 5 times a power of ten,
 * stepping through that sequence with Next and Prev.
 */
using System;

namespace Skinny.ToolsCommon
{
	public struct EvenValue
	{
		public double Value
		{
			get { return Units * Math.Pow(10.0, Unit); }
		}

		public EvenValue(double value)
		{
			int base_unit = (int)Math.Floor(Math.Log10(value));
			EvenValue a = new EvenValue(1, base_unit);
			// Walks down, then up, until a is the first step at or above value. For 7 this gives a
			// = 10 and b = 5; 3 is not less than 2, so 5 wins. Ties go to b.
			for (; a.Value > value; a = a.Prev()) ;
			for (; a.Value < value; a = a.Next()) ;
			EvenValue b = a.Prev();
			if (a.Value - value < value - b.Value)
				this = a;
			else
				this = b;
		}

		public EvenValue Next()
		{
			switch (Units)
			{
				case 1: return new EvenValue(2, Unit);
				case 2: return new EvenValue(5, Unit);
				case 5: return new EvenValue(1, Unit + 1);
			}

			throw new Exception("Error");
		}

		public EvenValue Prev()
		{
			switch (Units)
			{
				case 1: return new EvenValue(5, Unit - 1);
				case 2: return new EvenValue(1, Unit);
				case 5: return new EvenValue(2, Unit);
			}

			throw new Exception("Error");
		}

		private EvenValue(int units, int unit)
		{
			Units = units;
			Unit = unit;
		}

		private int Units;
		private int Unit;
	}

}
