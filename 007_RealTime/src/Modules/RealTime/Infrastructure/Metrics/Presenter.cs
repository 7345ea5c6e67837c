namespace RealTime.Infrastructure.Metrics
{
    public interface IPresenter<out TD, in TS> where TD : IPresenterDest where TS : IPresenterSource
    {
        TD Present(params TS[] sources);
    }
}
