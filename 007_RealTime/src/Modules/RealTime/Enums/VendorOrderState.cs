/*
 * The states GetOrderStateAsync can return for a vendor order; Ok is the zero value.
 */
namespace RealTime.Enums
{
    public enum VendorOrderState
    {
        Ok,

        Canceled,

        Reconciled,

        UndoEInvoice,

        Unavailable,

        Unknown
    }
}
