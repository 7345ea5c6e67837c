/*
 * A draggable item exposes its index path in a scrolled list.
 */
using Common.Models;

namespace Common.Infrastructure.Interfaces
{
    public interface IDraggableItem
    {
        ScrolledIndexPathModel IndexPath { get; }
    }
}
