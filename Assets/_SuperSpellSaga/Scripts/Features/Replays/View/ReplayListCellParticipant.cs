/*
 * Shows one participant in a replay list cell. SetPlayer stores the player, sets the name label
 * and puts an unanimated UI instance of the player's skin on the hero anchor. The deck button then
 * dispatches that player's deck for display.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellDeck;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.Replays.View
{
    public class ReplayListCellParticipant : MonoBehaviour
    {
        [SerializeField] private HeroAnchor heroAnchor;
        [SerializeField] private LocalizedTextComponent nameTxt;
        [SerializeField] private Button deckButton;

        private MatchPlayerData matchPlayer;

        private void Awake()
        {
            deckButton.onClick.AddListener(OnShowDeck);
        }

        private void OnShowDeck()
        {
            // Before SetPlayer has run there is no player, so the button does nothing.
            if (matchPlayer != null)
            {
                // The shared deck copies the name, deck, hero id and skin id, with the last two
                // cast to int.
                var sharedDeck = new SharedSpellDeck(matchPlayer.PlayerName, matchPlayer.Deck,
                    (int) matchPlayer.Hero.Id, (int) matchPlayer.SkinId);
                GlobalContext.GetSignal<ShowSpellDeckSignal>().Dispatch(sharedDeck);
            }
        }

        public void SetPlayer(MatchPlayerData player)
        {
            matchPlayer = player;

            nameTxt.SetText(new FixedLocalizedText(player.PlayerName));

            var t = Instantiate(player.Skin.LoadUiPrefab());
            t.SetAnimated(false);
            heroAnchor.SetHero(t);
        }
    }
}
