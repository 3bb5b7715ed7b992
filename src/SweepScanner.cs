using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;

/// <summary>
/// Holds the sweep settings for one pulse device and the frames recorded during a run, and turns
/// those frames into a table of peaks per channel.
/// </summary>
public sealed class SweepScanner
{
	private readonly IPulseDevice slamConfiguration;
	public PulseSweep settings;

	public List<SignalFrame> results;

	public SweepScanner(IPulseDevice slamConfiguration)
	{
		this.slamConfiguration = slamConfiguration;
		settings = new PulseSweep(slamConfiguration);
		results = new List<SignalFrame>();
	}

	internal void Reset()
	{
		results.Clear();
	}

	internal void RecordPoint(ushort[][] data)
	{
		// Decodes the device's iteration count as a mixed-radix index: current is the slowest
		// axis, then edge, then duty cycle, with frequency fastest. With 3 edge, 4 duty and 5
		// frequency steps, iteration 73 gives current step 1, remainder 13, edge step 0, duty step
		// 2 and frequency step 3.
		int signalForIteration = (int)slamConfiguration.GetTotalIterations();
		int num = signalForIteration / (settings.EdgeStepCount() * settings.DutyCycleStepCount() * settings.FrequencyStepCount());
		uint num2 = (uint)(settings.Current.Start.Milliamperes + (double)num * settings.Current.Inc.Milliamperes);
		signalForIteration %= settings.EdgeStepCount() * settings.DutyCycleStepCount() * settings.FrequencyStepCount();
		num = signalForIteration / (settings.DutyCycleStepCount() * settings.FrequencyStepCount());
		// When no edge sweep is configured, the rise time is recorded as 1 ns.
		uint num3 = ((settings.Edge == null) ? 1u : (uint)(settings.Edge.Start.Nanoseconds + (double)num * settings.Edge.Inc.Nanoseconds));
		signalForIteration %= settings.DutyCycleStepCount() * settings.FrequencyStepCount();
		num = signalForIteration / settings.FrequencyStepCount();
		byte dutyCycle = (byte)(settings.DutyCycle.Start.Percent + (double)num * settings.DutyCycle.Inc.Percent);
		signalForIteration %= settings.FrequencyStepCount();
		uint freq = 0u;
		// If the sweep type is neither linear nor logarithmic, the frequency stays 0.
		if (settings.Frequency.SweepType == LibSlammer.SweepType.Linear)
		{
			freq = (uint)(settings.Frequency.Start.Hertz + (double)signalForIteration * settings.Frequency.Inc.Hertz);
		}
		else if (settings.Frequency.SweepType == LibSlammer.SweepType.Logarithmic)
		{
			// Logarithmic steps multiply the start by ten every Decade steps. With a 100 Hz start
			// and Decade of 10, step 5 gives about 316 Hz.
			freq = (uint)(settings.Frequency.Start.Hertz * Math.Pow(10.0, (float)signalForIteration / (float)settings.Frequency.Decade));
		}
		SignalFrame workbookRecord = new SignalFrame
		{
			CurrentMA = num2,
			DutyCycle = dutyCycle,
			RiseTimeNS = num3,
			FrequencyHZ = freq
		};
		// Each frame gets exactly one sample set, stamped with the local time. BuildTable reads
		// only SensorValues[0].
		workbookRecord.SensorValues.Add(new SampleRecord
		{
			Time = DateTime.Now,
			SensorReadings = data
		});
		results.Add(workbookRecord);
	}

	internal int ComputeIndex(ushort current, uint width, byte dutyCycle, uint frequency)
	{
		ushort num = current;
		uint num6 = num / (uint)(settings.Current.Start.Milliamperes - settings.Current.Inc.Milliamperes);
		uint num14 = width / (uint)settings.Edge.End.Nanoseconds;
		int b = dutyCycle / (byte)(settings.DutyCycle.End.Percent - settings.DutyCycle.Start.Percent);
		uint num20 = frequency / (uint)(settings.Frequency.End.Hertz - settings.Frequency.Start.Hertz);
		return (int)((long)num6 * (settings.EdgeStepCount() * settings.DutyCycleStepCount() * settings.FrequencyStepCount()) + (long)num14 * (settings.DutyCycleStepCount() * settings.FrequencyStepCount()) + b * settings.FrequencyStepCount() + (long)num20);
	}

