/*
 * While its coroutine runs, checks every second and disconnects from the Photon network whenever a
 * connection is found.
 */
using System.Collections;
using UnityEngine;

public class MenuNetworkObserver : MonoBehaviour
{
	public void Start()
	{
		StartCoroutine(RunCheck());
	}

	private IEnumerator RunCheck()
	{
		while (true)
		{
			if (PhotonNetwork.connected)
			{
				Debug.LogWarning("Force disconnect from the photon network.");
				PhotonNetwork.Disconnect();
			}

			yield return new WaitForSeconds(1f);
		}
	}
}
