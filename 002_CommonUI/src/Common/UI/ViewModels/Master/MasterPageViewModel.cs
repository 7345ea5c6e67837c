using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.Analytics;
using Common.Attributes;
using Common.Helpers;
using Common.Infrastructure;
using Common.Infrastructure.Interfaces;
using Common.ViewModels;
using Core.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
#if !UNITTESTS
using Common.Infrastructure.AppState;
#else
using BaseAppSettings = Common.Infrastructure.AppState.BaseAppSettingsMock;
#endif

namespace Common.UI.ViewModels.Master
{
	[SuppressMessage("ReSharper", "MemberCanBeProtected.Global", Justification = "Should be publicly visible.")]
	public class MasterPageViewModel : BaseViewModel, IDetailPageHolder
	{
		private ICommand _selectLocationCommand;
		private ICommand _logOutCommand;
		private DetailPageViewModel _detailViewModel;
		private ObservableCollection<MasterOptionCellViewModel> _options;

		public MasterPageViewModel(INavigationService navigationService,
			IDialogService dialogService,
			IAppLinksProvider appLinksProvider,
			Interfaces.IReleaseNotesProvider releaseNotesProvider)
		{
			NavigationService = navigationService;
			DialogService = dialogService;
			AppLinksProvider = appLinksProvider;
			ReleaseNotesProvider = releaseNotesProvider;
		}

		protected Interfaces.IReleaseNotesProvider ReleaseNotesProvider { get; private set; }

		protected INavigationService NavigationService { get; private set; }

		protected IDialogService DialogService { get; private set; }

		protected IAppLinksProvider AppLinksProvider { get; private set; }

		public DetailPageViewModel DetailViewModel
		{
			get => _detailViewModel;
			set
			{
				if (SetProperty(ref _detailViewModel, value))
				{
					if (Options?.Any() != true)
					{
						PopulateData();
					}
				}
			}
		}

		public string UserName => BaseAppSettings.Instance.CurrentUser.Value;

		public virtual string TitleString => CommonResources.MasterPageTitle;

		public virtual string LocationName => BaseAppSettings.Instance.CurrentLocation.Value;

		public ICommand SelectLocationCommand
		{
			get => _selectLocationCommand;
			set
			{
				_selectLocationCommand = value;
				OnPropertyChanged(nameof(SelectLocationCommand));
			}
		}

		public ICommand CloseMasterCommand { get; set; }

		public virtual ObservableCollection<MasterOptionCellViewModel> Options
		{
			get => _options;
			set
			{
				_options = value;
				OnPropertyChanged(nameof(Options));
			}
		}

		public ICommand LogOutCommand
		{
			get => _logOutCommand;
			set
			{
				_logOutCommand = value;
				OnPropertyChanged(nameof(LogOutCommand));
			}
		}

		public IList<FooterLinkViewModel> FooterLinks { get; private set; }

		public void PopulateData()
		{
			OnPropertyChanged(nameof(LocationName));
			var options = new List<MasterOptionCellViewModel>(CreateMenuOptions());
			if (ReleaseNotesProvider.ReleaseNotesExist)
			{
				options.Add(new MasterOptionCellViewModel(DialogService, NavigationService)
				{
					Text = Resources.ReleaseNotesMenuItem,
					IsSubMenu = true,
					IsSeparatorVisible = false,
					Command = new ThreadSafeCommand(async () =>
						await NavigationService.PushByAttributeAsync<ReleaseNotesAttribute>().ConfigureAwait(false),
						300, false)
				});
			}

			Options = new ObservableCollection<MasterOptionCellViewModel>(options);
			UpdateFooterLinks();
		}

		protected virtual IEnumerable<MasterOptionCellViewModel> CreateMenuOptions() => Enumerable.Empty<MasterOptionCellViewModel>();

		protected async void ChangePage<TViewModel>(object tappedOption)
			where TViewModel : BasePageViewModel
		{
			await NavigationService.PushAsync<TViewModel>().ConfigureAwait(false);
			SelectOption(tappedOption);
		}

		protected async void ChangePage<TViewModel, TNavigationData>(object tappedOption, TNavigationData navigationData)
			where TViewModel : BasePageViewModel
			where TNavigationData : class
		{
			await NavigationService.PushAsync<TViewModel, TNavigationData>(navigationData).ConfigureAwait(false);
			SelectOption(tappedOption);
		}

		protected void SelectOption(object tappedOption) => Options?.ForEach(item => item.IsSelected = item == tappedOption);

		private void UpdateFooterLinks()
		{
			FooterLinks = new List<FooterLinkViewModel>();

			var conditionsLink = AppLinksProvider.ConditionsOfUseLink;
			var privacyLink = AppLinksProvider.PrivacyNoticeLink;

			if (!string.IsNullOrWhiteSpace(conditionsLink))
			{
				FooterLinks.Add(new FooterLinkViewModel(DialogService)
				{
					Title = Resources.ConditionsOfUse,
					Url = conditionsLink
				});
			}

			if (!string.IsNullOrWhiteSpace(privacyLink))
			{
				FooterLinks.Add(new FooterLinkViewModel(DialogService)
				{
					Title = Resources.PrivacyNotice,
					Url = privacyLink
				});
			}

			OnPropertyChanged(nameof(FooterLinks));
		}

		[SuppressMessage("ReSharper", "MemberCanBeProtected.Global", Justification = "Should be visible for other classes.")]
		public class FooterLinkViewModel : BaseViewModel
		{
			private readonly IDialogService _dialogService;

			public FooterLinkViewModel(IDialogService dialogService)
			{
				_dialogService = dialogService;

				Command = new ThreadSafeCommand(
					async () =>
					{
						try
						{
							DependencyService.Resolve<IDeviceInfo>().OpenUri(new Uri(Url));
						}
						catch (Exception)
						{
							await _dialogService
								.DisplayAlert(Resources.AlertTitle, Resources.CannotOpenThePage, CommonResources.OkButton)
								.ConfigureAwait(false);
						}
					});
			}

			public string Title { get; set; }

			public string Url { get; set; }

			public ICommand Command { get; }
		}
	}
}
