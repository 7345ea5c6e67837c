namespace Common.UI.Infrastructure.PageRestore.Interfaces
{
    /// <summary>
    ///  A view model whose state is kept while the app sleeps and given back when its page is restored.
    /// </summary>
    public interface IRestorable<TState>
    {
        TState SaveState();

        void RestoreState(TState state);
    }
}
