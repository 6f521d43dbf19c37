/*
 * Loads a prefab from Resources asynchronously and instantiates it under the given parent. A
 * four-state machine lets Load and Unload be called in any order while the request is running.
 * Unload during loading marks the result to be discarded on completion, and a Load before
 * completion cancels that mark.
 */
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Components
{
  public class AsyncPrefabInstantiator
  {
    private enum States
    {
      Unloaded,
      Loading,
      Unloading,
      Loaded,
    }

    private readonly string prefabPath;
    private readonly Transform parent;

    private States state;
    private GameObject instance;

    public AsyncPrefabInstantiator(string prefabPath, Transform parent)
    {
      this.prefabPath = prefabPath;
      this.parent = parent;
    }

    public void Load()
    {
      // Load is ignored while Loading or Loaded, so repeated calls start only one request;
      // during Unloading the pending request is kept and its result is instantiated.
      if (this.state == States.Unloaded)
      {
        this.state = States.Loading;
        ResourceRequest request = Resources.LoadAsync<GameObject>(this.prefabPath);
        request.completed += this.OnPrefabLoaded;
      }
      else if (this.state == States.Unloading)
      {
        this.state = States.Loading;
      }
    }

    /// <summary>
    /// Runs once per request. In Unloading, the asset is dropped and no instance is made. Otherwise
    /// the asset is instantiated under parent, keeping its local transform values.
    /// </summary>
    private void OnPrefabLoaded(AsyncOperation operation)
    {
      if (this.state == States.Unloading)
      {
        this.state = States.Unloaded;
        return;
      }

      var request = (ResourceRequest) operation;
      this.instance = Object.Instantiate(((GameObject) request.asset), this.parent, false);
      this.state = States.Loaded;
    }

    /// <summary>
    /// Destroys the instance only in Loaded; in Loading it only marks the pending result for
    /// discard.
    /// </summary>
    public void Unload()
    {
      if (this.state == States.Loaded)
      {
        if (this.instance != null)
        {
          Object.Destroy(this.instance);
          this.instance = null;
          this.state = States.Unloaded;
        }
      }
      else if (this.state == States.Loading)
      {
        this.state = States.Unloading;
      }
    }
  }
}
