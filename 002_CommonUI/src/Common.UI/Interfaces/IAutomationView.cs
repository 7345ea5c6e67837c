/*
 * A view that exposes a read-only option name.
 */
namespace Common.UI.Interfaces
{
    public interface IAutomationView
    {
        string OptionName { get; }
    }
}
