/*
 * Lets an object do asynchronous work when navigation leaves it.
 */
using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces
{
    public interface INavigationFromAwareAsync
    {
        Task OnNavigatingFromAsync();
    }
}
