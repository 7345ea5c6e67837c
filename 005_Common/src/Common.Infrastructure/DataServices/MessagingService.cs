/*
 * Wraps the Xamarin.Forms MessagingCenter behind IMessagingService. Messages are always sent with
 * this service as the sender, and subscriptions listen only for that sender type, so subscribers
 * receive only messages sent through this class.
 */
namespace Common.Infrastructure.DataServices
{
	using Common.Infrastructure.DataServices.Interfaces;
	using Xamarin.Forms;

	public class MessagingService : IMessagingService
	{
		public void Send<TArgs>(object sender, string message, TArgs args)
		{
			MessagingCenter.Send(this, message, args);
		}

		public void Subscribe<TArgs>(object subscriber, string message, System.Action<TArgs> callback)
		{
			// The MessagingCenter sender is dropped, so the callback receives only the arguments.
			MessagingCenter.Subscribe<MessagingService, TArgs>(subscriber, message, (sender, args) => callback(args));
		}

		public void Unsubscribe<TArgs>(object subscriber, string message)
		{
			MessagingCenter.Unsubscribe<MessagingService, TArgs>(subscriber, message);
		}
	}
}
