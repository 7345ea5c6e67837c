/*
 * Task list preferences: how locations and tasks are sorted, and which task type ids are left out.
 */
using System.Collections.Generic;
using RealTime.Enums;

namespace RealTime.Models.TaskSettings
{
    public class TaskSettingsModel
    {
        #region Properties

        public LocationSort LocationSort { get; set; }
        public TaskSort TaskSort { get; set; }
        public IEnumerable<long> ExcludedTaskTypes { get; set; }

        #endregion
    }
}
