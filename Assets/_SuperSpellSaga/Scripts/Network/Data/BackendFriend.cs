using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data
{
    /// <summary>
    /// A friend's public data and friend bonus state.
    /// </summary>
    [Serializable]
    public class BackendFriend
    {
        public string userVersion;
        public string tag;
        public string facebookId;
        public int score;
        public int friendBonusScore;
        public int friendBonusTimeLeft;
        public bool friendBonusCollected;
    }
}
