/*
 * Pairs an icon with a spawn action, and renders that pair as an entry whose Select invokes the
 * action through TryInvoke.
 */
using Assets._SuperSpellSaga.Scripts.Debugging.View.Match.VOs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.UI.impl;
using UnityUtilities.Extensions;
using System;

namespace Assets._SuperSpellSaga.Scripts.Debugging.View.Match.SpellSpawner
{
	public class SpawnableData
	{
		public Sprite Icon;
		public Action SpawnFunction;

		public SpawnableData(Sprite icon, Action spawnFunction)
		{
			Icon = icon;
			SpawnFunction = spawnFunction;
		}
	}

	public class SpawnableEntry : ARendererComponent<SpawnableData>
	{
		[SerializeField]
		private Image icon;

		private Action callback;

		public override void SetData(SpawnableData data)
		{
			// The action is only stored here and runs later, when Select is called.
			callback = data.SpawnFunction;
			icon.sprite = data.Icon;
		}

		public void Select()
		{
			callback.TryInvoke();
		}
	}
}
