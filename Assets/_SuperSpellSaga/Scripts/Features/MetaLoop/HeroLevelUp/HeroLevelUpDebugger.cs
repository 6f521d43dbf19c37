/*
 * Opens the hero level-up dialog for testing, either when T is released in play mode or from the
 * component's context menu. It picks a random hero from the player's hero storage, sets its level
 * to 3, and dispatches an open-dialog signal whose context holds that hero.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.HeroLevelUp
{
    public class HeroLevelUpDebugger : MonoBehaviour
    {
        //--------------------------------------------------------------------------
        private void Update()
        {
            if (Input.GetKeyUp(KeyCode.T))
            {
                DebugIt();
            }
        }

        //--------------------------------------------------------------------------
        [ContextMenu("Debug it")]
        public void DebugIt()
        {
            var heroes = GlobalContext.GetModel<IGameState>().User.HeroStorage.GetHeroes();
            // Integer Random.Range excludes the upper bound, so the index runs from 0 to Count -
            // 1.
            var character = heroes[Random.Range(0, heroes.Count)];
            // The dialog shows Level - 1 as the old level, so this always displays a step from 2
            // to 3.
            character.Level = 3;
            
            var context = new HeroLevelUpDialogContext();
            context.Character = character;
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<HeroLevelUpDialog>(context);
        }
    }
}
