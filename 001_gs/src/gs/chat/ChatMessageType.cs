/*
 * Lists chat message tags numbered by position, so GIFT_ACCEPT, placed last, is 18; inserting
 * members earlier renumbers every later one.
 */
namespace gs.chat
{
    public enum ChatMessageType {
        DISCONNECT,
        TEXT,
        GIFT_REQUEST,
        GIFT_RECEIVE,
        SYSTEM,
        CLAN_REQUEST,
        CLAN_INVITE,
        CLAN_UNINVITE,
        CLAN_ACCEPT,
        CLAN_REJECT,
        CLAN_JOIN,
        CLAN_LEAVE,
        CLAN_KICK,
        CLAN_BAN,
        CLAN_UNBAN,
        CLAN_PROMOTE,
        CLAN_DEMOTE,
        CLAN_CREATE,
		GIFT_ACCEPT
    }
}
