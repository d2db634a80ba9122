/*
 * Holds the string names of in-game events as const fields of one static class, grouped by feature
 * comments: placement and editing, buildings and the shop, production, farm plots and farming,
 * social hub, clans and clan competition, fishing, building cleaning, animator, focus, dev
 * console, kittens, timed orders and world setup. Most values repeat their constant name, but some
 * drop a suffix such as _EVENT or _PRESSED, so code that matches events by text must use the
 * value. Being const, each string is compiled into its users, so changing a value needs those
 * users rebuilt.
 */
using UnityEngine;

namespace Kitty.Events
{
    /// <summary>
    /// A single flat class in which the group comments are the only structure; names carry a
    /// feature prefix such as CLAN_COMP_, FISH_ or FARMING_ that marks their group.
    /// </summary>
    public static class EventTypes
    {
        /// <summary>
        /// Events listed before the first group heading cover action changes, camera zoom, debris,
        /// and the editing, position and rotation of placeables.
        /// </summary>
        public const string ACTION_CHANGED_EVENT = "ACTION_CHANGED_EVENT";
        public const string CAMERA_ZOOM_CHANGED = "CAMERA_ZOOM_CHANGED";
        public const string DEBRIS_CLEARED_EVENT = "DEBRIS_CLEARED_EVENT";
        /// <summary>
        /// Loot from debris has its own created and collected pair, separate from
        /// DEBRIS_CLEARED_EVENT.
        /// </summary>
        public const string DEBRIS_LOOT_COLLECTED_EVENT = "DEBRIS_LOOT_COLLECTED_EVENT";
        public const string DEBRIS_LOOT_CREATED_EVENT = "DEBRIS_LOOT_CREATED_EVENT";
        public const string EDIT_PLACEABLE_MENU_OPENED = "EDIT_PLACEABLE_MENU_OPENED";
        /// <summary>
        /// The debris building menu has separate opened and closed names.
        /// </summary>
        public const string DEBRIS_BUILDING_MENU_OPENED = "DEBRIS_BUILDING_MENU_OPENED";
        public const string DEBRIS_BUILDING_MENU_CLOSED = "DEBRIS_BUILDING_MENU_CLOSED";
        public const string PLACEABLE_POSITION_CHANGED = "PLACEABLE_POSITION_CHANGED";
        public const string WILL_CHANGE_ACTION_EVENT = "WILL_CHANGE_ACTION_EVENT";
        public const string PLACEABLE_ROTATED_EVENT = "PLACEABLE_ROTATED_EVENT";
        public const string SET_ACTION_HANDLE_INPUT_EVENT = "SET_ACTION_HANDLE_INPUT_EVENT";
		
		// Building Menus
		public const string BUILDING_CONSTRUCTED = "BUILDING_CONSTRUCTED";
		public const string BUILDING_READY_TO_UNWRAP = "BUILDING_READY_TO_UNWRAP";
		public const string BUILDING_MENU_ENABLED = "BUILDING_MENU_ENABLED";
        
        // Building Shop
        public const string BUILDING_PLACED_IN_WORLD = "BUILDING_PLACED_IN_WORLD";
        /// <summary>
        /// Building shop events cover a building being selected, placed, placed in an invalid
        /// location and repaired, plus the shop opening and closing.
        /// </summary>
        public const string BUILDING_PLACED_IN_INVALID_LOCATION = "BUILDING_PLACED_IN_INVALID_LOCATION";
        public const string BUILDING_SELECTED = "BUILDING_SELECTED";
        public const string BUILDING_REPAIRED = "BUILDING_REPAIRED";
		public const string PLACEABLE_SHOP_OPENED = "PLACEABLE_SHOP_OPENED";
        public const string PLACEABLE_SHOP_CLOSED = "PLACEABLE_SHOP_CLOSED";
        /// <summary>
        /// Drag events for shop items: started, released and canceled.
        /// </summary>
        public const string PLACEABLE_SHOP_ITEM_DRAG_STARTED = "PLACEABLE_SHOP_ITEM_DRAG_STARTED";
        public const string PLACEABLE_SHOP_ITEM_DRAG_RELEASED = "PLACEABLE_SHOP_ITEM_DRAG_RELEASED";
        public const string PLACEABLE_SHOP_ITEM_DRAGGED_IN_WORLD = "PLACEABLE_SHOP_ITEM_DRAGGED_IN_";
        public const string PLACEABLE_SHOP_ITEM_CANCELED = "PLACEABLE_SHOP_ITEM_CANCELED";

