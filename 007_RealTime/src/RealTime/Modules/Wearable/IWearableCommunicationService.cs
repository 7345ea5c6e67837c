/*
 * A contract for pushing the application state, or data under an identifier, to the wearable.
 */
namespace RealTime.Wearable
{
    public interface IWearableCommunicationService
    {
        void SendApplicationState();

        void SendData(string identifier, object data);
    }
}
