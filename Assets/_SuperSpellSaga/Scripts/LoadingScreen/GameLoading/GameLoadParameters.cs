/*
 * Values GameLoader collects and reads to choose between replay, tutorial and menu.
 */
using Assets._SuperSpellSaga.Scripts.Features.Social.DeepLinking.VOs;

namespace Assets._SuperSpellSaga.Scripts.LoadingScreen.GameLoading
{
  public class GameLoadParameters
  {
    public bool IsNewUser { get; set; }
    public ReplayLink ReplayLink { get; set; }
  }
}
