/*
 * Due-date sort directions for tasks; DueDateAsc is the default zero value.
 */
namespace RealTime.Enums
{
    public enum TaskSort
    {
        DueDateAsc,

        DueDateDesc,
    }
}
