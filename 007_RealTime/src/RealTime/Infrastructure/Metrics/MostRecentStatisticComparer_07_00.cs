using System;
using System.Collections;
using System.Collections.Generic;

using RealTime.DB.Models;

namespace RealTime.Infrastructure.Metrics
{
	/// <summary>
	/// Compare method should return span closest to current date from last-passed.
	/// </summary>
	public class MostRecentStatisticComparer_07_00 : IComparer<StatisticDBModel>
	{
		public int Compare(StatisticDBModel x, StatisticDBModel y)
		{
			if (x == null)
				throw new ArgumentNullException(nameof(x));
			if (y == null)
				throw new ArgumentNullException(nameof(y));

			var yDate = y.DataDate.Date.Add(y.StartTime);
			var xDate = x.DataDate.Date.Add(x.StartTime);
			return yDate.CompareTo(xDate);
		}
	}
}