		// ProductionMenu
        public const string PRODUCTION_MENU_INITIALIZED = "PRODUCTION_MENU_QUEUE_INITIALIZED";
		/// <summary>
		/// With DRAG_BEGIN and the QUEUE_SUCCESS and QUEUE_FAILURE pair, these names follow the
		/// production menu queue; the INITIALIZED constant above stores the text
		/// PRODUCTION_MENU_QUEUE_INITIALIZED.
		/// </summary>
		public const string PRODUCTION_MENU_DRAG_BEGIN = "PRODUCTION_MENU_DRAG_BEGIN";
		public const string PRODUCTION_MENU_QUEUE_SUCCESS = "PRODUCTION_MENU_QUEUE_SUCCESS";
		public const string PRODUCTION_MENU_QUEUE_FAILURE = "PRODUCTION_MENU_QUEUE_FAILURE";
        /// <summary>
        /// Completed and collected are distinct strings, so they are two separate events.
        /// </summary>
        public const string PRODUCTION_GOOD_COLLECTED = "PRODUCTION_GOOD_COLLECTED";
        public const string PRODUCTION_GOOD_COMPLETED = "PRODUCTION_GOOD_COMPLETED";

        // FarmPlot
		public const string EMPTY_FARM_PLOT_SELECTED = "EMPTY_FARM_PLOT_SELECTED";
		/// <summary>
		/// Plot selection is split into two event strings, depending on whether the plot is empty
		/// or filled.
		/// </summary>
		public const string FILLED_FARM_PLOT_SELECTED = "FILLED_FARM_PLOT_SELECTED";
		public const string FARM_MENU_OPENED = "FARM_MENU_OPENED";
		/// <summary>
		/// Closing and closed are separate names for the farm menu.
		/// </summary>
		public const string FARM_MENU_CLOSING = "FARM_MENU_CLOSING";
		public const string FARM_MENU_CLOSED = "FARM_MENU_CLOSED";
        
        // SocialHub
        public const string SOCIAL_HUB_BTN_PRESSED = "SOCIAL_HUB_BTN_PRESSED";
        public const string SOCIAL_HUB_OPENED = "SOCIAL_HUB_OPENED";
        public const string ON_VISIT = "ON_VISIT";
        public const string ON_VISIT_EXIT = "ON_VISIT_EXIT";
        /// <summary>
        /// The value drops the _EVENT suffix, and so does SOCIAL_TAB_CLICKED_EVENT, while
        /// OPEN_CLAN_SEARCH_EVENT below keeps it.
        /// </summary>
        public const string OPEN_CLAN_PROMOTION_EVENT = "OPEN_CLAN_PROMOTION";
        public const string SOCIAL_TAB_CLICKED_EVENT = "SOCIAL_TAB_CLICKED";
        public const string SOCIAL_CONNECTED_STATE_CHANGED = "SOCIAL_CONNECTED_STATE_CHANGED";

        // Clan
        public const string OPEN_CLAN_SEARCH_EVENT = "OPEN_CLAN_SEARCH_EVENT";
        public const string PLAYER_LEFT_CLAN = "PLAYER_LEFT_CLAN";

