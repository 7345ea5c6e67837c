/*
 * Abstract bases for saved page state; the generic one holds a Data payload that is set once, at
 * construction.
 */
namespace Common.UI.Infrastructure.PageRestore
{
    public abstract class BasePageState
    {
        protected BasePageState()
        {
        }
    }

    public abstract class BasePageState<TData> : BasePageState
    {
        protected BasePageState(TData data)
        {
            Data = data;
        }

        public TData Data { get; }
    }
}
