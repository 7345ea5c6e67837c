/*
 * Shortcuts to AutoMapper's static Mapper. Clone is lazy, casting each item's Clone() result back
 * to T as it is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;

namespace Core.Extensions
{
    public static class ObjectExtensions
    {
        public static TDestination Map<TDestination>(this object source) => Mapper.Map<TDestination>(source);

        public static TDestination Map<TSource, TDestination>(this TSource source) => Mapper.Map<TSource, TDestination>(source);

        public static IEnumerable<T> Clone<T>(this IEnumerable<T> source) where T : ICloneable
        {
            return source.Select(item => (T)item.Clone());
        }
    }
}
