/*
 * Shows a count on an achievement button and sets an animator flag that is true only while that
 * count is above zero.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets {
    public class AchievementButton : BaseButton {
        [SerializeField] private Animator animator;
        [SerializeField] private LocalizedTextComponent notificationTxt;

        public void SetNotification(int notificationCount) {
            // The count is wrapped as a LocalizedNumber, so the text component formats it rather
            // than showing a raw string.
            notificationTxt.SetText(new LocalizedNumber(notificationCount, false));
            animator.SetBool(AnimatorParameters.IsAchievementCollectable, notificationCount > 0);
        }

        private static class AnimatorParameters {
            /// <summary>
            /// The parameter name is hashed once here, so SetNotification does not convert the
            /// string on every call.
            /// </summary>
            public static readonly int IsAchievementCollectable = Animator.StringToHash("IsAchievementCollectable");
        }
    }
}
