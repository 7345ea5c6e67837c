/*
 * Lists the reconciler choices: no action, reconcile a VO, or create a VO.
 */
namespace RealTime.Enums
{
    public enum ReconcilerAction
    {
        None = 0,

        ReconcileVO = 1,

        CreateVO = 2,
    }
}
