/*
 * Holds the token to show, its level for the description, and an optional underlay alpha.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.TokenDetails {
  public class TokenDetailsDialogContext : IDialogContext {
    public TokenDefinition TokenDefinition;
    public int TokenLevel;
    /// <summary>
    /// Null leaves the underlay alpha unchanged; a value replaces only the alpha.
    /// </summary>
    public float? UnderlayOpacity;

    public TokenDetailsDialogContext(TokenDefinition tokenDefinition, int tokenLevel, float? underlayOpacity = null) {
      TokenDefinition = tokenDefinition;
      TokenLevel = tokenLevel;
      UnderlayOpacity = underlayOpacity;
    }
  }
}
