/*
 * Content map over a list of TaskApiModel that also carries location labor data.
 */
using Common.Api.Models;
using System.Collections.Generic;

namespace RealTime.Api.Models
{
	public class TasksApiContentMap : ApiContentMap<IEnumerable<TaskApiModel>>
	{
		public TasksLocationLaborApiModel LocationLaborData { get; set; }
	}
}
