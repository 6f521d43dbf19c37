/*
 * A Unity asset, created from the Create menu, that keeps one MatchReplay in a serialized field.
 * SetReplay replaces it and GetReplay returns it.
 */
using Assets._SuperSpellSaga.Scripts.Features.SuperSpells.Actions;
using GameUtilities.Utils;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Replays
{
  [CreateAssetMenu(fileName = "MatchReplay", menuName = "SuperSpellSaga/Match/Replay")]
  public class MatchReplayDefinition : ScriptableObject
  {
    [SerializeField] private MatchReplay replay;

    public void SetReplay(MatchReplay replay)
    {
      this.replay = replay;
    }

    public MatchReplay GetReplay()
    {
      return replay;
    }
  }
}
