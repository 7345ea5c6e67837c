namespace Common.Infrastructure.Interfaces
{
    /// <summary>
    ///  A view model that takes the result of a screen it opened.
    /// </summary>
    public interface IAcceptsResult<in TResult>
    {
        void OnScreenResult(TResult result);
    }
}
