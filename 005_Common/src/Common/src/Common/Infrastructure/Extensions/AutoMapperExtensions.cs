/*
 * Shorthand for AutoMapper member configuration, plus small converters from nullable structs.
 * Ignore and ForMember wrap the library's ForMember, so a profile can skip a destination member or
 * fill it from a plain delegate in one call. GetT and GetTN turn a nullable value into another
 * type through a converter and differ only in what they return when the value is missing.
 */
using System;
using System.Linq.Expressions;
using AutoMapper;

namespace Common.Infrastructure.Extensions
{
    public static class AutoMapperExtensions
    {
        public static IMappingExpression<TSource, TDestination> Ignore<TSource, TDestination>(
            this IMappingExpression<TSource, TDestination> map, Expression<Func<TDestination, object>> selector)
        {
            if (map is null)
            {
                throw new ArgumentNullException(nameof(map));
            }

            return map.ForMember(selector, opt => opt.Ignore());
        }

        public static IMappingExpression<TSource, TDestination> ForMember<TSource, TDestination, T>(
            this IMappingExpression<TSource, TDestination> map,
            Expression<Func<TDestination, T>> destinationSelector, Func<TSource, T> sourceFunc)
        {
            if (map is null)
            {
                throw new ArgumentNullException(nameof(map));
            }

            // The delegate is wrapped in a lambda inside MapFrom, so AutoMapper calls sourceFunc
            // once for each mapped source object.
            return map.ForMember(destinationSelector, opt => opt.MapFrom(s => sourceFunc(s)));
        }

        public static TOut GetT<TIn, TOut> (this TIn? value, Func<TIn, TOut> converter) where TIn : struct where TOut : struct
        {
            if (converter is null)
            {
                throw new ArgumentNullException(nameof(converter));
            }

            // With no value this returns default(TOut), e.g. 0 for an int, and the converter is
            // not called.
            return !value.HasValue ? default : converter(value.Value);
        }

        public static TOut GetT<TIn, TOut>(this TIn? value, Func<TIn, TOut> converter, TOut defaultValue) where TIn : struct where TOut : class
        {
            if (converter is null)
            {
                throw new ArgumentNullException(nameof(converter));
            }

            return value.HasValue ? converter(value.Value) : defaultValue;
        }

        public static TOut? GetTN<TIn, TOut>(this TIn? value, Func<TIn, TOut> converter) where TIn : struct where TOut : struct
        {
            if (converter is null)
            {
                throw new ArgumentNullException(nameof(converter));
            }

            // Unlike the first GetT, a missing value yields null here rather than default(TOut).
            return !value.HasValue ? default(TOut?) : converter(value.Value);
        }
    }
}
