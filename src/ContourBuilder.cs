/*
 * Traces contour lines through a rectangular grid of values as separate straight segments.
 * BuildContours visits each grid cell. For each level within the cell's value range, it splits the
 * cell into four triangles that meet at its centre, classifies each triangle vertex as above, on
 * or below the level, and emits the matching segment through the callback. EdgeBuffer holds the
 * five vertices of the current cell and level and interpolates edge crossings from them.
 */
using System;

internal static partial class ContourBuilder
{
	private sealed partial class EdgeBuffer
	{
		/// <summary>
		/// Vertex value minus the level; index 0 is the cell centre and 1 to 4 are the corners.
		/// </summary>
		public double[] Offsets;

		public double[] XCoords;

		public double[] YCoords;

		/// <summary>
		/// Where the level crosses the edge between vertices from and to, found by linear
		/// interpolation of their offsets from the level.
		/// </summary>
		public double XIntersect(int from, int to)
		{
			// Called only on two vertices whose offsets have opposite signs, so the divisor is
			// never zero. Example: offset -1 at x 0 and offset 3 at x 4 give (0 + 4) / 4 = 1.
			return (Offsets[to] * XCoords[from] - Offsets[from] * XCoords[to]) / (Offsets[to] - Offsets[from]);
		}

		public double YIntersect(int from, int to)
		{
			return (Offsets[to] * YCoords[from] - Offsets[from] * YCoords[to]) / (Offsets[to] - Offsets[from]);
		}
	}

	public delegate void SegmentCallback(double x1, double y1, double x2, double y2, double level);

