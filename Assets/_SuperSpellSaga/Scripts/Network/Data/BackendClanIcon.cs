/*
 * Serializable clan icon parts. Each id starts at -1 until it is set.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data
{
    [Serializable]
    public class BackendClanIcon
    {
        public int emblemId = -1;
        public int gemId = -1;
        public int iconId = -1;
        public int gradientId = -1;
    }
}
