/*
 * Empty subclass: the body is only the inherited app keys and timestamp.
 */
namespace Common.Api.Models.Login
{
    public class SsoRequestApiModel : BaseLoginApiModel
    {
    }
}
