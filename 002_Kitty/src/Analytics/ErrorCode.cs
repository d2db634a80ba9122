/*
 * Error kinds, from lost connections and maintenance to timeouts, file load failures and requested
 * full updates.
 */
namespace Kitty.Analytics
{
    public enum ErrorCode
    {
        NoGameServerConnection,
        StateBranchingException,
        UnknownError,
        GenericError,
        NoInternetConnection,
        MissingRequiredAssets,
        UnderMaintenance,
        FileLoadFailure,
        RequestTimeout,
        FullUpdateRequested
    }
}
