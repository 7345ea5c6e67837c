/*
 * A location as the server lists it; GetLocations copies it into LocationDBModel.
 */
namespace Common.Api.Models
{
    public class LocationApiModel
    {
        public long LocationId { get; set; }

        public string LocationName { get; set; }
    }
}
