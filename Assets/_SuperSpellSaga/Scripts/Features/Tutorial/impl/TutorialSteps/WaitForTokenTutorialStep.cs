/*
 * Blocks until a token of a given definition appears on a player's grid. The grid belongs to the
 * local player, or to the local player's opponent when constructed with false. Execute resolves
 * the grid once at the start, then scans its token attachments every frame. No signal is
 * subscribed, so the wait relies only on this per-frame scan.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps
{
    public class WaitForTokenTutorialStep : ITutorialStep
    {
        private readonly bool localPlayer;
        private readonly TokenDefinition tokenType;
        
        public WaitForTokenTutorialStep(TokenDefinition tokenType, bool localPlayer)
        {
            this.tokenType = tokenType;
            this.localPlayer = localPlayer;
        }
        
        public IEnumerator Execute(ITutorialController controller)
        {
            // The grid is looked up only once, so the same grid object is scanned for the whole
            // wait.
            IGameGrid grid = GetGrid();
            while (!HasGridToken(grid))
            {
                yield return null;
            }
        }

        private bool HasGridToken(IGameGrid grid)
        {
            foreach (TokenEntryAttachment attachment in grid.GetSpecificAttachments<TokenEntryAttachment>())
            {
                // Definitions are matched with ==, and the first match ends the scan; a grid with
                // no token attachments returns false, so the wait goes on.
                if (attachment.Definition == tokenType) 
                    return true;
            }

            return false;
        }

        private IGameGrid GetGrid()
        {
            return GlobalContext.GetModel<IGridModel>().GetGrid(GetPlayer());
        }
        
        private SuperSpellPlayer GetPlayer()
        {
            return localPlayer ? GlobalContext.GetModel<IPlayerModel>().GetLocalPlayer() : GlobalContext.GetService<PlayerService>().GetOpponentOfLocalPlayer();
        }
    }
}
