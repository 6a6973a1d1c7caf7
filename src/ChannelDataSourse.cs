/*
 * Tracks one sampled channel from block to block. CalcFreqIns passes a block to
 * PQAnalyzerProxy.CalcFreq and pushes the measured frequency into a rolling history. It also keeps
 * the zero crossings, shifted back by the filter delay, in ZeroPoints. CalcCycleInfo then takes
 * every other crossing as a cycle start and sets StartDataNo, EndDataNo and HarmEndNo through the
 * IEC or normal end rule. CalcFreqIns must run first for a block, because CalcCycleInfo reads the
 * ZeroPoints and ZeroPointsCnt it leaves. Copy carries this state to the next block.
 */
using MelviRix.LibPQAnalyzerProxy;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelviRix.Power.Base
{
	public class ChannelDataSourse
	{
		public long StartDataNo
		{
			get;
			set;
		}

		public long EndDataNo
		{
			get;
			set;
		}

		public long HarmEndNo
		{
			get;
			set;
		}

		public double FreqCutoff
		{
			get;
			set;
		}

		public int MaxFreq
		{
			get;
			set;
		}

		/// <summary>
		/// Mean of the non-NaN entries of FreqHis. For example, {NaN, 50.0, 50.2, NaN, 49.8} gives
		/// 150.0 / 3 = 50.0. It is NaN when the history is null or empty, when every entry is NaN,
		/// or when evaluation throws.
		/// </summary>
		public double Freq
		{
			get
			{
				try
				{
					if (this.FreqHis != null && this.FreqHis.Count > 0)
					{
						List<double> validFreqs = this.FreqHis.Where(c => !double.IsNaN(c)).ToList();
						if (validFreqs.Count > 0)
						{
							return validFreqs.Average();
						}
						return double.NaN;
					}
					return double.NaN;
				}
				catch (Exception)
				{
					return double.NaN;
				}
			}
		}

		/// <summary>
		/// Rolling window seeded by the constructor with five NaN entries. Each CalcFreqIns drops
		/// the oldest entry and appends the newest, so a seeded history stays at five.
		/// </summary>
		public List<double> FreqHis
		{
			get;
			set;
		}

		public double FreqIns
		{
			get;
			set;
		}

		public int StartPointsCnt
		{
			get;
			set;
		}

		public long[] StartPoints
		{
			get;
			set;
		}

		public int ZeroPointsCnt
		{
			get;
			set;
		}

		public long[] ZeroPoints
		{
			get;
			set;
		}

		public ushort FirstZeroPointStatus
		{
			get;
			set;
		}

		public double NullVal
		{
			get;
			set;
		}

		/// <summary>
		/// MaxFreq of 1500 sizes StartPoints at 1500 slots and ZeroPoints at 2 * 1500 + 2 = 3002
		/// slots.
		/// </summary>
		public ChannelDataSourse()
		{
			this.StartDataNo = 0L;
			this.EndDataNo = 0L;
			this.HarmEndNo = 0L;
			this.MaxFreq = 1500;
			this.FreqHis = new List<double>();
			for (int i = 0; i < 5; i++)
			{
				this.FreqHis.Add(double.NaN);
			}
			this.StartPointsCnt = 0;
			this.ZeroPointsCnt = 0;
			this.StartPoints = new long[this.MaxFreq];
			this.ZeroPoints = new long[2 * this.MaxFreq + 2];
			this.NullVal = 0.0;
			this.FirstZeroPointStatus = 0;
		}

		/// <summary>
		/// The native call fills a crossing buffer of 20002 slots and returns the frequency, the
		/// crossing count and a status through ref arguments. Any exception is swallowed, so fields
		/// assigned before the throw keep their new values.
		/// </summary>
		public void CalcFreqIns(bool isDcOff, double range, int cutOff, int sampRate, List<double> dataIn, bool isFirstZero = false)
		{
			try
			{
				long[] crossings = new long[20002];
				double[] data = dataIn.ToArray();
				double freqVal = 0.0;
				int crossingCnt = 0;
				ushort freqStatus = 0;
				PQAnalyzerProxy.CalcFreq(isFirstZero, isDcOff, range, (uint)sampRate, data, (uint)data.Length, crossings, ref freqVal, ref crossingCnt, ref freqStatus);
				this.FreqIns = freqVal;
				// The guard keeps RemoveAt from throwing when the history is empty; in that case
				// the list only grows by one.
				if (this.FreqHis.Count > 0)
				{
					this.FreqHis.RemoveAt(0);
				}
				this.FreqHis.Add(freqVal);
				// Fewer than three crossings is too few for a cycle; the crossing list is emptied so
				// that no crossing of an earlier block is taken for one of this block.
				if (crossingCnt < 3)
				{
					this.MaxFreq = 1500;
					this.ZeroPointsCnt = 0;
					return;
				}
				// MaxFreq becomes 1.4 times the measured frequency, rounded; for example, 50.0
				// gives 70.
				this.MaxFreq = (int)Math.Round(freqVal * 1.4);
				// Crossings earlier than the delay returned by CommonFunc.PhiBack5 are dropped,
				// and the rest are shifted back by it. For example, a delay of 12 with crossings
				// {5, 40, 80} keeps {28, 68} and records firstKeptIndex 1.
				int filterDelay = CommonFunc.PhiBack5(100000, freqVal, this.FreqCutoff);
				List<long> keptPoints = new List<long>();
				int firstKeptIndex = -1;
				for (int i = 0; i < crossingCnt; i++)
				{
					if (crossings[i] >= filterDelay)
					{
						keptPoints.Add(crossings[i] - filterDelay);
						if (firstKeptIndex < 0)
						{
							firstKeptIndex = i;
						}
					}
				}
				// ZeroPoints grows to hold every kept crossing.
				if (this.ZeroPoints.Length < keptPoints.Count)
				{
					this.ZeroPoints = new long[keptPoints.Count];
				}
				// After this step ZeroPoints[0] is a crossing with an even native index when the
				// status is 1, and an odd one when it is 2. Any other status always drops the
				// first kept crossing. If nothing was kept, firstKeptIndex stays -1, this else
				// branch runs, and ZeroPointsCnt becomes -1, which CalcCycleInfo treats as too few
				// crossings.
				if ((freqStatus == 1 && firstKeptIndex % 2 == 0) || (freqStatus == 2 && firstKeptIndex % 2 == 1))
				{
					this.FirstZeroPointStatus = 1;
					this.ZeroPointsCnt = keptPoints.Count;
					for (int j = 0; j < this.ZeroPointsCnt; j++)
					{
						this.ZeroPoints[j] = keptPoints[j];
					}
				}
				else
				{
					this.FirstZeroPointStatus = 1;
					this.ZeroPointsCnt = keptPoints.Count - 1;
					for (int k = 0; k < this.ZeroPointsCnt; k++)
					{
						this.ZeroPoints[k] = keptPoints[k + 1];
					}
				}
			}
			catch (Exception)
			{
			}
		}

		public void CalcCycleInfo(IECFreqModes iecMode, long startNo, bool isIECMode, int analyzeInterval, int analyzerDataNum)
		{
			// Two or fewer crossings give no cycle start, so none of an earlier block is kept.
			this.StartPointsCnt = 0;
			if (this.ZeroPointsCnt > 2)
			{
				// Even-indexed crossings become the cycle starts. For example, 7 crossings give (7
				// + 1) / 2 = 4 starts, taken from ZeroPoints[0], [2], [4] and [6]. StartPoints is
				// reallocated to exactly this length.
				this.StartPointsCnt = (this.ZeroPointsCnt + 1) / 2;
				this.StartPoints = new long[this.StartPointsCnt];
				for (int i = 0; i < this.StartPointsCnt; i++)
				{
					this.StartPoints[i] = this.ZeroPoints[i * 2];
				}
			}
			// StartDataNo is absolute: the block's startNo plus the first start, or startNo + 5
			// when there is no start.
			this.StartDataNo = startNo;
			if (this.StartPointsCnt > 0)
			{
				this.StartDataNo += this.StartPoints[0];
			}
			else
			{
				this.StartDataNo += 5L;
			}
			if (isIECMode)
			{
				this.calcEndPointWithIECMode(iecMode, startNo, analyzerDataNum);
			}
			else
			{
				this.calcEndPointWithNormalMode(startNo, analyzerDataNum, analyzeInterval);
			}
		}

		/// <summary>
		/// FreqHis is shared with the copy, not cloned; the arrays are cloned at their own length.
		/// </summary>
		public ChannelDataSourse Copy()
		{
			ChannelDataSourse result = new ChannelDataSourse
			{
				StartDataNo = this.StartDataNo,
				EndDataNo = this.EndDataNo,
				HarmEndNo = this.HarmEndNo,
				MaxFreq = this.MaxFreq,
				FreqHis = this.FreqHis,
				FreqIns = this.FreqIns,
				StartPointsCnt = this.StartPointsCnt,
				ZeroPointsCnt = this.ZeroPointsCnt,
				FirstZeroPointStatus = this.FirstZeroPointStatus,
				NullVal = this.NullVal
			};
			result.StartPoints = (long[])this.StartPoints.Clone();
			result.ZeroPoints = (long[])this.ZeroPoints.Clone();
			return result;
		}

		/// <summary>
		/// Runs the native IIR filter over inList, using the state held in filterInfo's w and x
		/// arrays, and returns a new list of the same length.
		/// </summary>
		private List<double> Filter(List<double> inList, int sampleRate, int cutOff, ref FilterConnectInfo filterInfo)
		{
			double[] outData = new double[inList.Count];
			PQAnalyzerProxy.IirFilter(inList.ToArray(), inList.Count, sampleRate, 0, (uint)cutOff, 0u, outData, filterInfo.w[0], filterInfo.w[1], filterInfo.x[0], filterInfo.x[1]);
			return outData.ToList();
		}

		/// <summary>
		/// Picks a window of 10 or 12 cycles from Freq rounded to one decimal. For example, 50.04
		/// rounds to 50.0, and under Freq50Hz that selects 10. Under Freq50Hz60Hz, 55.0 switches to
		/// 12, and 69.0 or more selects nothing.
		/// </summary>
		private void calcEndPointWithIECMode(IECFreqModes iecMode, long startNo, int analyzerDataNum)
		{
			if (this.StartPointsCnt > 0)
			{
				double freq = Math.Round(this.Freq, 1);
				int cycleCnt = 0;
				if (iecMode == IECFreqModes.Freq50Hz && freq >= 42.5 && freq <= 57.5)
				{
					cycleCnt = 10;
				}
				else if (iecMode == IECFreqModes.Freq60Hz && freq >= 51.0 && freq <= 69.0)
				{
					cycleCnt = 12;
				}
				else if (iecMode == IECFreqModes.Freq50Hz60Hz)
				{
					if (freq >= 42.5 && freq < 55.0)
					{
						cycleCnt = 10;
					}
					if (freq >= 55.0 && freq < 69.0)
					{
						cycleCnt = 12;
					}
				}
				// Needs at least cycleCnt + 1 starts, so the window ends one sample before the
				// start that follows the last counted cycle.
				if (cycleCnt != 0 && cycleCnt < this.StartPointsCnt)
				{
					this.EndDataNo = startNo + this.StartPoints[cycleCnt] - 1;
					this.HarmEndNo = this.EndDataNo;
				}
				else
				{
					this.EndDataNo = this.StartDataNo - 1 + 5 + 20000;
					this.HarmEndNo = 0L;
				}
			}
			else
			{
				this.EndDataNo = this.StartDataNo - 1 + 20000;
				this.HarmEndNo = 0L;
			}
		}

		/// <summary>
		/// EndDataNo ends just before the last cycle start, so the window covers whole cycles.
		/// </summary>
		private void calcEndPointWithNormalMode(long startNo, int analyzerDataNum, int analyzeInterval)
		{
			if (this.StartPointsCnt > 0)
			{
				int lastStartIndex = this.StartPointsCnt - 1;
				this.EndDataNo = startNo + this.StartPoints[lastStartIndex] - 1;
				int harmCycleCnt = this.CalcCycleCnt(this.Freq, analyzeInterval);
				this.HarmEndNo = 0L;
				// HarmEndNo is set only when enough starts exist for the cycle count from
				// CalcCycleCnt; otherwise it stays 0.
				if (harmCycleCnt <= lastStartIndex && harmCycleCnt > 0)
				{
					this.HarmEndNo = startNo + this.StartPoints[harmCycleCnt] - 1;
				}
			}
			else
			{
				// With no start, StartDataNo gets a second offset of 5. For example, with startNo
				// 1000 and analyzerDataNum 2000, StartDataNo becomes 1010 and EndDataNo becomes
				// 3009.
				this.StartDataNo += 5L;
				this.EndDataNo = this.StartDataNo + analyzerDataNum - 1;
				this.HarmEndNo = 0L;
			}
		}

		/// <summary>
		/// Returns 0 in three cases: an interval below 500, an interval below 1000 with a frequency
		/// under 40, or an interval below 2000 with a frequency under 2. Otherwise it maps
		/// frequency bands to a cycle count; for example, interval 1000 at 50.0 gives 10. A NaN
		/// frequency fails every comparison and gives 0.
		/// </summary>
		private int CalcCycleCnt(double freq, int analyzeInterval)
		{
			int result = 0;
			if (analyzeInterval < 500)
			{
				return result;
			}
			if (analyzeInterval < 1000 && freq < 40.0)
			{
				return result;
			}
			if (analyzeInterval < 2000 && freq < 2.0)
			{
				return result;
			}
			if (freq > 320.0)
			{
				result = 64;
			}
			else if (freq >= 160.0)
			{
				result = 32;
			}
			else if (freq >= 80.0)
			{
				result = 16;
			}
			else if (freq >= 65.0)
			{
				result = 16;
			}
			else if (freq >= 55.0)
			{
				result = 12;
			}
			else if (freq >= 40.0)
			{
				result = 10;
			}
			else if (freq >= 20.0)
			{
				result = 8;
			}
			else if (freq >= 10.0)
			{
				result = 4;
			}
			else if (freq >= 4.0)
			{
				result = 2;
			}
			else if (freq >= 2.0)
			{
				result = 1;
			}
			else if (freq >= 1.0)
			{
				result = 1;
			}
			return result;
		}
	}
}
