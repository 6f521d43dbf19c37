/*
 * Serializable holder for the asset paths of the victory, draw and defeat result widgets, set in
 * the inspector and exposed read-only.
 */
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.impl
{
	[System.Serializable]
	public class MatchResultDefinition
	{
		/// <summary>
		/// AssetPath restricts the picked asset to the MatchResultWidget type.
		/// </summary>
		[SerializeField] 
		[AssetPath(typeof(MatchResultWidget), false)]
		private string victoryWidgetPath;
		
		[SerializeField] 
		[AssetPath(typeof(MatchResultWidget), false)]
		private string drawWidgetPath;
		
		[SerializeField] 
		[AssetPath(typeof(MatchResultWidget), false)]
		private string defeatWidgetPath;


		public string VictoryWidgetAssetPath { get { return victoryWidgetPath;} }

		public string DrawWidgetAssetPath { get { return drawWidgetPath; } }

		public string DefeatWidgetAssetPath { get { return defeatWidgetPath; } }
	}
}
