using System;

namespace Common.Enums
{
    /// <summary>
    ///  Permission types.
    /// </summary>
    [Flags]
    public enum PermissionTypes : long
    {
        Undefined = 0,

        /// <summary>
        ///  OBSOLETE
        /// </summary>
        I_Access = 1 << 0,

        /// <summary>
        ///  Access CUSTOMERS (and Mobile Impact)
        /// </summary>
        C_Access = 1 << 1,

        /// <summary>
        ///  Access REPORTS module
        /// </summary>
        R_Access = 1 << 2,

        /// <summary>
        ///  View and Create Purchase Requests
        /// </summary>
        R_PurchasingSubmit = 1 << 3,

        /// <summary>
        ///  View & Create Vendor Order
        /// </summary>
        R_DailyStoreTasksVendorOrder = 1 << 4,

        /// <summary>
        ///  Manage inventory counts (Counter)
        /// </summary>
        ManageCounts = 1 << 5,

        /// <summary>
        ///  Manage check reconciliations (Reconciler)
        /// </summary>
        ManageCheckReconciliations = 1 << 6,

        /// <summary>
        ///  Manage vendor orders: the View &amp; Create Vendor Order permission
        /// </summary>
        ManageVendorOrders = R_DailyStoreTasksVendorOrder,

        /// <summary>
        ///  Manage AP processed sales invoices
        /// </summary>
        ManageApProcessedSalesInvoices = 1 << 7
    }
}
