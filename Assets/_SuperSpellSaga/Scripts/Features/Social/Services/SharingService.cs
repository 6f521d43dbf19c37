/*
 * Turns a ShareRequest into shared text and passes it to NativeShare along with the localized
 * subject, then stores an ObscuredPrefs flag saying a link was made. The text is the localized
 * message followed by a link built from the request key and its escaped parameters. Each public
 * Share method fills a request and hands it to Share, either directly or through a query handler's
 * CreateRequest. The friend and clan invites read the local user from the global IGameState model.
 */
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Social.DeepLinking.QueryHandlers;
using Assets._SuperSpellSaga.Scripts.Features.Social.DeepLinking.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using GameUtilities.Communication.Services.api;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Social.Services
{
  public class SharingService : IService
  {
    private const string HasCreatedSharingLinkKey = "HasCreatedSharingLink";

    private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SharingService));

    /// <summary>
    /// Builds key=value pairs joined by '&amp;' with no trailing separator, for example
    /// "tag=A&amp;token=B". Each key and value is escaped; the action key is put in as it is.
    /// </summary>
    public void Share(ShareRequest request)
    {
      var queryParameters = new System.Text.StringBuilder();
      for (var i = 0; i < request.Parameters.Count; i++)
      {
        var parameter = request.Parameters[i];
        queryParameters.Append(System.Uri.EscapeDataString($"{parameter.Key}")).Append('=').Append(System.Uri.EscapeDataString($"{parameter.Value}"));
        if(i < request.Parameters.Count - 1)
          queryParameters.Append('&');
      }
      
      // The localized message is the first line of the shared text, and the link follows on the
      // second line.
      var linkUrl = $"{request.Message.Localize()}\nhttps://share.example/?action={request.RequestKey}&{queryParameters}";

      LOGGER.LogInfo("Share: {0} - {1}", request.RequestKey, linkUrl);
      
      NativeShare.Share(linkUrl, null, null, request.Subject.Localize(), "text/plain", true, "Share via");

      // The flag is written on every call to Share and never cleared here; HasCreatedSharingLink
      // reads it back.
      CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool(HasCreatedSharingLinkKey, true);
    }

    public bool HasCreatedSharingLink()
    {
      return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(HasCreatedSharingLinkKey);
    }

    public void ShareFriendInvitation()
    {
      // The player's name fills the localized invitation text, while the tag and friend token
      // travel as link parameters.
      var user = GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<LocalPlayer.Models.IGameState>().User;

      var request = new ShareRequest();
      request.RequestKey = "add_friend";
      request.Subject = new Localization.Entities.LocalizedText("share_friendinvite_subject");
      request.Message = new Localization.Entities.LocalizedText("share_friendinvite_text", user.PlayerName);

      request.SetParameter("tag", user.PlayerTag);
      request.SetParameter("token", user.FriendToken);
      
      Share(request);
    }

    public void ShareReplay(string playerName, string playerTag, string matchId)
    {
      var request = new ShareRequest();
      request.RequestKey = "share_replay";
      request.Subject = new Localization.Entities.LocalizedText("share_replay_subject");
      request.Message = new Localization.Entities.LocalizedText("share_replay_text", playerName);

      // The link carries the replay version constant alongside the player tag and match id.
      request.SetParameter("version", GameVersion.ReplayVersion);
      request.SetParameter("tag", playerTag);
      request.SetParameter("match", matchId);
      
      Share(request);
    }

    public void ShareSpellDeck(Hero hero)
    {
      // Both overloads leave request building to SpellDeckQueryHandler; this one takes the
      // definition and the deck from the hero's spell tree.
      var request = SpellDeckQueryHandler.CreateRequest(hero.Definition, hero.SpellTree.GetCardDeck());
      Share(request);
    }

    public void ShareSpellDeck(CharacterDefinition hero, System.Collections.Generic.IEnumerable<ISpellCard> deck)
    {
      var request = SpellDeckQueryHandler.CreateRequest(hero, deck);
      Share(request);
    }

    public void ShareClanInvite()
    {
      var user = GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<LocalPlayer.Models.IGameState>().User;
      // Without a clan no request is built and nothing is shared; only a warning is logged.
      if (user.Clan != null)
      {
        var request = JoinClanQueryHandler.CreateRequest(user.Clan);
        Share(request);
      }
      else
      {
        LOGGER.LogWarning("Can not share clan invite because User is not a clan member!");
      }
    }
  }
}
