/*
 * Renders a spell deck shared in the clan log. Applying data unwraps a SpellDeckClanLogMessage,
 * instantiates a UI hero for its hero and skin into the anchor with animation off, and fills the
 * player name and a description naming the hero. The deck's cards are then sorted by category
 * level and id and their icons are shown in the fixed slot images in that order. A click rebuilds
 * the deck from the same message as a SharedSpellDeck with the sender's name and dispatches
 * ShowSpellDeckSignal.
 */
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellDeck;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Clans.Widgets.CellRenderers
{
    public class SpellDeckClanLogCellRenderer : DynamicCellRenderer<ClanLogMessage>
    {
        #region Inspector

        [SerializeField]
        private HeroAnchor heroAnchor;

        [SerializeField]
        private LocalizedTextComponent playerNameTxt;

        [SerializeField]
        private Button clickArea;

        [SerializeField]
        private LocalizedTextComponent descriptionTxt;

        /// <summary>
        /// The slot count is fixed in the prefab; cards beyond it are not shown and spare slots are
        /// hidden.
        /// </summary>
        [SerializeField]
        private Image[] spellSlots;

        #endregion

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            this.clickArea.onClick.AddListener(this.OnClicked);
        }

        private void OnClicked()
        {
            SpellDeckClanLogMessage message = this.data.GetMessage<SpellDeckClanLogMessage>();
            // Built at click time from the current entry, so the signal receives the sender's
            // name, deck, hero id and skin id together.
            SharedSpellDeck spellDeck = new SharedSpellDeck(this.data.Sender.Name, message.Deck, message.HeroDefinitionId, message.SkinDefinitionId);
            GlobalContext.GetSignal<ShowSpellDeckSignal>().Dispatch(spellDeck);
        }

        protected override void OnDataApplied()
        {
            base.OnDataApplied();

            SpellDeckClanLogMessage message = this.data.GetMessage<SpellDeckClanLogMessage>();
            CharacterDefinition characterDefinition = GlobalContext.GetModel<GameDatabaseModel>().Database.CharacterDatabase.GetCharacter(message.HeroDefinitionId);
            // Unlike the skill rank cell, the hero here is created with Instantiate rather than
            // taken from PrefabPool.
            HeroView hero = Instantiate(characterDefinition.GetSkin(message.SkinDefinitionId).LoadUiPrefab());
            hero.SetAnimated(false);
            this.heroAnchor.SetHero(hero, -1);
            this.playerNameTxt.SetText(new FixedLocalizedText(this.data.Sender.Name));
            // The hero's name key is passed as a nested LocalizedText argument of the description
            // key, so it is localized as part of the description.
            this.descriptionTxt.SetText(new LocalizedText("label_spellDeckDesc_eventLog", new LocalizedText(characterDefinition.Details.CharacterName)));

            // A pooled list with capacity for the deck's card count is filled here and returned to
            // the pool once the slots are set.
            var spellList = ListPool<ISpellCard>.Get(message.Deck.Count);
            message.Deck.GetCards(spellList);
            // For example, cards with levels 2, 1, 1 and ids 7, 9, 3 sort to (1,3), (1,9), (2,7).
            spellList.Sort(this.SortSpells);

            for (int i = 0; i < this.spellSlots.Length; i++)
            {
                Image slot = this.spellSlots[i];

                // With 8 slots and 6 cards, slots 0 to 5 show icons and slots 6 and 7 are
                // disabled.
                if (i < spellList.Count)
                {
                    slot.enabled = true;
                    SpellVisualsDefinition visuals = spellList[i].SpellDefinition.Visuals;
                    slot.sprite = visuals.Icon;
                    // Both sprite and material are assigned, since each spell's visuals pair an
                    // icon with its own material.
                    slot.material = visuals.IconMaterial;
                }
                else
                {
                    slot.enabled = false;
                }
            }

            // Returned only after the loop has finished reading it; the list must not be touched
            // after this call.
            ListPool<ISpellCard>.Pool(spellList);
        }

        /// <summary>
        /// Comparison for List.Sort: ascending by category Level cast to int, with ties broken by
        /// ascending spell Id cast to int; it returns 0 only when both are equal.
        /// </summary>
        private int SortSpells(ISpellCard x, ISpellCard y)
        {
            int rankX = (int)x.SpellDefinition.Category.Level;
            int rankY = (int)y.SpellDefinition.Category.Level;

            if (rankX != rankY)
            {
                return rankX.CompareTo(rankY);
            }

            int idX = (int)x.SpellDefinition.Id;
            int idY = (int)y.SpellDefinition.Id;

            return idX.CompareTo(idY);
        }
    }
}
