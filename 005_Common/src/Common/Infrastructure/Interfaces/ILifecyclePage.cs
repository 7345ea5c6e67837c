/*
 * Pages that implement this are told when the app resumes.
 */
namespace Common.Infrastructure.Interfaces
{
    public interface ILifecyclePage
    {
        void OnAppResume();
    }
}
