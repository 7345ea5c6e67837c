/*
 * Orders statistic spans by how close each span's midpoint lies to the moment the comparer was
 * created, closest first. The midpoint is DataDate ticks plus the average of the start and end
 * ticks. At 12:00, a 12:00–12:30 span (midpoint 12:15, 15 minutes off) sorts before an 11:00–11:30
 * span (midpoint 11:15, 45 minutes off).
 */
using System;
using System.Collections;
using System.Collections.Generic;

using RealTime.DB.Models;

namespace RealTime.Infrastructure.Metrics
{
	/// <summary>
	/// Compare method should return the least recent span if the dates differ by the same amount of time.
	/// </summary>
	public class MostRecentStatisticComparer : IComparer<StatisticDBModel>
	{
		/// <summary>
		/// The current time is captured once, so every comparison made by one instance measures
		/// against the same moment.
		/// </summary>
		private readonly long _currentDateTimeTicks;

		public MostRecentStatisticComparer()
		{
			_currentDateTimeTicks = DateTime.Now.Ticks;
		}

		public int Compare(StatisticDBModel x, StatisticDBModel y)
		{
			if (x == null)
				throw new ArgumentNullException(nameof(x));
			if (y == null)
				throw new ArgumentNullException(nameof(y));

			if (Math.Abs(_currentDateTimeTicks - (x.DataDate.Ticks + 0.5 * (x.StartTime.Ticks + x.EndTime.Ticks))) < Math.Abs(_currentDateTimeTicks - (y.DataDate.Ticks + 0.5 * (y.StartTime.Ticks + y.EndTime.Ticks))))
				return -1;
			if (Math.Abs(_currentDateTimeTicks - (x.DataDate.Ticks + 0.5 * (x.StartTime.Ticks + x.EndTime.Ticks))) <= Math.Abs(_currentDateTimeTicks - (y.DataDate.Ticks + 0.5 * (y.StartTime.Ticks + y.EndTime.Ticks))) 
			    && x.StartTime < y.StartTime)
				return -1;
			return 0;
		}
	}
}
