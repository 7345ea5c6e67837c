/*
 * Holds four string time values for each weekday, Monday through Sunday: OpenTimeSetup, OpenTime,
 * CloseTime and CloseTimeCleanup. The values stay strings, so any parsing or format checks fall to
 * the code that reads them. The four fields appear in the same order for every day, so the day
 * suffix is the only difference between matching fields.
 */
namespace RealTime.Api.Models
{
	public class TasksLocationLaborApiModel
	{
		public string OpenTimeSetupMon { get; set; }
		public string OpenTimeMon { get; set; }
		public string CloseTimeMon { get; set; }
		public string CloseTimeCleanupMon { get; set; }
		public string OpenTimeSetupTue { get; set; }
		public string OpenTimeTue { get; set; }
		public string CloseTimeTue { get; set; }
		public string CloseTimeCleanupTue { get; set; }
		public string OpenTimeSetupWed { get; set; }
		public string OpenTimeWed { get; set; }
		public string CloseTimeWed { get; set; }
		public string CloseTimeCleanupWed { get; set; }
		public string OpenTimeSetupThu { get; set; }
		public string OpenTimeThu { get; set; }
		public string CloseTimeThu { get; set; }
		public string CloseTimeCleanupThu { get; set; }
		public string OpenTimeSetupFri { get; set; }
		public string OpenTimeFri { get; set; }
		public string CloseTimeFri { get; set; }
		public string CloseTimeCleanupFri { get; set; }
		public string OpenTimeSetupSat { get; set; }
		public string OpenTimeSat { get; set; }
		public string CloseTimeSat { get; set; }
		public string CloseTimeCleanupSat { get; set; }
		public string OpenTimeSetupSun { get; set; }
		public string OpenTimeSun { get; set; }
		public string CloseTimeSun { get; set; }
		public string CloseTimeCleanupSun { get; set; }
	}
}
