/*
 * Pairs a view-model type with the state object restored into its page.
 */
using System;

namespace Common.Infrastructure.PageRestore
{
    public class PageRestoreInfo
    {
        public Type ViewModelType { get; set; }

        public object State { get; set; }
    }
}
