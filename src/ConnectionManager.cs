/*
 * Singleton that initialises the native network connectivity plugin on start and reports its
 * current connected state.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public class ConnectionManager : Singleton<ConnectionManager> {

	protected ConnectionManager(){}

	public bool Connected{
		get {
			// Read live from the plugin on every access, not cached.
			return NPBinding.NetworkConnectivity.IsConnected;
		}
	}

	private void forceReverification(){
	}

	void Start () {
		NPBinding.NetworkConnectivity.Initialise();
	}

}
