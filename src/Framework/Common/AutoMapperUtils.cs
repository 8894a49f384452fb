/*
 * Extension wrappers over Mapster's Adapt that build a new destination object or list, by default
 * filling the members whose names match the source's.
 */
using Mapster;

namespace GALREVAN.Framework.Common
{
    public static class AutoMapperUtils
    {
        public static TDestination AutoMap<TSource, TDestination>(this TSource source)
        {
            return source.Adapt<TSource, TDestination>();
        }

        public static List<TDestination> AutoMap<TSource, TDestination>(this List<TSource> source)
        {
            return source.Adapt<List<TSource>, List<TDestination>>();
        }
    }
}
