/*
 * Messaging keys. ApiService sends its error notifications under the names of the first two.
 */
namespace Common.Enums
{
    public enum MessagingCenterKey
    {
        SessionExpiredErrorMessageKey,
        ServiceLayerErrorMessageKey,
        BusinessLayerErrorMessageKey,
    }
}
