/*
 * Listens for show and hide banderole signals and drives two linked banderoles, an area one and a
 * simple titled one, so that at most one is shown at a time. Listeners are added in Awake and
 * removed in OnDestroy, and the controller starts with both banderoles hidden. activeContext
 * remembers the last applied context, so repeated signals with an equal context are ignored until
 * a hide clears it.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Context;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using Assets.Source.Prefabed;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Widgets
{
    public class BanderoleController : MonoBehaviour
    {
        [SerializeField]
        [PrefabLink]
        private AreaTabBanderole areaBanderole;
        [SerializeField]
        [PrefabLink]
        private SimpleTabBanderole simpleBanderole;

        private BanderoleContext activeContext;

        /// <summary>
        /// Both prefab links must be set; otherwise show and hide signals are ignored.
        /// </summary>
        private bool IsReady { get { return areaBanderole != null && simpleBanderole != null; } }

        private void Awake()
        {
            GlobalContext.GetSignal<ShowBanderoleSignal>().AddListener(ShowBanderole);
            GlobalContext.GetSignal<HideBanderoleSignal>().AddListener(HideBanderoles);
            HideBanderoles();
        }

        protected void OnDestroy()
        {
            GlobalContext.GetSignal<ShowBanderoleSignal>().RemoveListener(ShowBanderole);
            GlobalContext.GetSignal<HideBanderoleSignal>().RemoveListener(HideBanderoles);
        }

        private void ShowBanderole(BanderoleContext context)
        {
            if (!IsReady || context == null || context.Equals(activeContext))
                return;

            // When the screen has a safe area, a context flagged HideInSafeArea hides both
            // banderoles and clears activeContext, so the same context is processed again on its
            // next signal.
            if (ScreenSafeArea.HasSafeArea() && context.HideInSafeArea)
            {
                simpleBanderole.Hide();
                areaBanderole.Hide();
                activeContext = null;
                return;
            }

            // Area takes precedence over Title when both are set.
            if (context.Area != null)
            {
                simpleBanderole.Hide();
                areaBanderole.SetText(context.Area);
                areaBanderole.Dim(context.IsDimmed);
                areaBanderole.Show();
            }
            else if (context.Title != null)
            {
                areaBanderole.Hide();
                simpleBanderole.SetText(context.Title);
                simpleBanderole.Dim(context.IsDimmed);
                simpleBanderole.Show();
            }
            else
            {
                // With neither an area nor a title, only the dimming changes, and whichever
                // banderole is showing stays.
                areaBanderole.Dim(context.IsDimmed);
                simpleBanderole.Dim(context.IsDimmed);
            }

            activeContext = context;
        }

        private void HideBanderoles()
        {
            if (IsReady)
            {
                activeContext = null;
                areaBanderole.Hide();
                simpleBanderole.Hide();
            }
        }
    }
}
