/*
 * Dialog that shows a hero's spell deck, opens details for a clicked spell, shares the deck by
 * link or with the player's clan, and equips it on the user's own copy of the hero. InitializeView
 * creates one spell widget per slot container and wires the share widget callbacks. Each new
 * context copies the deck, sorts the copy and fills the widgets in that order. Whether the local
 * user owns the hero decides the rest: an owned hero gets unlock states from its spell tree and an
 * interaction footer with the equip button, while any other hero shows every spell as active and
 * hides the footer. Equipping writes the sorted cards into slots by index, notifies listeners and
 * the backend, then switches to the spell tree dialog.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using Assets.Source.Prefabed;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Social.Services;
using Assets._SuperSpellSaga.Scripts.UISystem.Extensions;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using CodeStage.AntiCheat.ObscuredTypes;
using Packages.Syrarel.Runtime.Attributes;
using UnityEngine.Serialization;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellDeck
{
    public class SpellDeckDialog : ADialog
    {
        [SerializeField, PrefabLink] private BaseButton shareButton;
        [SerializeField] private SpellDeckShareWidget shareWidget;
        [SerializeField] private LocalizedTextComponent infoTxt;
        [SerializeField] private LocalizedTextComponent playerNameTxt;
        [SerializeField] private LocalizedTextComponent heroNameTxt;
        [SerializeField] private HeroAnchor heroAnchor;
        [SerializeField] private SpellDeckSpellWidget spellWidgetPrefab;
        [SerializeField] private List<Transform> slotContainers;
        [SerializeField] private GameObject interactionFooter;

        /// <summary>
        /// One widget per entry in slotContainers, in the same order; card i of the sorted deck
        /// goes to widget i.
        /// </summary>
        private List<SpellDeckSpellWidget> spellWidgets;
        /// <summary>
        /// Sorted copy of the context deck, shared by the UI setup, IsDeckApplyable and
        /// OnEquipClicked so that all three use the same slot indices.
        /// </summary>
        private List<ISpellCard> spells;
        /// <summary>
        /// Deck exactly as received in the context, in its unsorted order; both share actions use
        /// this one.
        /// </summary>
        private ISpellCardDeck deck;
        private CharacterDefinition heroDefinition;
        private int skinId;

        protected override void InitializeView()
        {
            base.InitializeView();
            shareButton.AddListener(OnShareClicked);
            shareWidget.SetHeaderText(new LocalizedText("label_shareDeck_shareWidget"));
            shareWidget.SetClanShareCallback(OnShareDeckWithClan);
            shareWidget.SetLinkShareCallback(OnShareDeckLink);
            shareWidget.SetEquipCallback(OnEquipClicked);
            // Created once per view; SetupSpellDeckUI needs each deck to have no more cards than
            // there are slot containers.
            spellWidgets = new List<SpellDeckSpellWidget>(slotContainers.Count);
            foreach (Transform container in slotContainers)
            {
                SpellDeckSpellWidget widget = Instantiate(spellWidgetPrefab, container, false);
                widget.transform.localPosition = Vector3.zero;
                widget.SetClickCallback(OnSpellClicked);
                spellWidgets.Add(widget);
            }
        }
        protected override void OnOpen()
        {
            base.OnOpen();
            // Hides the share widget every time the dialog opens, so it starts closed whatever its
            // state was at the last close.
            shareWidget.Hide(true);
        }
        private void OnSpellClicked(SpellDefinition spell, int level)
        {
            SpellDetailsDialogContext context = SpellDetailsDialogContext.CreateFromSpellDefinition(spell, level);
            // Opens the details dialog for the clicked spell at the level shown on its card.
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<SpellDetailsDialog>(context);
        }
        protected override void OnContextChanged()
        {
            base.OnContextChanged();
            SpellDeckDialogContext context = GetContext<SpellDeckDialogContext>();
            deck = context.Deck;
            // Copied into a new list so the in-place sort in SetupSpellDeckUI does not reorder the
            // context's deck.
            spells = new List<ISpellCard>(context.Deck);
            heroDefinition = context.HeroDefinition;
            skinId = context.SkinDefinitionId;
            // The order matters: the state getter depends on the hero, and SetupSpellDeckUI sorts
            // spells before SetupInteractionUI checks them slot by slot.
            SetupHeroUI(context.PlayerName, heroDefinition, context.SkinDefinitionId);
            ISpellStateGetter stateGetter = CreateStateGetter(heroDefinition);
            SetupSpellDeckUI(stateGetter, spells);
            SetupInteractionUI(heroDefinition, spells);
        }
        private ISpellStateGetter CreateStateGetter(CharacterDefinition heroDefinition)
        {
            // A non-null hero means the local user owns this hero; the same lookup decides the
            // footer in SetupInteractionUI and the equip logic.
            Hero hero = GlobalContext.GetModel<IGameState>().User.HeroStorage.GetHero((int) heroDefinition.Id);
            if (hero != null)
            {
                return new PlayerHeroStateGetter(hero.SpellTree);
            }
            // For heroes the user does not have, every spell shows as active with unlock level 0.
            return new NonPlayerHeroStateGetter();
        }
        private void SetupHeroUI(string player, CharacterDefinition heroDefinition, int skinId)
        {
            // Without a player name, the hero's name goes into the player name field and the hero
            // name field is emptied.
            if (string.IsNullOrEmpty(player))
            {
                playerNameTxt.SetText(new LocalizedText(heroDefinition.Details.CharacterName));
                heroNameTxt.SetText(EmptyText.Instance);
            }
            else
            {
                playerNameTxt.SetText(new FixedLocalizedText(player));
                heroNameTxt.SetText(new LocalizedText(heroDefinition.Details.CharacterName));
            }
            // Fetches the UI prefab for the context's skin from the pool and shows it without
            // animation.
            UISpineCharacter character = PrefabPool.Get<UISpineCharacter>(heroDefinition.GetSkin(skinId).LoadUiPrefab());
            character.SetAnimated(false);
            heroAnchor.SetHero(character, -1f);
        }
        private void SetupSpellDeckUI(ISpellStateGetter stateGetter, List<ISpellCard> spells)
        {
            // Sorts the field list in place, which fixes the slot order the equip step later
            // writes.
            spells.Sort(SortSpells);
            for (int i = 0; i < spells.Count; i++)
            {
                ISpellCard card = spells[i];
                // Each widget gets the card's definition and level, plus the unlock state and
                // unlock level from the state getter.
                this.spellWidgets[i].SetSpell(card.SpellDefinition, stateGetter.GetUnlockState(card.SpellDefinition), card.Level, stateGetter.GetSpellUnlockLevel(card.SpellDefinition));
            }
        }
        private void SetupInteractionUI(CharacterDefinition heroDefinition, List<ISpellCard> spells)
        {
            Hero hero = GlobalContext.GetModel<IGameState>().User.HeroStorage.GetHero((int) heroDefinition.Id);
            if (hero != null)
            {
                interactionFooter.SetActive(true);
                // A locked hero cannot equip, whatever the deck contains.
                if (hero.IsLocked())
                {
                    infoTxt.SetText(new LocalizedText("label_heroLocked_spellDeckDialog"));
                    shareWidget.SetEquipButtonEnabled(false);
                }
                else if (IsDeckApplyable(hero.SpellTree, spells))
                {
                    // Reached when every card is in the hero's tree and either fits its slot index
                    // or is already activated, so the info text is cleared and equipping is
                    // allowed.
                    infoTxt.SetText(EmptyText.Instance);
                    shareWidget.SetEquipButtonEnabled(true);
                }
                else
                {
                    // At least one card is missing from the hero's spell tree, or its slot rejects
                    // it and it is not activated.
                    shareWidget.SetEquipButtonEnabled(false);
                    infoTxt.SetText(new LocalizedText("label_spellsLocked_spellDeckDialog"));
                }
            }
            else
            {
                // Decks for heroes the user does not own show no info text or equip controls.
                interactionFooter.SetActive(false);
            }
        }
        private int SortSpells(ISpellCard x, ISpellCard y)
        {
            // Orders by spell category level, then by spell id: cards (level 2, id 5), (1, 7), (1,
            // 3) sort to (1, 3), (1, 7), (2, 5).
            int result = (int) x.SpellDefinition.Category.Level;
            int other = (int) y.SpellDefinition.Category.Level;
            if (result != other)
            {
                return result.CompareTo(other);
            }
            return ((int)x.SpellDefinition.Id).CompareTo((int)y.SpellDefinition.Id);
        }
        private bool IsDeckApplyable(SpellTreeVO spellTree, List<ISpellCard> spellIds)
        {
            for (int i = 0; i < spellIds.Count; i++)
            {
                SpellVO spellVO2 = spellTree.GetSpell(spellIds[i].SpellDefinition);
                // A card fails when its spell is not in the hero's tree, or when slot i rejects it
                // and it is not already activated; an empty deck counts as applyable.
                if (spellVO2 == null || (!spellTree.IsSlotAcceptingSpell(i, spellVO2) && !spellVO2.IsActivated))
                {
                    return false;
                }
            }
            return true;
        }
        private bool IsHeroDeck(SpellTreeVO spellTree, List<ISpellCard> spellIds)
        {
            for (int i = 0; i < spellIds.Count; i++)
            {
                SpellVO spellVO2 = spellTree.GetSpell(spellIds[i].SpellDefinition);
                // True only when every card's spell is present and already activated; in that case
                // equipping skips the slot writes.
                if (spellVO2 == null || !spellVO2.IsActivated)
                {
                    return false;
                }
            }
            return true;
        }
        private void OnEquipClicked()
        {
            Hero heroVO = GlobalContext.GetModel<IGameState>().User.HeroStorage.GetHero((int) heroDefinition.Id);
            if (heroVO == null)
            {
                // Without an owned hero nothing happens and the dialog stays open.
                return;
            }
            // Slots are rewritten only when some spell is not yet activated; in both cases the
            // dialog then closes and the spell tree dialog opens.
            if (!IsHeroDeck(heroVO.SpellTree, spells))
            {
                for (int i = 0; i < spells.Count; i++)
                {
                    SpellVO spellVO2 = heroVO.SpellTree.GetSpell(spells[i].SpellDefinition);
                    // Card i of the sorted list goes into slot i, the same pairing IsDeckApplyable
                    // checked.
                    heroVO.SpellTree.AssignSpellToSlot(i, spellVO2);
                }
                GlobalContext.GetSignal<SpellDeckUpdatedSignal>().Dispatch(heroVO);
                // The update signal fires first; then the backend request sends this hero's
                // changed spell tree.
                SetSelectedSpellBackendRequest.SendRequest(heroVO.Id, heroVO.SpellTree);
            }
            RequestClose();
            SpellTreeDialogContext dialogContext = new SpellTreeDialogContext(heroVO);
            dialogController.OpenDialog<SpellTreeDialog>(dialogContext);
        }
        private void OnShareClicked()
        {
            bool isClanMember = GlobalContext.GetService<ClanService>().IsClanMember();
            // Whether the clan share option is offered depends on whether the user is a clan
            // member.
            shareWidget.Show(isClanMember);
        }
        private void OnShareDeckLink()
        {
            // Link sharing passes the hero definition and the unsorted context deck.
            GlobalContext.GetService<SharingService>().ShareSpellDeck(this.heroDefinition, deck);
        }
        private void OnShareDeckWithClan()
        {
            // Clan sharing passes the hero id as an int and the skin id along with the unsorted
            // deck.
            GlobalContext.GetService<ClanChatService>().ShareSpellDeck((int) heroDefinition.Id, skinId, deck);
        }
    }
    /// <summary>
    /// Input for SpellDeckDialog; a null or empty PlayerName makes SetupHeroUI show the hero's name
    /// in the player name field.
    /// </summary>
    public class SpellDeckDialogContext : IDialogContext
    {
        public string PlayerName;
        public CharacterDefinition HeroDefinition = null;
        public ISpellCardDeck Deck = null;
        /// <summary>
        /// Defaults to -1 when no skin is given; it is passed to GetSkin as is.
        /// </summary>
        public int SkinDefinitionId = -1;
    }
}
