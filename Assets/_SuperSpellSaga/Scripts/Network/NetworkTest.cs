/*
 * A MonoBehaviour that holds only a static logger and defines no behaviour.
 */
using UnityEngine;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Network
{
    public class NetworkTest : MonoBehaviour
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(NetworkTest));
    }

}
