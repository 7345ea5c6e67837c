using System;
using System.Collections.Generic;
using Common.Api.Models.Login;
using Common.Enums;

namespace Common.UI.Infrastructure.CrossAppNavigation.Interfaces
{
    /// <summary>
    ///  Builds the deep link that opens another app of the suite.
    /// </summary>
    public interface INavigationUriBuilder
    {
        ApplicationType ApplicationType { set; }

        string ServerUrl { get; set; }

        LoginResultApiModel UserSession { get; set; }

        IList<object> NavigationParams { get; set; }

        string NavigationData { get; set; }

        Uri Build();
    }
}
