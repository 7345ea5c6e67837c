/*
 * A contract that folds a sequence of T values into a single T.
 */
using System.Collections.Generic;

namespace RealTime.Infrastructure.Metrics
{
    public interface IAggregator<T>
    {
        T Aggregate(IEnumerable<T> source);
    }
}
