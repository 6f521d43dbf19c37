/*
 * Links a MonoBehaviour controller to a widget of type T. Initialize runs once, on Start or
 * earlier if another script calls it, guarded by isRegistered. It finds the widget in the
 * serialized field, then on this object, then in children, initializes it and calls
 * RegisterAtWidget. OnDestroy calls UnregisterFromWidget only if registration happened and the
 * widget still exists. Subclasses override the two empty hooks to attach and detach their
 * handlers.
 */
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Controllers
{
    public class AWidgetController<T> : MonoBehaviour where T : AWidget
    {
        public T Widget
        {
            get
            {
                return this.widget;
            }
        }

        [SerializeField]
        private T widget;
        private bool isRegistered;

        private void Start ()
        {
            this.Initialize();
        }

        public void Initialize ()
        {
            // A second call, such as Start after an early manual call, returns here, so the widget
            // is initialized and registered only once.
            if (this.isRegistered == true)
            {
                return;
            }
            if (this.widget == null)
            {
                this.widget = this.GetComponent<T>();

                if (this.widget == null)
                {
                    this.widget = this.GetComponentInChildren<T>();
                }
            }
            // Requires a widget of type T on this object or a child whenever the serialized field
            // is left empty.
            this.widget.Initialize();
            this.RegisterAtWidget(this.widget);
            this.isRegistered = true;
        }

        protected virtual void OnDestroy ()
        {
            if (this.isRegistered == true)
            {
                this.isRegistered = false;
                if (this.widget != null)
                {
                    this.UnregisterFromWidget(this.widget);
                }
            }
        }

        protected virtual void RegisterAtWidget(T widget)
        {

        }

        protected virtual void UnregisterFromWidget(T widget)
        {

        }
    }
}
