/*
 * Posts a hero id with the definition ids of the spells in that hero's deck slots. SendRequest
 * flattens the spell tree into a list of ints, pairs it with the hero id and sends it, with
 * failures going to LogExceptionHandler.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using CodeStage.AntiCheat.ObscuredTypes;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class SetSelectedSpellBackendRequest : ASuperSpellBackendRequest<SetSelectedSpellBackendRequest>
    {
        public const string PATH = "spelltree/setselectedspells";

        public override string Path => PATH;

        public override EHttpMethodType MethodType => EHttpMethodType.POST;

        public static IPromise SendRequest(ObscuredString heroId, SpellTreeVO spellTree, bool withIndicator = true)
        {
            List<int> spellIds = new();

            // The ids keep deck slot order. An empty deck sends an empty list. A slot with no
            // spell throws before anything is sent.
            foreach (DeckSlot slot in spellTree.DeckSlots) spellIds.Add(slot.Spell.SpellDefinition.Id);

            // The ObscuredString hero id converts implicitly to a plain string here.
            BackendGenericPair<string, List<int>> request = new()
            {
                valueOne = heroId,
                valueTwo = spellIds
            };

            return SendRequest(request, withIndicator, LogExceptionHandler);
        }
    }
}
