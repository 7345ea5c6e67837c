namespace Common.Api
{
    /// <summary>
    ///  Raw answer of the server with the session cookies it set.
    /// </summary>
    public class WebWorkerResponse
    {
        public WebWorkerResponse(string responseString)
        {
            ResponseString = responseString;
        }

        public string ResponseString { get; }

        public string SessionId { get; set; }

        public string SessionIdUTF { get; set; }
    }
}
