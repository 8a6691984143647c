using System.Collections.Generic;
using System.Linq.Expressions;

namespace Mivanix.EslControl
	{
	/// <summary>
	/// Maps a label's measured voltage to a level using per-battery-type thresholds, checked from
	/// highest to lowest.
	/// </summary>
	public static class Battery
		{
		class BatteryThresholds
			{
			public readonly float batteryFull, batteryAlmostFull, batteryHalfFull, batteryLow, batteryEmpty;

			internal BatteryThresholds(float batteryFull, float batteryAlmostFull, float batteryHalfFull, float batteryLow, float batteryEmpty)
				{
				this.batteryFull = batteryFull;
				this.batteryAlmostFull = batteryAlmostFull;
				this.batteryHalfFull = batteryHalfFull;
				this.batteryLow = batteryLow;
				this.batteryEmpty = batteryEmpty;
				}
			}

		//  Note that Secure-CR battery chemistry is different than CR type cell
		//  These values may need some tuning based on battery use patterns, race condition that could cause invalid results
		static SortedList<BatteryType, BatteryThresholds> BatteryThresholdsPerType = new SortedList<BatteryType, BatteryThresholds>() {
			{ BatteryType.AA, new BatteryThresholds(3.0f, 2.8f, 2.4f, 2.2f, 0) },
			{ BatteryType.AAA, new BatteryThresholds(3.0f, 2.8f, 2.4f, 2.2f, 0) },
			{ BatteryType.CR, new BatteryThresholds(3.0f, 2.92f, 2.83f, 2.66f, 0) },
			{ BatteryType.CR_LT, new BatteryThresholds(2.8f, 2.6f, 2.4f, 2.2f, 0) },
			{ BatteryType.LiIon, new BatteryThresholds(4.2f, 3.9f, 3.7f, 2.75f, 0) }
			};


		public static BatteryLevels GetBatteryStatus(EslLabel esl)
			{
			if (esl == null)
				return BatteryLevels.Unknown;

			return GetBatteryStatus(esl.Variant, esl.BatteryVoltage, esl.BatteryStatus);
			}

		public static BatteryLevels GetBatteryStatus(EslVariant Variant, float? BatteryVoltage, BatteryLevels? BatteryStatus)
			{
			VariantInfo info = EslVariantInfo.Info(Variant);
			// Unknown variants resolve to None and give no reading.
			if (info.Variant == EslVariant.UNKNOWN)
				return BatteryLevels.Unknown;   // This is a default error value indicating lack of data, common on models without IR hardware
			if (!BatteryThresholdsPerType.ContainsKey(info.BatteryType))
				return BatteryLevels.Unknown;

			BatteryThresholds batteryThresholds = BatteryThresholdsPerType[info.BatteryType];

			// A null voltage fails every comparison and drops to the indicator fallback.
			if (BatteryVoltage >= batteryThresholds.batteryFull)
				{
				return BatteryLevels.Full;
				}
			if (BatteryVoltage >= batteryThresholds.batteryAlmostFull)
				{
				return BatteryLevels.AlmostFull;
				}
			if (BatteryVoltage >= batteryThresholds.batteryHalfFull)
				{
				return BatteryLevels.HalfFull;
				}
			if (BatteryVoltage >= batteryThresholds.batteryLow)
				{
				return BatteryLevels.Low;
				}
			// With an empty threshold of 0, any voltage of 0 or more returns here, so the fallback
			// below is reached only when the voltage is null or negative.
			if (BatteryVoltage >= batteryThresholds.batteryEmpty)
				{
				return BatteryLevels.Empty;
				}

			//  Fallback - if we're in one of the cells that have an indicator, we use that as last resort
			if (info.BatteryType == BatteryType.CR || info.BatteryType == BatteryType.LiIon)
				{
				if (BatteryStatus == BatteryLevels.Full)
					{
					return BatteryLevels.HalfFull;
					}
				if (BatteryStatus == BatteryLevels.Low)
					{
					return BatteryLevels.Empty;
					}
				}

			return BatteryLevels.Unknown;

			}


		}
	}
