namespace Common.Api.Exceptions
{
    /// <summary>
    ///  A log-in or session call the server refused.
    /// </summary>
    public class LoginServiceException : ApiException
    {
        public LoginServiceException(string message)
        {
            Title = CommonResources.ErrorTitle;
            InnerMessage = message;
            Message = ServiceApiException.ParseMessage(message);
        }
    }
}
