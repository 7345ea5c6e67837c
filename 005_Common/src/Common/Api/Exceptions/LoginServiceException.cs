namespace Common.Api.Exceptions
{
    /// <summary>
    ///  A log-in or session call the server refused.
    /// </summary>
    public class LoginServiceException : ServiceApiException
    {
        public LoginServiceException(string message)
            : base(message)
        {
        }
    }
}
