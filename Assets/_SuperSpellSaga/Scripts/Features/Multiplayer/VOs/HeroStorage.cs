/*
 * Keeps the player's heroes and tracks which one is active. Lookups go by the string Id or by the
 * definition's integer id. SetActiveHero accepts only an unlocked hero that is already in the
 * list. AddHero makes the first added hero active without any unlock check. SetHeroes swaps the
 * list contents and leaves ActiveHero unchanged, while Reset clears both.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs
{
    public class HeroStorage
    {
        private readonly List<Hero> heroes;

        public Hero ActiveHero { get; private set; }

        public HeroStorage()
        {
            heroes = new List<Hero>();
        }

        /// <summary>
        /// Counted anew on each read by walking every hero and checking IsLocked.
        /// </summary>
        public int UnlockedHeroCount
        {
            get
            {
                var unlockedHeroes = 0;

                foreach (Hero hero in heroes)
                {
                    if (!hero.IsLocked())
                    {
                        unlockedHeroes++;
                    }
                }

                return unlockedHeroes;
            }
        }

        public int HeroCount => heroes.Count;

        public List<Hero> GetHeroes()
        {
            return heroes;
        }

        /// <summary>
        /// Matches on the definition's integer id, not on the string Id.
        /// </summary>
        public bool HasHero(int id)
        {
            return GetHero(id) != null;
        }

        public bool HasHeroUnlocked(int id)
        {
            return GetUnlockedHero(id) != null;
        }

        public Hero GetHero(string id)
        {
            foreach (Hero hero in heroes)
            {
                if (hero.Id == id)
                {
                    return hero;
                }
            }

            return null;
        }

        /// <summary>
        /// Casts the definition id to int and returns the first match, or null when none matches.
        /// </summary>
        public Hero GetHero(int id)
        {
            foreach (Hero hero in heroes)
            {
                if ((int) hero.Definition.Id == id)
                {
                    return hero;
                }
            }

            return null;
        }

        public Hero GetUnlockedHero(int id)
        {
            Hero hero = GetHero(id);

            if (hero != null && !hero.IsLocked())
            {
                return hero;
            }

            return null;
        }

        /// <summary>
        /// Ignores null, heroes that are not in the list and locked heroes, so ActiveHero stays
        /// unchanged in all three cases.
        /// </summary>
        public void SetActiveHero(Hero hero)
        {
            if (hero != null && heroes.Contains(hero) && !hero.IsLocked())
            {
                ActiveHero = hero;
            }
        }

        public void SetActiveHero(int id)
        {
            Hero hero = GetHero(id);

            if (hero != null)
            {
                SetActiveHero(hero);
            }
        }

        /// <summary>
        /// The first hero added to an empty storage becomes active even if it is locked.
        /// </summary>
        public void AddHero(Hero hero)
        {
            heroes.Add(hero);

            if (ActiveHero == null)
            {
                ActiveHero = hero;
            }
        }

        /// <summary>
        /// Clears the list and refills it in place, so any reference returned by GetHeroes sees the
        /// new contents.
        /// </summary>
        public void SetHeroes(IEnumerable<Hero> heroList)
        {
            heroes.Clear();
            heroes.AddRange(heroList);
        }

        public void Reset()
        {
            ActiveHero = null;
            heroes.Clear();
        }

        /// <summary>
        /// True as soon as any hero has a positive key count, compared after casting Keys to int.
        /// </summary>
        public bool HasHeroKeys()
        {
            foreach (Hero hero in heroes)
            {
                if ((int)hero.Keys > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }

}
