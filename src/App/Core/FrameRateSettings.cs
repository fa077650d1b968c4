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
			bool flag = !originalVSyncCount.HasValue;
			if (flag)
			{
				originalVSyncCount = new int?(QualitySettings.vSyncCount);
			}
			bool flag2 = !originalTargetFrameRate.HasValue;
			if (flag2)
			{
				originalTargetFrameRate = new int?(Application.targetFrameRate);
			}
			bool flag3 = limitFrameRate;
			if (flag3)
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
