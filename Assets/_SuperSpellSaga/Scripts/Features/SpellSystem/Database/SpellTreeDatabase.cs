/*
 * Unity-serialized array of spell tree definitions with lookup by id. GetSpellTreeById scans
 * linearly and returns the first tree whose Id matches, or null; Set replaces the whole array with
 * the contents of a list.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Database
{
	[Serializable]
	public class SpellTreeDatabase
	{
		[SerializeField]
		private SpellTreeDefinition[] spellTrees;

		public SpellTreeDefinition GetSpellTreeById(ObscuredInt id)
		{
			foreach (SpellTreeDefinition tree in spellTrees)
			{
				if (tree.Id == id)
				{
					return tree;
				}
			}

			return null;
		}

		public void Set(List<SpellTreeDefinition> treeDefinitions)
		{
			this.spellTrees = treeDefinitions.ToArray();
		}
	}
}
