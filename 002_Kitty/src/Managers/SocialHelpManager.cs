using Core.AsyncTasks;
using Core.Profiling;
using Core.Settings;
using gs.data;
using Kitty.Analytics;
using Kitty.DataModel.Buildings;
using Kitty.Economy;
using Kitty.GameStates.World.Buildings;
using Kitty.Social.Contacts;
using Kitty.Social.Help.Ops;
using Kitty.Tracking;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Kitty.Managers
{
	public class SocialHelpManager
	{
		/// <summary>
		/// Key in the player state.  Does not have the crypto prefix.
		/// The value is an array of the types of social help
		/// (as string constants, HELP_TYPE_*) that are "unlocked"
		/// for the player.
		/// </summary>
		private const string VALID_HELP_TYPE_STATE_PATH = "__gs.help.validTypes";

		/// <summary>
		/// Help type as stored in the server for placed trains
		/// in the train station.
		/// </summary>
		public const string HELP_TYPE_UNTIMED_ORDER = "untimed-order";

		/// <summary>
		/// Help type as stored in the server for timed orders built
		/// on the timed orders building.
		/// </summary>
		public const string HELP_TYPE_TIMED_ORDER = "timed-order";

		/// <summary>
		/// Key in the player state.  The will be formatted with one parameter
		/// for the help type.  It does not have the crypto prefix.
		/// This player state node will be set to true once the player has unlocked
		/// the social help feature.
		/// </summary>
		public const string HELP_UNLOCKED_KEY = "social-help-unlocked-{0}";

		public static System.Action<Dictionary<string, List<SocialHelpManager.SocialHelpRequestEntry>>> AllActiveRequestsRetrievedEvent;
		public static System.Action AllActiveRequestRetrievalFailedEvent;

		public static System.Action<List<SocialHelpManager.SocialHelpRequestEntry>> UsersActiveRequestsRetrievedEvent;
		public static System.Action UsersActiveRequestRetrievalFailedEvent;

		public static System.Action<List<SocialHelpManager.SocialHelpRequestEntry>> UsersCompletedRequestsRetrievedEvent;
		public static System.Action UsersCompletedRequestRetrievalFailedEvent;

		public static System.Action RequestCreatedEvent;
		public static System.Action RequestCreateFailedEvent;

		public static System.Action RequestCompletedEvent;
		public static System.Action<string, string> RequestCompleteFailedEvent;

		public static System.Action RequestDeletedEvent;
		public static System.Action<string> RequestDeleteFailedEvent;

		public const int REQUEST_ACTION_RETRY_DELAY_SECONDS = 10;
		private const float COMPLETED_REQUESTS_POLLING_STAGGER_TIME = 30.0f;

		public const string REQUEST_RESPONSE_DATA_TYPE = "type";
		public const string REQUEST_RESPONSE_DATA_MAJOR_ENTRY = "majorEntry";
		public const string REQUEST_RESPONSE_DATA_MINOR_ENTRY = "minorEntry";
		public const string REQUEST_RESPONSE_DATA_PLAYER_LEVEL = "playerLevel";
		public const string REQUEST_RESPONSE_DATA_GOOD_ID = "goodId";
		public const string REQUEST_RESPONSE_DATA_GOOD_COUNT = "goodCount";
		public const string REQUEST_RESPONSE_DATA_XP_REWARD = "xpReward";
		public const string REQUEST_RESPONSE_DATA_COIN_REWARD = "coinReward";
		public const string REQUEST_RESPONSE_DATA_USER_DATA = "data";
		public const string RESPONSE_REQUEST_KEY = "request";
		public const string RESPONSE_REQUESTS_KEY = "requests";
		public const string RESPONSE_REQUEST_ID_KEY = "id";
		public const string RESPONSE_CREATED_BY_KEY = "createdBy";
		public const string RESPONSE_CREATED_AT_KEY = "createdAt";
		public const string RESPONSE_COMPLETED_BY_KEY = "completedBy";
		public const string REPSONSE_RANDOM_USER_KEY = "randomUser";
		public const string GLOBALS_NUM_RANDOM_REQUESTS = "social-help-num-random-requests";
		public const string GLOBALS_ACTIVE_REQUEST_POLL_FREQUENCY = "social-help-active-requests-poll-frequency";
		public const string GLOBALS_USERS_COMPLETED_REQUESTS_POLL_FREQUENCY = "social-help-users-completed-requests-poll-frequency";
		public const string GLOBALS_REQUEST_LEVEL_RANGE = "social-help-request-level-range";
		public const string GLOBALS_COMPLETED_QUEST_ID_TO_HELP = "social-help-required-completed-quest-id";

		public static Dictionary<string, System.Type> HelpTypeToBuildingTypeMap = new Dictionary<string, System.Type>
		{
			{ HELP_TYPE_UNTIMED_ORDER, typeof(TrainStationBuilding) },
			{ HELP_TYPE_TIMED_ORDER, typeof(TimedOrdersBuilding) },
		};

		private static Dictionary<string, Kitty.DataModel.SocialHelpDef> helpingDefs = new Dictionary<string, Kitty.DataModel.SocialHelpDef>();

		private static Dictionary<string, List<SocialHelpManager.SocialHelpRequestEntry>> allActiveRequestEntries;
		public static Dictionary<string, List<SocialHelpManager.SocialHelpRequestEntry>> AllActiveRequestEntries {
			get { return allActiveRequestEntries; }
			set { allActiveRequestEntries = value; }
		}
		private static List<SocialHelpManager.SocialHelpRequestEntry> usersActiveRequestEntries;
		public static List<SocialHelpManager.SocialHelpRequestEntry> UsersActiveRequestEntries {
			get { return usersActiveRequestEntries; }
			set { usersActiveRequestEntries = value; }
		}
		private static List<SocialHelpManager.SocialHelpRequestEntry> usersCompletedRequestEntries;
		public static List<SocialHelpManager.SocialHelpRequestEntry> UsersCompletedRequestEntries {
			get { return usersCompletedRequestEntries; }
			set { usersCompletedRequestEntries = value; }
		}

		private static bool retrievingAllActiveRequests = false;
		private static bool retrievingUsersActiveRequests = false;
		private static bool retrievingUsersCompletedRequests = false;

		private static int requestLevelRange;

		private static gs.log.Logger logger = gs.LoggerFactory.GetLogger<SocialHelpManager>();

		private static MonoBehaviourProxy requestActionRetryProxy;


		public SocialHelpManager()
		{
		}

		public static void Init()
		{
			SessionProfiler.RecordSample("");

			UnlockHelpType(HELP_TYPE_UNTIMED_ORDER);
			UnlockHelpType(HELP_TYPE_TIMED_ORDER);

			requestLevelRange = GlobalsManager.Get<int>(GLOBALS_REQUEST_LEVEL_RANGE);

			var proxyGameObject = new UnityEngine.GameObject("HelpRequestRetryProxy");
			requestActionRetryProxy = proxyGameObject.AddComponent<MonoBehaviourProxy>();

			SessionProfiler.RecordSample("");
		}

		public static void LoadDefs()
		{
			var helpDefs = gs.data.Data.Get<Dictionary<string, object>>(KittyDataManager.Config, "socialhelp");
			foreach (var helpDef in helpDefs)
			{
				helpingDefs.Add(helpDef.Key, new Kitty.DataModel.SocialHelpDef(helpDef.Key));
			}
		}

		public static void LoadView()
		{
			RetrieveAllActiveRequests(true);

			RetrieveUsersActiveRequests(true);

			string frequencyStr = GlobalsManager.Get<string>(GLOBALS_ACTIVE_REQUEST_POLL_FREQUENCY);
			int frequencyInSec = Core.TimeUtils.FormattedTimeToSeconds(frequencyStr);

			float pollingTime = (float)frequencyInSec;
			Core.DelayedCallController.DelayCall(pollingTime, PollActiveRequests, allowDuplicates: true);

			// Staggers the next call for polling completed requests by a portion of the active requests polling time
			// so that they don't request at the same time.
			Core.DelayedCallController.DelayCall(COMPLETED_REQUESTS_POLLING_STAGGER_TIME, PollForUsersCompletedRequests, allowDuplicates: false);
		}

		/// <summary>
		/// Cleans up data that should not be accessible when not acting as a view (such as clearing event handlers and
		/// stopping polling timers).
		/// </summary>
		public static void UnloadView()
		{
			// Abort all outstanding retrieval requests.
			retrievingAllActiveRequests = false;
			retrievingUsersActiveRequests = false;
			retrievingUsersCompletedRequests = false;

			// Undo any event handlers set during LoadView() or other methods.
			AllActiveRequestsRetrievedEvent = null;
			AllActiveRequestRetrievalFailedEvent = null;
			UsersActiveRequestsRetrievedEvent = null;
			UsersActiveRequestRetrievalFailedEvent = null;
			UsersCompletedRequestsRetrievedEvent = null;
			UsersCompletedRequestRetrievalFailedEvent = null;

			// Stop polling timers.
			Core.DelayedCallController.CancelCall(PollActiveRequests);
			Core.DelayedCallController.CancelCall(PollUsersCompletedRequests);
			Core.DelayedCallController.CancelCall(PollForUsersCompletedRequests);
		}

		public static void Dispose()
		{
			helpingDefs.Clear();
			allActiveRequestEntries = null;
			usersActiveRequestEntries = null;
			usersCompletedRequestEntries = null;

			if (requestActionRetryProxy != null)
			{
				requestActionRetryProxy.StopAllCoroutines();
				UnityEngine.Component.Destroy(requestActionRetryProxy.gameObject);
				requestActionRetryProxy = null;
			}
		}

		private static void PollForUsersCompletedRequests()
		{
			string frequencyStr = GlobalsManager.Get<string>(GLOBALS_USERS_COMPLETED_REQUESTS_POLL_FREQUENCY);
			int frequencyInSec = Core.TimeUtils.FormattedTimeToSeconds(frequencyStr);

			float pollingTime = (float)frequencyInSec;
			Core.DelayedCallController.DelayCall(pollingTime, PollUsersCompletedRequests, allowDuplicates: true);
		}

		public static AsyncTaskChain GetStartupAsyncTasks()
		{
			var startupAsyncTasks = new AsyncTaskChain();

			var usersActiveHelpRequestsTask = new GetUsersActiveHelpRequestsOp(null);
			usersActiveHelpRequestsTask.OperationSucceeded +=
				(IDictionary<string, object> responseData) =>
				{
					usersActiveRequestEntries = CreateRequestEntriesListFromData(responseData);
				};

			var userCompletedHelpRequestsTask = new GetUsersCompletedHelpRequestsOp(null);
			userCompletedHelpRequestsTask.OperationSucceeded +=
				(IDictionary<string, object> responseData) =>
				{
					usersCompletedRequestEntries = CreateRequestEntriesListFromData(responseData);
				};

			startupAsyncTasks.AddTask(usersActiveHelpRequestsTask);
			startupAsyncTasks.AddTask(userCompletedHelpRequestsTask);

			return startupAsyncTasks;
		}

		private static void PollActiveRequests()
		{
			RetrieveAllActiveRequests(true);
			Core.DelayedCallController.DelayCall(Core.TimeUtils.FormattedTimeToSeconds(GlobalsManager.Get<string>(GLOBALS_ACTIVE_REQUEST_POLL_FREQUENCY)), PollActiveRequests, allowDuplicates: true);
		}

		private static void PollUsersCompletedRequests()
		{
			RetrieveUsersCompletedRequests(null, true);
			PollForUsersCompletedRequests();
		}

		public static void RetrieveAllActiveRequests(bool bypassCache = false)
		{
			// We already have all active requests, but ignore it if explicitly asked to.
			if (!bypassCache && (allActiveRequestEntries != null))
			{
				if (AllActiveRequestsRetrievedEvent != null)
				{
					AllActiveRequestsRetrievedEvent(allActiveRequestEntries);
				}
				return;
			}

			if (retrievingAllActiveRequests)
			{
				return;
			}

			allActiveRequestEntries = null;
			retrievingAllActiveRequests = true;

			var getAllActiveHelpRequestsOp = new GetAllActiveHelpRequestsOp();
			getAllActiveHelpRequestsOp.OperationSucceeded +=
				(IDictionary<string, object> responseData) =>
				{
					retrievingAllActiveRequests = false;

					allActiveRequestEntries = CreateRequestEntriesMapFromData(responseData);

					if (allActiveRequestEntries != null)
					{
						// Remove the requests by the current client ID.
						if (allActiveRequestEntries.ContainsKey(ServerIdentityManager.ClientIdentity))
						{
							allActiveRequestEntries.Remove(ServerIdentityManager.ClientIdentity);
						}

						// Filter out requests that are outside of the level range.
						foreach (var entry in allActiveRequestEntries.Values)
						{
							entry.RemoveAll(IsRequestOutsideLevelRange);
						}

						// Remove entries for users with no requests.
						foreach (var entryList in allActiveRequestEntries.Where((KeyValuePair<string, List<SocialHelpManager.SocialHelpRequestEntry>> entryList) => entryList.Value.Count == 0).ToList())
						{
							allActiveRequestEntries.Remove(entryList.Key);
						}
					}

					if (AllActiveRequestsRetrievedEvent != null)
					{
						AllActiveRequestsRetrievedEvent(allActiveRequestEntries);
					}
				};

			getAllActiveHelpRequestsOp.OperationFailed +=
				(gs.APIError errorData) =>
				{
					logger.Error("Failed to retrieve all help requests: {0}", errorData);
					retrievingAllActiveRequests = false;
					if (AllActiveRequestRetrievalFailedEvent != null)
					{
						AllActiveRequestRetrievalFailedEvent();
					}
				};

			getAllActiveHelpRequestsOp.StartTask();
		}

		private static bool IsRequestOutsideLevelRange(SocialHelpManager.SocialHelpRequestEntry entry)
		{
			// Don't filter out requests from contacts from outside levelrange.
			if (!string.IsNullOrEmpty(entry.UserId))
			{
				var contact = ContactsManager.GetContactById(entry.UserId);
				if (contact.BackingNetwork == BackingNetwork.Config)
				{
					return false;
				}
			}

			// Filter out requests that are outside of our allowed level range.
			return (Math.Abs(entry.PlayerLevel - DataModel.PlayerModel.Instance.Level) > requestLevelRange);
		}

		private static bool IsRequestListEmpty(List<SocialHelpManager.SocialHelpRequestEntry> entries)
		{
			return (entries == null || entries.Count == 0);
		}

		public static void RetrieveUsersActiveRequests(bool bypassCache = false)
		{
			// We already have the user's active requests, but ignore it if explicitly asked to.
			if (!bypassCache && (usersActiveRequestEntries != null))
			{
				if (UsersActiveRequestsRetrievedEvent != null)
				{
					UsersActiveRequestsRetrievedEvent(usersActiveRequestEntries);
				}
				return;
			}

			if (retrievingUsersActiveRequests)
			{
				return;
			}

			usersActiveRequestEntries = null;
			retrievingUsersActiveRequests = true;

			var getUsersActiveHelpRequestsTask = new GetUsersActiveHelpRequestsOp(null);
			getUsersActiveHelpRequestsTask.OperationSucceeded +=
				(IDictionary<string, object> responseData) =>
				{
					retrievingUsersActiveRequests = false;

					usersActiveRequestEntries = CreateRequestEntriesListFromData(responseData);

					if (UsersActiveRequestsRetrievedEvent != null)
					{
						UsersActiveRequestsRetrievedEvent(usersActiveRequestEntries);
					}
				};

			getUsersActiveHelpRequestsTask.OperationFailed +=
				(gs.APIError errorData) =>
				{
					logger.Error("Failed to retrieve user's active help requests: {0}", errorData.Message);
					retrievingUsersActiveRequests = false;
					if (UsersActiveRequestRetrievalFailedEvent != null)
					{
						UsersActiveRequestRetrievalFailedEvent();
					}
				};

			getUsersActiveHelpRequestsTask.StartTask();
		}

		public static void RetrieveUsersCompletedRequests(string userId = null, bool bypassCache = false)
		{
			// We already have the user's completed requests, but ignore it if explicitly asked to.
			if (!bypassCache && (usersCompletedRequestEntries != null))
			{
				if (UsersCompletedRequestsRetrievedEvent != null)
				{
					UsersCompletedRequestsRetrievedEvent(usersCompletedRequestEntries);
				}
				return;
			}

			if (retrievingUsersCompletedRequests)
			{
				return;
			}

			if (string.IsNullOrEmpty(userId))
			{
				usersCompletedRequestEntries = null;
			}
			retrievingUsersCompletedRequests = true;

			var getUsersCompletedHelpRequestsTask = new GetUsersCompletedHelpRequestsOp(userId);
			getUsersCompletedHelpRequestsTask.OperationSucceeded +=
				(IDictionary<string, object> responseData) =>
				{
					retrievingUsersCompletedRequests = false;

					var requestEntries = CreateRequestEntriesListFromData(responseData);
					if (string.IsNullOrEmpty(userId))
					{
						usersCompletedRequestEntries = requestEntries;
						PruneCompletedRequests();
					}

					if (UsersCompletedRequestsRetrievedEvent != null)
					{
						UsersCompletedRequestsRetrievedEvent(requestEntries);
					}
				};

			getUsersCompletedHelpRequestsTask.OperationFailed +=
				(gs.APIError errorData) =>
				{
					logger.Error("Failed to retrieve user's completed help requests: {0}", errorData.Message);
					retrievingUsersCompletedRequests = false;
					if (UsersCompletedRequestRetrievalFailedEvent != null)
					{
						UsersCompletedRequestRetrievalFailedEvent();
					}
				};

			getUsersCompletedHelpRequestsTask.StartTask();
		}

		public static GetUsersActiveHelpRequestsOp GetUsersActiveHelpRequestsTask(string userId)
		{
			return new GetUsersActiveHelpRequestsOp(userId);
		}

		public static GetUsersCompletedHelpRequestsOp GetUsersCompletedHelpRequestsTask(string userId)
		{
			return new GetUsersCompletedHelpRequestsOp(userId);
		}

		private static void PruneCompletedRequests()
		{
			if (usersActiveRequestEntries == null || usersCompletedRequestEntries == null)
			{
				return;
			}

			var completedOwnRequests = new List<SocialHelpManager.SocialHelpRequestEntry>();

			// Check each of the user's active requests to see if it was actually completed.
			foreach (var activeRequest in usersActiveRequestEntries)
			{
				// Check the completed requests for a matching id.
				foreach (var completedRequest in usersCompletedRequestEntries)
				{
					if (activeRequest.RequestId == completedRequest.RequestId)
					{
						completedOwnRequests.Add(activeRequest);
					}
				}
			}

			foreach (var completedRequest in completedOwnRequests)
			{
				usersActiveRequestEntries.Remove(completedRequest);
			}
		}

		public static List<SocialHelpRequestEntry> CreateRequestEntriesListFromData(IDictionary<string, object> data)
		{
			if (data == null || !Data.Has(data, RESPONSE_REQUESTS_KEY))
			{ 
				return null; 
			}

			var requestsArray = Data.Get<List<object>>(data, RESPONSE_REQUESTS_KEY);

			List<SocialHelpManager.SocialHelpRequestEntry> requestEntries = null;

			if (requestsArray.Count > 0)
			{
				foreach (IDictionary<string, object> requestData in requestsArray)
				{
					var entry = CreateRequestEntry(requestData);
					if (entry != null)
					{
						if (requestEntries == null)
						{
							requestEntries = new List<SocialHelpManager.SocialHelpRequestEntry>();
						}

						requestEntries.Add(entry);
					}
				}
			}

			return requestEntries;
		}

		public static Dictionary<string, List<SocialHelpRequestEntry>> CreateRequestEntriesMapFromData(IDictionary<string, object> data)
		{
			if (data == null || !Data.Has(data, RESPONSE_REQUESTS_KEY))
			{
				return null;
			}

			var userMap = Data.Get<Dictionary<string, object>>(data, RESPONSE_REQUESTS_KEY);

			Dictionary<string, List<SocialHelpManager.SocialHelpRequestEntry>> requestEntries = null;

			if (userMap.Count > 0)
			{
				foreach(KeyValuePair<string, object> kvp in userMap)
				{
					var requestsArray = kvp.Value as List<object>;

					foreach (var requestData in requestsArray)
					{
						var entry = CreateRequestEntry(requestData as IDictionary<string, object>);
						if (entry != null)
						{
							if (requestEntries == null)
							{
								requestEntries = new Dictionary<string, List<SocialHelpManager.SocialHelpRequestEntry>>();
							}

							if (requestEntries.ContainsKey(entry.UserId) == false)
							{
								requestEntries.Add(entry.UserId, new List<SocialHelpManager.SocialHelpRequestEntry>());
							}

							requestEntries[entry.UserId].Add(entry);
						}
					}
				}
			}

			return requestEntries;
		}

		private static SocialHelpRequestEntry CreateRequestEntry(IDictionary<string, object> requestData)
		{
			if (requestData == null)
			{
				return null;
			}

			string userId = Data.Opt<string>(requestData, RESPONSE_CREATED_BY_KEY, null);
			if (string.IsNullOrEmpty(userId))
			{
				return null;
			}

			string requestId = Data.Opt<string>(requestData, RESPONSE_REQUEST_ID_KEY, null);
			if (string.IsNullOrEmpty(requestId))
			{
				return null;
			}

			string requestType = Data.Opt<string>(requestData, REQUEST_RESPONSE_DATA_TYPE, null);
			if (string.IsNullOrEmpty(requestType))
			{
				return null;
			}

			long createdAt = Data.Opt<long>(requestData, RESPONSE_CREATED_AT_KEY, 0L);
			if (createdAt == 0)
			{
				return null;
			}

			var requestUserData = Data.Opt<IDictionary<string, object>>(requestData, REQUEST_RESPONSE_DATA_USER_DATA, null);
			if (requestUserData == null)
			{
				return null;
			}

			int request_userLevel = Data.Opt<int>(requestUserData, REQUEST_RESPONSE_DATA_PLAYER_LEVEL, 0);
			if (request_userLevel <= 0)
			{
				return null;
			}

			string request_majorEntry = Data.Opt<string>(requestUserData, REQUEST_RESPONSE_DATA_MAJOR_ENTRY, null);
			if (string.IsNullOrEmpty(request_majorEntry))
			{
				return null;
			}

			string request_minorEntry = Data.Opt<string>(requestUserData, REQUEST_RESPONSE_DATA_MINOR_ENTRY, null);
			if (string.IsNullOrEmpty(request_minorEntry))
			{
				return null;
			}

			string request_goodId = Data.Opt<string>(requestUserData, REQUEST_RESPONSE_DATA_GOOD_ID, null);
			if (string.IsNullOrEmpty(request_goodId))
			{
				return null;
			}

			int request_goodCount = Data.Opt<int>(requestUserData, REQUEST_RESPONSE_DATA_GOOD_COUNT, 0);
			if (request_goodCount <= 0)
			{
				return null;
			}

			int request_xpReward = Data.Opt<int>(requestUserData, REQUEST_RESPONSE_DATA_XP_REWARD, 0);
			if (request_xpReward <= 0)
			{
				return null;
			}

			int request_coinReward = Data.Opt<int>(requestUserData, REQUEST_RESPONSE_DATA_COIN_REWARD, 0);
			if (request_coinReward <= 0)
			{
				return null;
			}

			string completedBy = Data.Opt<string>(requestData, RESPONSE_COMPLETED_BY_KEY, null);

			var entry = new SocialHelpRequestEntry();
			entry.UserId = userId;
			entry.RequestId = requestId;
			entry.PlayerLevel = request_userLevel;
			entry.Type = requestType;
			entry.CreationTimestamp = createdAt;
			entry.MajorEntry = request_majorEntry;
			entry.MinorEntry = request_minorEntry;
			entry.GoodId = request_goodId;
			entry.GoodCount = request_goodCount;
			entry.XpReward = request_xpReward;
			entry.CoinReward = request_coinReward;
			entry.HelperUserId = completedBy;

			return entry;
		}

		public static Dictionary<string, object> BuildRequestData(int userLevel, string type, string majorEntry, string minorEntry, string goodId, int goodCount, int xpReward, int coinReward)
		{
			var requestUserData = new Dictionary<string, object>
			{
				{ REQUEST_RESPONSE_DATA_PLAYER_LEVEL, userLevel },
				{ REQUEST_RESPONSE_DATA_MAJOR_ENTRY, majorEntry },
				{ REQUEST_RESPONSE_DATA_MINOR_ENTRY, minorEntry },
				{ REQUEST_RESPONSE_DATA_GOOD_ID, goodId },
				{ REQUEST_RESPONSE_DATA_GOOD_COUNT, goodCount },
				{ REQUEST_RESPONSE_DATA_XP_REWARD, xpReward },
				{ REQUEST_RESPONSE_DATA_COIN_REWARD, coinReward },
			};

			var requestData = new Dictionary<string, object>
			{
				{ REQUEST_RESPONSE_DATA_TYPE, type },
				{ REQUEST_RESPONSE_DATA_USER_DATA, requestUserData }
			};

			return requestData;
		}

		public static void CreateRequest(string type, string majorEntry, string minorEntry, string goodId, int goodCount, int xpReward, int coinReward)
		{
			var requestData = BuildRequestData(DataModel.PlayerModel.Instance.Level, type, majorEntry, minorEntry, goodId, goodCount, xpReward, coinReward);
			var createHelpRequestTask = new CreateHelpRequestOp(requestData);
			createHelpRequestTask.OperationSucceeded +=
				(IDictionary<string, object> responseData) =>
				{
					var itemData = Data.Opt<IDictionary<string, object>>(responseData, RESPONSE_REQUEST_KEY, null);
					var entry = CreateRequestEntry(itemData);
					if (entry != null)
					{
						if (usersActiveRequestEntries == null)
						{
							usersActiveRequestEntries = new List<SocialHelpRequestEntry>();
						}

						usersActiveRequestEntries.Add(entry);

						AnalyticsManager.TrackEvent(new SocialAskGiftTracking(GetTrackingCategory(entry), entry.GoodId, entry.GoodCount, entry.RequestId, "AM"));

						if (RequestCreatedEvent != null)
						{
							RequestCreatedEvent();
						}
					}
					else
					{
						if (RequestCreateFailedEvent != null)
						{
							RequestCreateFailedEvent();
						}
					}
				};

			createHelpRequestTask.OperationFailed +=
				(gs.APIError errorData) =>
				{
					if (RequestCreateFailedEvent != null)
					{
						RequestCreateFailedEvent();
					}
				};

			createHelpRequestTask.StartTask();
		}

		public static void CompleteRequest(string userId, string requestId)
		{
			var completeHelpRequestTask = new CompleteHelpRequestOp(userId, requestId);
			completeHelpRequestTask.OperationSucceeded += (IDictionary<string, object> responseData) =>
			{
				if (RequestCompletedEvent != null)
				{
					RequestCompletedEvent();
				}
			};

			completeHelpRequestTask.OperationFailed += (gs.APIError errorData) =>
			{
				requestActionRetryProxy.StartCoroutine(CompleteRequestRetryCoroutine(userId, requestId));
				if (RequestCompleteFailedEvent != null)
				{
					RequestCompleteFailedEvent(userId, requestId);
				}
			};

			completeHelpRequestTask.StartTask();
		}

		private static IEnumerator CompleteRequestRetryCoroutine(string userId, string requestId)
		{
			yield return new UnityEngine.WaitForSeconds(REQUEST_ACTION_RETRY_DELAY_SECONDS);
			CompleteRequest(userId, requestId);
		}

		public static void DeleteRequest(string requestId, bool helpAcknowledged)
		{
			string actionPath = ActionTracker.ConstructPath(requestId, "social-help-completed-request-seen");
			ActionTracker.Track(actionPath, 0, true);

			var deleteHelpRequestTask = new DeleteHelpRequestOp(requestId);
			deleteHelpRequestTask.OperationSucceeded +=
				(IDictionary<string, object> responseData) =>
				{
					if (RequestDeletedEvent != null)
					{
						RequestDeletedEvent();
					}

					// We deleted a request that we owned.
					if (usersActiveRequestEntries != null)
					{
						var requestToRemove = usersActiveRequestEntries.FirstOrDefault((SocialHelpManager.SocialHelpRequestEntry x) => x.RequestId == requestId);
						if (requestToRemove != null)
						{
							usersActiveRequestEntries.Remove(requestToRemove);
						}
					}

					// We deleted a request that was completed.
					if (helpAcknowledged && usersCompletedRequestEntries != null)
					{
						var completeRequestToRemove = usersCompletedRequestEntries.FirstOrDefault((SocialHelpManager.SocialHelpRequestEntry x) => x.RequestId == requestId);
						if (completeRequestToRemove != null)
						{
							usersCompletedRequestEntries.Remove(completeRequestToRemove);

							AnalyticsManager.TrackEvent(new SocialReceiveGiftTracking(GetTrackingCategory(completeRequestToRemove), completeRequestToRemove.GoodId, completeRequestToRemove.GoodCount, completeRequestToRemove.RequestId, completeRequestToRemove.HelperUserId, "AM"));
						}
					}
				};

			deleteHelpRequestTask.OperationFailed +=
				(gs.APIError errorData) =>
				{
					requestActionRetryProxy.StartCoroutine(DeleteRequestRetryCoroutine(requestId, helpAcknowledged));
					if (RequestDeleteFailedEvent != null)
					{
						RequestDeleteFailedEvent(requestId);
					}
				};

			deleteHelpRequestTask.StartTask();
		}

		private static IEnumerator DeleteRequestRetryCoroutine(string requestId, bool helpAcknowledged)
		{
			yield return new UnityEngine.WaitForSeconds(REQUEST_ACTION_RETRY_DELAY_SECONDS);
			DeleteRequest(requestId, helpAcknowledged);
		}

		public static void DeleteRequest(string type, string minorEntry, string majorEntry, bool helpAcknowledged)
		{
			var pendingRequest = GetUsersPendingRequestEntry(type, majorEntry, minorEntry);

			if (pendingRequest == null)
			{
				return;
			}

			DeleteRequest(pendingRequest.RequestId, helpAcknowledged);
		}

		public static void DeleteAllUserRequests()
		{
			UsersActiveRequestsRetrievedEvent += DeleteAllUserRequestsInternal;
			UsersActiveRequestRetrievalFailedEvent += DeleteAllUserRequestsFailure;
			RetrieveUsersActiveRequests(true);
		}

		private static void DeleteAllUserRequestsInternal(List<SocialHelpRequestEntry> requests)
		{
			UsersActiveRequestsRetrievedEvent -= DeleteAllUserRequestsInternal;
			UsersActiveRequestRetrievalFailedEvent -= DeleteAllUserRequestsFailure;

			if (usersActiveRequestEntries != null)
			{
				foreach (var request in usersActiveRequestEntries)
				{
					DeleteRequest(request.RequestId, false);
				}
			}

			usersActiveRequestEntries = null;
		}

		private static void DeleteAllUserRequestsFailure()
		{
			UsersActiveRequestRetrievalFailedEvent -= DeleteAllUserRequestsFailure;
			UsersActiveRequestsRetrievedEvent -= DeleteAllUserRequestsInternal;
			UnityEngine.Debug.LogError("Failed to retrieve user's active help requests and delete them.");
		}

		public static void UnlockHelpType(string helpType)
		{
			var helpTypes = gs.data.Data.GetOSD<List<object>>(KittyDataManager.State, VALID_HELP_TYPE_STATE_PATH, new List<object>());
			if (!helpTypes.Contains(helpType))
			{
				helpTypes.Add(helpType);
				gs.data.Data.Set<List<object>>(KittyDataManager.State, VALID_HELP_TYPE_STATE_PATH, helpTypes);
			}
		}

		/// <summary>
		/// Checks if there's an existing request from the player that matches all given parameters
		/// </summary>
		/// <param name="type">Type of request</param>
		/// <param name="majorEntry">Major entry id</param>
		/// <param name="minorEntry">Minor entry id</param>
		/// <returns></returns>
		public static bool UserHasRequestPending(string type, string majorEntry = "", string minorEntry = "")
		{
			return CheckRequestMatchesRequirements(usersActiveRequestEntries, type, majorEntry, minorEntry);
		}

		public static bool UserHasRequestCompleted(string type, string majorEntry = "", string minorEntry = "")
		{
			return CheckRequestMatchesRequirements(usersCompletedRequestEntries, type, majorEntry, minorEntry);
		}

		public static bool CheckRequestMatchesRequirements(List<SocialHelpManager.SocialHelpRequestEntry> listToCheck, string type, string majorEntry = "", string minorEntry = "")
		{
			return (GetRequestEntryMatchingRequirements(listToCheck, type, majorEntry, minorEntry) != null);
		}

		public static SocialHelpManager.SocialHelpRequestEntry GetUsersPendingRequestEntry(string type, string majorEntry = "", string minorEntry = "")
		{
			return GetRequestEntryMatchingRequirements(usersActiveRequestEntries, type, majorEntry, minorEntry);
		}

		public static IEnumerable<SocialHelpRequestEntry> GetUsersPendingRequestEntriesByType(string type)
		{
			return GetRequestEntriesMatchingRequirements(usersActiveRequestEntries, type, string.Empty, string.Empty);
		}

		public static SocialHelpManager.SocialHelpRequestEntry GetUsersCompletedRequestEntry(string type, string majorEntry = "", string minorEntry = "")
		{
			return GetRequestEntryMatchingRequirements(usersCompletedRequestEntries, type, majorEntry, minorEntry);
		}

		public static SocialHelpManager.SocialHelpRequestEntry GetRequestEntryMatchingRequirements(List<SocialHelpManager.SocialHelpRequestEntry> listToCheck, string type, string majorEntry = "", string minorEntry = "")
		{
			return GetRequestEntriesMatchingRequirements(listToCheck, type, majorEntry, minorEntry).FirstOrDefault();
		}

		public static IEnumerable<SocialHelpManager.SocialHelpRequestEntry> GetRequestEntriesMatchingRequirements(List<SocialHelpManager.SocialHelpRequestEntry> listToCheck, string type, string majorEntry = "", string minorEntry = "")
		{
			if (listToCheck == null)
			{
				yield break;
			}

			foreach (var entry in listToCheck)
			{
				if (entry.Type == type)
				{
					if (string.IsNullOrEmpty(majorEntry) || entry.MajorEntry == majorEntry)
					{
						if (string.IsNullOrEmpty(minorEntry) || entry.MinorEntry == minorEntry)
						{
							yield return entry;
						}
					}
				}
			}

			yield break;
		}

		public static Kitty.DataModel.SocialHelpDef GetSocialHelpDef(string helpType)
		{
			if (!helpingDefs.ContainsKey(helpType))
			{
				return null;
			}
			return helpingDefs[helpType];
		}

		public static bool CanHelp(string helpType)
		{
			switch (helpType)
			{
				case HELP_TYPE_UNTIMED_ORDER:
					{
						var trainStation = BuildingManager.GetBuildingOfType(typeof(TrainStationBuilding));
						return trainStation != null && (trainStation.Model.BuildingState == BaseBuildingModel.BuildingStates.Idling);
					}
				case HELP_TYPE_TIMED_ORDER:
					{
						var timedOrdersBuilding = BuildingManager.GetBuildingOfType(typeof(TimedOrdersBuilding));
						return timedOrdersBuilding != null && (timedOrdersBuilding.Model.BuildingState == BaseBuildingModel.BuildingStates.Idling);
					}
				default:
					{
						return false;
					}
			}
		}

		public static string GetTrackingCategory(SocialHelpRequestEntry entry)
		{
			if (entry.Type == HELP_TYPE_UNTIMED_ORDER)
			{
				return "trainstation";
			}

			if (entry.Type == HELP_TYPE_TIMED_ORDER)
			{
				return "timedorderbuilding";
			}

			return "unknown";
		}

		public class SocialHelpRequestEntry
		{
			public string UserId;
			public string RequestId;
			public string Type;
			public string MajorEntry;
			public string MinorEntry;
			public int PlayerLevel;
			public string GoodId;
			public int GoodCount;
			public int XpReward;
			public int CoinReward;
			public long CreationTimestamp;
			public bool RandomUser;
			public string HelperUserId;
			public Contact HelperContact;
			public bool OrderSpoofed;
		}
	}
}
