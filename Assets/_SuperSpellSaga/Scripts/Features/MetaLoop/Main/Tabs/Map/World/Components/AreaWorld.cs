/*
 * Holds the configured area maps and the world's on-screen state. Initialize must run first: it
 * initializes each map with this world, then builds the AreaWorldLookUp. Hiding moves the whole
 * world far off to (25000, 25000, 25000) and stops its animators, particle systems and Spine
 * skeletons. Showing puts it back at the origin with ZOffset as depth and restarts them. IsReady
 * is true only when every map reports ready.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Controllers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World.Helpers;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using Spine.Unity;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Components
{
  public sealed class AreaWorld : MonoBehaviour
  {
    [SerializeField]
    private Transform uiContainer;

    [SerializeField]
    private List<AreaMap> maps;

    public Transform UiContainer
    {
      get { return this.uiContainer; }
    }

    public List<AreaMap> Maps
    {
      get { return this.maps; }
    }

    public bool IsVisible { get; private set; }

    public bool IsReady
    {
      get
      {
        foreach (var map in this.Maps)
        {
          if (!map.IsReady)
          {
            return false;
          }
        }

        return true;
      }
    }

    public AreaWorldLookUp LookUp { get; private set; }

    /// <summary>
    /// Depth used by SetVisible(true); a change applies at the next show.
    /// </summary>
    public float ZOffset { get; set; }

    /// <summary>
    /// First map whose area Id, cast to int, equals areaId; null if none matches.
    /// </summary>
    public AreaMap GetMap(int areaId)
    {
      return this.maps.Find(map => (int)map.Area.Id == areaId);
    }

    public void Initialize()
    {
      foreach (var map in this.maps)
      {
        map.Initialize(this);
      }

      // Built only after every map's Initialize has run.
      this.LookUp = new AreaWorldLookUp(this);
    }

    /// <summary>
    /// Unlike the maps and slices, there is no same-value check, so every call moves the world and
    /// toggles all components again.
    /// </summary>
    public void SetVisible(bool isVisible)
    {
      this.IsVisible = isVisible;
      if (!isVisible)
      {
        this.transform.localPosition = new Vector3(25000, 25000, 25000);
      }
      else
      {
        this.transform.localPosition = new Vector3(0, 0, this.ZOffset);
      }
      this.UpdateAnimators(isVisible);
      this.UpdateParticleSystems(isVisible);
      this.UpdateSpine(isVisible);
    }

    private void UpdateAnimators(bool enable)
    {
      // A pooled list is filled with the active animators under this object and returned to the
      // pool afterwards.
      var animators = Assets.GameToolBox.GameUtilities.Pooling.impl.ListPool<Animator>.Get();
      this.GetComponentsInChildren(animators);
      foreach (var animator in animators)
      {
        animator.enabled = enable;
      }

      Assets.GameToolBox.GameUtilities.Pooling.impl.ListPool<Animator>.Pool(animators);
    }

    private void UpdateParticleSystems(bool enable)
    {
      var particleSystems = ListPool<ParticleSystem>.Get();
      this.GetComponentsInChildren(particleSystems);

      foreach (var particleSystem in particleSystems)
      {
        if (enable)
        {
          // The true argument applies Play and Pause to child particle systems as well.
          particleSystem.Play(true);
        }
        else
        {
          particleSystem.Pause(true);
        }
      }

      ListPool<ParticleSystem>.Pool(particleSystems);
    }

    private void UpdateSpine(bool enable)
    {
      var skeletons = ListPool<SkeletonAnimation>.Get();
      this.GetComponentsInChildren(skeletons);

      foreach (var skeleton in skeletons)
      {
        skeleton.enabled = enable;
      }

      ListPool<SkeletonAnimation>.Pool(skeletons);
    }
  }
}
