/*
 * SetCallbacks supplies handlers for the playback result, an integer error and hiding; PlayAd
 * starts playback, while finishing and hiding are reported through separate calls.
 */
using Assets._SuperSpellSaga.Scripts.Features.Ads.Helpers;
using System;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.AdPresentation
{
    public interface IAdPresentationController
    {
        void SetCallbacks(Action<EAdResults> playbackFinishedCallback, Action<int> errorCallback, Action<bool> hideCallback);
        void PlayAd();
        void OnPresentationFinished();
        void OnHidden();
    }
}
