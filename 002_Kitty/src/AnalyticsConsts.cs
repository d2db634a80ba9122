/*
 * Holds analytics strings as const fields in nested static classes: action and category labels,
 * snake_case data keys, network and social-reference codes, hook names, fallback texts, load item
 * ids and currency names. Being const, each value is copied into the code that uses it at compile
 * time, so a changed value only reaches other assemblies once they are rebuilt. Casing, spacing
 * and wording vary from group to group, and several values differ from their constant names, so
 * reuse the constant rather than retyping its text.
 */
namespace Kitty
{
    /// <summary>
    /// Has only nested classes and no members of its own; reference a value as
    /// AnalyticsConsts.Group.NAME.
    /// </summary>
    public static class AnalyticsConsts
    {
        /// <summary>
        /// Action labels are readable phrases with mixed capitalisation, such as 'Debug Add' beside
        /// 'Sell' and 'Url Click'.
        /// </summary>
        public static class Actions
        {
            public const string ADD = "Add";
            public const string COLLECT = "Collect";
            public const string DEBUG_ADD = "Debug Add";
            public const string FB_CONNECT = "FB connect";
            public const string FEATURE_UNLOCK = "Feature unlock";
            public const string HURRY = "Hurry";
            /// <summary>
            /// 'INVALID ACTION', Defaults.DEFAULT_ACTION ('Unknown action') and Categories.INVALID
            /// ('INVALID CATEGORY') are three separate strings, so none can stand in for another.
            /// </summary>
            public const string INVALID = "INVALID ACTION";
            public const string MISSING_COINS = "Missing coins";
            public const string MISSING_RESOURCE = "Missing resource";
            public const string ORDER_COMPLETION = "Order completion";
            public const string PURCHASE = "Purchase";
            /// <summary>
            /// There are two 'Received' actions: one from a quest and one from a gift.
            /// </summary>
            public const string RECEIVED_FROM_QUEST = "Received from quest";
            public const string RECEIVED_GIFT = "Received gift";
            public const string SELL = "Sell";
            public const string STARTING_BALANCE = "Starting balance";
            /// <summary>
            /// The two storage actions differ in case: 'Store in building storage' but 'Store In
            /// Inventory'.
            /// </summary>
            public const string STORE_IN_BUILDING_STORAGE = "Store in building storage";
            public const string STORE_IN_INVENTORY = "Store In Inventory";
            /// <summary>
            /// The name says COMPLETE but the text is 'Tier completion', matching the form of
            /// ORDER_COMPLETION's 'Order completion'.
            /// </summary>
            public const string TIER_COMPLETE = "Tier completion";
            /// <summary>
            /// Train and truck cooldowns are separate actions.
            /// </summary>
            public const string TRAIN_COOLDOWN = "Train cooldown";
            public const string TRUCK_COOLDOWN = "Truck cooldown";
            public const string URL_CLICK = "Url Click";
            public const string USE = "Use";
            /// <summary>
            /// USED_FISHING_TOOL follows USE; 'Use' and 'Used fishing tool' are separate labels.
            /// </summary>
            public const string USED_FISHING_TOOL = "Used fishing tool";
            /// <summary>
            /// HELP follows the alphabetical run of the other action names.
            /// </summary>
            public const string HELP = "Help";
        }

        /// <summary>
        /// Categories are mostly capitalised words, yet FARM, TRAIN and TIMED_ORDER are lower case,
        /// and the last two run words together with no spaces.
        /// </summary>
        public static class Categories
        {
            /// <summary>
            /// UNKNOWN_CATEGORY ('unknown'), Defaults.DEFAULT_CATEGORY ('Unknown category') and
            /// INVALID ('INVALID CATEGORY') are three distinct texts.
            /// </summary>
            public const string UNKNOWN_CATEGORY = "unknown";

