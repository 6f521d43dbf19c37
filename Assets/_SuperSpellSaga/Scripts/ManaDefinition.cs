/*
 * Describes one mana type as an editor-created asset: its name, icons, colors, sort order, and
 * stored asset paths for an insignia, a match definition and a shop card background. Equality and
 * hashing use only Id, while ordering uses sortOrder. Two manas can therefore compare as 0 yet be
 * unequal. Path-backed assets are loaded through the global AssetLoadingService each time they are
 * requested.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.U2D;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

[CreateAssetMenu(fileName = "Mana_", menuName = "SuperSpellSaga/Spells/Mana")]
public class ManaDefinition : ADefinition, IEquatable<ManaDefinition>, IComparable<ManaDefinition>
{
    public ObscuredString Name;
    [SerializeField] int sortOrder;
    /// <summary>
    /// FormerlySerializedAs lets assets saved under the old field name keep their value.
    /// </summary>
    [SerializeField] [FormerlySerializedAs("BackgroundIcon")] Sprite desaturatedIcon;
    [SerializeField] [FormerlySerializedAs("UiIcon")] Sprite coloredIcon;
    [SerializeField] [AssetPath(typeof(Transform))] string insignia;
    public Color ManaColor;
    public SpellRingColorEntry[] RingColorEntries;
    public Color SpellIconRingColor = Color.white;
    [SerializeField] [AssetPath(typeof(ManaMatchDefinition))] string matchDefinition;
    [SerializeField] [AssetPath(typeof(Sprite))] string shopCardBackground;
    public Sprite SpellCardBackground;
    public Sprite DesaturatedIcon => desaturatedIcon;
    public Sprite ColoredIcon => coloredIcon;
    public int SortOrder => sortOrder;

    public override int GetHashCode()
    {
        return Id.GetHashCode();
    }

    public override bool Equals(object other) => Equals(other as ManaDefinition);

    public bool Equals(ManaDefinition other)
    {
        // A null or non-ManaDefinition argument yields false.
        return other != null && Id == other.Id;
    }

    /// <summary>
    /// Example: sortOrder 1 against 3 gives -1, so lower sortOrder sorts first.
    /// </summary>
    public int CompareTo(ManaDefinition other) => sortOrder.CompareTo(other.sortOrder);

    /// <summary>
    /// Nothing is cached, so every read calls the loader again with the stored path.
    /// </summary>
    public Transform Insignia
        => GlobalContext.GetService<AssetLoadingService>().LoadAsset<Transform>(insignia);


    public ManaMatchDefinition LoadMatchDefinition() => GlobalContext.GetService<AssetLoadingService>().LoadAsset<ManaMatchDefinition>(matchDefinition);

    public Sprite LoadShopCardBackground() => GlobalContext.GetService<AssetLoadingService>().LoadAsset<Sprite>(shopCardBackground);
}
