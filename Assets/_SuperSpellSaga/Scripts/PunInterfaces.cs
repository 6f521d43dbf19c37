/*
 * Global Photon contracts: one for objects that read or write their state on a PhotonStream, one
 * for custom prefab pools that create and destroy GameObjects.
 */
using UnityEngine;

public interface IPunObservable {
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

public interface IPunPrefabPool {
	GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);
	void Destroy(GameObject gameObject);
}
