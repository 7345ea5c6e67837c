/*
 * Transport shape for one node: a location's id and name, a logical name, and an optional parent
 * id, which is nullable where LocationId is not.
 */
namespace RealTime.Api.Models
{
    public class NodeApiModel
    {
        public long? ParentId { get; set; }
        public string LocationName { get; set; }
        public long LocationId { get; set; }
        public string LogicalName { get; set; }
    }
}
