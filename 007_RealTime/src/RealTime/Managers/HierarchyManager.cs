/*
 * Returns the hierarchy nodes a user can choose, as view models read from the local node store.
 * When fromServer is true, it first fetches the hierarchies from the API, then the nodes under
 * each one. It saves the combined list to the store and then reads it back.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AutoMapper;
using Common.Infrastructure.AppState;
using RealTime.Api.Concrete;
using RealTime.DB.Concrete;
using RealTime.DB.Models;
using RealTime.Infrastructure.AutoMapperProfiles;
using RealTime.ViewModels.LocationHierarchy;
using Xamarin.Forms.Internals;

namespace RealTime.Managers
{
    public class HierarchyManager
    {
        #region Properties

        /// <summary>
        /// Reads the flag that ImpactLocationManager sets after a location is selected.
        /// </summary>
        public static bool IsHierarchiesAvailable => AppSettings.Instance.IsHierarchiesAvailable;

        protected HierarchyApiService HierarchyApiService { get; }
        protected NodeDBService NodeDBService { get; }

        #endregion

        #region Constructors

        public HierarchyManager(HierarchyApiService hierarchyApiService, NodeDBService nodeDBService)
        {
            this.HierarchyApiService = hierarchyApiService;
            this.NodeDBService = nodeDBService;
        }

        #endregion

        #region Methods

        public async Task<IEnumerable<ChooseNodeItemViewModel>> GetAvailableNodes(bool fromServer)
        {
            if (fromServer)
            {
                var result = await this.HierarchyApiService.GetAvailableHierarchies()
                    .ConfigureAwait(false);
                if (result.Success)
                {
                    var dbNodes = new List<NodeDBModel>();
                    var hierarchies = API_DB_Profile.ConvertToNodeDBModel(result.ContentMap.Data);
                    dbNodes.AddRange(hierarchies);
                    foreach (var hierarchy in hierarchies)
                    {

                        // The hierarchy's LocationId is sent negated; for example, LocationId 12
                        // is requested as -12.
                        var result1 = await HierarchyApiService.GetAvailableNodes(-hierarchy.LocationId)
                            .ConfigureAwait(false);
                        if (result1.Success)
                        {
                            var nodes = Mapper.Map<IList<NodeDBModel>>(result1.ContentMap.Data);
                            nodes.ForEach(x =>
                            {
                                // Nodes with no parent are attached to their hierarchy, so every
                                // saved node hangs under some hierarchy entry.
                                if (!x.ParentId.HasValue) x.ParentId = hierarchy.LocationId;
                            });
                            dbNodes.AddRange(nodes);
                        }
                        else
                        {
                            // One failed node request throws away everything fetched so far and
                            // returns an empty list, without saving to or reading from the store.
                            return new List<ChooseNodeItemViewModel>();
                        }
                    }


                    // Saving happens only when every node request succeeded; if the hierarchy
                    // request itself fails, the method falls through and returns whatever is
                    // already stored.
                    NodeDBService.SaveNodes(dbNodes);
                }
            }

            return Mapper.Map<IEnumerable<ChooseNodeItemViewModel>>(NodeDBService.GetNodes());
        }

        #endregion
    }
}
