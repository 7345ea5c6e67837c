// Stand-in for Xamarin.GooglePlayServices.Wearable's message API, and for the watch at the other end: the phone's
// listeners get what the watch sends (StandInWatch.Send, as a paired watch would), and what the phone sends to the
// watch is handed to the stand-in device, which the text host prints as a line.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.Content;

namespace Android.Gms.Wearable
{
    public interface IMessageEvent
    {
        string Path { get; }

        string SourceNodeId { get; }

        byte[] GetData();
    }

    public class MessageClient : Java.Lang.Object
    {
        internal static readonly List<IOnMessageReceivedListener> Listeners = new List<IOnMessageReceivedListener>();
        static int _sent;

        public interface IOnMessageReceivedListener
        {
            void OnMessageReceived(IMessageEvent messageEvent);
        }

        public Task AddListener(IOnMessageReceivedListener listener)
        {
            lock (Listeners)
                Listeners.Add(listener);
            return Task.CompletedTask;
        }

        public Task<int> SendMessage(string nodeId, string path, byte[] data)
        {
            Xamarin.Forms.Internals.StandInDevice.Report($"watch {nodeId} gets {path}: {(data == null ? null : Encoding.UTF8.GetString(data))}");
            return Task.FromResult(System.Threading.Interlocked.Increment(ref _sent));
        }
    }

    public static class WearableClass
    {
        public static MessageClient GetMessageClient(Context context) => new MessageClient();
    }

    /// <summary>The paired watch: it sends requests to the phone.</summary>
    public static class StandInWatch
    {
        public const string NodeId = "watch";

        /// <summary>Sends a message to the phone, as the watch's app does: its path names the request, its data carries the argument.</summary>
        public static void Send(string path, string data = null)
        {
            var message = new Message(path, data == null ? null : Encoding.UTF8.GetBytes(data));
            List<MessageClient.IOnMessageReceivedListener> listeners;
            lock (MessageClient.Listeners)
                listeners = MessageClient.Listeners.ToList();
            foreach (var listener in listeners)
                listener.OnMessageReceived(message);
        }

        sealed class Message : IMessageEvent
        {
            readonly byte[] _data;

            public Message(string path, byte[] data)
            {
                Path = path;
                _data = data;
            }

            public string Path { get; }

            public string SourceNodeId => NodeId;

            public byte[] GetData() => _data;
        }
    }
}
