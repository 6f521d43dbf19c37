/*
 * Checks and applies rank changes (promote, demote, kick) that the local player makes to other
 * members of their own clan, where levels run from 0 to 3 and -1 stands for removal. Each public
 * action first runs the same eligibility test used by the UI queries, then asks the player to
 * confirm kicks and leader handovers, then sends the server request. Only after the server accepts
 * does it update the local member data, post clan chat and log messages, and dispatch signals.
 * Backend "not a clan member" errors show a popup, and other failures are logged.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Registries.impl;
using RSG;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Handlers {
  public partial class ClanMemberLevelHandler {
    private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ClanMemberLevelHandler));

    private readonly ClanService clanService;

    public ClanMemberLevelHandler(ClanService clanService) {
      this.clanService = clanService;
    }

    /// <summary>
    /// The identity getter leaves the target's level unchanged, so the range test always passes.
    /// This answers only whether the local player outranks the target, for example to decide
    /// whether to offer any rank actions.
    /// </summary>
    public bool CanChangeMemberLevel(string memberTag) {
      return CanChangeMemberLevel(memberTag, level => level, true);
    }

    public bool CanPromoteMember(string memberTag) {
      return CanChangeMemberLevel(memberTag, level => level + 1, false);
    }

    public bool CanDemoteMember(string memberTag) {
      return CanChangeMemberLevel(memberTag, level => level - 1, false);
    }

    public bool CanKickMember(string memberTag) {
      // Every level maps to -1, which is accepted only because kicks are allowed here.
      return CanChangeMemberLevel(memberTag, level => -1, true);
    }

    /// <summary>
    /// Shared rule behind all checks and actions: the local player must be in a clan, the target
    /// must be a different member of that clan, the local player must hold a strictly higher level,
    /// and the level produced by levelGetter must lie between 0 (or -1 when includeKick is set) and
    /// 3.
    /// </summary>
    private bool CanChangeMemberLevel(string memberTag, Func<int, int> levelGetter, bool includeKick) {
      Clan playerClan = clanService.GetPlayerClan();
      if (playerClan == null) {
        return false;
      }

      ClanMember member = playerClan.MemberStorage.GetClanMember(memberTag);
      if (member == null) {
        return false;
      }

      User localUser = GlobalContext.GetModel<IGameState>().User;
      ClanMember localUserMember = playerClan.MemberStorage.GetClanMember(localUser.PlayerTag);
      // Acting on yourself is refused before any rank comparison.
      if (localUser.PlayerTag == memberTag) {
        return false;
      }

      // Equal ranks block each other, so two level-2 members cannot change one another. Because of
      // this, a level-3 target can never be changed by anyone.
      if (localUserMember.Level <= member.Level) {
        return false;
      }

      // Example: a target at level 0 being demoted gives -1. Without includeKick the minimum is 0
      // and the result is false. With includeKick the minimum is -1, so the demotion becomes a
      // kick.
      int newLevel = levelGetter.Invoke(member.Level);
      int minLevel = 0;
      if (includeKick) {
        minLevel--;
      }

      return newLevel >= minLevel && newLevel <= 3;
    }

    public IPromise Promote(string memberTag, bool withIndicator) {
      return ChangeMemberLevel(memberTag, withIndicator, currentLevel => currentLevel + 1, false);
    }

    public IPromise Demote(string memberTag, bool includeKick, bool withIndicator) {
      return ChangeMemberLevel(memberTag, withIndicator, currentLevel => currentLevel - 1, includeKick);
    }

    public IPromise Kick(string memberTag, bool withIndicator) {
      return ChangeMemberLevel(memberTag, withIndicator, currentLevel => -1, true);
    }

    /// <summary>
    /// Fails fast without a request when offline, when the target is not in the player's clan, or
    /// when the eligibility check refuses. The same levelGetter feeds both the target level and
    /// that check, so both agree on the outcome.
    /// </summary>
    private IPromise ChangeMemberLevel(string memberTag, bool withIndicator, Func<int, int> levelGetter,
      bool includeKick) {
      bool reachable = GlobalContext.GetService<NetworkService>().InternetReachable();
      if (!reachable) {
        return Promise.Rejected(new NoInternetException());
      }

      ClanMember targetMember = clanService.GetMemberOfPlayerClan(memberTag);
      if (targetMember == null) {
        return Promise.Rejected(new NoClanMemberException());
      }

      int level = levelGetter.Invoke(targetMember.Level);
      if (!CanChangeMemberLevel(memberTag, levelGetter, includeKick)) {
        return Promise.Rejected(new Exception("Not allowed to change member level!"));
      }

      LOGGER.LogInfo("Changing level of player {0} from {1} to {2}", memberTag, targetMember.Level, level);
      // The order matters: confirmation comes first, then the server call, then local state
      // changes only once the server succeeded. Catch receives a rejection from any step,
      // including a declined confirmation.
      return CheckPermission(level)
        .Then(() => SendRequest(memberTag, level, withIndicator))
        .Then(() => OnMemberUpdated(targetMember, level))
        .Catch(OnFailed);
    }

    /// <summary>
    /// Only kicks (negative level) and promotions to level 3 need confirmation. All other changes
    /// resolve immediately.
    /// </summary>
    private IPromise CheckPermission(int level) {
      if (level < 0) {
        LOGGER.LogInfo("Ask for permission to kick");
        return AskForPermission("label_kickClanMember_popUpHeader", "label_kickClanMember_popUpMessage");
      }

      if (level == 3) {
        LOGGER.LogInfo("Ask for permission to promote to leader");
        return AskForPermission("label_promoteToLeader_popUpHeader", "label_promoteToLeader_popUpMessage");
      }

      return Promise.Resolved();
    }

    private IPromise SendRequest(string memberTag, int level, bool withIndicator) {
      return SetClanMemberLevelRequest.SendRequest(memberTag, level, withIndicator);
    }

    private void OnMemberUpdated(ClanMember member, int level) {
      LOGGER.LogInfo("Level updated.");
      ClanChatService clanChatService = GlobalContext.GetService<ClanChatService>();
      // Level -1 takes the kick branch below. Levels 0 to 3 update the member in place.
      if (level >= 0) {
        // The direction must be derived before UpdateLevel overwrites the old level. For example,
        // going from 1 to 2 is a Promotion and going from 2 to 1 is a Demotion.
        EClanLogEvents logEvent = member.Level < level ? EClanLogEvents.Promotion : EClanLogEvents.Demotion;
        member.UpdateLevel(level);
        // Making someone level 3 hands over leadership, so the local player drops to 2, and this
        // is broadcast and logged separately before the target's own log entry.
        if (level == 3) {
          LOGGER.LogInfo("Promoted other player to leader, so demoting this player.");
          ClanMember playerMember = clanService.GetPlayerClanMember();
          playerMember.UpdateLevel(2);
          clanChatService.SendClanUpdateMessage(false,
            new MemberLevelClanUpdate(playerMember.Tag, playerMember.Level));
          EventClanLogMessage demotionLogEvent =
            new EventClanLogMessage(EClanLogEvents.Demotion, playerMember.Tag, playerMember.Name);
          clanChatService.SendMessage(demotionLogEvent);
        }

        EventClanLogMessage logMessage = new EventClanLogMessage(logEvent, member.Tag, member.Name);
        clanChatService.SendMessage(logMessage);
        clanChatService.SendClanUpdateMessage(false, new MemberLevelClanUpdate(member.Tag, level));
        GlobalContext.GetSignal<ClanMemberLevelChangedSignal>().Dispatch(clanService.GetPlayerClan(), member, logEvent);
      }
      else {
        // Kick: the member is removed from the clan's storage and their score's clan tag is
        // cleared, then the kick, log and member-left messages are sent.
        ClanMember clan = member;
        member.Clan.MemberStorage.RemoveMember(member);
        member.Score.ClanTag = string.Empty;
        clanChatService.SendPlayerKickedMessage(member.Tag);
        EventClanLogMessage logMessage =
          new EventClanLogMessage(EClanLogEvents.Kick, member.Tag, member.Score.Name.Value);
        clanChatService.SendMessage(logMessage);
        clanChatService.SendClanUpdateMessage(false, new MemberLeftClanUpdate(member.Tag));
        GlobalContext.GetSignal<ClanMemberRemovedSignal>().Dispatch(clan.Clan, clan);
      }

      // Runs after both branches so that views of the clan refresh whatever the change was.
      GlobalContext.GetSignal<ClanUpdatedSignal>().Dispatch();
    }

    /// <summary>
    /// Handles any rejection from the ChangeMemberLevel chain. The case where the target is no
    /// longer in the clan gets a user-facing popup, and everything else only goes to the log.
    /// </summary>
    private void OnFailed(Exception exception) {
      if (exception is BackendException backendException &&
          backendException.BackendErrorCode == EBackendErrorCode.NoClanMember) {
        UISystem.Common.Dialogs.Contexts.PopUpDialogContext context =
          new UISystem.Common.Dialogs.Contexts.PopUpDialogContext();
        context.HeaderText = new Features.Localization.Entities.LocalizedText("label_targetPlayerNoClanMember_popUpHeader");
        context.MessageText = new Features.Localization.Entities.LocalizedText("label_targetPlayerNoClanMember_popUpMessage");
        context.AddButton(UISystem.Common.PopUp.DefaultPopUpButtonLabels.Ok);
        GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<UISystem.Common.Dialogs.PopupDialog>(context);
      }
      else {
        LOGGER.LogException("ClanMemberLevelHandler", exception);
      }
    }
  }
}
