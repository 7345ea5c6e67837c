/*
 * Reorders a list's source from a first index path to a drop index path.
 */
using Common.Models;

namespace Common.Infrastructure.Interfaces
{
    public interface ISourceReordering
    {
        void ReorderSource(ScrolledIndexPathModel first, ScrolledIndexPathModel drop);
    }
}
