/*
 * Equality comparer that identifies tasks by Id alone, so two instances with different field
 * values but the same Id count as the same task.
 */
using RealTime.DB.Models;
using System.Collections.Generic;

namespace RealTime.DB.Models
{
    public class TaskComparer : IEqualityComparer<TaskDBModel>
    {
        public bool Equals(TaskDBModel x, TaskDBModel y)
        {
            // Any null argument gives false before the identity check runs.
            if (x == null || y == null)
            {
                return false;
            }

            if (ReferenceEquals(x, y))
            {
                return true;
            }

            return x.Id == y.Id;
        }

        public int GetHashCode(TaskDBModel obj)
        {
            if (obj == null)
            {
                return 0;
            }

            // Hashing only Id matches Equals, so tasks that compare equal land in the same bucket.
            return obj.Id.GetHashCode();
        }
    }
}
