/*
 * Handles one band of an area map. After AreaMap.Initialize gives it the shared asset provider,
 * the slice shows a placeholder sprite and stays hidden until SetVisible(true). Becoming visible
 * enables the background renderer and requests the background sprite and an optional decoration
 * prefab. Becoming hidden restores the placeholder, releases both assets, destroys the decoration
 * and disables the renderer. Its rect, centred on the transform, is used for hit tests and drawn
 * as an editor gizmo.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Controllers;
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Components
{
  public class AreaMapSlice : MonoBehaviour
  {
    public event Action<bool> OnVisibilityChanged;

    public AreaMap Map { get; private set; }

    /// <summary>
    /// Shown whenever the real background is not loaded; set in Initialize and in Unload.
    /// </summary>
    [SerializeField]
    private Sprite unloadedSprite;

    [SerializeField]
    private string backgroundSprite;

    [SerializeField]
    private string decoPrefab;
    [SerializeField]
    private Transform decoContainer;

    [SerializeField]
    private SpriteRenderer background;

    [SerializeField]
    private Vector2 size;

    private IAssetProvider assetLoader;
    private GameObject decoInstance;

    public bool IsVisible { get; private set; }

    public bool IsReady
    {
      get
      {
        if (this.IsVisible)
        {
          // A visible slice counts as ready only after its decoration instance exists, if it has one.
          return this.decoInstance != null || string.IsNullOrEmpty(this.decoPrefab);
        }

        return true;
      }
    }

    /// <summary>
    /// Only stores the name; it loads or unloads nothing and takes effect at the next Load.
    /// </summary>
    public void SetDeco(string name)
    {
      this.decoPrefab = name;
    }

    /// <summary>
    /// IsVisible is forced to true, so SetVisible(false) runs Unload and disables the background
    /// instead of returning early.
    /// </summary>
    public void Initialize(AreaMap map, IAssetProvider assetLoader)
    {
      this.Map = map;
      this.assetLoader = assetLoader;
      this.background.sprite = this.unloadedSprite;
      this.IsVisible = true;
      this.SetVisible(false);
    }

    /// <summary>
    /// Calls with the current value return at once. The renderer is enabled before loading, so the
    /// placeholder shows until OnBackgroundLoaded swaps the sprite, and it is disabled only after
    /// unloading.
    /// </summary>
    public void SetVisible(bool isVisible)
    {
      if (isVisible == this.IsVisible)
      {
        return;
      }

      this.IsVisible = isVisible;
      if (isVisible)
      {
        this.background.enabled = true;
        this.Load();
      }
      else
      {
        this.Unload();
        this.background.enabled = false;
      }

      this.OnVisibilityChanged?.TryInvoke(isVisible);
    }

    public bool IsInsideSlice(Vector2 position)
    {
      var rect = this.GetRect();
      return rect.Contains(position);
    }

    private void Unload()
    {
      // The placeholder goes back first, so the renderer no longer points at the sprite being
      // released.
      this.background.sprite = this.unloadedSprite;
      this.assetLoader.Release<Sprite>(this.backgroundSprite, this.OnBackgroundLoaded);
      if (this.assetLoader != null && !string.IsNullOrEmpty(this.decoPrefab))
      {
        this.assetLoader.Release<GameObject>(this.decoPrefab, this.OnDecoLoaded);
      }

      if (this.decoInstance != null)
      {
        Destroy(this.decoInstance);
        this.decoInstance = null;
      }
    }

    private void OnDecoLoaded(GameObject prefab)
    {
      if (prefab)
      {
        this.decoInstance = Instantiate(prefab, this.decoContainer, false);
        this.decoInstance.transform.localPosition = Vector3.zero;
        this.decoInstance.transform.localScale = Vector3.one;
      }
    }

    private void Load()
    {
      this.assetLoader.Provide<Sprite>(this.backgroundSprite, this.OnBackgroundLoaded);
      if (this.assetLoader != null && !string.IsNullOrEmpty(this.decoPrefab))
      {
        this.assetLoader.Provide<GameObject>(this.decoPrefab, this.OnDecoLoaded);
      }
    }

    private void OnBackgroundLoaded(Sprite spriteAsset)
    {
      this.background.sprite = spriteAsset;
    }

    /// <summary>
    /// Centred on the transform: size (4, 2) at lossyScale 1 and position (0, 0) spans x from -2 to
    /// 2 and y from -1 to 1.
    /// </summary>
    public Rect GetRect()
    {
      Vector2 scale = new Vector2(this.size.x * this.transform.lossyScale.x, this.size.y * this.transform.lossyScale.y);

      return new Rect(new Vector2(this.transform.position.x - scale.x / 2.0f, this.transform.position.y - scale.y / 2.0f), scale);
    }

    /// <summary>
    /// Editor view of the hit-test rect: small spheres at its min and max corners and its outline.
    /// </summary>
    private void OnDrawGizmos()
    {
      var rect = this.GetRect();
      Gizmos.color = Color.yellow;
      Gizmos.DrawWireSphere(rect.min, 0.1f);
      Gizmos.DrawWireSphere(rect.max, 0.1f);
      Gizmos.DrawWireCube(rect.center, rect.size);
    }
  }
}
