/*
 * Plays a mana-drop particle effect when the global DropManaSignal fires, but only for the local
 * player and only while that player is below max level. Each drop instantiates a projector and
 * places it at the drop position. It waits for the projector's emission toward dropPivot to finish
 * and then destroys it.
 */
using Assets._SuperSpellSaga.Scripts.Features.ManaSystem.Data;
using Assets._SuperSpellSaga.Scripts.Features.ManaSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Services;
using System.Collections;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views
{
    public class ManaDropController : MonoBehaviour
    {
        [SerializeField]
        private ManaDropProjector projectorPrefab;

        [SerializeField]
        private Transform dropPivot;


        private void Start()
        {
            GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<DropManaSignal>().AddListener(OnDropMana);
        }

        protected void OnDestroy()
        {
            GameUtilities.Communication.Registries.impl.GlobalContext.GetSignal<DropManaSignal>().RemoveListener(OnDropMana);
        }

        private void OnDropMana(ManaDropData drop)
        {
            if (drop.Player.IsLocalPlayer && !GameUtilities.Communication.Registries.impl.GlobalContext.GetService<PlayerLevelService>().HasPlayerMaxLevel(drop.Player))
            {
                StartCoroutine(PerformDrop(drop));
            }
        }

        private IEnumerator PerformDrop(ManaDropData drop)
        {
            // A drop may carry its own projector; otherwise the serialized default is used.
            ManaDropProjector projector = Instantiate(drop.CustomDropProjector ?? projectorPrefab);
            // Parenting keeps the local values, and the world position is set afterwards so the
            // drop point decides where the effect appears.
            projector.transform.SetParent(transform, false);
            projector.transform.position = drop.Position;

            yield return projector.Emit(dropPivot);

            Destroy(projector.gameObject);
        }
    }
}
