/*
 * Serializable record of one character. It holds hero and skin definition ids, level, xp, elo,
 * whether it is active, and counts of runes and keys. It also carries owned skin ids, a list of
 * skin-to-fragment pairs and a spell tree, without any behaviour of its own.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Meta.Cards;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Heroes;
using ExitGames.Client.Photon;
using GameUtilities.Communication.Registries.impl;
using SuperSpellSaga.Services.Models;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {

    [Serializable]
    public class BackendCharacter {

        public string id;

        public int heroDefinitionId;

        public int skinDefinitionId;

        public int level;

        public int xp;

        public int elo;

        public bool active;

        public int runes;

        public int keys;

        public List<int> skinIds;

        public List<BackendSkinIdFragmentPair> skinIdToFragments;

        public BackendSpellTree spellTree;

    }

}
