/*
 * Holds a player's tag, clan, board, country, name, scores, hero and skin ids, and season results,
 * and converts them from and to BackendPlayerScore. The Name, Score and HallOfFameScore
 * observables are readonly and only have their Value replaced, so anything holding those instances
 * sees later updates. Parse and Update overwrite fields in place rather than creating a new
 * object. Hero and skin ids use the Anti-Cheat Toolkit's ObscuredInt, which keeps the value masked
 * in memory and converts implicitly to and from int.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Endgame.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Observable;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Social.Entities
{
	public class PlayerScore
	{
		public string Tag { get; set; }
		
		public string ClanTag { get; set; }

		public string Board { get; set; }
		
		public string Country { get; set; }
		
		public ObscuredInt SkinDefinitionId;

		public ObscuredInt HeroDefinitionId;
		
		public readonly Observable<int> HallOfFameScore;

		public readonly Observable<int> Score;

		public readonly Observable<string> Name;
		
		public List<SeasonResult> SeasonResults;
		
		public bool IsLocalPlayer => Tag.Equals(GlobalContext.GetModel<IGameState>().User.PlayerTag);

		/// <summary>
		/// The observables and list are created before Parse, which writes into them.
		/// </summary>
		public PlayerScore(BackendPlayerScore backendData)
		{
			Name = new Observable<string>();
			Score = new Observable<int>();
			HallOfFameScore = new Observable<int>();
			SeasonResults = new List<SeasonResult>();
			Parse(backendData);
		}

		/// <summary>
		/// Defaults to the "global" board, empty strings, and zero scores and ids.
		/// </summary>
		public PlayerScore()
		{
			Tag = string.Empty;
			ClanTag = string.Empty;
			Board = "global";
			Country = string.Empty;
			Name = new Observable<string> {Value = string.Empty};
			Score = new Observable<int> {Value = 0};
			HallOfFameScore = new Observable<int> {Value = 0};
			SkinDefinitionId = 0;
			HeroDefinitionId = 0;
			SeasonResults = new List<SeasonResult>();
		}

		public void Parse(BackendPlayerScore backendData)
		{
			Tag = backendData.tag;
			ClanTag = backendData.clanTag;
			Board = backendData.board;
			Country = backendData.country;
			Name.Value = backendData.name;
			Score.Value = backendData.score;
			HallOfFameScore.Value = backendData.hallOfFameScore;
			SkinDefinitionId = backendData.skinId;
			HeroDefinitionId = backendData.heroId;
			// Each backend season result is wrapped in a new SeasonResult before being added.
			backendData.seasonResults.ForEach(x => SeasonResults.Add(new SeasonResult(x)));
		}

		/// <summary>
		/// Copies values into the existing observables instead of replacing them, then returns this
		/// so calls can be chained.
		/// </summary>
		public PlayerScore Update(PlayerScore data)
		{
			Tag = data.Tag;
			Board = data.Board;
			ClanTag = data.ClanTag;
			Country = data.Country;
			Name.Value = data.Name.Value;
			Score.Value = data.Score.Value;
			HallOfFameScore.Value = data.HallOfFameScore.Value;
			SkinDefinitionId = data.SkinDefinitionId;
			HeroDefinitionId = data.HeroDefinitionId;
			SeasonResults.Clear();
			// The list is cleared first, then filled with the same SeasonResult instances as
			// data's list, shared rather than copied.
			data.SeasonResults.ForEach(x => SeasonResults.Add(x));
			return this;
		}

		/// <summary>
		/// Season results are not written into the backend object.
		/// </summary>
		public BackendPlayerScore ToBackend()
		{
			return new BackendPlayerScore
			{
				tag = Tag,
				clanTag = ClanTag,
				board = Board,
				country = Country,
				name = Name.Value,
				score = Score.Value,
				hallOfFameScore = HallOfFameScore.Value,
				skinId = SkinDefinitionId,
				heroId = HeroDefinitionId
			};
		}
	}
}
