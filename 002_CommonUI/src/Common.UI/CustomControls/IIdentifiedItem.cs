/*
 * An item identified by a read-only id of type long.
 */
namespace Common.UI.CustomControls
{
    public interface IIdentifiedItem
    {
        long Id { get; }
    }
}
