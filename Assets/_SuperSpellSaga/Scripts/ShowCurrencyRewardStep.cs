/*
 * Sequence step that animates a currency widget from a start amount to an end amount, finishing
 * after the count-up plus a trailing delay. When allowed, Skip jumps the widget straight to the
 * end amount.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets;
using Assets._SuperSpellSaga.Scripts.Features.Popups.Helpers;
using DG.Tweening;
using UnityEngine;

public class ShowCurrencyRewardStep : ISequenceStep
{
    [Serializable]
    public class Config
    {
        public DG.Tweening.Ease AddingEase;
        public MatchResultCurrencyWidget CurrencyWidget;
        /// <summary>
        /// With these defaults the step lasts 0.7 seconds: 0.2 seconds of counting and 0.5 seconds
        /// of delay.
        /// </summary>
        public float CountUpDuration = .2f;
        public float EndDelay = .5f;
    }

    [Serializable]
    public struct Data
    {
        public int StartAmount;
        public int EndAmount;
        public bool Skipable;
    }

    private readonly Config config;
    private readonly Data data;

    private float remainingTime;

    public ShowCurrencyRewardStep(Config config, Data data)
    {
        this.config = config;
        this.data = data;
    }

    public void StartStep()
    {
        // The timer covers the count-up and the end delay together, independent of the widget's
        // own animation.
        remainingTime = config.CountUpDuration + config.EndDelay;
        config.CurrencyWidget.AnimateChange(data.StartAmount, data.EndAmount, config.CountUpDuration, config.AddingEase);
    }

    public EStepStates UpdateStep(float deltaTime)
    {
        remainingTime -= deltaTime;
        if (remainingTime > 0)
            return EStepStates.Running;
        return EStepStates.Finished;
    }

    public bool Skip()
    {
        // Skipping makes the widget visible and sets the end amount. A non-skipable step leaves
        // the widget as it is and returns false.
        if (data.Skipable)
        {
            config.CurrencyWidget.SetVisible(true, true);
            config.CurrencyWidget.SetAmount(data.EndAmount);
            return true;
        }
        return false;
    }
}
