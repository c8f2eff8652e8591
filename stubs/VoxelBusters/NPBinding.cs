// Stand-in for the VoxelBusters Native Plugins NPBinding component (outside code, not available here): one object,
// kept across scene loads and made again when destroyed, holding the billing, connectivity and notification parts.
using UnityEngine;
using VoxelBusters.NativePlugins;

public class NPBinding : MonoBehaviour {
	static GameObject s_root;

	public static Billing Billing {
		get { return Part<Billing>(); }
	}

	public static NetworkConnectivity NetworkConnectivity {
		get { return Part<NetworkConnectivity>(); }
	}

	public static NotificationService NotificationService {
		get { return Part<NotificationService>(); }
	}

	static T Part<T>() where T : Component {
		if (s_root == null) {
			s_root = new GameObject("NPBinding");
			Object.DontDestroyOnLoad(s_root);
			s_root.AddComponent<NPBinding>();
		}
		T part = s_root.GetComponent<T>();
		if (part == null)
			part = s_root.AddComponent<T>();
		return part;
	}
}
