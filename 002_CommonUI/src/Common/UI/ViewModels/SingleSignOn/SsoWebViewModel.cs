/*
 * Drives a single sign-on login inside a web view. PopulateData chooses the SAML start URL from
 * the login configuration, records its host and asks the view to load it through LoadUrlCommand,
 * so the view must assign that command first. The view reports page content through
 * PageLoadedCommand. When the page is the SAML post carrying the SAMLResponse input, loading
 * stops, the response value is extracted and sent to LoginService. The result then leads to
 * location selection, logout or navigating back. Any exception in that path shows a connection
 * alert and pops the page.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.Analytics;
using Common.Attributes;
using Common.DB.Models;
using Common.Infrastructure.AppState;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Interfaces;
using Common.Models;
using Common.NavigationData;
using Common.Resources;
using static Common.Resources.AppResources;
using Common.UI.Interfaces.Managers;
using Common.ViewModels;
using Xamarin.Forms;

namespace Common.UI.ViewModels.SingleSignOn
{
    [SsoWebLogin]
    [AnalyticsPage(AnalyticsConstants.LoginWebView)]
    public class SsoWebViewModel : BasePageViewModel
    {
        const string SamlResponseInputId = "SAMLResponse";
        string _urlToLoad;
        string _hostName;

        Command<string> _pageLoadedCommand;

        protected ILoginConfigurationManager LoginConfigurationManager { get; private set; }

        protected ILocationManager LocationManager { get; private set; }

        protected ILocationsService LocationsService { get; private set; }

        public SsoWebViewModel(INavigationService navigationService, IDialogService dialogService,
                               ILoginConfigurationManager loginConfigurationManager,
                               ILocationsService locationsService, ILocationManager locationManager)
            : base(navigationService, dialogService)
        {
            LocationsService = locationsService;
            LoginConfigurationManager = loginConfigurationManager;
            LocationManager = locationManager;
            // Turns off PopulateOnResume for this page, so resuming does not ask for PopulateData
            // again.
            PopulateOptions.PopulateOnResume = false;
        }

        public string HostName
        {
            get => _hostName;
            set => SetProperty(ref _hostName, value);
        }

        public string UrlToLoad
        {
            get => _urlToLoad;
            set => SetProperty(ref _urlToLoad, value);
        }

        public ICommand LoadUrlCommand { get; set; }

        public ICommand StopLoadingCommand { get; set; }

        public Command<string> PageLoadedCommand => _pageLoadedCommand ?? (_pageLoadedCommand = new Command<string>(OnPageLoadedCommand));

        protected override void PopulateData()
        {
            base.PopulateData();
            // The host is parsed from the chosen URL, so an empty or relative URL from the
            // configuration makes the Uri constructor throw here.
            UrlToLoad = ProvideUrl();
            HostName = new Uri(UrlToLoad).Host;

            LoadUrlCommand.Execute(UrlToLoad);
        }

        /// <summary>
        /// Hook that subclasses override. It is awaited for every login result, including failed
        /// ones, before the base class acts on it.
        /// </summary>
        protected virtual Task HandleLoginResultAsync(SsoLoginResultModel ssoLoginResultModel) => Task.CompletedTask;

        /// <summary>
        /// Splits the markup on "&lt;input" and "&gt;" and takes the first piece that mentions
        /// SAMLResponse. It then takes that piece's first space-separated token containing "value"
        /// and returns the text between its first and last double quote. For `value="abc123"/` the
        /// quotes sit at 6 and 13, so it returns the 6 characters from index 7, "abc123". No match
        /// makes First throw, which the caller's catch turns into an alert.
        /// </summary>
        static string ExtractSamlResponse(string dataString) 
        {
            var elements = dataString.Split(new [] {"<input", ">"}, StringSplitOptions.RemoveEmptyEntries);
            var samlResponseElement = elements.First(s => s.Contains(SamlResponseInputId));
            var valueElements = samlResponseElement.Split(new [] {" "}, StringSplitOptions.RemoveEmptyEntries);
            var valueElement = valueElements.First(s => s.Contains("value"));

            var valueElementStartIndex = valueElement.IndexOf('"') + 1;
            var valueElementEndIndex = valueElement.LastIndexOf('"');

            var samlResponse = valueElement.Substring(valueElementStartIndex, valueElementEndIndex - valueElementStartIndex);
            return samlResponse;
        }

        async void OnPageLoadedCommand(string dataString)
        {
            // Pages without both the SAMLResponse input and the "sso/saml/post" path are ignored.
            if (dataString.Contains(SamlResponseInputId) && dataString.Contains("sso/saml/post"))
            {
                IsLoading = true;

                try
                {
                    // Stops the web view before logging in, when the view has supplied a stop
                    // command and it can execute.
                    if (StopLoadingCommand != null && StopLoadingCommand.CanExecute(null))
                    {
                        StopLoadingCommand.Execute(null);
                    }
                    var samlResponse = ExtractSamlResponse(dataString);
                    var ssoLoginResultModel = await LoginService.LoginViaSsoAsync(samlResponse).ConfigureAwait(false);
                    await HandleLoginResultAsync(ssoLoginResultModel).ConfigureAwait(false);

                    if (ssoLoginResultModel.UserLoggedIn)
                    {
                        LoginService.SaveLoggedInUserData(ssoLoginResultModel.UserName, false, ssoLoginResultModel.LocationId, ssoLoginResultModel.Locations);

                        LocationDBModel currentLocation = LocationsService.GetCurrentLocation();

                        // With no stored current location, the user is sent to location selection
                        // and RemovePenultimateAsync is called after the push.
                        if (currentLocation == null)
                        {
                            await NavigationService.PushByAttributeAsync<SelectLocationAttribute>()
                                                   .ConfigureAwait(false);
                            await NavigationService.RemovePenultimateAsync().ConfigureAwait(false);
                        }
                        else if (await LocationManager.SelectLocation(currentLocation.Id, checkHostAccess: false)
                                                      .ConfigureAwait(false))
                        {
                            AnalyticsService.TrackEvent(new LocationEvent { LocationName = currentLocation.Name });
                        }
                        else
                        {
                            LogOut();
                        }
                    }
                    else
                    {
                        // A result without a logged-in user just returns to the previous page.
                        await NavigationService.PopAsync().ConfigureAwait(false);
                    }
                }
                catch (Exception)
                {
                    await DialogService.DisplayAlert(CommonResources.ErrorTitle,
                                                     string.Format(CultureInfo.InvariantCulture,
                                                                   ApiResources.connection_failed_message,
                                                                   BaseAppSettings.ApplicationName),
                                                     CommonResources.OkButton)
                                       .ConfigureAwait(false);
                    await NavigationService.PopAsync().ConfigureAwait(false);
                }

                // Cleared after both the success and the catch path. The catch handles every
                // exception type.
                IsLoading = false;
            }
        }

        /// <summary>
        /// Uses the SP initiation URL when SP initiation is enabled, otherwise the IdP initiation
        /// URL.
        /// </summary>
        string ProvideUrl()
        {
            var config = LoginConfigurationManager.LoadSamlConfiguration();

            if (!config.SpInitiationEnabled)
            {
                return config.IdpInitiationUrl;
            }

            return config.SpInitiationUrl;
        }
    }
}
