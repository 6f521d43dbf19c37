/*
 * Picks the grid entries whose attachment is a token, optionally only tokens whose definition id
 * is in a given set. The source coordinate is ignored. The attachment type is checked first;
 * IsFittingToken then decides on the definition.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors
{
    public class TokenGridEntrySelector : IGridEntrySelector
    {
        private readonly TokenDefinition[] tokenDefinitions;

        /// <summary>
        /// Because of params, building the selector with no arguments gives an empty array, which
        /// IsFittingToken reads as "accept any token".
        /// </summary>
        public TokenGridEntrySelector(params TokenDefinition[] tokenDefinitions)
        {
            this.tokenDefinitions = tokenDefinitions;
        }

        public void SelectEntries(IGameGrid grid, GridCoordinates sourceCoordinate, List<IGridEntry> result)
        {
            foreach (IGridEntry candidate in grid.GetEntries())
            {
                // The type check comes first, so IsFittingToken only sees attachments already
                // marked as tokens.
                if (candidate.Attachment.Type == EAttachmentTypes.Token && IsFittingToken(candidate.Attachment))
                {
                    result.Add(candidate);
                }
            }
        }

        private bool IsFittingToken(IGridEntryAttachment entryAttachment)
        {
            // With no definitions to match against, any token fits, including attachments that are
            // not TokenEntryAttachment.
            if (tokenDefinitions == null || tokenDefinitions.Length == 0)
                return true;

            // An attachment marked as a token that is not a TokenEntryAttachment has no definition
            // to compare, so it is rejected once definitions are given.
            var tokenAttachment = entryAttachment as TokenEntryAttachment;

            if (tokenAttachment != null)
            {
                foreach (var requiredToken in tokenDefinitions)
                {
                    // Definitions are matched by Id, not by reference, so separate definition
                    // objects with the same Id count as equal.
                    if (requiredToken.Id == tokenAttachment.Definition.Id)
                        return true;
                }
            }

            return false;
        }
    }
}
