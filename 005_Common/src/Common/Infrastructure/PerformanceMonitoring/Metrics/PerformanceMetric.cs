/*
 * Base for named timing metrics: callers set a raw Value, and reporting reads ApproximateValue,
 * which is rounded to a power of two.
 */
using System;

namespace Common.Infrastructure.PerformanceMonitoring.Metrics
{
    public abstract class PerformanceMetric
    {
        public abstract string Name { get; }

        public long ApproximateValue => GetValueApproximation(Value);

        public long Value { protected get; set; }

        protected virtual long GetValueApproximation(long value)
        {
            if (value < 8)
            {
                // treat ambiguous values as null value
                return 0;
            }

            // For 100, log2 is about 6.64, which rounds to 7 and gives 128.
            var result = Math.Pow(2, Math.Round(Math.Log(value, 2)));

            return (long)result;
        }
    }
}
