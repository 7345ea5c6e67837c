/*
 * A contract for passing a GoogleApiClientMessage on to the wearable service.
 */
namespace RealTime.Wearable.Android
{
    public interface IGoogleApiClientMessageSender
    {
        void SendMessageToWearableService(GoogleApiClientMessage msg);
    }
}
