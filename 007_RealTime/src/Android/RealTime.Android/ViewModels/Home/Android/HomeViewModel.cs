/*
 * Lays out the home screen's metric tiles as a horizontal carousel of grid pages and keeps those
 * pages in step with the metric list. Assigning MetricModels or EditModeEnabled, or a refresh
 * request, runs InvalidatePages. That method resizes PageViewModels to the number of grid-sized
 * chunks, hands each page its slice and the shared commands, and restores the selected page. The
 * move and remove commands renumber OrderNumber on the affected metrics, flag them dirty and set
 * HasChanges, then reassign MetricModels so the pages are rebuilt. SaveState stores the selected
 * page index, which InvalidatePages consumes and clears on the next rebuild.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using Common.Analytics;
using Common.Attributes;
using Common.Infrastructure;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Interfaces;

using Core.Extensions;

using RealTime.DB.Models;
using RealTime.Enums;
using RealTime.Infrastructure.Extensions;
using RealTime.Managers;
using RealTime.Providers.Interfaces;
using RealTime.ViewModels.DrillDown2;
using RealTime.ViewModels.DrillDownBase;
using RealTime.ViewModels.EditMetrics;
using RealTime.ViewModels.Home.Master;

namespace RealTime.ViewModels.Home.Android
{
    [Home, Detail(typeof(HomeMasterViewModel)), AnalyticsPage("Home")]
    public class HomeViewModel : BaseHomeViewModel
    {
        /// <summary>
        /// One page view model per carousel page. InvalidatePages keeps at least one page here even
        /// when there are no metrics.
        /// </summary>
        public ObservableCollection<HomeFramePageViewModel> PageViewModels { get; private set; }
		
        private HomeFramePageViewModel _selectedPageModel;
        public HomeFramePageViewModel SelectedPageModel
        {
            get { return _selectedPageModel; }
            // The setter raises PropertyChanged on every assignment, even when the same page is
            // assigned again.
            set
            {
                _selectedPageModel = value;
                OnPropertyChanged(nameof(SelectedPageModel));
            }
        }

	    private ICommand _carouselNavigationCommand;
	    /// <summary>
	    /// The first page, created in the constructor, whose bottom-menu flag OnAppearing
	    /// refreshes. InvalidatePages only removes pages from the end and always keeps one, so this
	    /// page stays in PageViewModels.
	    /// </summary>
	    private readonly HomeFramePageViewModel _homeFramePageViewModel;

	      public HomeViewModel(INavigationService navigationService, IDialogService dialogService, ISettingsService settingsService, MetricManager metricManager, 
                                HierarchyManager hierarchyManager, ITabNavigationModelsProvider tabNavigationModelsProvider)
            : base(navigationService, dialogService, settingsService, metricManager, hierarchyManager, tabNavigationModelsProvider)
        {
            // Seeds the carousel with one empty page so the view has something to bind before any
            // metrics are assigned.
            _homeFramePageViewModel = new HomeFramePageViewModel {IsBottomMenuVisible = IsBottomMenuVisible};
            PageViewModels = new ObservableCollection<HomeFramePageViewModel> { _homeFramePageViewModel };
        }

        public override IList<HomeMetricModel> MetricModels
        {
            get { return base.MetricModels; }
            set
            {
                // Every assignment, including the reordered lists built by the move and remove
                // commands, rebuilds the pages.
                base.MetricModels = value;
                InvalidatePages();
            }
        }

        public override bool EditModeEnabled
        {
            get { return base.EditModeEnabled; }
            set
            {
                // Each page carries its own EditModeEnabled copy, so toggling edit mode pushes the
                // new value to every page through a rebuild.
                base.EditModeEnabled = value;
                InvalidatePages();
            }
        }

        public ICommand CarouselNavigationCommand
        {
            get
            {
                // Created once and cached. The argument is a bool: true moves one page to the
                // right and false one page to the left. Nothing happens at either end or when
                // there is only one page. Example: with three pages and the second selected, true
                // selects index 2, and a further true leaves it there.
                return _carouselNavigationCommand ?? (_carouselNavigationCommand = new ThreadSafeCommand(
                    args =>
                        {
                            var goRight = (bool)args;

                            if (PageViewModels != null && SelectedPageModel != null && PageViewModels.Count > 1)
                            {
                                var index = PageViewModels.IndexOf(SelectedPageModel);
                                if (goRight && index != PageViewModels.Count - 1)
                                {
                                    SelectedPageModel = PageViewModels[++index];
                                }

                                if (!goRight && index != 0)
                                {
                                    SelectedPageModel = PageViewModels[--index];
                                }
                            }
                        }, 1000));
            }
        }

        private ICommand _moveFrameCommand;
        public ICommand MoveFrameCommand
        {
            get
            {
                return _moveFrameCommand ?? (_moveFrameCommand = new ThreadSafeCommand(
                    args =>
                        {
                            // The FrameMoveArgs give the old and new OrderNumber of the dragged
                            // tile. List positions are used as order numbers below, so
                            // MetricModels is expected to be sorted with OrderNumber equal to
                            // index. The reassignment at the end keeps it sorted that way.
                            var moveArgs = args as FrameMoveArgs;

                            // The dragged tile is captured before the loops change order numbers,
                            // because a lookup by OrderNumber would no longer find it afterwards.
                            var movedMetric = MetricModels.First(item => item.OrderNumber == moveArgs.PositionMoved);

                            // Move Down
                            if (moveArgs.PositionInsert > moveArgs.PositionMoved)
                            {
                                // Moving down: each tile from the old position through the new one
                                // shifts up by one. Example: moving 1 to 3 turns 2 and 3 into 1
                                // and 2. The loop also touches the moved tile at index 1, but the
                                // line after the loop overwrites its number with 3.
                                for (int i = moveArgs.PositionMoved; i <= moveArgs.PositionInsert; i++)
                                {
                                    MetricModels[i].OrderNumber = MetricModels[i].OrderNumber - 1;
                                    MetricModels[i].IsDirty = true;
                                }

                                movedMetric.OrderNumber = moveArgs.PositionInsert;
                            }
                            else // Move Up
                            {
                                // Moving up: tiles from the new position up to, but not including,
                                // the old one shift down by one. Example: moving 3 to 1 turns 1
                                // and 2 into 2 and 3, and the moved tile takes 1.
                                for (int i = moveArgs.PositionInsert; i < moveArgs.PositionMoved; i++)
                                {
                                    MetricModels[i].OrderNumber = MetricModels[i].OrderNumber + 1;
                                    MetricModels[i].IsDirty = true;
                                }

                                movedMetric.OrderNumber = moveArgs.PositionInsert;
                            }

                            HasChanges = true;
                            // The dragged tile is marked dirty too. The reassignment below sorts
                            // by the new order numbers and, through the MetricModels setter,
                            // rebuilds the pages.
                            movedMetric.IsDirty = true;

                            // Force to rebuild pages

                            MetricModels = MetricModels.OrderBy(item => item.OrderNumber).ToList();
                        }, 1500));
            }
        }

	    public override ICommand RemoveMetricCommand
	    {
	        get
	        {
		        // Unlike the other commands this one is not cached, so every read returns a new
		        // command instance. The argument is the OrderNumber of the tile to delete.
		        return new ThreadSafeCommand(args =>
		                                     {
				                                     var index = (int)args;
				                                     var itemToRemove = MetricModels.First(item => item.OrderNumber == index);
				                                     // Works on a copy sorted by OrderNumber so that list
				                                     // position and order number line up for the
				                                     // renumbering below.
				                                     var list = MetricModels.OrderBy(item => item.OrderNumber).ToList();
				                                     list.Remove(itemToRemove);
			                                 
				                                     // Only tiles after the removed slot are renumbered
				                                     // and flagged dirty. Example: removing order 2 from
				                                     // 0 to 4 leaves 0, 1, 3, 4, which become 0, 1, 2, 3.
				                                     for (int i = index; i < list.Count; i++)
				                                     {
					                                     list[i].OrderNumber = i;
					                                     list[i].IsDirty = true;
				                                     }

				                                     // A metric slot has been freed, so the
				                                     // all-metrics-added flag is cleared.
				                                     AppSettings.Instance.IsAllMetricsAdded = false;
				                                     HasChanges = true;

				                                     // Assigning the new list goes through the
				                                     // MetricModels setter and rebuilds the pages.
				                                     MetricModels = list;
			                                     }, 300);
	        }
	    }

	    public override void OnAppearing()
	    {
		    base.OnAppearing();
		    // The bottom-menu flag may have changed while the page was hidden, so it is copied to
		    // the first page again.
		    _homeFramePageViewModel.IsBottomMenuVisible = IsBottomMenuVisible;
	    }

		public override BaseHomeViewModel.State SaveState()
		{
			// Stores the selected page's position so the next InvalidatePages can select it again.
			// IndexOf yields -1 when nothing is selected, and the range check there ignores that
			// value.
			CurrentPageIndex = PageViewModels.IndexOf(SelectedPageModel);
			return base.SaveState();
		}

        protected override void RefreshMetricsList()
        {
            InvalidatePages();
        }
		
        /// <summary>
        /// Brings PageViewModels into line with MetricModels and GridSize. It is called from the
        /// MetricModels and EditModeEnabled setters and from RefreshMetricsList.
        /// </summary>
        private void InvalidatePages()
        {
            var pagesCount = 0;

            // With no metrics, the carousel is cut back to a single page that holds no metrics,
            // rather than being emptied.
            if (MetricModels == null || MetricModels.Count == 0)
            {
                while (PageViewModels.Count > 1)
                {
                    PageViewModels.RemoveAt(PageViewModels.Count - 1);
                }

                if (PageViewModels.Count == 1)
                {
                    PageViewModels[0].MetricModels = null;
                }

                // Only reached if PageViewModels was already empty; the new page gets
                // PageOrderNumber 0.
                if (PageViewModels.Count == 0)
                {
                    PageViewModels.Add(
                        new HomeFramePageViewModel
                            {
                                PageOrderNumber = PageViewModels.Count,
                                IsBottomMenuVisible = IsBottomMenuVisible,
                                EditModeEnabled = EditModeEnabled
                            });
                }
            }
            else
            {
                // GridSize holds two dimensions, and their product is the tile count per page.
                // Example: a 2 by 3 grid gives 6 tiles, so 13 metrics need 13 / 6 = 2 full pages
                // plus 1 for the remainder, which makes 3 pages.
                var tilesInFrame = GridSize.Item1 * GridSize.Item2;
                pagesCount = (MetricModels.Count / tilesInFrame) + ((MetricModels.Count % tilesInFrame) == 0 ? 0 : 1);

                if (PageViewModels.Count > pagesCount)
                {
                    while (PageViewModels.Count > pagesCount)
                    {
                        var removedPage = PageViewModels[PageViewModels.Count - 1];
                        // Surplus pages are removed from the end, and each has its DisposeCommand
                        // run before removal.
                        removedPage.DisposeCommand.Execute(null);
                        PageViewModels.RemoveAt(PageViewModels.Count - 1);
                    }
                }
                else if (PageViewModels.Count < pagesCount)
                {
                    // New pages take the next PageOrderNumber, which matches their position in the
                    // collection.
                    while (PageViewModels.Count < pagesCount)
                    {
                        PageViewModels.Add(
                            new HomeFramePageViewModel
                                {
                                    PageOrderNumber = PageViewModels.Count,
                                    IsBottomMenuVisible = IsBottomMenuVisible,
                                    EditModeEnabled = EditModeEnabled
                                });
                    }
                }

                // Splits the metrics into consecutive runs of tilesInFrame. Each page takes the
                // run at its PageOrderNumber, or null if there is none.
                var chunked = MetricModels.Chunk(tilesInFrame).ToList();
                foreach (var pageModel in PageViewModels)
                {
                    pageModel.GridSize = GridSize;
                    pageModel.IsBottomMenuVisible = IsBottomMenuVisible;
                    pageModel.EditModeEnabled = EditModeEnabled;
                    pageModel.IsDetailedMode = IsDetailedMode;
                    pageModel.MetricModels = chunked.Count > pageModel.PageOrderNumber
                                                 ? chunked[pageModel.PageOrderNumber].ToList()
                                                 : null;
                }
            }

            // The shared commands are reassigned on every rebuild so that newly added pages also
            // receive them.
            foreach (var pageModel in PageViewModels)
            {
                pageModel.MoveCommand = MoveFrameCommand;
                pageModel.TapCommand = TapMetricCommand;
                pageModel.AddCommand = AddMetricCommand;
                pageModel.DeleteCommand = RemoveMetricCommand;
                pageModel.ChangeColorCommand = ChangeColorCommand;
                pageModel.LongPressCommand = LongPressMetricCommand;
            }

            // Set after metrics are added in the edit screen, so the carousel jumps to the last
            // page once. In the no-metrics case pagesCount is still 0, which gives -1, and the
            // check below skips it.
            if (AppSettings.Instance.IsMoveToLastPage)
            {
                CurrentPageIndex = pagesCount - 1;
                AppSettings.Instance.IsMoveToLastPage = false;
            }
	   
            // Applies a pending page index from SaveState or the last-page jump, then clears it so
            // later rebuilds keep the current selection. A null or out-of-range index leaves the
            // selection untouched.
            if(CurrentPageIndex != null && CurrentPageIndex >= 0 && CurrentPageIndex < PageViewModels?.Count)
            {
                SelectedPageModel = PageViewModels.ElementAt(CurrentPageIndex.Value);
                CurrentPageIndex = null;
            }
        }
    }
}
