using Assets._SuperSpellSaga.Scripts.Features.Tutorial.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals {

    /// Show Pling
    public class ShowPlingSignal : Signal<TutorialPlingData> {}
}
