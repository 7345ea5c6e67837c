namespace Common.Api.Exceptions
{
    /// <summary>
    ///  A single sign-on log in the server refused.
    /// </summary>
    public class SsoLoginServiceException : LoginServiceException
    {
        public SsoLoginServiceException(string message)
            : base(message)
        {
        }
    }
}
