/*
 * The application states reported to the wearable, from NotLoggedIn through Terminated.
 */
namespace RealTime.Wearable.Enums
{
    public enum ApplicationState
    {
        NotLoggedIn,

        Ok,

        NoInternet,

        SessionExpired,

        RetrievingDataError,

        Terminated
    }
}
