/*
 * Declares the platform layer. Platform names the targets, and SystemAdapter exposes raw device
 * queries such as identifiers, addresses, drive space and file-storage ability. SystemServices
 * offers device details, foreground, background, update and deeplink events, logging, random
 * values, delayed execution and named event notification. Both interfaces expose AppInstalled and
 * the alternative persistent data paths.
 */
using System;
using System.Collections.Generic;

namespace gs.system
{
	public enum Platform {
		/// <summary>
		/// Undefined is the first member, so it is the default value of a Platform.
		/// </summary>
		Undefined,
		iOS,
		Android,
		Web,
		Windows
	}

	public interface SystemAdapter {
		void InitDeeplinks(object untypedComponent);
		/// <summary>
		/// Takes the Information service, whose SetIdentifier stores a named string value, together
		/// with the environment.
		/// </summary>
		void InitIdentifiers(gs.services.Information info, gs.environment.Environment env);

		String GetMACAddress();
		String GetIPAddress();
		String GetVendorIdentifier();
		String GetAdvertisingIdentifier();
		Platform GetPlatform();
		String GetUserId();

		long GetDriveTotalSize();
		long GetDriveAvailableFreeSpace();

		bool IsMobilePlatform();
		bool CanStoreFiles();

		bool AppInstalled (string scheme);

		IList<string> AlternativePersistentDataPaths
		{ 
			get;
		}
	}

	public interface SystemServices {
		// Events
		event Action OnForeground;
		event Action OnBackground;
		event Action OnUpdate;
		event Action<string> OnDeeplink;

		// Properties
		long EpochMilliseconds { get; }

		// Functions
		int randomInt(int start, int end);
		string randomString(int length);
		/// <summary>
		/// Takes a delay and an action, and returns an Action.
		/// </summary>
		Action DelayedExecution (int delay, Action action);

		void LogInfo(string msg);
		void LogWarning(string msg);
		void LogError(string msg);
		void LogException(Exception exception);
		void registerGSEventHandler(string eventId, System.EventHandler callback);
		void NotifyEvent (string eventId);

		bool AppInstalled (string scheme);

		string AppVersion { get; }
		string OSVersion { get; }
		string DeviceModel { get; }
		string DeviceIdentifier { get; }
		string IPAddress { get; }
		string MACAddress { get; }
		string Locale { get; }
		string Timezone { get; }
		string Country { get; }
		string Store { get; }
		string VendorIdentifier { get; }
		string AdvertisingIdentifier { get; }
		Platform Platform { get; }
		string PersistentDataPath { get; }
		IList<string> AlternativePersistentDataPaths { get; }

		long GetFileInfoLength (String filename);

		bool isMobilePlatform();

		string BundleId { get; }
		Int32 ScreenWidth { get; }
		Int32 ScreenHeight { get; }
		Boolean CanStoreFiles { get; }
		Boolean IsMainThread { get; }
	}
}
