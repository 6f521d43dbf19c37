/*
 * A Signal subclass with a single string payload and no added members.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals {

    public class StartedLoadingSceneSignal : Signal<string> {

    }

}
