/*
 * Caps the engine frame rate or restores the values it had before the first call. The first call
 * saves the original vSync count and target frame rate, so turning the cap off can put them back.
 */
using UnityEngine;

namespace App.Core
{
	public class FrameRateSettings
	{
		public static void ApplyFrameRateSettings()
		{
			if (!originalVSyncCount.HasValue)
			{
				originalVSyncCount = new int?(QualitySettings.vSyncCount);
			}
			if (!originalTargetFrameRate.HasValue)
			{
				originalTargetFrameRate = new int?(Application.targetFrameRate);
			}
			if (limitFrameRate)
			{
				Application.targetFrameRate = cappedFrameRate;
				QualitySettings.vSyncCount = 0;
			}
			else
			{
				Application.targetFrameRate = originalTargetFrameRate.Value;
				QualitySettings.vSyncCount = originalVSyncCount.Value;
			}
		}

		public static bool limitFrameRate = true;

		public static int cappedFrameRate = 240;

		private static int? originalVSyncCount;

		private static int? originalTargetFrameRate;
	}
}
