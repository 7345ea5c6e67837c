/*
 * The label is the barcode format, and GetProperties also includes BarcodeFormat because its
 * public getter is serialized.
 */
namespace Common.Analytics
{
    public class ScanEvent : AnalyticsEvent
    {
        public string BarcodeFormat { get; }

        public ScanEvent(string barcodeFormat) : base("Scan")
        {
            BarcodeFormat = barcodeFormat;
        }

        public override string GetLabelText() => BarcodeFormat;
    }
}
