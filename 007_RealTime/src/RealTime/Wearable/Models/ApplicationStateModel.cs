/*
 * Snapshot of app state sent to the wearable: selected location, date as text, consolidated and
 * multi-location flags, and overall state.
 */
namespace RealTime.Wearable.Models
{
    public class ApplicationStateModel
    {
        #region Properties

        public long LocationId { get; set; }
        public string LocationName { get; set; }
        public string Date { get; set; }
        public bool IsConsolidated { get; set; }
        public bool HasManyLocations { get; set; }
        public Enums.ApplicationState ApplicationState { get; set; }

        #endregion
    }
}
