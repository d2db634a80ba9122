namespace Kitty.UI.State {

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	/// <summary>
	/// The saved looks of one object, one slot per state index. Storing snapshots every component of
	/// the object that has a data class (the class for its own type, else for its nearest base).
	/// </summary>
	[Serializable]
	public class UIStateDataContainer {
		[SerializeField] List<List<UIStateData>> stateData = new List<List<UIStateData>>();

		static Dictionary<Type, Type> dataTypes;

		public UIStateDataContainer() {
		}

		public void AddData() {
			stateData.Add(new List<UIStateData>());
		}

		public void DeleteData(int stateIndex) {
			stateData.RemoveAt(stateIndex);
		}

		public void StoreData(int stateIndex, GameObject targetObject) {
			List<UIStateData> data = stateData[stateIndex];
			data.Clear();
			foreach (Component component in targetObject.GetComponents<Component>()) {
				Type type = component.GetType();
				while (type != null && !DataTypes.ContainsKey(type)) {
					type = type.BaseType;
				}
				if (type != null) {
					UIStateData entry = (UIStateData)Activator.CreateInstance(DataTypes[type]);
					entry.StoreStateData(targetObject);
					data.Add(entry);
				}
			}
		}

		public void ApplyData(int stateIndex, GameObject targetObject) {
			foreach (UIStateData entry in stateData[stateIndex]) {
				entry.ApplyStateData(targetObject);
			}
		}

		/// <summary>
		/// Component type to data class, from every concrete UIStateData class of this assembly.
		/// </summary>
		static Dictionary<Type, Type> DataTypes {
			get {
				if (dataTypes == null) {
					dataTypes = typeof(UIStateData).Assembly.GetTypes()
						.Where(t => typeof(UIStateData).IsAssignableFrom(t) && !t.IsAbstract)
						.ToDictionary(t => ((UIStateData)Activator.CreateInstance(t)).ComponentType);
				}
				return dataTypes;
			}
		}
	}
}
