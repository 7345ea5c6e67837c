/*
 * Task record as the server sends it. Several fields are typed object, so any JSON shape
 * deserializes into them and readers must check the runtime type before use.
 */
namespace RealTime.Api.Models
{
    public class TaskApiModel
    {
        public long TaskId { get; set; }
        public string TaskTypeName { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// DueDate and Date1 are strings, while Date2 and Date3 are object, so parsing them is left
        /// to the reader.
        /// </summary>
        public string DueDate { get; set; }
        public bool DisplayDueTime { get; set; }
        public long LocationId { get; set; }
        public string LocationName { get; set; }
        public string UserName { get; set; }
        public string TaskType { get; set; }
        public string TaskTypeNameKey { get; set; }
        public object Comments { get; set; }
        public object TransactionNumber { get; set; }
        public object CompleteDate { get; set; }
        public bool Cancelled { get; set; }
        public bool AllowCancel { get; set; }
        /// <summary>
        /// The numbered Number, Date and Text slots are generic, and what each holds is not defined
        /// here.
        /// </summary>
        public long? Number1 { get; set; }
        public string Date1 { get; set; }
        public string Text1 { get; set; }
        public long? Number2 { get; set; }
        public object Date2 { get; set; }
        public string Text2 { get; set; }
        public long? Number3 { get; set; }
        public object Date3 { get; set; }
        public string Text3 { get; set; }

        public string StatusText { get; set; }
        public object TaskLink { get; set; }
        /// <summary>
        /// Overdue and IsOverdue are separate properties, just as CompleteDate and CompletedDate
        /// are, and each is filled on its own from the payload.
        /// </summary>
        public bool Overdue { get; set; }
        public bool IsOverdue { get; set; }
        public bool Today { get; set; }
        public string LocationNcDateFormat { get; set; }
        public object CompletedDate { get; set; }
        public object EmployeeText { get; set; }
        public object BoldText { get; set; }
        public object CancelLink { get; set; }
    }
}
