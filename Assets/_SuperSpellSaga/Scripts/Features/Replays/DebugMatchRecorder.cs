/*
 * A scene component that starts recording a match as soon as it starts. The inspector's Save
 * context menu stops the recording, writes the generated replay to disk and shows a toast. Save
 * relies on the recorder that Start creates.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Replays
{
  public class DebugMatchRecorder : MonoBehaviour
  {
    private MatchRecorder recorder;
    
    private void Start()
    {
      recorder = new MatchRecorder();
      recorder.StartRecording();
    }

    [ContextMenu("Save")]
    public void Save()
    {
      recorder.StopRecording();
      LocalReplayStorage.WriteReplayToDisk(recorder.GenerateReplay(), null);

      ToastVO toastVO = new ToastVO(new FixedLocalizedText("Replay saved!"));
      GlobalContext.GetSignal<ShowToastSignal>().Dispatch(toastVO);
    }
    

    protected void OnDestroy()
    {
      // The recorder is still null if the object is destroyed before Start has run.
      if (recorder != null)
      {
        recorder.Dispose();
      }
    }
  }
}
