/*
 * While enabled, moves every tutorial component that matches the configured identifier under this
 * object, and on disable puts each one back under the parent it had before. OnEnable collects the
 * matches from the TutorialService and records their current parents before reparenting them.
 * OnDisable uses that recorded list to restore them.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Services;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.Components
{
    public class TutorialMaskComponent : MonoBehaviour
    {
        [SerializeField]
        private string componentIdentifier;
        private List<MaskEntry> maskedComponents;

        /// <summary>
        /// Collect has to run before the move, because each entry captures the parent when it is
        /// constructed.
        /// </summary>
        private void OnEnable()
        {
            CollectComponents();
            MoveComponentsToMask();
        }

        private void OnDisable()
        {
            RevertComponents();
        }

        private void CollectComponents()
        {
            var components = GlobalContext.GetService<TutorialService>().FindComponents<TutorialComponent>(componentIdentifier);

            // Rebuilt on each enable, so the parents are re-captured from the current hierarchy.
            maskedComponents = new List<MaskEntry>();
            foreach (TutorialComponent component in components)
            {
                maskedComponents.Add(new MaskEntry(component));
            }
        }

        private void MoveComponentsToMask()
        {
            foreach (MaskEntry e in maskedComponents)
            {
                // worldPositionStays true keeps the on-screen position while the parent changes.
                e.Component.transform.SetParent(transform, true);
            }
        }

        private void RevertComponents()
        {
            foreach (MaskEntry e in maskedComponents)
            {
                e.Component.transform.SetParent(e.Parent, true);
            }
        }

        private class MaskEntry
        {
            public readonly TutorialComponent Component;
            public readonly Transform Parent;
            public MaskEntry(TutorialComponent component)
            {
                Component = component;
                Parent = component.transform.parent;
            }
        }
    }
}
