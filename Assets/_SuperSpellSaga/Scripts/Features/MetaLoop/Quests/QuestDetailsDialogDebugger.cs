/*
 * Editor tool that opens QuestDetailsDialog with a quest built from inspector fields, so the
 * dialog can be viewed in each reward state. It creates a MapSlot and MapReward named "dummy" for
 * the chosen area, reward and mana slots. Heroes are looked up from the local user only when the
 * quest is running or finished.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Debugging;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Map.Quests;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using Packages.Syrarel.Runtime.Attributes;
using ExposeToEditorAttribute = Packages.Syrarel.Runtime.Attributes.ExposeToEditorAttribute;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Quests
{
    public class QuestDetailsDialogDebugger : BaseDebugger
    {
        public RewardDefinition QuestReward;
        public MapReward.ERewardStates QuestState;
        public AreaDefinition Area;
        public List<ManaDefinition> ManaSlots;
        public List<CharacterDefinition> AssignedHeroes;

        [ExposeToEditor("Show quest")]
        public void ShowDialog()
        {
            MapSlot mapSlot = new MapSlot("dummy", null, Area.Id);
            MapReward reward = new MapReward("dummy", mapSlot, false);
            reward.AreaDefinition = Area;
            reward.RewardDefinition = QuestReward;
            // TimeLeft encodes the state: -1 for not started, 10000 for running, 0 for finished.
            // Any other state leaves TimeLeft unset here.
            switch (QuestState)
            {
                case MapReward.ERewardStates.NotStarted:
                    reward.TimeLeft = -1;
                    break;
                case MapReward.ERewardStates.Running:
                    reward.TimeLeft = 10000;
                    break;
                case MapReward.ERewardStates.Finished:
                    reward.TimeLeft = 0;
                    break;
            }

            reward.HeroSlots = ManaSlots;
            // Always starts with an empty hero list, which stays empty for a not-started quest.
            reward.AssignedHeroes = new List<Hero>();

            if (QuestState == MapReward.ERewardStates.Running || QuestState == MapReward.ERewardStates.Finished)
            {
                User user = GlobalContext.GetModel<IGameState>().User;
                foreach (CharacterDefinition characterDefinition in AssignedHeroes)
                {
                    // Heroes are resolved from the user's HeroStorage by definition id, and
                    // whatever GetHero returns is added.
                    Hero hero = user.HeroStorage.GetHero(characterDefinition.Id);
                    reward.AssignedHeroes.Add(hero);
                }
            }
            var context = new QuestDetailsDialogContext(reward);
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<QuestDetailsDialog>(context);
        }
    }
}
