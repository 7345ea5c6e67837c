/*
 * Treats the location whose Id is 1 as the corporate one; a null location gives false.
 */
using Common.DB.Models;

namespace Common.Infrastructure.Extensions
{
    public static class LocationExtensions
    {
        public static bool IsCorporate(this LocationDBModel location)
        {
            return location?.Id == 1L;
        }
    }
}
