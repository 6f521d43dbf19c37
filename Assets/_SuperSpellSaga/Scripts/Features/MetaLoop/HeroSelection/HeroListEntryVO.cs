/*
 * Holds one hero-list row: the hero and whether it is selected.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.HeroSelection
{
    public class HeroListEntryVO
    {
        public Hero Character;
        public bool IsSelected;
    }
}
