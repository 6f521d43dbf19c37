/*
 * Hands out friend-list renderers. Rows for other friends come from a pool of
 * BaseFriendListCellRenderer built from one prefab, while the local player's row always reuses one
 * instance created in Awake. Released renderers go back to the pool unless they are that local
 * instance, which stays alive.
 */
using Assets.GameToolBox.UnityUtilities.UI.Layout.CellFactories;
using Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers;
using Assets.Prefabed.Runtime;
using UnityEngine;
using UnityUtilities.Pooling;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Social
{
	public class FriendListCellFactory : DynamicCellFactory<FriendListEntryVO>
	{
		[SerializeField]
		private BaseFriendListCellRenderer friendCellPrefab;

		[SerializeField]
		private LocalPlayerFriendListCellRenderer localPlayerCellPrefab;

		private ComponentPool<BaseFriendListCellRenderer> friendCellPool;

		private LocalPlayerFriendListCellRenderer localPlayerCellInstance;

		private void Awake()
		{
			friendCellPool = new ComponentPool<BaseFriendListCellRenderer>(friendCellPrefab, 25)
			{
				Parent = base.transform
			};
			// Without a local-player prefab the instance stays null, so prefab lookup and creation
			// for a local-player entry return null.
			if (localPlayerCellPrefab != null)
			{
				localPlayerCellInstance = PrefabInstantiator.Instantiate(localPlayerCellPrefab, base.transform, false);
			}
		}

		protected override void ReleaseRenderer(DynamicCellRenderer renderer)
		{
			if (!(renderer is LocalPlayerFriendListCellRenderer))
			{
				friendCellPool.Pool(renderer as BaseFriendListCellRenderer);
			}
		}

		protected override DynamicCellRenderer GetCellPrefab(FriendListEntryVO data)
		{
			if (!data.Friend.IsLocalPlayer)
			{
				return friendCellPrefab;
			}
			return localPlayerCellInstance;
		}

		protected override DynamicCellRenderer CreateCell(FriendListEntryVO data)
		{
			if (data.Friend.IsLocalPlayer)
			{
				return localPlayerCellInstance;
			}
			return friendCellPool.Get();
		}
	}
}
