/*
 * Two location sort keys: Name, the zero default, and Overdue.
 */
namespace RealTime.Enums
{
    public enum LocationSort
    {
        Name,
        Overdue
    }
}
