/*
 * Result whose ContentMap may be any type, with no constraint.
 */
namespace Common.Api.Models
{
    public class SimpleResultApiModel<TContentMap> : BaseResultApiModel
    {
        public TContentMap ContentMap { get; set; }
    }
}
