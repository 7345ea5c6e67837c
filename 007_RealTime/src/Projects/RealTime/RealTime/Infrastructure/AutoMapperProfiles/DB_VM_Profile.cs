/*
 * Maps database task and node records to wearable task models and list item view models through
 * AutoMapper. The view models need navigation and dialog services. ConstructUsing therefore builds
 * them with services taken from the running app's container.
 */
using AutoMapper;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using RealTime.DB.Models;
using RealTime.ViewModels.LocationHierarchy;
using RealTime.ViewModels.TaskList;
using RealTime.Wearable.Models;
using Xamarin.Forms;
using TaskModel = RealTime.Wearable.Models.TaskModel;

namespace RealTime.Infrastructure.AutoMapperProfiles
{
    public class DB_VM_Profile : Profile
    {
        /// <summary>
        /// Resolved on each access at map time, so Application.Current must already be a BaseApp
        /// with its container set up whenever these maps run.
        /// </summary>
        private static INavigationService NavigationService => ((Common.UI.BaseApp) Application.Current).Container.Resolve<INavigationService>();
        private static IDialogService DialogService => ((Common.UI.BaseApp) Application.Current).Container.Resolve<IDialogService>();

        public DB_VM_Profile()
        {
            CreateMap<TaskDBModel, TaskModel>()
                .ForMember(d => d.Date, s => s.WatchDueDateTime);

            CreateMap<NodeDBModel, ChooseNodeItemViewModel>()
                .ConstructUsing(model => new ChooseNodeItemViewModel(NavigationService, DialogService));

            CreateMap<TaskDBModel, TaskItemViewModel>()
                .ConstructUsing(model => new TaskItemViewModel(NavigationService, DialogService));
        }
    }
}
