// Stand-in for the VoxelBusters Native Plugins NetworkConnectivity component (outside code, not available here):
// connected unless the environment variable GAME_OFFLINE is "1".
using System;
using UnityEngine;

namespace VoxelBusters.NativePlugins {
	public class NetworkConnectivity : MonoBehaviour {
		public bool IsConnected {
			get { return Environment.GetEnvironmentVariable("GAME_OFFLINE") != "1"; }
		}

		public void Initialise() {
			Debug.Log("NetworkConnectivity: connected = " + IsConnected);
		}
	}
}
