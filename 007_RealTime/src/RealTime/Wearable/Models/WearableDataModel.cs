/*
 * Response envelope pairing a typed payload with the application state; HandleRequestAsync returns
 * one per request.
 */
namespace RealTime.Wearable.Models
{
    public class WearableDataModel<T> : IWearableDataModel
    {
        #region Properties

        public ApplicationStateModel ApplicationStateModel { get; set; }
        public T Data { get; set; }

        #endregion
    }
}
