/*
 * sqlite-net row class mapped to the "Task" table. The Id key has no AutoIncrement, so whoever
 * inserts a row must supply its id; StartDateTime is the one optional timestamp.
 */
using SQLite;
using System;

namespace RealTime.DB.Models
{
    [Table("Task")]
    public class TaskDBModel
    {
        /// <summary>
        /// TaskComparer treats two tasks as equal by this key alone.
        /// </summary>
        [PrimaryKey]
        public long Id { get; set; }
        public long LocationId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime DueDateTime { get; set; }
        public DateTime WatchDueDateTime { get; set; }
        public DateTime? StartDateTime { get; set; }
    }
}
