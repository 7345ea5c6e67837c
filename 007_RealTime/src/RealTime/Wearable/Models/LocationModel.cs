/*
 * One location choice sent to the wearable, marking whether it is currently selected.
 */
namespace RealTime.Wearable.Models
{
    public class LocationModel
    {
        #region Properties

        public long Id { get; set; }
        public string Name { get; set; }
        public bool IsSelected { get; set; }

        #endregion
    }
}
