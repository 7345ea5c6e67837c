/*
 * Holds SSO settings, either copied field by field from an SsoResponseApiModel or left at their
 * defaults for callers to fill through the setters.
 */
using System;
using Common.Api.Models.Login;

namespace Common.Models
{
    public class SamlConfigurationModel
    {
        /// <summary>
        /// Leaves both flags false and both URLs null.
        /// </summary>
        public SamlConfigurationModel()
        {
        }
        
        /// <summary>
        /// Throws ArgumentNullException on null before it reads any field.
        /// </summary>
        public SamlConfigurationModel(SsoResponseApiModel ssoResponseApiModel)
        {
            if (ssoResponseApiModel == null)
                throw new ArgumentNullException(nameof(ssoResponseApiModel));
            
            IdpInitiationEnabled = ssoResponseApiModel.IdpInitiationEnabled;
            IdpInitiationUrl = ssoResponseApiModel.IdpInitiationUrl;
            SpInitiationEnabled = ssoResponseApiModel.SpInitiationEnabled;
            SpInitiationUrl = ssoResponseApiModel.SpInitiationUrl;
            SsoEnabled = ssoResponseApiModel.SsoEnabled;
        }

        public bool SsoEnabled { get; set; }
        public string SpInitiationUrl { get; set; }
        public string IdpInitiationUrl { get; set; }
        public bool SpInitiationEnabled { get; set; }
        public bool IdpInitiationEnabled { get; set; }
    }
}
