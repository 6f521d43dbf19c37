/*
 * Dispatches ShowSpellDeckSignal with the shared deck given at construction. It reports finished
 * immediately, so the action queue does not wait for the deck view to open or close.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Cards.Models;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellDeck;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MenuActions
{
    public class ShowSpellDeckMenuAction : IMenuAction
    {
        private readonly SharedSpellDeck deck;

        public ShowSpellDeckMenuAction(SharedSpellDeck deck)
        {
            this.deck = deck;
        }

        /// <inheritdoc />
        public void Execute(Action finishedCallback)
        {
            GlobalContext.GetSignal<ShowSpellDeckSignal>().Dispatch(deck);
            finishedCallback.Invoke();
        }
    }
}
