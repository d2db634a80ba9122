using System;
using Kitty.DataModel;
using Kitty.GameStates.WorldViewer.UI;
using UnityEngine;

namespace Kitty.GameStates.World.Doobers
{
	/// <summary>
	/// What a doober carries: its change, icon and data, where it starts (UI world space) and where it
	/// flies (the receiver's destination unless Destination is set).
	/// </summary>
	public class DooberParams
	{
		public IDeltaContext Context;
		public object Data;
		public string Icon;
		public Vector3 StartPosUIWorldSpace;
		public IDooberReceiver Receiver;
		public Transform Destination;
		public int Depth = -1;
		public Action<Doober> OnComplete;
	}

	/// <summary>
	/// An icon flying to a HUD counter over FLIGHT_SECONDS; on arrival the receiver reacts, the change
	/// is applied and OnComplete runs.
	/// </summary>
	public class Doober : MonoBehaviour
	{
		public const float FLIGHT_SECONDS = 0.5f;

		private float elapsedSeconds;

		public DooberParams Params { get; private set; }

		public void Init(DooberParams dooberParams)
		{
			Params = dooberParams;
			transform.position = dooberParams.StartPosUIWorldSpace;
			if (dooberParams.Receiver != null)
			{
				dooberParams.Receiver.PrepareToReceiveDoober();
			}
		}

		void Update()
		{
			elapsedSeconds += Time.deltaTime;
			Transform destination = Params.Destination != null ? Params.Destination : Params.Receiver != null ? Params.Receiver.DooberDestination : null;
			Vector3 end = destination != null ? destination.position : Params.StartPosUIWorldSpace;
			float t = Mathf.Clamp01(elapsedSeconds / FLIGHT_SECONDS);
			transform.position = Params.StartPosUIWorldSpace + (end - Params.StartPosUIWorldSpace) * t;
			if (t >= 1f)
			{
				Arrive();
			}
		}

		private void Arrive()
		{
			if (Params.Receiver != null)
			{
				Params.Receiver.PlayHitReact();
			}
			if (Params.Context != null)
			{
				Params.Context.Apply();
			}
			if (Params.OnComplete != null)
			{
				Params.OnComplete(this);
			}
			Destroy(gameObject);
		}
	}
}
