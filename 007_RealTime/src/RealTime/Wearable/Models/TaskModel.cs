/*
 * One task sent to the wearable: identifier, name, description and date.
 */
using System;

namespace RealTime.Wearable.Models
{
    public class TaskModel
    {
        #region Properties

        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime Date { get; set; }

        #endregion
    }
}
