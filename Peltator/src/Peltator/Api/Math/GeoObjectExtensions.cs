/*
 * Builds bounding boxes around geographic points and widens existing boxes. CreatePointBBox lazily
 * yields four points at a distance offset from the point. GetPointBBox folds the same four points
 * into a box seeded with the centre point. GetExtendedBBox pads a box by a percentage of its own
 * size on every side.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Peltator.Api.Math
{
public static class GeoObjectExtensions
	{
		public static IEnumerable<GeoPoint> CreatePointBBox(this GeoPoint point, double offset)
		{
			for (int index = 0; index < 4; index++)
			{
				// The bearings for index 0 to 3 are -45, -135, -225 and -315 degrees, so the four
				// points lie on the diagonals around the point.
				yield return GeoBerechnungen.GradKoordinatePlusOffset(point, -(double)(index * 90) - 45, offset);
			}
		}

		public static GeoBoundbox GetPointBBox(this GeoPoint point, double offset)
		{
			GeoBoundbox geoBoundbox = new GeoBoundbox(new GeoPoint[]
			{
				point
			});
			for (int i = 0; i < 4; i++)
			{
				geoBoundbox.AddPoint(GeoBerechnungen.GradKoordinatePlusOffset(point, -(double)(i * 90) - 45, offset));
			}
			return geoBoundbox;
		}

		public static GeoBoundbox GetExtendedBBox(this GeoBoundbox gBox, int borderPercentage)
		{
			double width = gBox.MaxX - gBox.MinX;
			double height = gBox.MaxY - gBox.MinY;
			// Each side moves outward by the percentage of that axis's span. For example, with
			// width 10 and borderPercentage 20, MinX drops by 2 and MaxX rises by 2, giving width
			// 14. A negative percentage shrinks the box instead.
			return new GeoBoundbox(gBox.MinX - borderPercentage * width * 0.01, gBox.MaxX + borderPercentage * width * 0.01, gBox.MinY - borderPercentage * height * 0.01, gBox.MaxY + borderPercentage * height * 0.01);
		}
	}
}
