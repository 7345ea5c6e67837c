/*
 * A presenter contract that turns any number of IPresenterSource items into one TD result.
 */
namespace RealTime.Infrastructure.Metrics
{
    public interface IPresenter<out TD, in TS> where TS : IPresenterSource
    {
        TD Present(params TS[] sources);
    }
}
