/*
 * Applies one high-or-low quality choice to the running game. It sets Unity's target frame rate,
 * switches to the highest or lowest configured quality level, and then stores the choice as the
 * "qualityLevel" option through GameOptionsService. The frame rate and the quality level are each
 * changed and logged only when they differ from the current value.
 */
#region

using GameUtilities.Communication.Commands.api;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.Options;
using GameUtilities.Communication.Registries;
using Registries = GameUtilities.Communication.Registries;
using Galbezo.Scripts.Logger;

#endregion

namespace Assets._SuperSpellSaga.Scripts.Features.Common.Commands
{
	public class ChangeQualityCommand : ICommand<bool>
	{
		private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ChangeQualityCommand));

		#region Implementation of ICommand<in bool>

		public void Execute(bool highQuality)
		{
			UpdateFrameRate(highQuality);
			UpdateQualityLevel(highQuality);

			Registries.impl.GlobalContext.GetService<GameOptionsService>().SetOption("qualityLevel", highQuality);
		}

		private void UpdateQualityLevel(bool highQuality)
		{
			int maxLevels = QualitySettings.names.Length;
			int currentLevel = QualitySettings.GetQualityLevel();
			// With three configured levels, true picks index 2 and false picks index 0, so levels
			// in between are never chosen.
			int newQualityLevel = highQuality ? maxLevels - 1 : 0;

			if (newQualityLevel != currentLevel)
			{
				QualitySettings.SetQualityLevel(newQualityLevel);

				LOGGER.LogInfo("Changed quality level to '{0}'",QualitySettings.names[QualitySettings.GetQualityLevel()]);
			}
		}

		private void UpdateFrameRate(bool highQuality)
		{
			int newFrameRate = highQuality ? 60 : 30;

			if(newFrameRate != Application.targetFrameRate)
			{
				Application.targetFrameRate = newFrameRate;
				LOGGER.LogInfo("Changed frame rate to {0}", newFrameRate);
			}
		}

		#endregion
	}
}
