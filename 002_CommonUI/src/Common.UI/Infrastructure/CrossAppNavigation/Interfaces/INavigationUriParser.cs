using System;
using System.Collections.Generic;
using Common.Api.Models.Login;

namespace Common.UI.Infrastructure.CrossAppNavigation.Interfaces
{
    /// <summary>
    ///  Reads a deep link that another app of the suite opened this one with.
    /// </summary>
    public interface INavigationUriParser
    {
        string ServerUrl { get; }

        LoginResultApiModel UserSession { get; }

        IList<object> NavigationParams { get; }

        string NavigationData { get; }

        void SetUri(Uri uri);
    }
}
