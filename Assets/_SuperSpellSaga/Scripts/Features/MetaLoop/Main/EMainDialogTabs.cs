/*
 * Tabs of the main dialog, from Shop at 0 through Clan at 4.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main
{
    public enum EMainDialogTabs
    {
        Shop,

        HeroSelection,

        Map,

        Social,

        Clan
    }
}
