/*
 * Saves and loads string-keyed dictionaries as JSON text in PlayerPrefs. In GetDataObj, a missing
 * key, empty text or a parse exception each log a message and return a new Data.Obj() instead of
 * throwing. SetDataObj writes only when the key, the dictionary and the serialized text are all
 * non-empty. Otherwise it logs an error and leaves any stored entry untouched.
 */
using gs;
using gs.data;
using gs.log;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Kitty.Utils
{
	public static class PlayerPrefUtils
	{
		private static gs.log.Logger logger = LoggerFactory.GetLogger("Kitty.Utils.PlayerPrefUtils");

		
		
		public static IDictionary<string, object> GetDataObj(string key)
		{
			if(!PlayerPrefs.HasKey(key))
			{
				logger.Warn("Could not find DataObj with key '{0}'!", key);
				return Data.Obj();
			}
			
			string json = PlayerPrefs.GetString(key);
			if(string.IsNullOrEmpty(json))
			{
				logger.Warn("Data at key '{0}' was null or empty!", key);
				return Data.Obj();
			}
			
			IDictionary<string, object> ret = null;

			try
			{
				// Whatever JSON.Parse returns is passed back as is, with no further check.
				ret = JSON.Parse<IDictionary<string, object>>(json);
			}
			catch(Exception e)
			{
				logger.Error("Could not parse JSON with error message '[{0}]'!", e.Message);
				return Data.Obj();
			}
			
			return ret;
		}
		
		public static void SetDataObj(string key, IDictionary<string, object> dataObj)
		{
			if(string.IsNullOrEmpty(key) || dataObj == null)
			{
				logger.Error("Key or Value was null!");
				return;
			}
			
			string json = null;
			
			try
			{
				// Formatting.None produces compact JSON on a single line.
				json = JSON.Stringify(dataObj, Newtonsoft.Json.Formatting.None);
			}
			catch(Exception e)
			{
				logger.Error("Could not stringify DataObj with error message '[{0}]'!", e.Message);
				return;
			}

			if(string.IsNullOrEmpty(json))
			{
				logger.Error("Stringified DataObj was null or empty!");
				return;
			}
			
			PlayerPrefs.SetString(key, json);
		}

	}
}