	public DataTable BuildTable()
	{
		if (slamConfiguration.IsMultiConfigurationAvailable())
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
		// The current counter starts at 1 because the first current value is taken from Start
		// directly below. Each later increment of a slower axis happens only when the faster axis
		// wraps.
		uint num = (uint)(((settings.Edge == null) ? (settings.DutyCycle.Enabled || settings.Frequency.Enabled) : settings.Edge.Enabled) ? 1 : 0);
		uint num2 = (uint)((settings.Current == null) ? 0.0 : settings.Current.Start.Milliamperes);
		uint num3 = (uint)((settings.DutyCycle.Enabled || settings.Frequency.Enabled) ? 1 : 0);
		uint num4 = (uint)((settings.Edge == null) ? 0.0 : settings.Edge.Start.Nanoseconds);
		byte dutyStep = (byte)(settings.Frequency.Enabled ? 1 : 0);
		byte b = (byte)((settings.DutyCycle == null) ? 0.0 : settings.DutyCycle.Start.Percent);
		uint num5 = 0u;
		uint arg = 0u;
		int recordIndex = 0;
		// Each pass advances frequency, and any overflow carries into duty cycle, then edge, then
		// current. The loop ends only when current passes its end, is disabled, or has Start equal
		// to End.
		while (true)
		{
			arg = FrequencyAt(num5++);
			if (!settings.Frequency.Enabled || arg > (settings.Frequency?.End.Hertz ?? 1.0) || settings.Frequency?.Start == settings.Frequency?.End)
			{
				num5 = 0u;
				arg = FrequencyAt(num5++);
				b = (byte)((settings.DutyCycle?.Start.Percent ?? 1.0) + (double)dutyStep++ * (settings.DutyCycle?.Inc.Percent ?? 1.0));
				if (!settings.DutyCycle.Enabled || b > (settings.DutyCycle?.End.Percent ?? 1.0) || settings.DutyCycle?.Start == settings.DutyCycle?.End)
				{
					dutyStep = 0;
					b = (byte)((settings.DutyCycle?.Start.Percent ?? 1.0) + (double)dutyStep++ * (settings.DutyCycle?.Inc.Percent ?? 1.0));
					// Adding 0.5 before the cast rounds the edge value to the nearest nanosecond
					// instead of truncating it.
					num4 = (uint)((settings.Edge?.Start.Nanoseconds ?? 1.0) + (double)num3++ * (settings.Edge?.Inc.Nanoseconds ?? 1.0) + 0.5);
					if (settings.Edge == null || !settings.Edge.Enabled || num4 > settings.Edge.End.Nanoseconds || settings.Edge.Start == settings.Edge.End)
					{
						num3 = 0u;
						num4 = (uint)((settings.Edge?.Start.Nanoseconds ?? 1.0) + (double)num3++ * (settings.Edge?.Inc.Nanoseconds ?? 1.0));
						num2 = (uint)((settings.Current?.Start.Milliamperes ?? 1.0) + (double)num++ * (settings.Current?.Inc.Milliamperes ?? 1.0));
						if (!settings.Current.Enabled || (double)num2 > (settings.Current?.End.Milliamperes ?? 1.0) || settings.Current?.Start == settings.Current?.End)
						{
							break;
						}
					}
				}
			}
			bool flag = true;
			int num10 = 0;
			// The peak search windows are sized from the edge time: 1% of it before a crossing and
			// 3% after it. When the edge time divided by 12 is under 10, every window is fixed at
			// 10 samples.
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
			// Each channel has a positive and a negative peak slot, so there are two slots per
			// channel. Positive slots start at 0 and negative slots at 4095, the full 12-bit
			// scale, so that any sample can replace the starting value.
			ushort[] array = new ushort[slamConfiguration.GetNumberOfChannels() * 2];
			int[] array2 = new int[slamConfiguration.GetNumberOfChannels() * 2];
			int[] array3 = new int[slamConfiguration.GetNumberOfChannels() * 4];
			try
			{
				// Frames are consumed in step order. This relies on results having been recorded
				// in the same axis order as this loop walks them.
				ushort[][] pixels = results[recordIndex++].SensorValues[0].SensorReadings;
				for (int i = 0; i < array.Length; i++)
				{
					array[i] = (ushort)((i % 2 != 0) ? 4095 : 0);
					array2[i] = 0;
				}
				// The samples interleave three channels. j % 3 selects the channel and j / 3 the
				// sample within it.
				for (int j = 1; j < (int)slamConfiguration.GetRepetitionCount() * 3; j++)
				{
					ushort num11 = pixels[(int)slamConfiguration.GetChannelOrder()[j % 3]][j / 3];
					// The search alternates: it waits for a value above 70 to find a positive
					// peak, then a value below 50 to find a negative one. The gap between the two
					// thresholds keeps noise near one level from toggling the state.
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
						num12 = (ushort)((j > num7) ? (j - num7) : 0);
						num13 = (ushort)((num12 + num9 < (int)slamConfiguration.GetRepetitionCount() * 3 - 1) ? (num12 + num9) : ((int)slamConfiguration.GetRepetitionCount() * 3 - 1));
					}
					else
					{
						num12 = (ushort)((j > num6) ? (j - num6) : 0);
						num13 = (ushort)((num12 + num8 < (int)slamConfiguration.GetRepetitionCount() * 3 - 1) ? (num12 + num8) : ((int)slamConfiguration.GetRepetitionCount() * 3 - 1));
					}
					array3[num10 * 2] = num12;
					array3[num10 * 2 + 1] = num13;
					while (num12++ < num13)
					{
						num11 = pixels[(int)slamConfiguration.GetChannelMap()[j % 3]][j / 3];
						if (flag)
						{
							if (num11 > array[num10])
							{
								array[num10] = num11;
								array2[num10] = j;
							}
						}
						else if (num11 < array[num10])
						{
							array[num10] = num11;
							array2[num10] = j;
						}
					}
					if (++num10 >= slamConfiguration.GetNumberOfChannels() * 2)
					{
						break;
					}
					flag = !flag;
					// Scanning resumes after the window just searched, so each peak slot is filled
					// from a separate excursion.
					j = num13;
				}
				for (int k = 0; k < slamConfiguration.GetNumberOfChannels() * 2; k += 2)
				{
					DataRow dataRow = dataTable.NewRow();
					dataRow.SetField("Iteration", arg);
					dataRow.SetField("Duty Cycle", b);
					dataRow.SetField("Width", num4);
					dataRow.SetField("Current", num2);
					// Converts 12-bit counts to volts on a 2.5 V scale. For example, 4095 becomes
					// 2.5 and 2048 becomes about 1.25.
					dataRow.SetField("Strain +", Math.Round((double)array[k] * 2.5 / 4095.0, 3));
					dataRow.SetField("Strain -", Math.Round((double)array[k + 1] * 2.5 / 4095.0, 3));
					dataRow.SetField("Sensor1", array2[k]);
					dataRow.SetField("Sensor2", array2[k + 1]);
					dataTable.Rows.Add(dataRow);
				}
			}
			catch
			{
				// Any failure while reading a frame, such as running out of recorded frames, skips
				// that step's rows instead of ending the table.
				Debugger.Break();
			}
		}
		return dataTable;

