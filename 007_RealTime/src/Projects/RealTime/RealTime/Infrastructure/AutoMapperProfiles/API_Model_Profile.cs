/*
 * Sets up AutoMapper maps from the task API response models to the app's task location and task
 * summary models.
 */
using AutoMapper;
using Common.Infrastructure.Extensions;
using RealTime.Api.Models;
using RealTime.Models.TaskLocation;
using RealTime.Models.TaskSummary;

namespace RealTime.Infrastructure.AutoMapperProfiles
{
    public class API_Model_Profile : Profile
    {
        public API_Model_Profile()
        {
            CreateMap<TaskLocationApiModel, TaskLocationModel>()
                .ForMember(d => d.OverdueTasks, s => s.OverdueTasks)
                .ForMember(d => d.TodoTasks, s => s.TodoTasks)
                .ForMember(d => d.LocationName, s => s.LocationName);

            // Total is the sum of the two counts, e.g. 3 to-do and 2 overdue give 5.
            CreateMap<TaskSummaryApiContentMap, TaskSummaryModel>()
                .ForMember(d => d.Total, s => s.TodoCount + s.OverdueCount);

            // Depends on AutoMapper matching members that share a name.
            CreateMap<TaskSummaryLocationApiModel, TaskSummaryLocationModel>();
        }
    }
}
