/*
 * Holds the local and opponent hero character projectors and places a chosen arena prefab under an
 * anchor transform. Callers pick a projector either by a local-player flag or by a player's
 * IsLocalPlayer value.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Components;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Views;
using UnityEngine;
using UnityUtilities.Extensions;

public class ArenaProjector : MonoBehaviour
{
    public ArenaCharacterProjector LocalHeroProjector
    {
        get { return localHeroProjector; }
    }

    public ArenaCharacterProjector OpponentHeroProjector
    {
        get { return opponentHeroProjector; }
    }


    [SerializeField]
    private ArenaCharacterProjector localHeroProjector, opponentHeroProjector;

    [SerializeField]
    private Transform arenaAnchor;
    
    public void SetArena(MatchArena arenaPrefab)
    {
        arenaAnchor.DestroyChildren();
        // Instantiating with worldPositionStays set to true keeps the prefab's world pose, so
        // local scale is then reset to one to take on the anchor's scale instead.
        var arenaInstance = Instantiate(arenaPrefab, arenaAnchor, true);
        arenaInstance.transform.localScale = Vector3.one;
    }

    public ArenaCharacterProjector GetCharacterProjector(bool isLocalPlayer)
    {
        return isLocalPlayer ? localHeroProjector : opponentHeroProjector;
    }

    public ArenaCharacterProjector GetCharacterProjector(SuperSpellPlayer player)
    {
        return GetCharacterProjector(player.IsLocalPlayer);
    }
}
