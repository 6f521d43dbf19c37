using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    /// <summary>
    /// While enabled, shows a new random clan banner on its icon widget every few seconds, e.g.
    /// behind the offer to found or join a clan.
    /// </summary>
    public class RandomClanBannerIconAnimator : MonoBehaviour
    {
        [SerializeField]
        private ClanIconWidget iconWidget;

        [SerializeField]
        private float interval = 2f;

        private float timeUntilNextIcon;

        private void OnEnable()
        {
            timeUntilNextIcon = 0f;
        }

        private void Update()
        {
            timeUntilNextIcon -= Time.deltaTime;
            if (timeUntilNextIcon > 0f)
            {
                return;
            }

            timeUntilNextIcon = interval;
            iconWidget.SetIcon(GlobalContext.GetModel<GameDatabaseModel>().Database.ClanIconDatabase.GetRandomIcon());
        }
    }
}
