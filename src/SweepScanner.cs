/*
 * Records one frame of sensor readings per step of a four-axis pulse sweep and later turns those
 * frames into a table of per-pulse extremes. The sweep is ordered like an odometer: current is the
 * slowest axis, then edge width, then duty cycle, with frequency the fastest. RecordPoint decodes
 * the device's step index into the four values, and ComputeIndex encodes values back into that
 * index. GetResultTable walks the axes again in the same order and reads Channels by position.
 * Reset empties Channels; frames left from an earlier sweep would shift that pairing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;

public sealed class SweepScanner
{
	private readonly IPulseDevice slamConfiguration;
	public PulseSweep SweepSettings;

	/// <summary>
	/// Frames in recording order. GetResultTable reads them by position, pairing the Nth frame with
	/// the Nth step it walks, so they must be recorded in that step order.
	/// </summary>
	public List<SignalFrame> Channels;

	public SweepScanner(IPulseDevice slamConfiguration)
	{
		this.slamConfiguration = slamConfiguration;
		SweepSettings = new PulseSweep(slamConfiguration);
		Channels = new List<SignalFrame>();
	}

	internal void Reset()
	{
		Channels.Clear();
	}

	internal void RecordPoint(ushort[][] data)
	{
		int signalForIteration = slamConfiguration.CurrentSweepIndex();
		// The index is split like a mixed-radix number. With 2 edge, 3 duty and 4 frequency steps,
		// index 17 gives current step 17 / 24 = 0, then 17 / 12 = 1 edge, 5 / 4 = 1 duty and 5 % 4
		// = 1 frequency.
		int num = signalForIteration / (SweepSettings.EdgeStepCount() * SweepSettings.DutyCycleStepCount() * SweepSettings.FrequencyStepCount());
		uint num2 = (uint)(SweepSettings.Current.Start.Milliamperes + num * SweepSettings.Current.Inc.Milliamperes);
		signalForIteration %= SweepSettings.EdgeStepCount() * SweepSettings.DutyCycleStepCount() * SweepSettings.FrequencyStepCount();
		num = signalForIteration / (SweepSettings.DutyCycleStepCount() * SweepSettings.FrequencyStepCount());
		// Without an Edge axis the width is recorded as 1.
		uint num3 = ((SweepSettings.Edge == null) ? 1u : (uint)(SweepSettings.Edge.Start.Nanoseconds + num * SweepSettings.Edge.Inc.Nanoseconds));
		signalForIteration %= SweepSettings.DutyCycleStepCount() * SweepSettings.FrequencyStepCount();
		num = signalForIteration / SweepSettings.FrequencyStepCount();
		byte dutyCycle = (byte)(SweepSettings.DutyCycle.Start.Percent + num * SweepSettings.DutyCycle.Inc.Percent);
		signalForIteration %= SweepSettings.FrequencyStepCount();
		uint freq = 0u;
		if (SweepSettings.Frequency.SweepType == LibSlammer.SweepType.Linear)
		{
			freq = (uint)(SweepSettings.Frequency.Start.Hertz + signalForIteration * SweepSettings.Frequency.Inc.Hertz);
		}
		else if (SweepSettings.Frequency.SweepType == LibSlammer.SweepType.Logarithmic)
		{
			// Logarithmic steps multiply by ten every Decade steps: Start 100, Decade 10, step 5
			// gives 100 * 10^0.5, truncated to 316.
			freq = (uint)(SweepSettings.Frequency.Start.Hertz * Math.Pow(10.0, signalForIteration / (float)SweepSettings.Frequency.Decade));
		}
		// The frame carries current in Flags, duty cycle in Kind, width in Size and frequency in
		// Count.
		SignalFrame workbookRecord = new SignalFrame
		{
			Flags = num2,
			Kind = dutyCycle,
			Size = num3,
			Count = freq
		};
		// Each frame gets exactly one sample set, stamped with the local time. BuildTable reads
		// only Entries[0].
		workbookRecord.Entries.Add(new SampleRecord
		{
			Time = DateTime.Now,
			SensorReadings = data
		});
		Channels.Add(workbookRecord);
	}

	internal int ComputeIndex(ushort current, uint width, byte dutyCycle, uint frequency)
	{
		ushort num = current;
		// Each step is the inverse of RecordPoint's value for it: (value - Start) / Inc, rounded
		// to the nearest step; a logarithmic frequency gives Decade steps per factor of ten.
		uint num6 = (uint)((num - SweepSettings.Current.Start.Milliamperes) / SweepSettings.Current.Inc.Milliamperes + 0.5);
		uint num14 = (uint)((width - SweepSettings.Edge.Start.Nanoseconds) / SweepSettings.Edge.Inc.Nanoseconds + 0.5);
		int b = (int)((dutyCycle - SweepSettings.DutyCycle.Start.Percent) / SweepSettings.DutyCycle.Inc.Percent + 0.5);
		uint num20 = (uint)((SweepSettings.Frequency.SweepType == LibSlammer.SweepType.Logarithmic)
			? Math.Log10(frequency / SweepSettings.Frequency.Start.Hertz) * SweepSettings.Frequency.Decade + 0.5
			: (frequency - SweepSettings.Frequency.Start.Hertz) / SweepSettings.Frequency.Inc.Hertz + 0.5);
		// Recombines the steps with the same radices RecordPoint divides by. Steps (0, 1, 1, 1)
		// with 2 edge, 3 duty and 4 frequency steps give 0 + 12 + 4 + 1 = 17, undoing the example
		// there.
		return (int)(num6 * (SweepSettings.EdgeStepCount() * SweepSettings.DutyCycleStepCount() * SweepSettings.FrequencyStepCount()) + num14 * (SweepSettings.DutyCycleStepCount() * SweepSettings.FrequencyStepCount()) + b * SweepSettings.FrequencyStepCount() + num20);
	}

	public DataTable GetResultTable()
	{
		// Refuses to build a table when the device reports HasBuildTimestamp, before any column is
		// created.
		if (slamConfiguration.HasBuildTimestamp())
		{
			throw new InvalidOperationException("Data cannot be converted for Multi-Configuration Options");
		}
		DataTable dataTable = new DataTable();
		dataTable.Columns.AddRange(new DataColumn[8]
		{
			new DataColumn("Iteration"),
			new DataColumn("Duty Cycle"),
			new DataColumn("Width"),
			new DataColumn("Current"),
			new DataColumn("Strain +"),
			new DataColumn("Strain -"),
			new DataColumn("Sensor1"),
			new DataColumn("Sensor2")
		});
		// A counter starts at 1 when a faster axis is enabled, because its first value is taken
		// from Start directly below and its first increment comes with the first wrap of the
		// faster axes; with none it starts at 0, taking Start on the first pass. Each later
		// increment of a slower axis happens only when the faster axis wraps.
		uint num = (uint)(((SweepSettings.Edge != null && SweepSettings.Edge.Enabled) || SweepSettings.DutyCycle.Enabled || SweepSettings.Frequency.Enabled) ? 1 : 0);
		uint num2 = (uint)((SweepSettings.Current == null) ? 0.0 : SweepSettings.Current.Start.Milliamperes);
		uint num3 = (uint)((SweepSettings.DutyCycle.Enabled || SweepSettings.Frequency.Enabled) ? 1 : 0);
		uint num4 = (uint)((SweepSettings.Edge == null) ? 0.0 : SweepSettings.Edge.Start.Nanoseconds);
		byte dutyStep = (byte)(SweepSettings.Frequency.Enabled ? 1 : 0);
		byte b = (byte)((SweepSettings.DutyCycle == null) ? 0.0 : SweepSettings.DutyCycle.Start.Percent);
		uint num5 = 0u;
		uint arg = 0u;
		int recordIndex = 0;
		while (true)
		{
			// Advances frequency, the fastest axis. If it is disabled, past End or has Start equal
			// to End, it restarts and duty cycle advances; the same test cascades through edge and
			// then current, and a wrap of current ends the walk.
			arg = FrequencyAt(num5++);
			if (!SweepSettings.Frequency.Enabled || arg > (SweepSettings.Frequency?.End.Hertz ?? 1.0) || SweepSettings.Frequency?.Start == SweepSettings.Frequency?.End)
			{
				num5 = 0u;
				arg = FrequencyAt(num5++);
				b = (byte)((SweepSettings.DutyCycle?.Start.Percent ?? 1.0) + dutyStep++ * (SweepSettings.DutyCycle?.Inc.Percent ?? 1.0));
				if (!SweepSettings.DutyCycle.Enabled || b > (SweepSettings.DutyCycle?.End.Percent ?? 1.0) || SweepSettings.DutyCycle?.Start == SweepSettings.DutyCycle?.End)
				{
					dutyStep = 0;
					b = (byte)((SweepSettings.DutyCycle?.Start.Percent ?? 1.0) + dutyStep++ * (SweepSettings.DutyCycle?.Inc.Percent ?? 1.0));
					num4 = (uint)((SweepSettings.Edge?.Start.Nanoseconds ?? 1.0) + num3++ * (SweepSettings.Edge?.Inc.Nanoseconds ?? 1.0) + 0.5);
					if (SweepSettings.Edge == null || !SweepSettings.Edge.Enabled || num4 > SweepSettings.Edge.End.Nanoseconds || SweepSettings.Edge.Start == SweepSettings.Edge.End)
					{
						num3 = 0u;
						num4 = (uint)((SweepSettings.Edge?.Start.Nanoseconds ?? 1.0) + num3++ * (SweepSettings.Edge?.Inc.Nanoseconds ?? 1.0));
						num2 = (uint)((SweepSettings.Current?.Start.Milliamperes ?? 1.0) + num++ * (SweepSettings.Current?.Inc.Milliamperes ?? 1.0));
						if (!SweepSettings.Current.Enabled || num2 > (SweepSettings.Current?.End.Milliamperes ?? 1.0) || SweepSettings.Current?.Start == SweepSettings.Current?.End)
						{
							break;
						}
					}
				}
			}
			bool flag = true;
			int num10 = 0;
			// Search windows scale with the width: width 1000 gives a lead-in of 10 samples and a
			// window of 30. Below 120 (width / 12 under 10) all four are fixed at 10.
			ushort num6 = (ushort)(num4 / 100u);
			ushort num7 = (ushort)(num4 / 100u);
			ushort num8 = (ushort)(num4 / 100u * 3u);
			ushort num9 = (ushort)(num4 / 100u * 3u);
			if (num4 / 12u < 10u)
			{
				num6 = 10;
				num8 = 10;
				num7 = 10;
				num9 = 10;
			}
			// Two slots per pulse, one per edge: array holds the extreme reading and array2 the
			// sample position where it was found.
			ushort[] array = new ushort[slamConfiguration.SweepPulseCount() * 2];
			int[] array2 = new int[slamConfiguration.SweepPulseCount() * 2];
			int[] array3 = new int[slamConfiguration.SweepPulseCount() * 4];
			try
			{
				// Frames are consumed in step order. This relies on the frames having been recorded
				// in the same axis order as this loop walks them.
				ushort[][] pixels = Channels[recordIndex++].Entries[0].SensorReadings;
				for (int i = 0; i < array.Length; i++)
				{
					// Even slots start at 0 so the rising-edge search finds a maximum; odd slots
					// start at 4095 so the falling-edge search finds a minimum.
					array[i] = (ushort)((i % 2 != 0) ? 4095 : 0);
					array2[i] = 0;
				}
				for (int j = 1; j < slamConfiguration.MaxCode() * 3; j++)
				{
					// Samples are interleaved over three channels: j % 3 picks the channel through
					// OutDigits and j / 3 the position within it.
					ushort num11 = pixels[slamConfiguration.OutDigits()[j % 3]][j / 3];
					// Hysteresis: a rising edge triggers only at a reading of 70 or more, a
					// falling edge only at 50 or less.
					if (flag && num11 < 70)
					{
						continue;
					}
					if (!flag && num11 > 50)
					{
						continue;
					}
					ushort num12;
					ushort num13;
					if (flag)
					{
						// The window starts the lead-in before the trigger, clamped at 0, and ends
						// one window length later, clamped to the last interleaved index MaxCode()
						// * 3 - 1.
						num12 = (ushort)((j > num7) ? (j - num7) : 0);
						num13 = (ushort)((num12 + num9 < slamConfiguration.MaxCode() * 3 - 1) ? (num12 + num9) : (slamConfiguration.MaxCode() * 3 - 1));
					}
					else
					{
						num12 = (ushort)((j > num6) ? (j - num6) : 0);
						num13 = (ushort)((num12 + num8 < slamConfiguration.MaxCode() * 3 - 1) ? (num12 + num8) : (slamConfiguration.MaxCode() * 3 - 1));
					}
					array3[num10 * 2] = num12;
					array3[num10 * 2 + 1] = num13;
					while (num12++ < num13)
					{
						num11 = pixels[slamConfiguration.InDigits()[num12 % 3]][num12 / 3];
						if (flag)
						{
							if (num11 > array[num10])
							{
								array[num10] = num11;
								array2[num10] = num12;
							}
						}
						else if (num11 < array[num10])
						{
							array[num10] = num11;
							array2[num10] = num12;
						}
					}
					// Stops once two edges per pulse are found. Otherwise the edge type flips and
					// j jumps to the window end, so the next search starts after it.
					if (++num10 >= slamConfiguration.SweepPulseCount() * 2)
					{
						break;
					}
					flag = !flag;
					j = num13;
				}
				for (int k = 0; k < slamConfiguration.SweepPulseCount() * 2; k += 2)
				{
					DataRow dataRow = dataTable.NewRow();
					dataRow.SetField("Iteration", arg);
					dataRow.SetField("Duty Cycle", b);
					dataRow.SetField("Width", num4);
					dataRow.SetField("Current", num2);
					// Readings are scaled so that 4095 maps to 2.5 and rounded to three places:
					// 2048 gives 1.25.
					dataRow.SetField("Strain +", Math.Round(array[k] * 2.5 / 4095.0, 3));
					dataRow.SetField("Strain -", Math.Round(array[k + 1] * 2.5 / 4095.0, 3));
					// Sensor1 and Sensor2 hold the sample positions of the rising and falling
					// extremes, not readings.
					dataRow.SetField("Sensor1", array2[k]);
					dataRow.SetField("Sensor2", array2[k + 1]);
					dataTable.Rows.Add(dataRow);
				}
			}
			catch
			{
				Debugger.Break();
			}
		}
		return dataTable;

		// With no Frequency axis this returns uint.MaxValue. It reads arg, the previous frequency,
		// because arg is assigned only after the call returns. A logarithmic step that overshoots
		// End right after a value below End is clamped to End. With Start 100, Decade 10 and End
		// 300, the steps are 100, 125, 158, 199, 251, then 300 instead of 316; the next returns
		// 398, past End, so the axis wraps.
		uint FrequencyAt(uint iteration)
		{
			if (SweepSettings.Frequency == null)
			{
				return uint.MaxValue;
			}
			if (SweepSettings.Frequency.SweepType == LibSlammer.SweepType.Linear)
			{
				return (uint)(SweepSettings.Frequency.Start.Hertz + iteration * SweepSettings.Frequency.Inc.Hertz);
			}
			uint value = (uint)(SweepSettings.Frequency.Start.Hertz * Math.Pow(10.0, iteration / (float)SweepSettings.Frequency.Decade));
			if (value > SweepSettings.Frequency.End.Hertz && arg < SweepSettings.Frequency.End.Hertz)
			{
				return (uint)SweepSettings.Frequency.End.Hertz;
			}
			return value;
		}
	}

	/// <summary>
	/// Checks each present axis in the order frequency, duty cycle, edge, current, and throws
	/// ArgumentException for the first whose Start exceeds End; null axes are skipped.
	/// </summary>
	public void ValidateSweep()
	{
		if (SweepSettings.Frequency != null && SweepSettings.Frequency.Start > SweepSettings.Frequency.End)
		{
			throw new ArgumentException("Frequency start must be less than or equal to Frequency end");
		}
		if (SweepSettings.DutyCycle != null && SweepSettings.DutyCycle.Start > SweepSettings.DutyCycle.End)
		{
			throw new ArgumentException("Duty Cycle start must be less than or equal to Duty Cycle end");
		}
		if (SweepSettings.Edge != null && SweepSettings.Edge.Start > SweepSettings.Edge.End)
		{
			throw new ArgumentException("Edge start must be less than or equal to Edge end");
		}
		if (SweepSettings.Current != null && SweepSettings.Current.Start > SweepSettings.Current.End)
		{
			throw new ArgumentException("Current start must be less than or equal to Current end");
		}
	}
}
