/*
 * Declares clan enums numbered from 0 by position, so UNKNOWN, Public, Leader, NotAssigned and
 * Private are each type's default value.
 */
namespace gs.clan {
	public enum ClanErrorCode {
		UNKNOWN,
		NOT_CONNECTED,
		ALREADY_CONNECTED,
		NOT_AUTHORIZED,
		NOT_ALLOWED,
		NOT_REQUESTED,
		ALREADY_REQUESTED,
		NOT_INVITED,
		ALREADY_INVITED,
		NOT_BANNED,
		ALREADY_BANNED,
		INVALID_JOIN_PERMISSION,
		CLAN_FULL,
		NOT_FOUND,
		INVALID_ID,
		ALREADY_IN_CLAN
	}

	public enum JoinPermission {
		Public,
		Protected,
		Private,
		None
	}

	public enum Rank {
		Leader,
		Master,
		Admin,
		Member,
		Recruit
	}

	public enum Region {
		NotAssigned,
		NorthAmerica,
		SouthAmerica,
		Europe,
		Africa,
		Asia,
		Oceania
	}

	public enum Visibility {
		Private,
		Public
	}
}
