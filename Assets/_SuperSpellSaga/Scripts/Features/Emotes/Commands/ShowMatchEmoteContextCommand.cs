/*
 * Picks a random emote that bots may use and that fits the given context, then announces it for
 * the given player through ShowMatchEmoteSignal; if no emote qualifies, nothing is dispatched.
 */
using System.Collections.Generic;
using _SuperSpellSaga.Scripts.Emotes;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Emotes.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Emotes.VOs;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Emotes.Commands
{
    public class ShowMatchEmoteContextCommand : ICommand<SuperSpellPlayer, EmoteDefinition.EmoteContext>
    {
        public void Execute(SuperSpellPlayer player, EmoteDefinition.EmoteContext emoteContext)
        {
            // Copies the database list so the removals below leave the database's own list
            // untouched.
            List<EmoteDefinition> emoteDefinitions = new List<EmoteDefinition>(GlobalContext.GetModel<GameDatabaseModel>().Database.EmoteDatabase.GetEmotes());

            while (emoteDefinitions.Count > 0)
            {
                // Random.Range with int bounds excludes the upper bound, so the index stays inside
                // the list; each pass removes one candidate, so a list of N emotes is tried at
                // most N times.
                EmoteDefinition emoteDefinition = emoteDefinitions[Random.Range(0, emoteDefinitions.Count)];
                emoteDefinitions.Remove(emoteDefinition);
                if (emoteDefinition.UsedByBots && emoteDefinition.HasContext(emoteContext))
                {
                    GlobalContext.GetSignal<ShowMatchEmoteSignal>().Dispatch(new MatchEmoteVO(player, (int)emoteDefinition.Id));
                    break;
                }
            }
        }
    }
}
