/*
 * Key/value pair with an integer key and a string value.
 */
namespace RealTime.Api.Models
{
    public class HierarchyApiModel
    {
        public int Key { get; set; }
        public string Value { get; set; }
    }
}
