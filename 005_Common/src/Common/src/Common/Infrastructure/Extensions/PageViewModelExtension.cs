/*
 * Reads the analytics page name from the AnalyticsPageAttribute on a view model's runtime type, or
 * on a given type; the result is null when the attribute is absent.
 */
using System;
using System.Reflection;
using Common.Analytics;
using Common.ViewModels;

namespace Common.Infrastructure.Extensions
{
	public static class PageViewModelExtension
	{
		public static string GetPageName<TViewModel>(this TViewModel viewModel) where TViewModel : BasePageViewModel
		{
			if (viewModel is null)
			{
				throw new ArgumentNullException(nameof(viewModel));
			}

			return viewModel.GetType().GetCustomAttribute<AnalyticsPageAttribute>()?.Name;
		}

		public static string GetPageName(this Type viewModelType) => viewModelType.GetCustomAttribute<AnalyticsPageAttribute>()?.Name;
	}
}
