/*
 * Turns due-date strings into DateTime values and maps error codes to a title and message pair for
 * display. Both date parsers read the string as US English, so month comes before day, and they
 * return the default DateTime instead of throwing when parsing fails. The second overload also
 * adds the opening time set for the due date's weekday. Error codes that match neither constant
 * keep the generic error title and a null message.
 */
using System;
using System.Globalization;
using RealTime.Api.Models;

namespace RealTime.Helpers
{
    public static class TaskHelper
    {
        private const string VendorNoLongerEligible = "VENDOR_NO_LONGER_ELIGIBLE";
        private const string VendorOrderAlreadyOrdered = "VENDOR_ORDER_ALREADY_ORDERED";

        public static DateTime GetTaskDueDate(string dueDate)
        {
            try
            {
                var dateTimeFormat = new CultureInfo("en-US").DateTimeFormat;
                // A null string is not caught by the FormatException handler and throws
                // ArgumentNullException.
                return DateTime.Parse(dueDate, dateTimeFormat);
            }
            catch (FormatException)
            {
            }

            // Reached only after a FormatException; the default value (midnight, January 1 of year
            // 1) marks an unparsable date.
            return new DateTime();
        }

        public static DateTime GetTaskDueDate(TasksLocationLaborApiModel date, string dueDate)
        {
            if (date == null)
            {
                throw new ArgumentNullException(nameof(date));
            }

            try
            {
                var dateTimeFormat = new CultureInfo("en-US").DateTimeFormat;
                var taskDueDate = DateTime.Parse(dueDate, dateTimeFormat);

                var availableTime = string.Empty;
                // All seven DayOfWeek values are handled, so availableTime is always replaced by
                // the model's string for that weekday, which may be null.
                switch (taskDueDate.DayOfWeek)
                {
                    case DayOfWeek.Monday:
                    {
                        availableTime = date.OpenTimeSetupMon;
                        break;
                    }
                    case DayOfWeek.Tuesday:
                    {
                        availableTime = date.OpenTimeSetupTue;
                        break;
                    }
                    case DayOfWeek.Wednesday:
                    {
                        availableTime = date.OpenTimeSetupWed;
                        break;
                    }
                    case DayOfWeek.Thursday:
                    {
                        availableTime = date.OpenTimeSetupThu;
                        break;
                    }
                    case DayOfWeek.Friday:
                    {
                        availableTime = date.OpenTimeSetupFri;
                        break;
                    }
                    case DayOfWeek.Saturday:
                    {
                        availableTime = date.OpenTimeSetupSat;
                        break;
                    }
                    case DayOfWeek.Sunday:
                    {
                        availableTime = date.OpenTimeSetupSun;
                        break;
                    }
                }

                // Example: a due date parsed as midnight plus "08:30" gives 08:30 that day, while
                // a due string that already holds 10:00 becomes 18:30.
                var availableTimespan = TimeSpan.Parse(availableTime, CultureInfo.InvariantCulture);
                return taskDueDate.AddTicks(availableTimespan.Ticks);
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {
            }
            catch (ArgumentNullException)
            {
            }

            // Any bad date or time text, an out-of-range time, or a null string or weekday time
            // ends here with the default value.
            return new DateTime();
        }

        public static (string title, string message) GetErrorMessage(string errorCode)
        {
            var title = Common.CommonResources.ErrorTitle;
            string message = null;

            // A null code matches no case and keeps the generic title with a null message.
            switch (errorCode)
            {
                case VendorOrderAlreadyOrdered:
                    title = MobileResources.OrderReconciledTitle;
                    message = MobileResources.OrderAlreadyCreatedMessage;
                    break;

                case VendorNoLongerEligible:
                    title = MobileResources.AlertTitle;
                    message = MobileResources.VendorNoLongerEligibleToReceiveOrderMessage;
                    break;
            }

            return (title, message);
        }
    }
}
