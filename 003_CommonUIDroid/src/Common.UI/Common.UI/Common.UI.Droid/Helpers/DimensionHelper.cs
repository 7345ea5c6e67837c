/*
 * Converts between dp, sp and physical pixels for Android views using a context's display metrics,
 * defaulting to the application context. Conversions from dp and sp go through
 * TypedValue.ApplyDimension, while pixel-to-dp divides by the display density.
 */
using System;
using Android.App;
using Android.Content;
using Android.Util;
using Xamarin.Forms;
using Application = Android.App.Application;

namespace Common.UI.Droid.Helpers
{
    public static class DimensionHelper
    {
        public static int DpToPx(this float dp)
        {
            return DpToPx(dp, Application.Context);
        }
        
        public static int DpToPx(this float dp, Context context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            
            var px = TypedValue.ApplyDimension(ComplexUnitType.Dip, dp, context.Resources.DisplayMetrics);
            
            // Convert.ToInt32 rounds to the nearest integer, with ties going to the even value.
            // For example, 10.5 dp at density 1.5 is 15.75 px, which becomes 16.
            return Convert.ToInt32(px);
        }

        public static int DpToPx(this double dp)
        {
            return DpToPx((float)dp);
        }

        public static float PxToDp(int px)
        {
            return PxToDp(px, Application.Context);
        }

        public static float PxToDp(int px, Context context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // At density 2.75, 110 px gives 40 dp.
            var dp = px / context.Resources.DisplayMetrics.Density;

            return dp;
        }
        
        public static float SpToPx(float sp)
        {
            return SpToPx(sp, Application.Context);
        }
        
        public static float SpToPx(float sp, Context context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            
            var px = TypedValue.ApplyDimension(ComplexUnitType.Sp, sp, context.Resources.DisplayMetrics);
            
            return px;
        }

        /// <summary>
        /// Each side is cast to int before conversion, so fractions are dropped. For example, 1.5
        /// dp at density 2 becomes 2 px, not 3.
        /// </summary>
        public static Thickness DpToPx(this Thickness thickness)
        {
            return new Thickness(
                DpToPx((int)thickness.Left), 
                DpToPx((int)thickness.Top), 
                DpToPx((int)thickness.Right),
                DpToPx((int)thickness.Bottom));
        }
    }
}
