/*
 * A Signal subclass carrying a LoadSceneVO; SceneManagementConfig binds it to LoadSceneCommand.
 */
using Assets._SuperSpellSaga.Scripts.Features.SceneManagement.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SceneManagement.Signals {

    public class LoadSceneSignal : Signal<LoadSceneVO> {


    }

}