        // ClanCompetition
        public const string CLAN_COMP_GET_NEW_TASK_PRESSED = "CLAN_COMP_GET_NEW_TASK";
        /// <summary>
        /// The GET_NEW_TASK constant above drops _PRESSED from its value, while GET_TASK_NOW keeps
        /// it.
        /// </summary>
        public const string CLAN_COMP_GET_TASK_NOW_PRESSED = "CLAN_COMP_GET_TASK_NOW_PRESSED";
        public const string CLAN_COMP_TRASH_PRESSED = "CLAN_COMP_TRASH_PRESSED";
        public const string CLAN_COMP_PREVIEW_NEXT_TASK_PRESSED = "CLAN_COMP_PREVIEW_NEXT_TASK_PRESSED";
        public const string CLAN_COMP_GO_TO_SETTINGS_PRESSED = "CLAN_COMP_GO_TO_SETTINGS_PRESSED";
        public const string CLAN_COMP_ON_TASK_SELECT_PRESSED = "CLAN_COMP_ON_TASK_SELECT_PRESSED";
        public const string CLAN_COMP_BUCKET_PRESSED = "CLAN_COMP_BUCKET_PRESSED";
        public const string CLAN_COMP_TASK_FILLBAR_FILLED = "CLAN_COMP_TASK_FILLBAR_FILLED";
        public const string CLAN_COMP_OPEN_LEADERBOARD_PRESSED = "CLAN_COMP_OPEN_LEADERBOARD_PRESSED";
        public const string CLAN_COMP_LEAGUE_BONUS_CLAIM_PRESSED = "CLAN_COMP_LEAGUE_BONUS_CLAIM_PRESSED";
        public const string CLAN_COMP_LEAGUE_RESULT_DIMISS_PRESSED = "CLAN_COMP_LEAGUE_RESULT_DIMISS_PRESSED";
        public const string CLAN_COMP_REWARD_ENTRY_PRESSED = "CLAN_COMP_REWARD_ENTRY_PRESSED";
        public const string CLAN_COMP_REWARD_CHOSEN = "CLAN_COMP_REWARD_CHOSEN";
        public const string CLAN_COMP_REWARD_CLAIM_PRESSED = "CLAN_COMP_REWARD_CLAIM_PRESSED";
        public const string CLAN_COMP_LEAGUE_INFO_PRESSED = "CLAN_COMP_LEAGUE_INFO_PRESSED";
        /// <summary>
        /// Competition names cover started, ended and updated, followed by leaderboard view,
        /// manager reload, score update and current task expiry.
        /// </summary>
        public const string CLAN_COMP_COMPETITION_STARTED = "CLAN_COMP_COMPETITION_STARTED";
        public const string CLAN_COMP_COMPETITION_ENDED = "CLAN_COMP_COMPETITION_ENDED";
        public const string CLAN_COMP_COMPETITION_UPDATED = "CLAN_COMP_COMPETITION_UPDATED";
        public const string CLAN_COMP_LEADERBOARD_VIEW_PRESSED = "CLAN_COMP_LEADERBOARD_VIEW_PRESSED";
        public const string CLAN_COMP_MANAGER_RELOADED = "CLAN_COMP_MANAGER_RELOADED";
        public const string CLAN_COMP_SCORE_UPDATED = "CLAN_COMP_SCORE_UPDATED";
        public const string CLAN_COMP_CURRENT_TASK_EXPIRED = "CLAN_COMP_CURRENT_TASK_EXPIRED";
        
        // Market / Untimed Orders
        public const string UNTIMED_ORDER_PANEL_INIT = "UNTIMED_ORDER_PANEL_INIT";

		// TrainTrastation
		public const string TRAIN_REACHED_DELIVERY_DESTINATION = "TRAIN_REACHED_DELIVERY_DESTINATION";

        // Fishing
        public const string FISH_TOOL_SELECTED_EVENT = "FISH_TOOL_SELECTED_EVENT";
        /// <summary>
        /// Fishing tool names come in pairs: selected and deselected here, and disable and enable
        /// at the end of the group.
        /// </summary>
        public const string FISH_TOOL_DESELECTED_EVENT = "FISH_TOOL_DESELECTED_EVENT";
        /// <summary>
        /// Create and destroy form a pair for the fishing marker.
        /// </summary>
        public const string FISH_CREATE_MARKER = "FISH_CREATE_MARKER";
        public const string FISH_DESTROY_MARKER = "FISH_DESTROY_MARKER";
        public const string FISH_TOOL_MOVE_EVENT = "FISH_TOOL_MOVE_EVENT";
        public const string FISH_SELECTION_UPDATED_EVENT = "FISH_SELECTION_UPDATED_EVENT";
        public const string FISH_TOOL_ATTEMPT_EVENT = "FISH_TOOL_ATTEMPT_EVENT";
        public const string FISH_MOVE_EVENT = "FISH_MOVE_EVENT";
        /// <summary>
        /// The chunk constants drop _EVENT from their values, giving FISH_CHUNK_CREATED and
        /// FISH_CHUNK_REMOVED, unlike the tool, selection and move events.
        /// </summary>
        public const string FISH_CHUNK_CREATED_EVENT = "FISH_CHUNK_CREATED";
        public const string FISH_CHUNK_REMOVED_EVENT = "FISH_CHUNK_REMOVED";
        public const string FISH_TOOL_DISABLE_EVENT = "FISH_TOOL_DISABLE_EVENT";
        public const string FISH_TOOL_ENABLE_EVENT = "FISH_TOOL_ENABLE_EVENT";

