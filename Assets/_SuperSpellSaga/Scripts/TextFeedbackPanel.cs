/*
 * Shows combo text feedback when the local player locks in a spell chain. It suppresses that
 * feedback shortly after a local level-up, and it lets only one feedback run at a time through a
 * lock object held for one second. Level-up times and chain events reach it through global
 * signals, subscribed in Start and unsubscribed in OnDestroy.
 */
using System.Collections;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.VOs;

public class TextFeedbackPanel : MonoBehaviour
{
    public RectTransform[] ComboPanels;

    /// <summary>
    /// Non-null while feedback is showing, and later chains arriving in that time are dropped
    /// rather than queued.
    /// </summary>
    private object feedbackLock;

    /// <summary>
    /// Window in seconds after a level-up during which combo feedback is suppressed.
    /// </summary>
    [AdvancedInspector.RangeValue(0f, 10f)]
    [SerializeField]
    public AdvancedInspector.RangeFloat LevelUpBlockTime;
    /// <summary>
    /// Stays 0 until the first level-up, so at first the difference measured is simply the time
    /// since startup.
    /// </summary>
    private float trackedLevelupTime;

    private void Start()
    {
        GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<SpellChainLockedInSignal>().AddListener(OnSpellChainLockedIn);
        GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<PlayerLeveledUpSignal>().AddListener(OnPlayerLevelUp);
    }

    protected void OnDestroy()
    {
        GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<SpellChainLockedInSignal>().RemoveListener(OnSpellChainLockedIn);
        GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<PlayerLeveledUpSignal>().RemoveListener(OnPlayerLevelUp);
    }

    private void OnSpellChainLockedIn(ISpellChain spellChain)
    {
        if (spellChain.Owner.IsLocalPlayer)
        {
            StartCoroutine(RunTextFeedback(spellChain));
        }
    }

    private void OnPlayerLevelUp(PlayerLevelUpVO vo)
    {
        if (vo.Player.IsLocalPlayer)
        {
            trackedLevelupTime = Time.time;
        }
    }

    private IEnumerator RunTextFeedback(ISpellChain spellChain)
    {
        // The delay lets a level-up signalled right after the lock-in update trackedLevelupTime
        // before the check below.
        yield return new WaitForSeconds(0.1f);

        if (feedbackLock != null)
        {
            yield break;
        }

        float TimeDif = Time.time - trackedLevelupTime;
        // Example: with a window of 0 to 2, a level-up at t=10 and this check at t=11, the
        // difference is 1 and the feedback is skipped.
        if (TimeDif >= LevelUpBlockTime.min && TimeDif <= LevelUpBlockTime.max)
        {
            yield break;
        }

        feedbackLock = new object();

        // Counts down from the last index to 0 and shows only the panel at ChainLength - 1, so a
        // chain of 3 shows panel 2. Null slots are skipped, and a chain longer than the array
        // hides every panel.
        int i = ComboPanels.Length;
        while (i-- > 0)
        {
            if (ComboPanels[i] != null)
            {
                ComboPanels[i].gameObject.SetActive(i == spellChain.ChainLength - 1);
            }
        }

        Animator animator = GetComponent<Animator>();
        animator.SetInteger("Combo", spellChain.ChainLength);
        animator.SetTrigger("Show");

        yield return new WaitForSeconds(1);

        feedbackLock= null;
    }
}
