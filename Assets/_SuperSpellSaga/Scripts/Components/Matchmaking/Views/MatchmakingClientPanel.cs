/*
 * Shows one player on the matchmaking screen. The player's name is shown as fixed, untranslated
 * text, and a model of their character in the chosen skin is spawned under an anchor. SetPlayer
 * can be called again with another profile, because each update first destroys the anchor's old
 * children.
 */
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Views;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using TMPro;
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Views
{
    public class MatchmakingClientPanel : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI playerNameTxt;

        [SerializeField]
        private Transform characterAnchor;

        public void SetPlayer(IPlayerProfile playerProfile)
        {
            UpdateUi(playerProfile);
        }

        private void UpdateUi(IPlayerProfile profile)
        {
            playerNameTxt.SetLocalizedText(new FixedLocalizedText(profile.PlayerName));

            // The anchor is emptied before the new model is spawned, so repeated calls leave
            // exactly one character model under it.
            characterAnchor.DestroyChildren();
            var characterDefinition = GlobalContext.GetModel<GameDatabaseModel>()
                .Database.CharacterDatabase.GetCharacter(profile.CharacterDefinitionId);
            // The character definition is found by the profile's character id, and the skin is
            // picked from it by the skin id cast to int.
            var skinDefinition = characterDefinition.GetSkin((int)profile.SkinId);

            var assetLoading = GlobalContext.GetService<AssetLoadingService>();
            var characterPrefab = assetLoading.LoadAsset<MatchCharacter>(skinDefinition.AssetPath);
            // Passing false keeps the prefab's local position, rotation and scale relative to the
            // anchor instead of its world placement.
            var spawnedModel = Instantiate(characterPrefab, characterAnchor, false);
            // Puts the spawned model on the UI sorting layer with order 1000.
            spawnedModel.SetSortingLayer("UI", 1000);
        }
    }
}
