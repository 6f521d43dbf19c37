/*
 * Manages one area of the world map. Initialize collects the child slices, stages, slots and
 * ranked-hero markers, sorts slices and stages from bottom to top by local y, numbers the stages
 * from 1, and leaves the map hidden. Showing the map loads its sprite atlas and optional
 * decoration prefab from an asset bundle, through one IAssetProvider that every slice shares.
 * Hiding the map releases those assets and hides every slice. Unity's atlasRequested callbacks are
 * answered from the loaded atlas, or held until it arrives. In endgame areas the map also fetches
 * the global top players into the ranked-hero markers, and fetches them again on each
 * GameEventRewardGeneratedSignal.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Controllers;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityEngine.Serialization;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Components
{
  public class AreaMap : MonoBehaviour
  {
    public event Action<bool> OnVisibilityChanged;
    private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AreaMap));

    [SerializeField]
    private AreaDefinition area;

    public AreaDefinition Area
    {
      get { return this.area; }
    }

    [SerializeField]
    private Transform scrollMaximum;

    public Transform ScrollMaximum
    {
      get { return this.scrollMaximum; }
    }

    [SerializeField]
    private string assetBundleName;
    [SerializeField]
    private string spriteAtlasName;

    [SerializeField]
    private string decoPrefab;
    [SerializeField]
    private Transform decoContainer;

    /// <summary>
    /// Unscaled width and height; GetRect multiplies them by the transform's lossyScale.
    /// </summary>
    [SerializeField]
    private Vector2 size;

    public List<AreaMapSlice> Slices { get; private set; }

    public MapBossComponent Boss { get; private set; }

    public AreaWorld World { get; private set; }

    public List<Map.MapRankedHeroComponent> RankedHeroes { get; private set; }

    public List<MapStageComponent> Stages { get; private set; }

    public List<MapSlotComponent> Slots { get; private set; }

    public bool IsVisible { get; private set; }

    /// <summary>
    /// Created in Initialize from assetBundleName and handed to each slice, so map and slices load
    /// through one provider; disposed in OnDestroy.
    /// </summary>
    private IAssetProvider bundleLoader;
    private UnityEngine.U2D.SpriteAtlas atlas;
    /// <summary>
    /// Callback from an atlasRequested event that came before the atlas had loaded; OnAtlasLoaded
    /// calls it once and clears it. Only the latest such request is kept.
    /// </summary>
    private Action<UnityEngine.U2D.SpriteAtlas> atlasResolver;

    private GameObject decoInstance;

    /// <summary>
    /// A hidden map always reports ready. A visible map is ready once its decoration instance
    /// exists, when a decoPrefab name is set, and every slice reports ready; hidden slices report
    /// ready themselves.
    /// </summary>
    public bool IsReady
    {
      get
      {
        if (this.IsVisible)
        {
          if (!string.IsNullOrEmpty(decoPrefab) && this.decoInstance == null)
          {
            return false;
          }
          foreach (var slice in this.Slices)
          {
            if (!slice.IsReady)
            {
              return false;
            }
          }
        }

        return true;
      }
    }

    /// <summary>
    /// Undoes the subscriptions made in Initialize and disposes the provider; the signal listener
    /// is removed under the same endgame test used to add it.
    /// </summary>
    protected void OnDestroy()
    {
      UnityEngine.U2D.SpriteAtlasManager.atlasRequested -= this.OnAtlasRequested;
      if (this.bundleLoader != null)
      {
        this.bundleLoader.Dispose();
      }

      if (this.area.IsEndgame())
      {
        GameUtilities.Communication.Registries.impl.GlobalContext
          .GetSignal<GameEventRewardGeneratedSignal>().RemoveListener(this.RequestTopRankedPlayers);
      }
    }

    /// <summary>
    /// Answers only for this map's atlas name. If the atlas is already loaded, the callback
    /// receives it at once; otherwise it waits in atlasResolver until OnAtlasLoaded runs.
    /// </summary>
    private void OnAtlasRequested(string requestedAtlas, Action<UnityEngine.U2D.SpriteAtlas> action)
    {
      if (requestedAtlas != spriteAtlasName)
      {
        return;
      }

      if (atlas != null)
      {
        action(atlas);
        return;
      }

      atlasResolver = action;
    }

    public void Initialize(AreaWorld world)
    {
      if (this.area.IsEndgame())
      {
        GameUtilities.Communication.Registries.impl.GlobalContext
          .GetSignal<GameEventRewardGeneratedSignal>().AddListener(this.RequestTopRankedPlayers);
      }

      this.World = world;
      UnityEngine.U2D.SpriteAtlasManager.atlasRequested += this.OnAtlasRequested;
      this.bundleLoader = new AssetBundleAssetProvider(this.assetBundleName);

      this.Slices = new List<AreaMapSlice>();
      this.GetComponentsInChildren(true, this.Slices);
      // Ascending local y, so index 0 is the lowest slice; GetSlice searches in this order.
      this.Slices.Sort((x, y) => x.transform.localPosition.y.CompareTo(y.transform.localPosition.y));
      foreach (var slice in this.Slices)
      {
        slice.Initialize(this, this.bundleLoader);
      }

      this.Boss = this.GetComponentInChildren<MapBossComponent>();

      this.Stages = new List<MapStageComponent>();
      this.GetComponentsInChildren(true, this.Stages);
      this.Stages.Sort((x, y) => x.transform.localPosition.y.CompareTo(y.transform.localPosition.y));
      // Numbers follow the sorted order: the stage with the smallest local y gets 1, the next one
      // 2, and so on.
      var index = 1;
      foreach (var stage in this.Stages)
      {
        stage.StageNumber = index;
        index++;
      }

      this.Slots = new List<MapSlotComponent>();
      this.GetComponentsInChildren(true, this.Slots);

      this.RankedHeroes = new List<Map.MapRankedHeroComponent>();
      this.GetComponentsInChildren<Map.MapRankedHeroComponent>(true, this.RankedHeroes);

      // Called for every map, but it returns early unless both this area and the player's current
      // area are endgame.
      this.RequestTopRankedPlayers();
      // IsVisible is forced to true first, so SetVisible(false) does not return early and really
      // runs Unload and hides every slice.
      this.IsVisible = true;
      this.SetVisible(false);
    }

    /// <summary>
    /// The string parameter lets the method act as the signal listener; its value is ignored.
    /// </summary>
    private void RequestTopRankedPlayers(string notUsed = null)
    {
      var currentArea = GameUtilities.Communication.Registries.impl.GlobalContext.GetService<Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services.MapProgressService>().GetCurrentArea();
      var isEndgame = Area.IsEndgame() && currentArea.IsEndgame();

      if (!isEndgame)
      {
        return;
      }

      // Asks for exactly as many global entries as there are ranked-hero markers; with no markers,
      // no request is sent.
      if (RankedHeroes.Count > 0)
      {
        GetTopPlayerListBackendRequest.SendRequest("global", "", RankedHeroes.Count, false)
                .Then(UpdateTopRankedPlayers)
                .Catch(OnRequestHighRankedError);
      }
    }


    /// <summary>
    /// Entry i is rank i + 1 and goes to the marker with that Rank; ranks with no marker are
    /// skipped. E.g. three scores and markers for ranks 1 and 3 fill those two and skip rank 2. A
    /// missing WidgetAccessor logs an error and ends the loop, so later ranks stay unfilled.
    /// </summary>
    private void UpdateTopRankedPlayers(List<Features.Social.Entities.PlayerScore> scores)
    {
      if (scores == null)
      {
        return;
      }

      var playerNamesString = string.Empty;
      for (var i = 0; i < scores.Count; i++)
      {
        var rank = i + 1;
        var rankedHero = this.RankedHeroes.Find(x => x.Rank == rank);
        if (rankedHero == null)
        {
          continue;
        }

        rankedHero.Score = scores[i];
        var widgetAccessor = rankedHero.WidgetAccessor;

        if (widgetAccessor == null)
        {
          LOGGER.LogError("WidgetAccessor is NULL! Please make sure the MapTabPanel has the correct anchors!");
          break;
        }

        // Access is taken only to get and show the widget, then released straight away.
        var widget = widgetAccessor.GetAccess(this);
        widget.Show();
        widgetAccessor.ReleaseAccess(this);

        // The custom format adds group separators, e.g. 1234567 becomes 1,234,567; with only '#'
        // digits, a score of 0 prints as nothing.
        playerNamesString +=
          $"\nRank {rank} - {scores[i].Name.Value} ({scores[i].Score.Value:##,###,###} VP)";
      }

      LOGGER.LogDebug($"Top ranked heroes (map) updated with Top {RankedHeroes.Count} on Global Leaderboard:{playerNamesString}");
    }

    /// <summary>
    /// The rect is centred on x but starts at the transform's y and extends upward. E.g. size (10,
    /// 20), lossyScale 1 and position (5, 0) give x from 0 to 10 and y from 0 to 20; slice rects
    /// are centred on both axes instead.
    /// </summary>
    public Rect GetRect()
    {
      Vector2 scale = new Vector2(this.size.x * this.transform.lossyScale.x, this.size.y * this.transform.lossyScale.y);

      return new Rect(new Vector2(this.transform.position.x - scale.x / 2.0f, this.transform.position.y), scale);
    }

    /// <summary>
    /// A call with the current value does nothing, so Load and Unload run once per change. Showing
    /// the map does not show its slices; only hiding cascades to them.
    /// </summary>
    public void SetVisible(bool isVisible)
    {
      if (isVisible == this.IsVisible)
      {
        return;
      }

      this.IsVisible = isVisible;
      if (this.IsVisible)
      {
        this.Load();
      }
      else
      {
        this.Unload();

        // When the map gets deactivated, inform each slice to also unload themselves.
        foreach (var slice in this.Slices)
        {
          slice.SetVisible(false);
        }
      }

      // Listeners are notified after Load or Unload has been started.
      this.OnVisibilityChanged?.TryInvoke(isVisible);
    }

    /// <summary>
    /// Returns the first slice, bottom to top, whose rect holds the position, or null if none does.
    /// </summary>
    public AreaMapSlice GetSlice(Vector2 position)
    {
      foreach (var slice in this.Slices)
      {
        if (slice.GetRect().Contains(position))
        {
          return slice;
        }
      }

      return null;
    }

    /// <summary>
    /// Results arrive through OnAtlasLoaded and OnDecoLoaded; Unload releases with the same names
    /// and callbacks.
    /// </summary>
    private void Load()
    {
      this.bundleLoader.Provide<UnityEngine.U2D.SpriteAtlas>(this.spriteAtlasName, this.OnAtlasLoaded);
      if (!string.IsNullOrEmpty(decoPrefab))
      {
        this.bundleLoader.Provide<GameObject>(this.decoPrefab, this.OnDecoLoaded);
      }
    }

    private void OnAtlasLoaded(UnityEngine.U2D.SpriteAtlas spriteAtlas)
    {
      atlas = spriteAtlas;
      if (atlasResolver != null)
      {
        atlasResolver(spriteAtlas);
        atlasResolver = null;
      }
    }

    /// <summary>
    /// Mirrors Load. Dropping the cached atlas makes later atlas requests wait again, and the
    /// decoration instance is destroyed before the prefab is released.
    /// </summary>
    private void Unload()
    {
      this.bundleLoader.Release<UnityEngine.U2D.SpriteAtlas>(this.spriteAtlasName, this.OnAtlasLoaded);
      atlas = null;
      if (this.decoInstance != null)
      {
        Destroy(this.decoInstance);
        this.decoInstance = null;
      }

      if (!string.IsNullOrEmpty(decoPrefab))
      {
        this.bundleLoader.Release<GameObject>(this.decoPrefab, this.OnDecoLoaded);
      }
    }

    /// <summary>
    /// A null prefab leaves no instance, so a visible map with a decoPrefab name stays not ready.
    /// </summary>
    private void OnDecoLoaded(GameObject prefab)
    {
      if (prefab)
      {
        this.decoInstance = Instantiate(prefab, this.decoContainer, false);
        this.decoInstance.transform.localPosition = Vector3.zero;
        this.decoInstance.transform.localScale = Vector3.one;
      }
    }

    /// <summary>
    /// Logs the failure and releases this map's access on every ranked hero's widget.
    /// </summary>
    private void OnRequestHighRankedError(Exception exception)
    {
      LOGGER.LogError(exception.Message);

      foreach (var rankedHero in this.RankedHeroes)
      {
        rankedHero.WidgetAccessor.ReleaseAccess(this);
      }
    }
  }
}
