/*
 * A contract for wearable data that carries a settable ApplicationStateModel.
 */
namespace RealTime.Wearable.Models
{
	public interface IWearableDataModel
    {
        ApplicationStateModel ApplicationStateModel { get; set; }
    }
}
