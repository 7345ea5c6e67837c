/*
 * Video view holding a bindable file name, a full-screen flag and Play, Pause, Stop and
 * BackToNormalSize delegates. Only FileName is bindable, and the delegates are plain properties
 * that stay null until assigned.
 */
using System;

using Xamarin.Forms;
using Common.Helpers;

namespace Common.UI.CustomControls
{
	public class VideoPlayer : View
	{
		public static readonly BindableProperty FileNameProperty = BindingHelper.Create<VideoPlayer, string>(nameof(FileName));
		public string FileName
		{
			get => (string)GetValue(FileNameProperty);
			set => SetValue(FileNameProperty, value);
		}
		public Action Play { get; set; }

		public Action Pause { get; set; }

		public Action Stop { get; set; }

		public Action BackToNormalSize { get; set; }
		public bool IsFullScreen { get; set; }
	}
}
