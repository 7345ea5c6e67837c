/*
 * Adds a typed Data payload next to the server's message list.
 */
namespace Common.Api.Models
{
    public class ApiContentMap<TData> : BaseApiContentMap
    {
        public TData Data { get; set; }
    }
}
