using System;
using System.Collections.Generic;
using gs.backend;
using gs.data;
using UnityEngine;

namespace gs {
	/// <summary>
	/// Holds the one client. Its backend is named by the setting "backend" (an assembly-qualified type
	/// name) in the data file Settings/gs, so the game never names it.
	/// </summary>
	public static class GS {
		public static Client Api { get; private set; }

		public static Client GetAPI(object unused = null) {
			return Api;
		}

		/// <summary>
		/// Creates the client and connects it; both callbacks run from a later Api.Update().
		/// </summary>
		public static void Connect(Action success, Action<string> failure) {
			TextAsset settings = Resources.Load<TextAsset>("Settings/gs");
			string typeName = settings == null ? null : Data.Opt<string>(JSON.Parse<Dictionary<string, object>>(settings.text), "backend");
			Type type = typeName == null ? null : Type.GetType(typeName);
			if (type == null) {
				failure("No gs backend: " + (typeName ?? "Settings/gs has no \"backend\""));
				return;
			}
			var client = new GameServicesClient((Backend)Activator.CreateInstance(type));
			Api = client;
			client.Connect(success, error => {
				if (Api == client) {
					Api = null;
				}
				failure(error);
			});
		}

		public static void Reset() {
			Api = null;
		}
	}
}
