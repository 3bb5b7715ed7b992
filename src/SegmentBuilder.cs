/*
 * Thins a polyline by rounding each point's X and Y to whole numbers. Each run of consecutive
 * points with the same rounded X collapses into one column of at most four points: first, minimum,
 * maximum and last, with repeats dropped. Results are appended to destination without clearing it;
 * a null or empty source adds nothing.
 */
using System;
using System.Collections.Generic;

static class SegmentBuilder {
	public static void BuildSegments(List<Point2D> source, List<Point2D> destination) {
		if (source == null || source.Count == 0)
			return;

		double minValue, maxValue, value, lastValue, x, firstValue;
		Point2D point = source[0];
		x = Math.Round(point.X());
		minValue = Math.Round(point.Y());
		maxValue = minValue;
		firstValue = minValue;
		lastValue = minValue;

		for (int i = 1; i < source.Count; i++) {
			point = source[i];

			double pointX = Math.Round(point.X());
			value = Math.Round(point.Y());

			// Only consecutive points share a column, so coming back to an earlier X later starts
			// a new column.
			if (pointX != x) {
				AddColumn(destination, x, firstValue, lastValue, minValue, maxValue);
				maxValue = minValue = lastValue = firstValue = value;
				x = pointX;
			} else {
				if (value < minValue)
					minValue = value;

				if (value > maxValue)
					maxValue = value;

				lastValue = value;
			}
		}

		AddColumn(destination, x, firstValue, lastValue, minValue, maxValue);
	}

	/// <summary>
	/// For example, Y values 5, 9, 2, 4 at one X emit 5, 2, 9, 4, while 2, 9, 4 emit 2, 9, 4
	/// because first already equals the minimum.
	/// </summary>
	static void AddColumn(List<Point2D> destination, double x, double firstValue, double lastValue, double minValue, double maxValue) {
		destination.Add(new Point2D(x, firstValue));

		if (firstValue == minValue) {
			if (minValue != maxValue)
				destination.Add(new Point2D(x, maxValue));
			if (maxValue != lastValue)
				destination.Add(new Point2D(x, lastValue));
			return;
		}

		if (firstValue == maxValue) {
			if (maxValue != minValue)
				destination.Add(new Point2D(x, minValue));
			if (minValue != lastValue)
				destination.Add(new Point2D(x, lastValue));
			return;
		}

		if (lastValue == minValue) {
			if (minValue != maxValue)
				destination.Add(new Point2D(x, maxValue));
		} else if (lastValue == maxValue) {
			if (maxValue != minValue)
				destination.Add(new Point2D(x, minValue));
		} else {
			destination.Add(new Point2D(x, minValue));
			destination.Add(new Point2D(x, maxValue));
		}

		destination.Add(new Point2D(x, lastValue));
	}
}
