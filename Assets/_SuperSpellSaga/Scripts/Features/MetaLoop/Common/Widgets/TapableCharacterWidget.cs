/*
 * Holds a UISpineCharacter supplied through SetCharacter, which must be called first, and plays a
 * random action animation on it only while it is idle, so a new action does not cut into a running
 * one.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Spine.Unity;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets
{
    public class TapableCharacterWidget : AWidget
    {
        private UISpineCharacter character;

        public void SetCharacter(UISpineCharacter character)
        {
            this.character = character;
        }

        public void PlayRandomAnimation()
        {
            if (character.IsIdleAnimation)
            {
                character.PlayRandomActionAnimation();
            }
        }
    }
}
