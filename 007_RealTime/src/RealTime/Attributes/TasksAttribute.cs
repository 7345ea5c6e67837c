/*
 * Marker subclass of NavigationAttribute that adds no members, only a parameterless constructor.
 */
using Common.Attributes;

namespace RealTime.Attributes
{
    public class TasksAttribute : NavigationAttribute
    {
        public TasksAttribute()
        {
        }
    }
}
