/*
 * Serializable record of a match's winner id, loser id and draw flag.
 */
namespace Assets._SuperSpellSaga.Scripts.Game.Match {
    [System.Serializable]
    public class PhotonMatchResult {
        public int WinnderId;
        public int LooserId;
        public bool isDraw;
    }
}
