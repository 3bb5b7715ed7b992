using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class Interpolator : CurveBase
{
	/// <summary>
	/// This is the exponent applied to distances between knots. 0 gives uniform spacing, 0.5
	/// centripetal and 1 chordal.
	/// </summary>
	private readonly double tension;

	private int segments;

	public Interpolator(double tension)
	{
		this.tension = tension;
		// By default at most 100 points are generated per segment.
		this.Segments(100);
	}

	public double Length()
	{
		return tension;
	}

	/// <summary>Gets number of points to interpolate</summary>
	public int Segments()
	{
		return segments;
	}

	/// <summary>Sets number of points to interpolate</summary>
	public void Segments(int value)
	{
		segments = value;
	}

	/// <summary>Returns a set of interpolated points from a set of base points</summary>
	/// <param name="points">Set points to interpolate</param>
	/// <param name="isClosed"> will the end point meet the start point, then indicate <c>true</c></param>
	/// <param name="vol">volume to stretch or condense <paramref name="points" /> by</param>
	/// <returns />
	public List<DoublePoint> BuildCurve(List<DoublePoint> points, bool isClosed, double vol)
	{
		return SmoothPoints(points, Length(), isClosed, vol, Segments());
	}

	/// <summary>Returns a set of interpolated points from a set of base points</summary>
	/// <param name="points">Set points to interpolate</param>
	/// <param name="isClosed"> will the end point meet the start point, then indicate <c>true</c></param>
	/// <param name="vol">volume to stretch or condense <paramref name="points" /> by</param>
	/// <returns />
	public List<Point2D> BuildCurve(IList<Point2D> points, bool isClosed, double vol)
	{
		return SmoothCurve(points, Length(), isClosed, vol, Segments());
	}

	/// <summary>Returns a set of interpolated points from a set of base points</summary>
	/// <param name="points">Set points to interpolate</param>
	/// <param name="tension">drag on how spread out should the calculations be</param>
	/// <param name="isClosed"> will the end point meet the start point, then indicate <c>true</c></param>
	/// <param name="volume">volume to stretch or condense <paramref name="points" /> by</param>
	/// <param name="steps">number of interpolated points to calculate</param>
	/// <returns />
	internal static List<DoublePoint> SmoothPoints(List<DoublePoint> points, double tension, bool isClosed, double volume, int steps)
	{
		List<DoublePoint> results;
		List<DoublePoint> acceptPoints = points;
		// The selector is created once and cached in a static field.
		Func<DoublePoint, Point2D> arg = SelectorHolder.Selector ?? (SelectorHolder.Selector = SelectorHolder.Instance.ToPoint2D);
		List<Point2D> points2d = SmoothCurve(Enumerable.ToList(Enumerable.Select(acceptPoints, arg)), tension, isClosed, volume, steps);
		List<DoublePoint> calculated = new List<DoublePoint>(points2d.Count);
		results = calculated;
		foreach (Point2D pos in points2d)
		{
			results.Add(new DoublePoint(pos.X(), pos.Y()));
		}
		return results;
	}

	/// <summary>Returns a set of interpolated points from a set of base points</summary>
	/// <param name="points">Set points to interpolate</param>
	/// <param name="tension">drag on how spread out should the calculations be</param>
	/// <param name="isClosed"> will the end point meet the start point, then indicate <c>true</c></param>
	/// <param name="volume">volume to stretch or condense <paramref name="points" /> by</param>
	/// <param name="steps">number of interpolated points to calculate</param>
	/// <returns />
	internal static List<Point2D> SmoothCurve(IList<Point2D> points, double tension, bool isClosed, double volume, int steps)
	{
		List<Point2D> results = new List<Point2D>();
		if (points == null)
		{
			return results;
		}
		int pointCount = points.Count;
		// Null or empty input returns an empty list, and a single point is returned unchanged.
		if (pointCount < 1)
		{
			return results;
		}
		if (pointCount < 2)
		{
			results.AddRange(points);
			return results;
		}
		// With two points the endpoints double as outer controls, and AddSegment then extrapolates
		// them. A closed curve adds a segment there and another back.
		if (pointCount == 2)
		{
			if (!isClosed)
			{
				AddSegment(results, points[0], points[0], points[1], points[1], tension, volume, steps);
			}
			else
			{
				AddSegment(results, points[1], points[0], points[1], points[0], tension, volume, steps);
				AddSegment(results, points[0], points[1], points[0], points[1], tension, volume, steps);
			}
		}
		else
		{
			// Each i draws the segment from points[i] to points[i+1]. Open curves reuse the
			// endpoints as outer controls and closed curves wrap around. The last index adds only
			// the closing segment.
			for (int i = 0; i < pointCount; i++)
			{
				if (i == 0)
				{
					AddSegment(results, isClosed ? points[pointCount - 1] : points[0], points[0], points[1], points[2], tension, volume, steps);
				}
				else if (i == pointCount - 2)
				{
					AddSegment(results, points[i - 1], points[i], points[i + 1], isClosed ? points[0] : points[i + 1], tension, volume, steps);
				}
				else if (i == pointCount - 1)
				{
					if (isClosed)
					{
						AddSegment(results, points[i - 1], points[i], points[0], points[1], tension, volume, steps);
					}
				}
				else
				{
					AddSegment(results, points[i - 1], points[i], points[i + 1], points[i + 2], tension, volume, steps);
				}
			}
		}
		return results;
	}

	/// <summary>Appends the points interpolated between <paramref name="cp2" /> and <paramref name="cp3" /> to <paramref name="results" /></summary>
	/// <param name="results">Container storing our interpolation values</param>
	/// <param name="cp1">Interpolated knot 1</param>
	/// <param name="cp2">Interpolated knot 2</param>
	/// <param name="cp3">Interpolated knot 3</param>
	/// <param name="cp4">Interpolated knot 4</param>
	/// <param name="tension">drag on how spread out should <paramref name="results" /> be</param>
	/// <param name="volume">distance covered by each interpolated knot between <paramref name="cp2" /> and <paramref name="cp3" /></param>
	/// <param name="steps">maximum number of new interpolated knots to add to <paramref name="results" /></param>
	private static void AddSegment(IList<Point2D> results, Point2D cp1, Point2D cp2, Point2D cp3, Point2D cp4, double tension, double volume, int steps)
	{
		// Coincident ends would make the knot interval zero, so a single point is emitted instead.
		if (SamePoint(cp2, cp3))
		{
			results.Add(cp2);
			return;
		}
		// A duplicated outer control is nudged outward by 0.0001 of the segment vector, which
		// keeps knot intervals nonzero.
		if (SamePoint(cp1, cp2))
		{
			cp1 = Extrapolate(cp2, cp3);
		}
		if (SamePoint(cp3, cp4))
		{
			cp4 = Extrapolate(cp3, cp2);
		}
		// Calculate shared knots
		double vol1 = default;
		double vol0 = 0d;
		// Knots accumulate distance raised to the tension. For example, a distance of 4 with
		// tension 0.5 adds an interval of 2.
		vol1 = NextKnot(vol0, cp1, cp2, tension);
		double vol2 = NextKnot(vol1, cp2, cp3, tension);
		double vol3 = NextKnot(vol2, cp3, cp4, tension);

		// Step signifies number of points to create between cp2 and cp3
		int step = (int)((System.Math.Abs(cp2.X() - cp3.X()) + System.Math.Abs(cp2.Y() - cp3.Y())) / volume);
		// validate our results are going to be >= 0 and <= steps provided
		step = System.Math.Max(0, step);
		step = System.Math.Min(steps, step);
		// calculate segments along diagonal of cp1cp2cp3cp4
		for (double i = vol1; i < vol2; i += (vol2 - vol1) / step)
		{
			// Calculate segments along the diagonal of cp1cp2cp3->cp3cp4
			var a = Add(Scale((vol1 - i) / (vol1 - vol0), cp1), Scale((i - vol0) / (vol1 - vol0), cp2));
			var b = Add(Scale((vol2 - i) / (vol2 - vol1), cp2), Scale((i - vol1) / (vol2 - vol1), cp3));
			var c = Add(Scale((vol3 - i) / (vol3 - vol2), cp3), Scale((i - vol2) / (vol3 - vol2), cp4));

			var d = Add(Scale((vol2 - i) / (vol2 - vol0), a), Scale((i - vol0) / (vol2 - vol0), b));
			var e = Add(Scale((vol3 - i) / (vol3 - vol1), b), Scale((i - vol1) / (vol3 - vol1), c));

			var f = Add(Scale((vol2 - i) / (vol2 - vol1), d), Scale((i - vol1) / (vol2 - vol1), e));

			results.Add(f);
		}
	}

	private static double NextKnot(double v1, Point2D cp, Point2D cp1, double tension)
	{
		// This computes the Euclidean distance between the two points.
		double distance = System.Math.Pow(System.Math.Pow(cp1.X() - cp.X(), 2) + System.Math.Pow(cp1.Y() - cp.Y(), 2), 0.5);
		double td = tension;
		return System.Math.Pow(distance, td) + v1;
	}

	private static Point2D Scale(double v, Point2D pt)
	{
		return new Point2D(pt.X() * v, pt.Y() * v);
	}

	private static bool SamePoint(Point2D pt1, Point2D pt2)
	{
		// This compares exactly using boxed doubles, where object.Equals treats NaN as equal to
		// NaN.
		return object.Equals(pt1.X(), pt2.X())
			   && object.Equals(pt1.Y(), pt2.Y());
	}

	/// <summary>
	/// Gets a point just beyond <paramref name="cp1" />, on the side away from <paramref name="cp2" />.
	/// </summary>
	/// <param name="cp1">Point to Extrapolate</param>
	/// <param name="cp2">Guide giving the direction away from <paramref name="cp1" /></param>
	private static Point2D Extrapolate(Point2D cp1, Point2D cp2)
	{
		// The new point lies behind cp1 by 0.0001 of the vector from cp1 to cp2.
		return new Point2D(
			cp1.X() - 0.0001 * (cp2.X() - cp1.X()),
			cp1.Y() - 0.0001 * (cp2.Y() - cp1.Y()));
	}

	private static Point2D Add(Point2D v1, Point2D v2)
	{
		return new Point2D(
			v1.X() + v2.X(),
			v1.Y() + v2.Y());
	}

	[Serializable]
	private sealed partial class SelectorHolder
	{
		public static Func<DoublePoint, Point2D> Selector;

		public static readonly SelectorHolder Instance = new SelectorHolder();

		public Point2D ToPoint2D(DoublePoint point)
		{
			return new Point2D(point.GetX(), point.GetY());
		}
	}
}