            public const string ACHIEVEMENT = "Achievement";
            public const string BAITSHOP = "Baitshop";
            public const string BONUS = "Bonus";
            public const string BUILDING_SHOP = "Building shop";
            /// <summary>
            /// BUILDING_STORAGE is 'Building Storage' with a capital S, while STORAGE alone is
            /// 'Storage'.
            /// </summary>
            public const string BUILDING_STORAGE = "Building Storage";
            public const string CRM = "CRM";
            public const string DEBRIS = "Debris";
            public const string DEBUG_CONSOLE = "Debug Console";
            /// <summary>
            /// The text is shorter than the name: DECORATION stores 'Deco'.
            /// </summary>
            public const string DECORATION = "Deco";
            /// <summary>
            /// 'farm' is lower case while FARM_PLOT is 'Farm plot', so the two differ by more than
            /// a suffix.
            /// </summary>
            public const string FARM = "farm";
            public const string FARM_PLOT = "Farm plot";
            public const string FEEDING = "Feeding";
            public const string FISHING = "Fishing";
            public const string FLOW = "FLOW";
            public const string GIFT = "Gift";
            public const string GUILDS = "Guilds";
            public const string IAP = "IAP";
            public const string INVALID = "INVALID CATEGORY";
            public const string INVENTORY = "Inventory";
            public const string LAND_EXPAND = "Land expand";
            /// <summary>
            /// Same name as Hooks.LEVEL_UP but different text: 'Level up' here, 'LEVEL_UP' there,
            /// so qualify it with its class.
            /// </summary>
            public const string LEVEL_UP = "Level up";
            /// <summary>
            /// LOCK_BOX splits the words in its name, but the text is one word, 'Lockbox'.
            /// </summary>
            public const string LOCK_BOX = "Lockbox";
            public const string LOOT = "Loot";
            public const string MARKET = "Market";
            public const string MILL = "Mill";
            public const string QUEST = "Quest";
            public const string SUPPORT = "Support";
            public const string STORAGE = "Storage";
            public const string TRAIN = "trainstation";
            public const string TREE = "Tree";
            /// <summary>
            /// The value joins three words: 'timedorderbuilding'.
            /// </summary>
            public const string TIMED_ORDER = "timedorderbuilding";
            public const string REWARDED_VIDEO = "Rewarded video";
            public const string KITTEN = "Kitten";
        }

        /// <summary>
        /// Data keys are lower-case snake_case, and several differ from their names, so search by
        /// value when tracing a key.
        /// </summary>
        public static class DataTypes
        {
            public const string ACTION = "action";
            public const string ACTION_ID = "action_id";
            public const string ADVERTISER_ID = "advertiser_id";
            public const string APPLICATION_CD = "application_cd";
            public const string BACKEND_ID = "backend_id";
            public const string BUNDLE_ID = "bundle_id";
            public const string CATEGORY = "category";
            public const string CLICK_CD = "click_cd";
            public const string COMP_RATE = "comp_rate";
            public const string CONNECTION_TYPE = "connection_type";
            /// <summary>
            /// Shares the text 'amount' with ITEM_AMOUNT, so these two constants name one key.
            /// </summary>
            public const string CURRENCY_AMOUNT = "amount";
            public const string CURRENCY_CD = "currency_cd";
            public const string ERROR_CD = "error_cd";
            public const string ERROR_DESC = "error_desc";
            public const string EVENT_ID = "event_id";
            public const string FACEBOOK_ID = "facebook_id";
            /// <summary>
            /// The GAME_BALANCE keys drop that prefix; the values are jitem_bal and jsize.
            /// </summary>
            public const string GAME_BALANCE_JITEM_BAL = "jitem_bal";
            public const string GAME_BALANCE_JSIZE = "jsize";
            /// <summary>
            /// GAME_STATS keys: the average frame rate is plain 'fps' beside 'min_fps', and memory
            /// and disk each have a plain key and a total key.
            /// </summary>
            public const string GAME_STATS_AVG_FPS = "fps";
            public const string GAME_STATS_DISK = "disk";
            public const string GAME_STATS_MAX_MEM = "max_mem";
            public const string GAME_STATS_MEM = "mem";
            public const string GAME_STATS_MIN_FPS = "min_fps";
            public const string GAME_STATS_POSITION = "position";
            public const string GAME_STATS_TOTAL_DISK = "total_disk";
            public const string GAME_STATS_TOTAL_MEMORY = "total_memory";
            public const string GIFT_ID = "gift_id";
            public const string HELP_IND = "help_ind";
            /// <summary>
            /// Same text as CURRENCY_AMOUNT.
            /// </summary>
            public const string ITEM_AMOUNT = "amount";
            public const string ITEM_BALANCE = "item_bal";
            public const string ITEM_ID = "item_id";
            /// <summary>
            /// ITEM_QUANTITY is item_qty, while ITEM_AMOUNT is the bare 'amount'.
            /// </summary>
            public const string ITEM_QUANTITY = "item_qty";
            public const string ITEM_SKU = "item_sku";
            public const string ITEM_TYPE = "item_type";
            public const string LANGUAGE = "language";
            public const string LAST_INVITE_REQUEST_ID = "last_invite_request_id";
            public const string LEVEL_CD = "level_cd";
            public const string LOC = "loc";
            public const string MISSION_CD = "mission_id";
            /// <summary>
            /// The name ends in CD, but the key is mission_id.
            /// </summary>
            public const string NETWORK_ID = "network_id";
            public const string OUTPUT_RESOURCE_ID = "output_resource_id";
            public const string POPUP_CD = "popup_cd";
            /// <summary>
            /// PREMIUM_BALANCE is hc_bal and SOFT_BALANCE below is sc_bal; neither name appears in
            /// its key.
            /// </summary>
            public const string PREMIUM_BALANCE = "hc_bal";
            public const string PRIVACY = "privacy";
            public const string QUEST_ID = "quest_id";
            public const string RANK = "rank";
            public const string RECIPIENT_ID = "recipient_id";
            public const string REQUEST_ID = "request_id";
            public const string RESULT_TYPE = "result_type";
            public const string SENDER_ID = "sender_id";
            public const string SESSION_TYPE = "session_type";
            public const string SOCIAL_REF = "social_ref";
            public const string SOFT_BALANCE = "sc_bal";
            public const string SRC = "src";
            public const string STORE_TRANSACTION_ID = "store_transaction_id";
            public const string SUB_EVENT_ID = "sub_event_id";
            public const string TARGET_ID = "target_id";
            public const string TASK_ASSIG_QTY = "task_assig_qty";
            public const string TASK_ID = "task_id";
            public const string TASK_REQ_QTY = "task_req_qty";
            public const string TEAM_DESC = "team_desc";
            public const string TEAM_ID = "team_id";
            public const string TEAM_MIN_LEVEL = "team_min_level";
            public const string TEAM_NAME = "team_name";
            public const string TOKEN_ID = "token_id";
            public const string TOT_TIME = "tot_time";
            public const string TYPE_ID = "type_id";
            public const string USER_BIRTH_DATE = "user_birth_date";
            public const string USER_EMAIL = "user_email";
            public const string USER_GENDER = "user_gender";
            public const string USER_NAME = "user_name";
            /// <summary>
            /// XP_CD stores the key sub_level_cd, which contains neither XP nor the constant's
            /// name.
            /// </summary>
            public const string XP_CD = "sub_level_cd";

