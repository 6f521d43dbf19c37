/*
 * A serializable replay action record holding its action chain id, whether it ends that chain, its
 * creation tick and its execution turn.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.SuperSpells.Actions;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Replays
{
  [Serializable]
  public class MatchReplayAction
  {
    [SerializeField] private int actionChainId;
    [SerializeField] private bool finishesActionChain;
    [SerializeField] private int creationTick;
    [SerializeField] private int executionTurn;
  }
}
