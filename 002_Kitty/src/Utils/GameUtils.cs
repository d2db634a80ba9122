/*
 * Deletes the locally persisted store files and manages a device identifier kept in PlayerPrefs,
 * with a helper to quit. SetDeviceIdentifier is the single writer: Scramble stores a fresh GUID
 * through it, and Clear passes null, which deletes the key so GetDeviceIdentifier returns an empty
 * string.
 */
using System;
using UnityEngine;
using gs;
using Core.AssetManager;
using gs.log;
using System.IO;

namespace Kitty.Utils
{
	public static class GameUtils
	{

		public static void KillGSCache ()
		{
			string backupFile = Application.persistentDataPath + "/gsFileStore.bck";
			string filestore = Application.persistentDataPath + "/gsFileStore.json";
			string newFile = Application.persistentDataPath + "/gsFileStore.new";
			
			if (File.Exists(backupFile))
				File.Delete(backupFile);
			
			if (File.Exists(filestore))
				File.Delete(filestore);
			
			if (File.Exists(newFile))
				File.Delete(newFile);
			
			// Every .dat file directly in the persistent data folder is removed too, not only the
			// store files, but subfolders are not searched.
			string[] fileList = Directory.GetFiles(Application.persistentDataPath, "*.dat");
			foreach (string file in fileList)
			{
				File.Delete(file);
			}
		}
		
		public static void SetDeviceIdentifier(string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				PlayerPrefs.DeleteKey("deviceIdentifier");
			}
			else 
			{
				PlayerPrefs.SetString("deviceIdentifier", id);
			}
		}

		public static string GetDeviceIdentifier()
		{
			return PlayerPrefs.HasKey("deviceIdentifier") ? PlayerPrefs.GetString("deviceIdentifier") : string.Empty;
		}
		
		public static void ScrambleDeviceIdentifier()
		{
			SetDeviceIdentifier(Guid.NewGuid().ToString());
		}
		
		public static void ClearDeviceIdentifier()
		{
			SetDeviceIdentifier(null);
		}
		
		public static void KillApp ()
		{
			// Application.Quit does nothing inside the editor, so the editor returns early.
			if (Application.isEditor) 
			{
				return;
			}
			
			Application.Quit();
		}
	}
}
