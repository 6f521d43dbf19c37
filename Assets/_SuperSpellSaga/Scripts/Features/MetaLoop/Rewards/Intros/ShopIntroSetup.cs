/*
 * Asset configuration for a shop intro. It adds a package name and a directly referenced intro
 * prefab, instead of loading a prefab from a stored path.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.Shop;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros
{
    [CreateAssetMenu(fileName = "ShopIntroSetup", menuName = "SuperSpellSaga/Meta/Rewards/Intros/Shop Intro")]
    public class ShopIntroSetup : SerializedRewardIntroSetup
    {
        [SerializeField]
        private string packageName = null;
        public string PackageName => packageName;

        [SerializeField]
        private GameObject introPrefab = null;
        public GameObject IntroPrefab => introPrefab;
    }
}
