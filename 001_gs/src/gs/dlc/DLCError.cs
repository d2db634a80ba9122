/*
 * Error codes run from -1 down to -13, so none equals 0, the enum default value.
 */
namespace gs.dlc {
	public enum DLCError {
		GENERAL_ERROR = -1,
		ALREADY_STARTED_ERROR = -2,
		CONFIG_ERROR = -3,
		METADATA_ERROR = -4,
		MANIFEST_MISSING_ERROR = -5,
		MANIFEST_IO_ERROR = -6,
		MANIFEST_JSON_ERROR = -7,
		NO_SPACE_ERROR = -8,
		NO_CONTEXT_ERROR = -9,
		NO_WIFI_ERROR = -10,
		NOT_STARTED_ERROR = -11,
		CONNECTION_ERROR = -12,
		TIMEOUT_ERROR = -13
	}
}
