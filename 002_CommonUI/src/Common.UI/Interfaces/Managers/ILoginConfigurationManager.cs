/*
 * Prepares log-in for a host, either single sign-on, whose result also reports whether it is
 * unavailable, or standard log-in, and loads the SAML configuration.
 */
using System.Threading.Tasks;
using Common.Models;

namespace Common.UI.Interfaces.Managers
{
    public interface ILoginConfigurationManager
    {
        Task<(bool success, bool ssoNotAvailable)> ConfigureSsoLoginAsync(string hostName);

        SamlConfigurationModel LoadSamlConfiguration();

        void ConfigureStandardLogin(string hostName);
    }
}
