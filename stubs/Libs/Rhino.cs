// Stand-in for Rhino 3D (RhinoCommon), a host CAD program that can't run here: only the members
// this plug-in calls. The geometry itself comes from the NuGet package Rhino3dm.
using System;
using System.Collections.Generic;

namespace Rhino
{
    /// <summary>The Rhino document: its model units.</summary>
    public class RhinoDoc
    {
        public static RhinoDoc ActiveDoc { get; } = new RhinoDoc();

        public UnitSystem ModelUnitSystem { get; set; } = UnitSystem.Millimeters;

        static readonly Dictionary<UnitSystem, string> s_abbreviations = new Dictionary<UnitSystem, string>
        {
            { UnitSystem.Millimeters, "mm" }, { UnitSystem.Centimeters, "cm" }, { UnitSystem.Meters, "m" },
            { UnitSystem.Kilometers, "km" }, { UnitSystem.Inches, "in" }, { UnitSystem.Feet, "ft" },
        };

        /// <summary>Name of the model unit system, e.g. "mm" abbreviated, "Millimeter" capitalized and singular.</summary>
        public string GetUnitSystemName(bool modelUnits, bool capitalize, bool singular, bool abbreviate)
        {
            string name;
            if (abbreviate && s_abbreviations.TryGetValue(ModelUnitSystem, out name))
                return name;
            name = ModelUnitSystem.ToString();
            if (singular && name.EndsWith("s"))
                name = name.Substring(0, name.Length - 1);
            return capitalize ? name : name.ToLowerInvariant();
        }
    }
}

namespace Rhino.Geometry
{
    /// <summary>The one member of RhinoCommon's Curve that Rhino3dm lacks.</summary>
    public static class CurveToPolylineExtension
    {
        /// <summary>
        /// Divides the curve into a polyline: each span is halved while its tangent turns more than
        /// maxAngleRadians or its chord is longer than maxEdgeLength, as long as the halves stay at
        /// least minEdgeLength long. Zero turns a limit off; the start point is always kept.
        /// </summary>
        public static PolylineCurve ToPolyline(this Curve curve, int mainSegmentCount, int subSegmentCount,
            double maxAngleRadians, double maxChordLengthRatio, double maxAspectRatio, double tolerance,
            double minEdgeLength, double maxEdgeLength, bool keepStartPoint)
        {
            var points = new List<Point3d> { curve.PointAtStart };
            for (int i = 0; i < curve.SpanCount; i++)
            {
                Interval span = curve.SpanDomain(i);
                Divide(curve, span.T0, span.T1, maxAngleRadians, minEdgeLength, maxEdgeLength, 0, points);
            }
            return new PolylineCurve(points);
        }

        static void Divide(Curve curve, double t0, double t1, double maxAngle, double minEdge, double maxEdge, int depth, List<Point3d> points)
        {
            Point3d p1 = curve.PointAt(t1);
            double chord = points[points.Count - 1].DistanceTo(p1);
            double turn = Vector3d.VectorAngle(curve.TangentAt(t0), curve.TangentAt(t1));
            bool split = (maxAngle > 0 && turn > maxAngle) || (maxEdge > 0 && chord > maxEdge);
            if (split && chord >= 2 * minEdge && depth < 16)
            {
                double tm = 0.5 * (t0 + t1);
                Divide(curve, t0, tm, maxAngle, minEdge, maxEdge, depth + 1, points);
                Divide(curve, tm, t1, maxAngle, minEdge, maxEdge, depth + 1, points);
            }
            else
            {
                points.Add(p1);
            }
        }
    }
}
