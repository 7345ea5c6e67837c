/*
 * Contract for registering the device for push notifications and for logging out with a token.
 */
using System.Threading.Tasks;
using Common.Api.Models;

namespace Common.Api.Interfaces
{
    public interface ILoginApiService_06_60
    {
        Task<BaseResultApiModel> RegisterDeviceForPushAsync();

        Task<bool> LogOutAsync(string token);
    }
}
