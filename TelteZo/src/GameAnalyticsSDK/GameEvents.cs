/*
 * Analytics enums for gender, resource flow, progression status and error severity; in all four,
 * Undefined is explicitly 0, so a default value means undefined.
 */
namespace GameAnalyticsSDK
{
    public enum GAGender
    {
        Undefined = 0,
        male,
        female
    }

    public enum GAResourceFlowType
    {
        Undefined = 0,
        Source,
        Sink,
    }

    public enum GAProgressionStatus
    {
        Undefined = 0,
        Start,
        Complete,
        Fail
    }

    public enum GAErrorSeverity
    {
        Undefined = 0,
        Debug,
        Info,
        Warning,
        Error,
        Critical
    }
}