            /// <summary>
            /// The three QUEST_COMMAND keys use a cmd_ prefix rather than quest_.
            /// </summary>
            public const string QUEST_COMMAND_ID = "cmd_id";
            public const string QUEST_COMMAND_INDEX = "cmd_index";
            public const string QUEST_COMMAND_PHASE = "cmd_phase";

            /// <summary>
            /// GROUP_ID and TEST_ID stand apart from the main list, each in its own block.
            /// </summary>
            public const string GROUP_ID = "group_id";

            public const string TEST_ID = "test_id";
        }

        /// <summary>
        /// Two-letter network codes; INTERNAL and FACEBOOK appear only in the constant names, not
        /// in the values.
        /// </summary>
        public static class NetworkType
        {
            public const string INTERNAL = "AM";
            public const string FACEBOOK = "FB";
        }

        /// <summary>
        /// Social reference codes use the same lower-case snake_case style as the data keys.
        /// </summary>
        public static class SocialRefs
        {
            public const string AUTO_CONNECT = "auto_connect";
            public const string DEBUG = "debug";
            public const string FB_INCENT_CONNECT = "fb_incent_connect";
            public const string SETTINGS_MENU = "settings_menu";
            public const string SOCIAL_HUB = "social_hub";
            public const string UNKNOWN_CRM = "unknown_crm";
        }

        /// <summary>
        /// Every hook value repeats its constant name exactly, in upper case, so the name and the
        /// text match for each hook.
        /// </summary>
        public static class Hooks
        {
            // High Level App Hooks
            public const string APP_ERROR = "APP_ERROR";                    // App critical error
            /// <summary>
            /// Start and end pairs appear for app init and item loading; for social connect, the
            /// pair is SOCIAL_CONNECT_START with plain SOCIAL_CONNECT.
            /// </summary>
            public const string APP_INIT_END = "APP_INIT_END";              // App initialization ends (switch between LOAD and REGISTER mode)
            public const string APP_INIT_START = "APP_INIT_START";          // App initialization start (when the app has really started)
            public const string APP_ITEM_CLICKED = "APP_ITEM_CLICKED";      // User clicks an item (ex. AD banner)
            public const string APP_ITEM_SHOWED = "APP_ITEM_SHOWED";        // An item has showed up (ex. AD banner or message)
            public const string APP_ITEMLOAD_END = "APP_ITEMLOAD_END";      // State Machine ends the loading cycle of an item
            public const string APP_ITEMLOAD_START = "APP_ITEMLOAD_START";  // State Machine begins the loading cycle of an item
            public const string APP_POPUP_SHOWED = "APP_POPUP_SHOWED";      // A popu is shown
            public const string APP_POPUP_CLICKED = "APP_POPUP_CLICKED";    // User clicks on a popup button

