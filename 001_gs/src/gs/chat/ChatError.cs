/*
 * Lists chat failure kinds; NONE is 0 and so the default.
 */
namespace gs.chat
{
    public enum ChatError {
        NONE,
        ERROR,
        HTTP_ERROR,
		IO_ERROR,
		SECURITY_ERROR,
		BAD_JSON,
		INTERNAL_ERROR,
		BAD_REQUEST,
		BAD_SESSION,
		UNKNOWN_SESSION,
		BAD_CLAN_OR_USER
    }
}
