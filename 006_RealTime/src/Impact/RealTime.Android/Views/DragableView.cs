using System;
using Android.Animation;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Common.Droid.Services;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Services;
using Core.Enums;
using Java.Lang;
using OxyPlot;
using OxyPlot.Xamarin.Android;
using RealTime.Droid.ServiceImplementations;
using RealTime.Infrastructure.Metrics.Models;
using RealTime.ViewModels.Home;
using Autofac;
using Color = Xamarin.Forms.Color;
using AMath = Java.Lang.Math;
using Orientation = Android.Widget.Orientation;

namespace RealTime.Droid.Views
{
    public enum DragableFrameState
    {
        RegularMode,
        EditMode,
        Dragged,
        Overlapped,
        AddItemMode,
        Hidden
    }
}