        // Farming    
        public const string FARMING_ALL_PLOTS_CLEARED = "FARMING_ALL_PLOTS_CLEARED";        
        /// <summary>
        /// Farming names cover tool and crop select and release, crops planted, rushed, grown and
        /// harvested, and all plots cleared or filled.
        /// </summary>
        public const string FARMING_TOOL_SELECTED = "FARMING_TOOL_SELECTED";
        public const string FARMING_TOOL_RELEASED = "FARMING_TOOL_RELEASED";
        public const string FARMING_CROP_HARVESTED = "FARMING_CROP_HARVESTED";        
        public const string FARMING_ALL_PLOTS_FILLED = "FARMING_ALL_PLOTS_FILLED";        
        public const string FARMING_CROP_SELECTED = "FARMING_CROP_SELECTED";        
        public const string FARMING_CROP_RELEASED = "FARMING_CROP_RELEASED";        
        public const string FARMING_CROP_PLANTED = "FARMING_CROP_PLANTED";        
        public const string FARMING_CROP_RUSHED = "FARMING_CROP_RUSHED";        
        public const string FARMING_CROP_GROWN = "FARMING_CROP_GROWN";        

        /// <summary>
        /// Building cleaning entries sit under the farming heading with their own BUILDING_ prefix;
        /// BUILDING_MUCK_CLEARED_EVENT keeps its _EVENT suffix in the value.
        /// </summary>
        public const string BUILDING_CLEANING_MENU_TRANISITIONED_IN = "BUILDING_CLEANING_MENU_TRANISITIONED_IN";
        public const string BUILDING_CLEANING_TOOL_SELECTED = "BUILDING_CLEANING_TOOL_SELECTED";        
        public const string BUILDING_CLEANING_TOOL_RELEASED = "BUILDING_CLEANING_TOOL_RELEASED";        
        public const string BUILDING_MUCK_CLEARED_EVENT = "BUILDING_MUCK_CLEARED_EVENT";        

        // Animator
        public const string ANIMATOR_STATE_ENTERED = "ANIMATOR_STATE_ENTERED";
        /// <summary>
        /// Animator state entered and exited form a pair.
        /// </summary>
        public const string ANIMATOR_STATE_EXITED = "ANIMATOR_STATE_EXITED";

        // Unity Focus Events
        public const string APPLICATION_GAINED_FOCUS_EVENT = "APPLICATION_GAINED_FOCUS";
        /// <summary>
        /// Both focus values drop _EVENT, giving APPLICATION_GAINED_FOCUS and
        /// APPLICATION_LOST_FOCUS.
        /// </summary>
        public const string APPLICATION_LOST_FOCUS_EVENT = "APPLICATION_LOST_FOCUS";

        // Dev Console
        public const string IAP_SUCCEEDED = "IAP_SUCCEEDED";
        /// <summary>
        /// Listed with IAP_SUCCEEDED and STATE_FLUSH_REQUESTED under the dev console heading.
        /// </summary>
        public const string KONAMI_CODE_ACTIVATED = "KONAMI_CODE_ACTIVATED";
		public const string STATE_FLUSH_REQUESTED = "STATE_FLUSH_REQUESTED";

		// New Kitten
		public const string NEW_KITTEN_ADDED = "NEW_KITTEN_ADDED";

        // Timed Order
        public const string TIMED_ORDER_STARTED = "TIMED_ORDER_STARTED";
        /// <summary>
        /// Timed order names cover started, completed, reward granted, the collection animation
        /// starting and finishing, and the manager view being loaded.
        /// </summary>
        public const string TIMED_ORDER_COMPLETED = "TIMED_ORDER_COMPLETED";
        public const string TIMED_ORDER_REWARD_GRANTED = "TIMED_ORDER_REWARD_GRANTED";
        public const string TIMED_ORDER_COLLECTION_ANIMATION_STARTED = "TIMED_ORDER_COLLECTION_ANIMATION_STARTED";
        public const string TIMED_ORDER_COLLECTION_ANIMATION_FINISHED = "TIMED_ORDER_COLLECTION_ANIMATION_FINISHED";
        public const string TIMED_ORDER_MANAGER_VIEW_LOADED = "TIMED_ORDER_MANAGER_VIEW_LOADED";

        // LockBox
        public const string LOCKBOX_BUILDING_COLLECTED = "LOCKBOX_BUILDING_COLLECTED";

        // City name
        public const string CITY_NAME_CHANGED = "CITY_NAME_CHANGED";

        // World initialized
        public const string WORLD_INITIALIZED = "WORLD_INITIALIZED";

        // Event for triggering reapear/disapear of repeatable machines
        public const string UPDATE_REPEATABLE_PLACEABLES = "UPDATE_REPEATABLE_PLACEABLES";
    }
}
