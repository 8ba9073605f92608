/*
 * Lists the three outcomes of a division change: unchanged, advanced or dropped.
 */
namespace TelteZo.CoreObjects.Divisioning
{
    public enum DivisionChangingStatus
    {
        Unchanged,
        Advanced,
        Dropped
    }
}