	/// <summary>
	/// Levels must ascend, since the first and last levels bound the quick rejection below; an
	/// empty levels array throws IndexOutOfRangeException at the first cell. xCoords and yCoords
	/// are indexed with data's own indices, so they must cover its bounds.
	/// </summary>
	public static void BuildContours(double[,] data, double[] xCoords, double[] yCoords, double[] levels, SegmentCallback flush)
	{
		EdgeBuffer buffer = new EdgeBuffer();
		// Zero only for definite assignment; each nonzero case below sets all four.
		double xStart = 0.0;
		double yStart = 0.0;
		double xEnd = 0.0;
		double yEnd = 0.0;
		buffer.Offsets = new double[5];
		int[] signs = new int[5];
		Func<int, int, double> xIntersect;
		Func<int, int, double> yIntersect;
		int levelCount;
		buffer.XCoords = new double[5];
		buffer.YCoords = new double[5];
		int iLow = data.GetLowerBound(0);
		int iHigh = data.GetUpperBound(0);
		int jLow = data.GetLowerBound(1);
		int jHigh = data.GetUpperBound(1);
		levelCount = levels.Length;
		// Corners 1 to 4 are (i, j), (i+1, j), (i+1, j+1) and (i, j+1).
		int[] iOffsets = new int[4] { 0, 1, 1, 0 };
		int[] jOffsets = new int[4] { 0, 0, 1, 1 };
		// Indexed by sign+1 of the corner, the centre and the next corner. 0 means no segment, 1
		// to 3 an edge lying on the level, 4 to 6 a vertex plus the crossing opposite it, and 7 to
		// 9 two crossings beside the odd-signed vertex.
		int[,,] caseTable = new int[3, 3, 3]
		{
			{
				{ 0, 0, 8 },
				{ 0, 2, 5 },
				{ 7, 6, 9 }
			},
			{
				{ 0, 3, 4 },
				{ 1, 3, 1 },
				{ 4, 3, 0 }
			},
			{
				{ 9, 6, 7 },
				{ 5, 2, 0 },
				{ 8, 0, 0 }
			}
		};
		xIntersect = buffer.XIntersect;
		yIntersect = buffer.YIntersect;
		for (int j = jHigh - 1; j >= jLow; j--)
		{
			for (int i = iLow; i <= iHigh - 1; i++)
			{
				double leftMin = Math.Min(data[i, j], data[i, j + 1]);
				double rightValue = Math.Min(data[i + 1, j], data[i + 1, j + 1]);
				double cellMin = Math.Min(leftMin, rightValue);
				double leftMax = Math.Max(data[i, j], data[i, j + 1]);
				rightValue = Math.Max(data[i + 1, j], data[i + 1, j + 1]);
				double cellMax = Math.Max(leftMax, rightValue);
				// The negated tests also skip cells with a NaN corner, because Math.Min and
				// Math.Max then return NaN.
				if (!(cellMax >= levels[0]) || !(cellMin <= levels[levelCount - 1]))
				{
					continue;
				}
				for (int k = 0; k < levelCount; k++)
				{
					if (!(levels[k] >= cellMin && levels[k] <= cellMax))
					{
						continue;
					}
					// Runs downward so the corners are set before vertex 0 averages them.
					for (int m = 4; m >= 0; m--)
					{
						if (m > 0)
						{
							buffer.Offsets[m] = data[i + iOffsets[m - 1], j + jOffsets[m - 1]] - levels[k];
							buffer.XCoords[m] = xCoords[i + iOffsets[m - 1]];
							buffer.YCoords[m] = yCoords[j + jOffsets[m - 1]];
						}
						else
						{
							buffer.Offsets[0] = 0.25 * (buffer.Offsets[1] + buffer.Offsets[2] + buffer.Offsets[3] + buffer.Offsets[4]);
							buffer.XCoords[0] = 0.5 * (xCoords[i] + xCoords[i + 1]);
							buffer.YCoords[0] = 0.5 * (yCoords[j] + yCoords[j + 1]);
						}
						if (buffer.Offsets[m] > 0.0)
						{
							signs[m] = 1;
						}
						else if (buffer.Offsets[m] < 0.0)
						{
							signs[m] = -1;
						}
						else
						{
							signs[m] = 0;
						}
					}
					for (int side = 1; side <= 4; side++)
					{
						int m1 = side;
						int m2 = 0;
						int m3 = ((side != 4) ? (side + 1) : 1);
						int caseCode = caseTable[signs[m1] + 1, signs[m2] + 1, signs[m3] + 1];
						switch (caseCode)
						{
						case 0:
							continue;
						case 1:
							xStart = buffer.XCoords[m1];
							yStart = buffer.YCoords[m1];
							xEnd = buffer.XCoords[m2];
							yEnd = buffer.YCoords[m2];
							break;
						case 2:
							xStart = buffer.XCoords[m2];
							yStart = buffer.YCoords[m2];
							xEnd = buffer.XCoords[m3];
							yEnd = buffer.YCoords[m3];
							break;
						case 3:
							xStart = buffer.XCoords[m3];
							yStart = buffer.YCoords[m3];
							xEnd = buffer.XCoords[m1];
							yEnd = buffer.YCoords[m1];
							break;
						case 4:
							xStart = buffer.XCoords[m1];
							yStart = buffer.YCoords[m1];
							xEnd = xIntersect(m2, m3);
							yEnd = yIntersect(m2, m3);
							break;
						case 5:
							xStart = buffer.XCoords[m2];
							yStart = buffer.YCoords[m2];
							xEnd = xIntersect(m3, m1);
							yEnd = yIntersect(m3, m1);
							break;
						case 6:
							xStart = buffer.XCoords[m3];
							yStart = buffer.YCoords[m3];
							xEnd = xIntersect(m1, m2);
							yEnd = yIntersect(m1, m2);
							break;
						case 7:
							xStart = xIntersect(m1, m2);
							yStart = yIntersect(m1, m2);
							xEnd = xIntersect(m2, m3);
							yEnd = yIntersect(m2, m3);
							break;
						case 8:
							xStart = xIntersect(m2, m3);
							yStart = yIntersect(m2, m3);
							xEnd = xIntersect(m3, m1);
							yEnd = yIntersect(m3, m1);
							break;
						case 9:
							xStart = xIntersect(m3, m1);
							yStart = yIntersect(m3, m1);
							xEnd = xIntersect(m1, m2);
							yEnd = yIntersect(m1, m2);
							break;
						}
						flush(xStart, yStart, xEnd, yEnd, levels[k]);
					}
				}
			}
		}
	}
}
