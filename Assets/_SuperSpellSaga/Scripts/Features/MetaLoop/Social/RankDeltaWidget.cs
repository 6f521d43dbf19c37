/*
 * Shows a rank-change icon by mapping a delta of -1, 0 or 1 to sprite 0, 1 or 2.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social
{
    public class RankDeltaWidget : MonoBehaviour
    {
        [SerializeField] private Sprite[] rankIcons = new Sprite[3];
        [SerializeField] private Image rankChangeIcon;
        
        public void SetRankDelta(int delta)
        {
            rankChangeIcon.sprite = rankIcons[delta + 1];
        }
    }
}
