using System.Text;
using Android.App;
using Android.Gms.Wearable;
using Newtonsoft.Json;
using RealTime.Wearable;
using RealTime.Wearable.Android;
using RealTime.Wearable.Models;

[assembly: Xamarin.Forms.Dependency(typeof(RealTime.Droid.Dependency.WearableCommunicationService))]

namespace RealTime.Droid.Dependency
{
    /// <summary>
    /// The phone's end of the link with a Wear OS watch: a message from the watch is a request (its path one of
    /// <see cref="MessageKeys"/>, its data the argument), which <see cref="WearableRequestManager"/> answers; the
    /// answer goes back to the watch that asked, as JSON under the same path.
    /// </summary>
    public class WearableCommunicationService : Java.Lang.Object, IWearableCommunicationService, IGoogleApiClientMessageSender, MessageClient.IOnMessageReceivedListener
    {
        private string _nodeId;

        public WearableCommunicationService()
        {
            WearableClass.GetMessageClient(Application.Context).AddListener(this);
        }

        public void OnMessageReceived(IMessageEvent messageEvent)
        {
            _nodeId = messageEvent.SourceNodeId;
            var data = messageEvent.GetData();
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                var answer = await WearableRequestManager.HandleRequestAsync(messageEvent.Path, data?.Length > 0 ? Encoding.UTF8.GetString(data) : null).ConfigureAwait(false);
                SendData(messageEvent.Path, answer);
            });
        }

        public void SendApplicationState()
        {
            SendData(MessageKeys.UserState, new WearableDataModel<bool> { ApplicationStateModel = WearableRequestHelper.GetApplicationState() });
        }

        public void SendData(string identifier, object data)
        {
            if (_nodeId != null)
            {
                SendMessageToWearableService(new GoogleApiClientMessage { Action = identifier, NodeId = _nodeId, Data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(data)) });
            }
        }

        public void SendMessageToWearableService(GoogleApiClientMessage msg)
        {
            WearableClass.GetMessageClient(Application.Context).SendMessage(msg.NodeId, msg.Action, msg.Data);
        }
    }
}
