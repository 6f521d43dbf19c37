/*
 * Base for one matchmaking step run against Photon. Execute stores three completion callbacks,
 * clears any earlier abort request, registers the task as a Photon listener, starts a
 * slow-connection timer and then runs the subclass's own Execute. The subclass ends the run by
 * calling OnFinished, OnAborted or OnFailed, each of which stops the timer, unregisters the task,
 * fires its callback and clears all three. Abort only records a reason, which the subclass reads
 * through RequestedAbort, and the listener hooks below are empty so subclasses override just the
 * Photon events they need.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Observable;
using static Assets._SuperSpellSaga.Scripts.Game.Match.MatchTypes;
using Assets._SuperSpellSaga.Scripts.Photon;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Tasks
{
  public abstract class PhotonTask : IPhotonListener
  {
    private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(PhotonTask));

    /// <summary>
    /// IsAbortable starts true and gates Abort. SlowConnection turns true once the timer fires
    /// before the task ends.
    /// </summary>
    public Observable<bool> IsAbortable { get; protected set; }
    public Observable<bool> SlowConnection { get; protected set; }
    /// <summary>
    /// The delay handed to TimerService when the timer starts; a change takes effect at the next
    /// StartSlowConnectionTimer.
    /// </summary>
    public float SlowConnectionTimeout { get; set; }

    private TimerHandle slowConnectionHandle;

    protected EMatchmakingAbortedReason taskAbortReason;

    protected PhotonTask()
    {
      IsAbortable = new Observable<bool>();
      IsAbortable.Value = true;

      SlowConnection = new Observable<bool>();
      SlowConnection.Value = false;

      SlowConnectionTimeout = 1.5f;
    }

    protected bool RequestedAbort => taskAbortReason != EMatchmakingAbortedReason.None;

    public virtual void Abort(EMatchmakingAbortedReason reason)
    {
      // When the task is not abortable the request is dropped, not queued, so switching back to
      // abortable later does not revive it.
      if (IsAbortable.Value)
      {
        taskAbortReason = reason;
      }
    }

    /// <summary>
    /// Starts the task: the callbacks are kept until it finishes, aborts or fails, and the task
    /// listens to Photon until then.
    /// </summary>
    public void Execute(Action onFinished, Action<EMatchmakingAbortedReason> onAborted, Action<EMatchmakingFailedReason> onFailed)
    {
      finishedAction = onFinished;
      abortedAction = onAborted;
      failedAction = onFailed;
      // Clears any reason left from an earlier run or from an Abort made before Execute, so
      // RequestedAbort starts false.
      taskAbortReason = EMatchmakingAbortedReason.None;

      // Listening starts before the subclass's Execute, so Photon callbacks raised while it runs
      // reach this task.
      global::GameUtilities.Communication.Registries.impl.GlobalContext.GetService<PhotonPlugin>().PhotonGameObject.AddListener(this);
      StartSlowConnectionTimer();
      Execute();
    }

    protected abstract void Execute();

    protected virtual void OnFinished()
    {
      StopSlowConnectionTimer();

      // Unregister from listeners
      global::GameUtilities.Communication.Registries.impl.GlobalContext.GetService<PhotonPlugin>().PhotonGameObject.RemoveListener(this);

      // The callbacks are cleared only after this call, so they are still set while the handler
      // runs.
      finishedAction.TryInvoke();
      Reset();
    }

    protected virtual void OnAborted(EMatchmakingAbortedReason reason)
    {
      StopSlowConnectionTimer();

      // Unregister from listeners
      global::GameUtilities.Communication.Registries.impl.GlobalContext.GetService<PhotonPlugin>().PhotonGameObject.RemoveListener(this);

      abortedAction.TryInvoke(reason);
      Reset();
    }

    protected virtual void OnFailed(EMatchmakingFailedReason reason)
    {
      StopSlowConnectionTimer();

      // Unregister from listeners
      global::GameUtilities.Communication.Registries.impl.GlobalContext.GetService<PhotonPlugin>().PhotonGameObject.RemoveListener(this);

      failedAction.TryInvoke(reason);
      Reset();
    }

    protected void StartSlowConnectionTimer()
    {
      // Removes a pending timer first, so at most one timeout is pending for this task.
      if (slowConnectionHandle != null)
      {
        global::GameUtilities.Communication.Registries.impl.GlobalContext.GetService<TimerService>().RemoveTimer(slowConnectionHandle);
      }

      slowConnectionHandle = global::GameUtilities.Communication.Registries.impl.GlobalContext
        .GetService<TimerService>()
        .AddTimer((System.Action)OnSlowConnectionTimeout, SlowConnectionTimeout);
    }

    protected void StopSlowConnectionTimer()
    {
      if (slowConnectionHandle != null)
      {
        global::GameUtilities.Communication.Registries.impl.GlobalContext.GetService<TimerService>().RemoveTimer(slowConnectionHandle);

        slowConnectionHandle = null;
      }

      // Cleared even when no timer was pending, so ending the task always clears the flag.
      SlowConnection.Value = false;
    }

    private void OnSlowConnectionTimeout()
    {
      SlowConnection.Value = true;
    }

    /// <summary>
    /// Execute assigns these rather than adding to them, so each run replaces the previous run's
    /// callbacks.
    /// </summary>
    private event Action finishedAction;
    private event Action<EMatchmakingAbortedReason> abortedAction;
    private event Action<EMatchmakingFailedReason> failedAction;

    private void Reset()
    {
      finishedAction = null;
      abortedAction = null;
      failedAction = null;
    }

    public virtual void OnConnectedToPhoton()
    {
    }

    public virtual void OnLeftRoom()
    {
    }

    public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
    }

    public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
    }

    public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
    }

    public virtual void OnCreatedRoom()
    {
    }

    public virtual void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
    }

    public virtual void OnDisconnectedFromPhoton()
    {
    }

    public virtual void OnConnectionFail(DisconnectCause cause)
    {
    }

    public virtual void OnJoinedRoom()
    {
    }

    public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
    }

    public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
    }

    public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
    }

    public virtual void OnConnectedToMaster()
    {
    }

    public virtual void OnPhotonMaxCccuReached()
    {
    }

    public virtual void OnPhotonEvent(byte eventCode, object content, int senderId)
    {
    }
  }
}