		// Returns uint.MaxValue when no frequency sweep exists. On a logarithmic sweep, the first
		// step that overshoots End is clamped to End, so End itself gets a row, but only if the
		// previous value was below End.
		uint FrequencyAt(uint iteration)
		{
			if (settings.Frequency == null)
			{
				return uint.MaxValue;
			}
			if (settings.Frequency.SweepType == LibSlammer.SweepType.Linear)
			{
				return (uint)(settings.Frequency.Start.Hertz + (double)iteration * settings.Frequency.Inc.Hertz);
			}
			uint value = (uint)(settings.Frequency.Start.Hertz * Math.Pow(10.0, (float)iteration / (float)settings.Frequency.Decade));
			if ((double)value > settings.Frequency.End.Hertz && (double)arg < settings.Frequency.End.Hertz)
			{
				return (uint)settings.Frequency.End.Hertz;
			}
			return value;
		}
	}

	/// <summary>
	/// Requires each configured range to have Start at or below End. Ranges that are null are not
	/// checked.
	/// </summary>
	public void Validate()
	{
		if (settings.Frequency != null && settings.Frequency.Start > settings.Frequency.End)
		{
			throw new ArgumentException("Frequency start must be less than or equal to Frequency end");
		}
		if (settings.DutyCycle != null && settings.DutyCycle.Start > settings.DutyCycle.End)
		{
			throw new ArgumentException("Duty Cycle start must be less than or equal to Duty Cycle end");
		}
		if (settings.Edge != null && settings.Edge.Start > settings.Edge.End)
		{
			throw new ArgumentException("Edge start must be less than or equal to Edge end");
		}
		if (settings.Current != null && settings.Current.Start > settings.Current.End)
		{
			throw new ArgumentException("Current start must be less than or equal to Current end");
		}
	}
}
