/*
 * Outcomes a connection can report. Members take implicit values from 0, so inserting one
 * renumbers all later members.
 */
namespace Network
{
    /// <summary>
    /// コネクションの結果通知列挙
    /// </summary>
    public enum ConnectionResult
    {
        None,

        Success,

        Retry,

        RetryOrCancel,

        Title,

        Maintenance,

        ForceUpdate,

        IgnoreError,

        Cancel,

        Ban,
    }
}
