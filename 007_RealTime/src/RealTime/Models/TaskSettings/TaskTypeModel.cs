/*
 * Holds one task type as its numeric id and its description text.
 */
namespace RealTime.Models.TaskSettings
{
    /// <summary>
    /// Task type model
    /// </summary>
    public class TaskTypeModel
    {
        #region Properties

        public string TypeDescription { get; set; }

        public long TaskTypeId { get; set; }

        #endregion
    }
}
