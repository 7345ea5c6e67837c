/*
 * Extension methods that set a DatePickerDialog's minimum or maximum date. Android's DatePicker
 * takes these as milliseconds since the Unix epoch in UTC, so local times are shifted by their UTC
 * offset first. A null dialog is ignored.
 */
using System;
using Android.App;

namespace RealTime.Droid.Views
{
    public static class DatePickerDialogExtension
    {
        private static readonly DateTime OriginDate = new DateTime(1970, 1, 1);

        public static void SetMinDate(this DatePickerDialog pickerDlg, DateTime dt)
        {
            if (pickerDlg != null)
                pickerDlg.DatePicker.MinDate = (long) (dt.ToUniversalTime() - OriginDate).TotalMilliseconds;
        }

        public static void SetMaxDate(this DatePickerDialog pickerDlg, DateTime dt)
        {
            if (pickerDlg != null)
                pickerDlg.DatePicker.MaxDate = (long) (dt.ToUniversalTime() - OriginDate).TotalMilliseconds;
        }
    }
}
