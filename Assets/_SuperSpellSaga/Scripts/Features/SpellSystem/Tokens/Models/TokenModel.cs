/*
 * Holds the list of live tokens and the set of anchors currently blocking token updates, and
 * exposes counts derived from both.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.impl;
using GameUtilities.Communication.Models.api;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Models
{
    public class TokenModel : ITokenModel
    {
        /// <summary>
        /// Each caller that wants updates halted adds its own anchor object, so several pauses can
        /// overlap without clearing each other.
        /// </summary>
        public readonly HashSet<object> UpdateDisabledAnchors;
        public readonly List<TokenEntryAttachment> Tokens;
        
        /// <summary>
        /// Updates run only while the set is empty; for example, with two anchors added and one
        /// removed, updates stay off.
        /// </summary>
        public ObscuredBool UpdateTokens => UpdateDisabledAnchors.Count == 0;
        public ObscuredInt TokenCount => Tokens.Count;

        public TokenModel()
        {
            UpdateDisabledAnchors = new HashSet<object>();
            Tokens = new List<TokenEntryAttachment>();
        }
        
        /// <summary>
        /// The ITokenModel view exposes the list only as an enumerable.
        /// </summary>
        IEnumerable<TokenEntryAttachment> ITokenModel.Tokens => Tokens;
    }
}
