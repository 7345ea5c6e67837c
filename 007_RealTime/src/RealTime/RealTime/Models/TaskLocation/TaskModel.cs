/*
 * A task row that, besides its text and due date, decides whether to show shortcuts into a counter
 * app and a reconciler app. Each decision compares the task name, and for reviews the description,
 * with fixed strings. Each also needs an access flag and needs the task's FranchiseId to equal the
 * one in the global BaseAppSettings. The commands behind the shortcuts are assigned from outside.
 */
using System;
using System.Windows.Input;
using Common.Helpers;
using Common.Infrastructure;
using Common.Infrastructure.AppState;
using RealTime.Enums;

namespace RealTime.Models.TaskLocation
{
    public class TaskModel
    {
        #region Consts
        
        /// <summary>
        /// Task names and descriptions must match these strings exactly, including case.
        /// </summary>
        private const string InventoryCountTaskType = "Inventory Count";
        private const string InventoryReviewTaskType = "Inventory Review";
        private const string VendorOrderReceiveTaskType = "Vendor Order Receive";
        private const string VendorOrderNeedToOrderTaskType = "Vendor Order - Need to Order";
        
        private const string FinalForPostInventoryType = "Final for Post";

        #endregion
        #region Properties

        public string TaskName { get; set; }

        public string TaskDescription { get; set; }

        public DateTime? DueDate { get; set; }

        public bool DisplayDueTime { get; set; }
        
        public long FranchiseId { get; set; }

        public long? ExtraTaskDetailId { get; set; }
        public DateTime? ExtraTaskDetailDate { get; set; }
        
        public long? VendorId { get; set; }
        public long? TaskId { get; set; }

        #region Counter App

        public bool IsCounterAppAccessible { get; set; }

        /// <summary>
        /// The ?: takes the whole || expression as its condition. The label shows for a count task,
        /// or for a review described as Final for Post, and then only with access and a matching
        /// franchise; for example, a review with any other description gives false.
        /// </summary>
        public bool IsCounterAppLabelVisible => TaskName == InventoryCountTaskType ||
            ( TaskName == InventoryReviewTaskType && TaskDescription == FinalForPostInventoryType)  
            ? IsCounterAppAccessible && BaseAppSettings.Instance.FranchiseId == FranchiseId : false;

        #endregion

        #region Reconciler App

        public bool IsReconcilerAppAccessible { get; set; }
        public bool IsCreateVOAvailable { get; set; }
        
        public bool IsReconcilerAppLabelVisible => ReconcilerActionType != ReconcilerAction.None;
        
        #endregion

        #endregion

        #region Commands

        public ICommand OpenCounterCommand { get; set; }

        public ICommand OpenReconcilerCommand { get; set; }

        #endregion

        /// <summary>
        /// Checks access and franchise first. A receive task gives ReconcileVO; a need-to-order
        /// task gives CreateVO only when both the task and ImpactPreferencesHelper allow creating.
        /// Everything else gives None, which hides the label.
        /// </summary>
        public ReconcilerAction ReconcilerActionType  
        {
            get
            {
                if (IsReconcilerAppAccessible && BaseAppSettings.Instance.FranchiseId == FranchiseId)
                {
                    if (TaskName == VendorOrderReceiveTaskType)
                    {
                        return ReconcilerAction.ReconcileVO;
                    }

                    if (TaskName == VendorOrderNeedToOrderTaskType && IsCreateVOAvailable &&
                        ImpactPreferencesHelper.IsNavigationInCreateVOAvailable)
                    {
                        return ReconcilerAction.CreateVO;
                    }
                }
                
                return ReconcilerAction.None;
            }
        }
    }
}
