/*
 * Records which model and service types one context binds into shared registries, so that they can
 * later be removed together. The explicit IBinder methods note typeof(T) and then bind the
 * instance in the shared registry. Unbind disposes the binder's own signal bindings, unbinds and
 * disposes each recorded type, and then empties the sets so the binder starts fresh.
 */
using System;
using System.Collections.Generic;
using GameUtilities.Communication.Models.api;
using GameUtilities.Communication.Registries.api;
using GameUtilities.Communication.Services.api;

namespace GameUtilities.Communication.Registries.impl
{
    public class ContextBinder : IBinder
    {
        private readonly Registry<IModel> modelRegistry;
        private readonly Registry<IService> serviceRegistry;

        /// <summary>
        /// Sets of types bound through this binder; binding the same type twice records it once, so
        /// Unbind touches it once.
        /// </summary>
        private readonly HashSet<Type> modelBindings;
        private readonly HashSet<Type> serviceBindings;

        private readonly SignalBinder signalBinder;

        public ISignalBinder SignalBinder
        {
            get { return signalBinder; }
        }

        public ContextBinder(Registry<IModel> modelRegistry, Registry<IService> serviceRegistry)
        {
            this.modelRegistry = modelRegistry;
            this.serviceRegistry = serviceRegistry;
            
            modelBindings = new HashSet<Type>();
            serviceBindings = new HashSet<Type>();

            signalBinder = new SignalBinder();
        }

        public void Unbind()
        {
            // Signal bindings are disposed first, then models, then services.
            signalBinder.DisposeBindings();

            foreach(Type type in modelBindings)
            {
                modelRegistry.UnbindAndDispose(type);
            }

            foreach(Type type in serviceBindings)
            {
                serviceRegistry.UnbindAndDispose(type);
            }
            
            modelBindings.Clear();
            serviceBindings.Clear();
        }

        void IBinder.BindModel<T>(T model)
        {
            // Keyed by the static type argument T, not model.GetType(), which matches the key
            // Registry.Bind<T> stores under.
            modelBindings.Add(typeof(T));
            modelRegistry.Bind(model);
        }

        void IBinder.BindService<T>(T service)
        {
            serviceBindings.Add(typeof(T));
            serviceRegistry.Bind(service);
        }
    }
}
