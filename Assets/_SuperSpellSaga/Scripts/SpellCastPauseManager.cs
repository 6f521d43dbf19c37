/*
 * Polls a casting flag once per frame and asks the match to pause or resume whenever the flag
 * changes.
 */
using System.Collections;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

public class SpellCastPauseManager : MonoBehaviour
{
    private bool IsCastingSpell;

    public void Start()
    { 
    }

    private IEnumerator RunPauseManagement()
    {
        bool TrackedIsCastingSpell = false;
        // A new anchor is made each time casting begins. The matching resume dispatch passes that
        // same anchor, so the listener can pair the release with its request.
        object PauseAnchor = null;
        while (true)
        {
            if (IsCastingSpell != TrackedIsCastingSpell)
            {
                if (IsCastingSpell)
                {
                    PauseAnchor = new object();
                }
                GlobalContext.GetSignal<RequestMatchPauseSignal>().Dispatch((ObscuredBool)IsCastingSpell, PauseAnchor);
                TrackedIsCastingSpell = IsCastingSpell;
            }
            yield return true;
        }
    } 
}
