/*
 * Result whose ContentMap must be an ApiContentMap of TData; the one-parameter form uses
 * ApiContentMap<TData> itself.
 */
namespace Common.Api.Models
{
    public class ResultApiModel<TContentMap, TData> : BaseResultApiModel
        where TContentMap : ApiContentMap<TData>
    {
        public TContentMap ContentMap { get; set; }
    }

    public class ResultApiModel<TData> : ResultApiModel<ApiContentMap<TData>, TData>
    {
    }
}
