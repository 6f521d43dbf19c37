/*
 * Writes Photon log lines tagged with Time.time, the seconds since startup, so events can be
 * ordered.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer
{
    public static class PhotonLog
    {
        public static void Log(string message)
        {
            Debug.Log($"[Photon][{Time.time}] {message}");
        }
    }
}
