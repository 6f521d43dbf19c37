/*
 * Where a token visual attaches: the token, its owner, or its creator.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Helpers
{
    public enum ETokenVisualAnchors
    {
        Token,
        Owner,
        Creator
    }
}