            // High Level Game Hooks
            public const string GAME_BALANCE = "GAME_BALANCE";              // Get/loose coins, gems, product, buy things in game, buy additional slots
            public const string GAME_BONUS = "GAME_BONUS";                  // Bonus obtained for daily play, random bonus ecc.
            public const string GAME_ITEMBUY = "GAME_ITEMBUY";              // Buy a good in the market
            public const string GAME_ITEMSELL = "GAME_ITEMSELL";            // Sell a good in the market
            public const string GAME_POWERUP = "GAME_POWERUP";              // Harvest a good, upgrade a tube, get collection or recovery xp, level up
            public const string GAME_STATS = "GAME_STATS";                  // Game statistics (FPS, Memory, etc.)
            public const string GAME_STOREBUY = "GAME_STOREBUY";            // Buy a good from App stores
            public const string GAME_TUTORIALSKIP = "GAME_TUTORIALSKIP";    // Skip tutorial
            public const string GAME_TUTORIALSTEP = "GAME_TUTORIALSTEP";    // Tutorial steps
            public const string LEVEL_UP = "LEVEL_UP";                      // Player in the game has leveled up
            public const string QUEST_COMPLETE = "QUEST_COMPLETE";          // A major quest has been completed
            public const string QUEST_START = "QUEST_START";                // A major quest has been started
            public const string SESSION_DATA = "SESSION_DATA";              // Session details, such as who's playing
            public const string SOCIAL_ASKGIFT = "SOCIAL_ASKGIFT";          // Someone has asked for a gift
            public const string SOCIAL_CLICK = "SOCIAL_CLICK";              // Player has clicked on a social promotion
            public const string SOCIAL_CONNECT = "SOCIAL_CONNECT";          // Player does a succesfull social connect
            public const string SOCIAL_CONNECT_START = "SOCIAL_CONNECT_START";  // Player tries to do a social connect
            public const string SOCIAL_SENDGIFT = "SOCIAL_SENDGIFT";        // A social friend has sent a gift
            public const string SOCIAL_RECEIVEGIFT = "SOCIAL_RECEIVEGIFT";  // A social friend has received a gift
            public const string TASK_START = "TASK_START";                  // A minor quest has been started
            public const string TASK_UPDATE = "TASK_UPDATE";                // A minor quest has been updated
            public const string TEAM_EVENT = "TEAM_EVENT";                  // Changed in the teams status (creation, upgrade, delete)
            public const string TEAM_MEMBER_EVENT = "TEAM_MEMBER_EVENT";    // Changed in the team member status (enter, leave, kicked, etc.)
            public const string TRANSACTION = "TRANSACTION";                // A transaciton has been completed

            public const string ABTEST_GROUP = "ABTEST_GROUP";              // A player has been assigned to a test group
        }

        /// <summary>
        /// A mixed group: two snake_case keys like the DataTypes entries and two readable labels
        /// like the Actions entries.
        /// </summary>
        public static class Others
        {
            /// <summary>
            /// Key for an event time as a Unix timestamp; the value shortens time to tm.
            /// </summary>
            public const string EVENT_UNIX_TIMESTAMP = "event_unix_tm";
            public const string STEP_NUM = "step_num";
            /// <summary>
            /// UPGRADE and CREATE_GUILD are readable labels, 'Upgrade' and 'Create guild'.
            /// </summary>
            public const string UPGRADE = "Upgrade";
            public const string CREATE_GUILD = "Create guild";
        }

        /// <summary>
        /// Fallback texts for action, category and item id, each starting with a capital 'Unknown',
        /// unlike Categories.UNKNOWN_CATEGORY, which is 'unknown'.
        /// </summary>
        public static class Defaults
        {
            public const string DEFAULT_ACTION = "Unknown action";
            public const string DEFAULT_CATEGORY = "Unknown category";
            public const string DEFAULT_ITEM_ID = "Unknown Item Id";
        }

        /// <summary>
        /// Short lower-case item ids, several shorter than their names: GS_INIT is 'gs',
        /// MANAGER_INIT is 'managers' and PLAYER_INIT is 'player'.
        /// </summary>
        public static class ItemLoadItemIds
        {
            public const string INTRO_VIDEO = "introvideo";
            public const string GS_INIT = "gs";
            public const string PLAYER_INIT = "player";
            public const string MANAGER_INIT = "managers";
            /// <summary>
            /// WORLD_STATE is plain 'world'; the other WORLD_ ids join their words without
            /// underscores, and WORLD_INIT_WORLD becomes 'initworld'.
            /// </summary>
            public const string WORLD_STATE = "world";
            public const string WORLD_ASSETS = "worldassets";
            public const string WORLD_QUEST = "worldquest";
            public const string WORLD_INIT_WORLD = "initworld";
            public const string WORLD_ON_INIT = "worldoninit";
        }

        /// <summary>
        /// Currency names, capitalised like the Actions labels.
        /// </summary>
        public static class Currencies
        {
            public const string COINS = "Coins";
            public const string GEMS = "Gems";
        }
    }
}
