/*
 * Counts down a delay supplied by the animator while this state runs, then hides the widget
 * through animator parameters.
 */
using UnityEngine;
using static Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Widgets.CurrencyBarWidget;

public class AutoHide : StateMachineBehaviour
{
    private float? time;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        float autoHideTime = animator.GetFloat(Params.Float_AutoHide);
        // A zero or negative auto-hide value turns the countdown off, and a null time makes
        // OnStateUpdate return at once.
        if (autoHideTime > 0.0f)
        {
            time = autoHideTime;
        }
        else
        {
            time = null;
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!time.HasValue)
        {
            return;
        }

        time -= Time.deltaTime;
        if (time <= 0.0f)
        {
            animator.SetBool(Params.Bool_Visible, false);
            // The visible bool is always cleared, but the toggle trigger fires only while the
            // shown state is active. Nulling time afterwards makes this run once per entry.
            if (stateInfo.shortNameHash == Params.State_Shown)
            {
                animator.SetTrigger(Params.Trigger_ToggleVisible);
            }
            time = null;
        }
    }
}
