/*
 * Loading step that builds the match arena and places both characters in it. It loads the
 * ArenaDefinition from Resources and turns the perspective camera on or off as the arena requires.
 * The arena is then announced through ArenaCreatedSignal and its prefab handed to the arena
 * projector. Finally it loads the player's and the opponent's skin prefabs and sets up the two
 * character projectors with them and the arena's defeat effect. Runtime assertions check each
 * required object along the way.
 */
using Assets._SuperSpellSaga.Scripts.Assertitions;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Views;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.IMatchConfigurationModel_Extensions;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using GameUtilities.Communication.Registries.impl;
using System.Collections;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Loading.LoadingSteps
{
    public class ArenaLoadingStep : ILoadingStep
    {
        private readonly string arenaAssetPath;
        private readonly SuperSpellPlayer player;
        private readonly SuperSpellPlayer opponent;

        public ArenaLoadingStep(string arenaAssetPath, SuperSpellPlayer player, SuperSpellPlayer opponent)
        {
            this.arenaAssetPath = arenaAssetPath;
            this.player = player;
            this.opponent = opponent;
        }

        public IEnumerator Execute()
        {
            RuntimeAssertions.StringNotNullOrEmpty(this.arenaAssetPath, "arenaAssetPath");

            ResourceRequest loadRequest = Resources.LoadAsync<ArenaDefinition>(this.arenaAssetPath);
            yield return loadRequest;
            // One extra frame is yielded after the request completes, before its asset is read.
            yield return null;

            // The as cast gives null for a missing or wrongly typed asset, and the next assertion
            // catches that.
            ArenaDefinition arenaDefinition = loadRequest.asset as ArenaDefinition;

            RuntimeAssertions.IsNotNull(arenaDefinition, "arenaDefinition");
            RuntimeAssertions.IsNotNull(arenaDefinition.Prefab, "ArenaDefinitionPrefab");

            IMatchCameraModel cameraModel = GlobalContext.GetModel<IMatchCameraModel>();
            // The perspective camera is enabled only for arenas that require it and is disabled
            // for all others.
            cameraModel.PerspectiveCamera.gameObject.SetActive(arenaDefinition.RequiresPerspectiveCamera);

            GlobalContext.GetSignal<ArenaCreatedSignal>().Dispatch(arenaDefinition);

            ArenaProjector arenaProjector = GlobalContext.GetService<MatchArenaService>().ArenaProjector;
            RuntimeAssertions.IsNotNull(arenaProjector, "arenaProjector");
            // The arena prefab is set, and one frame passes before any character is loaded.
            arenaProjector.SetArena(arenaDefinition.Prefab);
            yield return null;

            RuntimeAssertions.IsNotNull(this.player, "player");
            RuntimeAssertions.IsNotNull(this.player.PlayerProfile, "player.PlayerProfile");
            RuntimeAssertions.IsNotNull(this.player.TheCharacterDefinition, "player.TheCharacterDefinition");

            // The skin is looked up by the profile's SkinId, with true as the second argument.
            SkinDefinition playerSkin = this.player.TheCharacterDefinition.GetSkin((int)this.player.PlayerProfile.SkinId, true);
            RuntimeAssertions.IsNotNull(playerSkin, "playerSkin");

            ResourceRequest playerLoadRequest = Resources.LoadAsync<MatchCharacter>(playerSkin.AssetPath);
            yield return playerLoadRequest;

            MatchCharacter playerPrefab = playerLoadRequest.asset as MatchCharacter;
            RuntimeAssertions.IsNotNull(playerPrefab, "playerPrefab");

            MatchCharacter opponentPrefab;

            RuntimeAssertions.IsNotNull(this.opponent, "opponent");
            RuntimeAssertions.IsNotNull(this.opponent.PlayerProfile, "opponent.PlayerProfile");

            // If the opponent's SkinId equals the player's skin Id, the prefab already loaded is
            // reused and no second load is made. For example, both players on skin 3 share one
            // prefab.
            if ((int)playerSkin.Id == (int)this.opponent.PlayerProfile.SkinId)
            {
                opponentPrefab = playerPrefab;
            }
            else
            {
                RuntimeAssertions.IsNotNull(this.opponent.TheCharacterDefinition, "opponent.TheCharacterDefinition");
                SkinDefinition opponentSkin = this.opponent.TheCharacterDefinition.GetSkin((int)this.opponent.PlayerProfile.SkinId, true);
                ResourceRequest opponentLoadRequest = Resources.LoadAsync<MatchCharacter>(opponentSkin.AssetPath);
                yield return opponentLoadRequest;
                yield return null;

                opponentPrefab = opponentLoadRequest.asset as MatchCharacter;
                RuntimeAssertions.IsNotNull(opponentPrefab, "opponentPrefab");
            }

            yield return null;

            // true selects the player's projector and false the opponent's.
            ArenaCharacterProjector playerProjector = arenaProjector.GetCharacterProjector(true);
            RuntimeAssertions.IsNotNull(playerProjector, "playerProjector");
            playerProjector.Setup(this.player, playerPrefab, arenaDefinition.DefeatEffect);

            ArenaCharacterProjector opponentProjector = arenaProjector.GetCharacterProjector(false);
            RuntimeAssertions.IsNotNull(opponentProjector, "playerProjector");
            opponentProjector.Setup(this.opponent, opponentPrefab, arenaDefinition.DefeatEffect);
        }
    }
}
