// Stand-in for the Unity engine: UIBehaviour, the base of the UI components (lifecycle hooks only).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }

        protected virtual void OnEnable() { }

        protected virtual void Start() { }

        protected virtual void OnDisable() { }

        protected virtual void OnDestroy() { }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }

        protected virtual void OnRectTransformDimensionsChange() { }

        protected virtual void OnBeforeTransformParentChanged() { }

        protected virtual void OnTransformParentChanged() { }

        protected virtual void OnDidApplyAnimationProperties() { }

        protected virtual void OnCanvasGroupChanged() { }

        protected virtual void OnCanvasHierarchyChanged() { }

        public bool IsDestroyed()
        {
            return this == null;
        }
    }
}
