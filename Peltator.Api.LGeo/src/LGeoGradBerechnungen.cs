/*
 * Static geodesic helpers on longitude/latitude degrees: bearing, distance, destination point,
 * distance from a point to a line, foot of a perpendicular, and the crossing of two great circles.
 * The exact methods convert degrees to radians with dBogenmass and work on a sphere whose radius
 * comes from the WGS84 axes or from nautical miles; they convert results back with dGradmass. The
 * Fast variants skip spherical trigonometry and treat the neighbourhood as flat, scaling degree
 * differences by metres per degree read from AbstandMassstabTabelle through AbstandMassstabY.
 * AbstandPunktGerade and its Fast twin build on the matching distance method, and GetToleranceGrad
 * builds on KoordinatePlusOffsetFast. No method writes shared state.
 */
using System;


namespace Peltator.Api.LGeo
{
    public static class LGeoGradBerechnungen
    {
        //-------------------------------------

        private const Double Pi = 3.1415926535897932384626433832795;
        private const Double pi_halbe = Pi/2.0;
        private const Double dBogenmass = Pi / 180.0;
        private const Double dBogenmass2 = 1.7453292519943295e-09; //2 pi / 360 * 10^7
        private const Double dGradmass = 1.0 / dBogenmass;
        /// <summary>
        /// awgs and bwgs are the WGS84 semi-major and semi-minor axes in metres, and awgsQ and
        /// bwgsQ are their squares; DistanzZwischenZweiPunkten uses the squares to build its sphere
        /// radius.
        /// </summary>
        private const Double awgs = 6378137.0;
        private const Double bwgs = 6356752.31425;
        private const Double awgsQ = 4.0680631590769e+13;
        private const Double bwgsQ = 4.040829998472273e+13;
        private const Double GeqWgs = 0.006694379988634917;

        /// <summary>
        /// Returns metres per degree at the given latitude: Y per degree of latitude and X per
        /// degree of longitude, each from a short cosine series in multiples of the latitude.
        /// </summary>
        public static LGeoCoordinate GetGeoMassstab(Double Latitude, Double Longitude)
        {
	                    
	        // Get Breiten Massstab

	        double xBreiten = 111132.92; //(gamma)
	        double yBreiten = -559.82;
	        double zBreiten = 1.175;
	        double aBreiten = -0.0023;

	        // Get Laengen Massstab

	        double bLaengen   = 111412.84; // (beta)
	        double cLaengen   = -93.5;
	        double dLaengen   = 0.118;

	        LGeoCoordinate vGeoMassstab = new LGeoCoordinate();

            // Only the latitude is converted to radians, because the series below are functions of
            // it alone.
            Latitude *= dBogenmass;
	        // At latitude 0 this gives 111132.92 - 559.82 + 1.175 - 0.0023 ≈ 110574.27 m. At 90°
	        // the cosines alternate in sign, giving about 111693.92 m.
	        vGeoMassstab.Y = xBreiten + yBreiten * Math.Cos(2.0 * Latitude) +
		                    zBreiten * Math.Cos(4.0 * Latitude) + 
		                    aBreiten * Math.Cos(6.0 * Latitude);

            // At latitude 0 this gives 111412.84 - 93.5 + 0.118 = 111319.458 m. Towards the poles
            // every cosine term tends to zero, so X shrinks towards 0.
            vGeoMassstab.X = bLaengen * Math.Cos(Latitude) +
		                    cLaengen * Math.Cos(3.0 * Latitude) +
		                    dLaengen * Math.Cos(5.0 * Latitude);

	        return vGeoMassstab;
        }

        //-------------------------------------
        // WELTASB:		Winkel im Bogenmass zwischen zwei Punkten
        //				auf der Grundlage von WGS84
        //
        //	   Laenge1:		Rechts/Hochwert des Orginal
        //	   Breite1:		Hoch/Rechtswert des Orginal
        //
        //	   Laenge2:		Rechts/Hochwert des Zielpunktes
        //	   Breite2:		Hoch/Rechtswert des Zielpunktes
        //
        // Ergebnis: Winkel in Grad zur Norm
        //-------------------------------------

        private static void sincos(double dWinkel, out double sinus, out double cosinus)
        {
            sinus = Math.Sin(dWinkel);
            cosinus = Math.Cos(dWinkel);
        }

        /// <summary>
        /// Remainder with truncation toward zero, so the result keeps the sign of x: fmod(-7, 3)
        /// has t = -2 and returns -7 + 6 = -1. A zero divisor yields NaN instead of throwing.
        /// </summary>
        private static double fmod(double x, double y)
        {
            int t = 0;
            if (y == 0) return double.NaN;
            t = (int)(x / y);
            return x - t * y;
        }

        /// <summary>
        /// Returns the initial bearing from point 1 to point 2 in degrees clockwise from north,
        /// within (0, 360]. Due east gives 90, due south 180, due west 270, and due north 360
        /// rather than 0. Arguments are given longitude first.
        /// </summary>
        public static double WinkelZwischenZweiPunkten(Double Longitude1, Double Latitude1, Double Longitude2, Double Latitude2)
        {
	        // Identical points return 0 before any trigonometry.
	        if ((Latitude1 == Latitude2) && (Longitude1 == Longitude2)) return 0.0;	// Nicht drehen

            double BreiteWinkel1 = Latitude1 * dBogenmass;
            double LaengeWinkel1 = Longitude1 * dBogenmass;
            double BreiteWinkel2 = Latitude2 * dBogenmass;
            double LaengeWinkel2 = Longitude2 * dBogenmass;
            double dwinkel;

            double sinB2, cosB2;
            sincos(BreiteWinkel2, out sinB2, out cosB2);

            double sinB1, cosB1;
            sincos(BreiteWinkel1, out sinB1, out cosB1);

            double cosL, sinL;
            // L is longitude 1 minus longitude 2, so the Atan2 below yields the bearing with its
            // sign reversed (negative towards the east). The final sign flip undoes this.
            sincos(LaengeWinkel1 - LaengeWinkel2, out sinL, out cosL);

            double winkelInt = Math.Atan2(sinL * cosB2, cosB1 * sinB2 - sinB1 * cosB2 * cosL);

	        dwinkel = fmod(winkelInt, 2 * Pi);
	        // A NaN angle, for example from NaN input, is mapped to 0 degrees.
	        if (Double.IsNaN(dwinkel)) dwinkel = 0;	// Division by Zero

	        dwinkel *= dGradmass;
	        // Trace due east on the equator: Atan2 gives -90°, which is negated to 90. Due west:
	        // +90° becomes 360 - 90 = 270. An exact 0 (due north) becomes 360.
	        if (dwinkel < 0.0) dwinkel = -dwinkel; else dwinkel = 360.0 - dwinkel;
            return dwinkel;
        }

        //-------------------------------------
        // WELTMERC:		Distanz im Meter zwischen zwei Punkten
        //					auf der Grundlage von WGS84

        public static double DistanzZwischenZweiPunkten(double longitude1, double latitude1, double longitude2, 
                                                        double latitude2)
        {

	        // der entfernte Punkt ist im Norden
	        // Der Meridian ist hier echt!

	        if ((latitude1 == latitude2) && (longitude2 == longitude1)) return 0.0;	// Nur Division-by-Zero abfangen

	        // Great-circle distance in metres by the spherical law of cosines. The sphere's radius
	        // is taken from the WGS84 ellipse at the mean latitude of the two points.
	        latitude1 *= dBogenmass;
	        longitude1 *= dBogenmass;
	        latitude2 *= dBogenmass;
	        longitude2 *= dBogenmass;

            double dLat;
            // dmer first holds the mean latitude in radians and is later reused for the radius.
            double dmer = (latitude1 + latitude2) * 0.5;
            double sinLat = Math.Sin(dmer);
            double cosLat = Math.Cos(dmer);

            dLat = awgsQ * Math.Pow(cosLat, 2.0);
            dLat += bwgsQ * Math.Pow(sinLat, 2.0);
            if (dLat == 0.0) return 0.0;	// Division by Zero einsparen

            // The radius is a² / sqrt(a²cos²φ + b²sin²φ). At mean latitude 0 this is a²/a =
            // 6378137 m; at 90° it is a²/b, about 6399594 m.
            dmer = awgsQ / Math.Sqrt(dLat);

            sinLat = Math.Sin(latitude1);
            cosLat = Math.Cos(latitude1);
            double sinLat2, cosLat2;

            sinLat2 = Math.Sin(latitude2);
            cosLat2 = Math.Cos(latitude2);

            // This is the cosine of the central angle. Example: two equator points one degree of
            // longitude apart give acos(cos 1°) = 0.0174533 rad, times 6378137 ≈ 111319.5 m.
            dLat = sinLat * sinLat2 + cosLat * cosLat2 * Math.Cos(longitude1 - longitude2);
            dLat = Math.Acos(dLat);

	        // For nearly identical points, rounding can push the cosine just above 1 and make Acos
	        // NaN; such pairs are reported as 0 m.
	        if (Double.IsNaN(dLat)) return 0.0;	// uns wird gar so komisch...

	        dLat *= dmer;

	        return dLat;
        }
        //-------------------------------------------

        /// <summary>
        /// /Kontrollberechnung mittels Geodezie_Tools
        /// dest_lat = 51,30992 dest_lon = -6,98754 strecke= 321234
        /// //Hierdurch ergibt sich ein Fehler der im Promillebereich liegt.
        /// Trotzdem ist der Unterschied nicht zu vernachlaessigen.
        /// </summary>
        public static void KoordinatePlusOffset(double longitude,double latitude,double richtungGrad,
        double entfernungMeter, out double destX, out double destY)
        {
   
            // Destination point on a sphere: start at (longitude, latitude) and move
            // entfernungMeter along richtungGrad, given in degrees clockwise from north. destX
            // receives the destination longitude and destY its latitude, both in degrees.
            Double LA1 = latitude*dBogenmass;
            Double LO1 = longitude * dBogenmass;
            // The bearing is negated because the longitude step below is formed with west counted
            // positive. Cosine is even, so the latitude step is unaffected.
            richtungGrad = -richtungGrad*dBogenmass;

            Double dBogenlaenge;
            // This is the Earth radius in nautical miles, 60·180/π ≈ 3437.75, since one arc minute
            // equals one nautical mile. Dividing metres by 1852 and then by this radius gives the
            // angular distance in radians: 1852 m becomes 1 nm and then 0.000290888 rad, one arc
            // minute.
            double RadiusErde = 60.0*180.0/Pi;
            entfernungMeter /= 1852.0;
            entfernungMeter /= RadiusErde;

            Double sinBS, cosBS, sinRi, cosRi, sinLA1, cosLA1;
            sincos(entfernungMeter, out sinBS, out cosBS);
            sincos(richtungGrad, out sinRi, out cosRi);
            sincos(LA1, out sinLA1, out cosLA1);

            // From here on RadiusErde, yy and xx are reused as scratch values. This line starts
            // the sine of the destination latitude.
            RadiusErde = sinLA1*cosBS;
            Double yy = cosLA1 * sinBS * cosRi;
            // Destination latitude in radians, asin(sin φ1 cos δ + cos φ1 sin δ cos θ), where δ is
            // the angular distance.
            dBogenlaenge = Math.Asin(RadiusErde+yy);

            RadiusErde = sinRi*sinBS*cosLA1;
            yy = cosBS - sinLA1*Math.Sin(dBogenlaenge);
            // xx becomes the longitude change, counted positive towards the west.
            Double xx = Math.Atan2(RadiusErde,yy);
            
            // Adding π, taking the remainder by 2π and subtracting π wraps the longitude. Example:
            // start at 179.5° and move 1° east: 180.5° + 180° = 360.5°, remainder 0.5°, result
            // -179.5°.
            RadiusErde  = LO1 - xx + Pi;
            yy = fmod(RadiusErde, 2.0 * Pi) - Pi;

            destX = yy * dGradmass;
            destY = dBogenlaenge * dGradmass;
        }

        //--------------------------------------------------------------

        private static Double AbstandMassstabY(Double grad)
        {
	        // Returns metres per degree of latitude from the 0.1° table. Only latitudes from -90
	        // to 90 are accepted; any other value throws.
	        if ((grad < -90) || (grad > 90)) throw new Exception("Parameter Y out of range");
	        // Truncation toward zero picks the lower 0.1° step by magnitude: 45.37 gives index
	        // 453, and -45.37 gives -453, which Math.Abs folds to 453. The index is capped at the
	        // last entry, and multiplying the entry by 10 turns per-0.1° into per-degree.
	        int z = (int)(grad * 10);
	        return 10 * AbstandMassstabTabelle[Math.Min(Math.Abs(z), AbstandMassstabTabelle.Length - 1)];
        }
        
        //--------------------------------------------------------------
        private static Double DistanzZwischenZweiPunktenFast(Double Longitude1, Double Latitude1, 
                                                            Double Longitude2, Double Latitude2)
        {
	        // Flat approximation: the latitude and longitude differences are scaled to metres at
	        // the mean latitude and combined by Pythagoras.
	        Double dLong;
	        Double dLat;
	        // The mean latitude is taken as an absolute value, so the table lookup never sees a
	        // negative value; 10° and 20° give 15°.
	        Double dMitteY = Math.Abs((Latitude1 + Latitude2) * 0.5);
	        Double dStreckY = AbstandMassstabY(dMitteY);
	        // East–west metres per degree shrink with the cosine of the latitude.
	        Double m = dStreckY * Math.Cos(dMitteY * dBogenmass);

	        dLat = Latitude1 - Latitude2;
	        dLat *= dStreckY;

	        dLong = Longitude1 - Longitude2;
	        dLong *= m;

	        // Example: two points 0.01° apart in latitude at the equator give 0.01 × 10 ×
	        // 11131.949 ≈ 1113.19 m.
	        return Math.Sqrt(dLong*dLong + dLat*dLat);
        }

        /// <summary>
        /// returns tollerance in degree x and in degree y
        /// </summary>
        public static Double GetToleranceGrad(Double x, Double y, Double meter)
        {
            // Turns a distance in metres into one degree value. It offsets the point by meter at
            // 45° with the flat method and returns the mean of the longitude and latitude changes.
            // At the equator, 100 m gives about 70.71 m along each axis; 70.71 / 111319.49 ≈
            // 0.000635°, so 0.000635 is returned.
            Double xneu;
            Double yneu;
            KoordinatePlusOffsetFast(x, y, 45, meter, out xneu, out yneu);
            return ((xneu - x) + (yneu - y)) / 2;
        }

        //--------------------------------------------------------------
        public static void KoordinatePlusOffsetFast(Double longitude, Double latitude, Double richtungGrad,
                                                   Double entfernungMeter, out Double destX, out Double destY)
        {
	        // Flat offset in degrees. The north part (cosine of the bearing) is divided by metres
	        // per degree of latitude, and the east part (sine) by that scale times cos(latitude),
	        // both taken at the start latitude. Example: bearing 90 and 1113.19 m at the equator
	        // move the longitude by 0.01°. Latitudes beyond ±90 throw in AbstandMassstabY. Near
	        // ±90 the east scale tends to zero, so longitude steps grow very large.
	        Double dYMass = AbstandMassstabY(latitude);
	        Double dXMass = dYMass * Math.Cos(latitude * dBogenmass);
	        richtungGrad *= dBogenmass;
	        destX = longitude + (entfernungMeter * Math.Sin(richtungGrad)) / dXMass;
	        destY = latitude + (entfernungMeter * Math.Cos(richtungGrad)) / dYMass;
        }
        //--------------------------------------------------------------
        public static Double AbstandPunktGerade(Double GeradeLongitude1, Double GeradeLatitude1, 
                                               Double GeradeLongitude2, Double GeradeLatitude2, double PunktLongitude, double PunktLatitude)
        {
	        // Distance in metres from the point to the line through the two line points, computed
	        // as a triangle height from the three pairwise spherical distances. It is not limited
	        // to the segment. A point that equals either line point returns 0 at once.
	        if (((PunktLatitude == GeradeLatitude1) && (PunktLongitude == GeradeLongitude1)) ||
		        ((PunktLatitude == GeradeLatitude2) && (PunktLongitude == GeradeLongitude2))) return 0;	// genau auf Punkt

	        // Arguments are passed longitude first, matching the method's parameter order.
	        Double s = DistanzZwischenZweiPunkten(GeradeLongitude2, GeradeLatitude2, PunktLongitude, PunktLatitude);
	        Double s0 = DistanzZwischenZweiPunkten(GeradeLongitude1, GeradeLatitude1, GeradeLongitude2, GeradeLatitude2);
	        Double s1 = DistanzZwischenZweiPunkten(PunktLongitude, PunktLatitude, GeradeLongitude1, GeradeLatitude1);
	        Double w;

	        // The law of cosines is solved for cos w, the angle at line point 1 between the line
	        // and the point. Example: s1 = 3, s0 = 4, s = 5 gives (25 - 16 - 9)/(-24) = 0, so w =
	        // 90° and the height is 3. With s1 = 5, s0 = 4, s = 3 it gives 0.8, sin w = 0.6, and
	        // the height is again 3.
	        w = (s*s) - (s0*s0) - (s1*s1);
	        w /= (-2) * s0 * s1;

	        w = Math.Acos(w);
	        s = s1 * Math.Sin(w);

	        // Coincident line points make s0 = 0, and the resulting 0/0 gives NaN. Rounding that
	        // pushes cos w outside [-1, 1] also gives NaN. Both cases are reported as 0.
	        if (!Double.IsNaN(s)) return s; else return 0.0;
        }
        //--------------------------------------------------------------
        public static Double AbstandPunktGeradeFast(Double GeradeLongitude1, Double GeradeLatitude1, 
                                                   Double GeradeLongitude2, Double GeradeLatitude2, Double PunktLongitude, Double PunktLatitude)
        {
	        // Same triangle-height method as AbstandPunktGerade, but the three sides come from the
	        // flat table-based distance, with the same zero fallback.
	        if (((PunktLatitude == GeradeLatitude1) && (PunktLongitude == GeradeLongitude1)) ||
		        ((PunktLatitude == GeradeLatitude2) && (PunktLongitude == GeradeLongitude2))) return 0;	// genau auf Punkt

	        Double s = DistanzZwischenZweiPunktenFast(GeradeLongitude2, GeradeLatitude2, PunktLongitude, PunktLatitude);
	        Double s0 = DistanzZwischenZweiPunktenFast(GeradeLongitude1, GeradeLatitude1, GeradeLongitude2, GeradeLatitude2);
	        Double s1 = DistanzZwischenZweiPunktenFast(PunktLongitude, PunktLatitude, GeradeLongitude1, GeradeLatitude1);
	        Double w;

	        w = (s*s) - (s0*s0) - (s1*s1);
	        w /= (-2) * s0 * s1;

	        w = Math.Acos(w);
	        s = s1 * Math.Sin(w);

	        if (!Double.IsNaN(s)) return s; else return 0.0;
        }
        //-------------------------------------
        public static Boolean PunktLotGerade(double GeradeX1, double GeradeY1, double GeradeX2, double GeradeY2,
                                            double PunktX, double PunktY, out double LotX, out double LotY)
        {
	        // Foot of the perpendicular from the point onto the infinite line through the two line
	        // points, treating the coordinates as plane X/Y values. When the line points coincide
	        // it returns false and leaves the foot at (0, 0).
	        double[] gerade1 = new double[2];
	        double[] gerade2 = new double[2];
	        double[] punkt = new double[2];
	        double u, l2;
            gerade1[0] = GeradeX1;
            gerade1[1] = GeradeY1;
            gerade2[0] = GeradeX2;
            gerade2[1] = GeradeY2;
            punkt[0] = PunktX;
            punkt[1] = PunktY;

            LotX = 0.0;
            LotY = 0.0;

            l2 = Math.Pow(gerade2[0] - gerade1[0], 2.0) + Math.Pow(gerade2[1] - gerade1[1], 2.0);
	        if (l2 == 0.0) return false;

	        // u is the projection parameter: 0 at point 1, 1 at point 2, and outside [0, 1] beyond
	        // the segment. Example: line (0,0)-(10,0) and point (3,5) give l2 = 100 and u =
	        // (-3·-10 + -5·0)/100 = 0.3, so the foot is (3, 0).
	        u = ((gerade1[0]-punkt[0])*(gerade1[0]-gerade2[0]) + (gerade1[1]-punkt[1])*(gerade1[1]-gerade2[1]))/l2;
	        
	        LotX = gerade1[0] + u * (gerade2[0] - gerade1[0]);
            LotY = gerade1[1] + u * (gerade2[1] - gerade1[1]); 
	        return true;
        }
        //-------------------------------------
        private static Boolean IsLotAufStrecke(Double GeradeX1, Double GeradeY1, Double GeradeX2, Double GeradeY2, Double PunktX, Double PunktY)
        {
	        // Inclusive test of whether the point lies in the axis-aligned box spanned by the two
	        // line points. For a point already on the line, such as a foot from PunktLotGerade,
	        // this is the same as lying on the segment. When both X values (or both Y values) are
	        // equal, the else branch requires the point's value to equal them.
	        if (GeradeX1 < GeradeX2) 
	        {
		        if ((PunktX < GeradeX1) || (PunktX > GeradeX2)) return false;
	        }else
	        {
		        if ((PunktX < GeradeX2) || (PunktX > GeradeX1)) return false;
	        }

	        if (GeradeY1 < GeradeY2) 
	        {
                if ((PunktY < GeradeY1) || (PunktY > GeradeY2)) return false;
	        }else
	        {
                if ((PunktY < GeradeY2) || (PunktY > GeradeY1)) return false;
	        }
	        return true;
        }
        //-------------------------------------
        public static Boolean SchnittpunktGeraden(Double Latitude1, Double Longitude1, Double Latitude2, Double Longitude2,
                                                  Double Latitude3, Double Longitude3, Double Latitude4, Double Longitude4,
                                                  out Double LatitudeSchnitt1, out Double LongitudeSchnitt1,
                                                  out Double LatitudeSchnitt2, out Double LongitudeSchnitt2)
        {
	        // Crossing of two great circles, each through two points; unlike the other methods,
	        // every point is passed latitude first. Both antipodal crossings are returned, and the
	        // method returns true in every case.
	        Double Lat1, Lat2, Lat3, Lat4, Lon1, Lon2, Lon3, Lon4;

	        Lat1 = Latitude1 * dBogenmass;
	        Lat2 = Latitude2 * dBogenmass;
	        Lat3 = Latitude3 * dBogenmass;
	        Lat4 = Latitude4 * dBogenmass;
	        Lon1 = Longitude1 * dBogenmass;
	        Lon2 = Longitude2 * dBogenmass;
	        Lon3 = Longitude3 * dBogenmass;
	        Lon4 = Longitude4 * dBogenmass;

	        Double x1,x2,x3,y1,y2,y3,z1,z2,z3;
	        Double lat,lon;
	        
	        Double _sinSum1 = Math.Sin(Lat1 + Lat2);
	        Double _sinDiff1 = Math.Sin(Lat1 - Lat2);
	        Double sinB1, cosB1, sinB2, cosB2;
	        sincos((Lon1 + Lon2) / 2, out sinB1, out cosB1);
	        sincos((Lon1 - Lon2) / 2, out sinB2, out cosB2);

	        // (x1, y1, z1) is the normal of the first great circle: the cross product of its two
	        // points' unit vectors, written with half-sum and half-difference longitude angles.
	        // The second circle's normal follows the same pattern.
	        x1 = _sinDiff1 * sinB1 * cosB2 - _sinSum1 * cosB1 * sinB2;
	        y1 = _sinDiff1 * cosB1 * cosB2 + _sinSum1 * sinB1 * sinB2;
	        z1 = (Math.Cos(Lat1) * Math.Cos(Lat2) * Math.Sin(Lon1 - Lon2));

	        Double _sinSum2 = Math.Sin(Lat3 + Lat4);
	        Double _sinDiff2 = Math.Sin(Lat3 - Lat4);

	        Double sinL1, cosL1, sinL2, cosL2;
	        sincos((Lon3 + Lon4) / 2, out sinL1, out cosL1);
            sincos((Lon3 - Lon4) / 2, out sinL2, out cosL2);

            x2 = _sinDiff2 * sinL1 * cosL2 - _sinSum2 * cosL1 * sinL2;
            y2 = _sinDiff2 * cosL1 * cosL2 + _sinSum2 * sinL1 * sinL2;
	        z2 = (Math.Cos(Lat3) * Math.Cos(Lat4) * Math.Sin(Lon3 - Lon4));

	        // The cross product of the two normals points along the line the circles share.
	        // Parallel normals (the same circle, or a circle built from coincident points) make it
	        // zero, and the Atan2 calls then give latitude 0 and longitude 0.
	        x3 = y1 * z2 - y2 * z1;
	        y3 = z1 * x2 - z2 * x1;
	        z3 = x1 * y2 - x2 * y1;

	        lat = Math.Atan2(z3,Math.Sqrt(x3 * x3 + y3 * y3));
	        // Example: the equator and the meridian at longitude 30 give (0, -150) here and (0,
	        // 30) as the second crossing, so results follow the input's longitude sign convention.
	        lon = Math.Atan2(-y3,x3);

		    lat *= dGradmass;
		    lon *= dGradmass;

	        LatitudeSchnitt1 = lat;
	        LongitudeSchnitt1 = lon;
	        // The second result is the antipode: latitude negated and longitude moved by 180°. For
	        // example, (10, 30) gives (-10, -150), and longitude -30 becomes 150.
	        LatitudeSchnitt2 = lat * -1.0;
            LongitudeSchnitt2 = (lon > 0.0) ? lon - 180.0 : lon + 180.0;

            return true;
        }
        

        /// <summary>
        /// Meters per 0.1 degree for indices 0 to 899, that is latitude 0 to 89.9 degrees; 90 reads
        /// the last entry.
        /// </summary>
        private static double[] AbstandMassstabTabelle = { 
            11131.949, 11131.949, 11131.95, 11131.95, 11131.951, 
            11131.953, 11131.954, 11131.955, 11131.957, 11131.959, 
            11131.962, 11131.964, 11131.967, 11131.97, 11131.973, 
            11131.976, 11131.98, 11131.984, 11131.988, 11131.992, 
            11131.997, 11132.002, 11132.007, 11132.012, 11132.017, 
            11132.023, 11132.029, 11132.035, 11132.041, 11132.048, 
            11132.055, 11132.062, 11132.069, 11132.076, 11132.084, 
            11132.092, 11132.1, 11132.108, 11132.117, 11132.126, 
            11132.135, 11132.144, 11132.154, 11132.163, 11132.173, 
            11132.184, 11132.194, 11132.205, 11132.215, 11132.227, 
            11132.238, 11132.249, 11132.261, 11132.273, 11132.285, 
            11132.298, 11132.31, 11132.323, 11132.336, 11132.349, 
            11132.363, 11132.377, 11132.391, 11132.405, 11132.419, 
            11132.434, 11132.449, 11132.464, 11132.479, 11132.495, 
            11132.51, 11132.526, 11132.543, 11132.559, 11132.576, 
            11132.592, 11132.609, 11132.627, 11132.644, 11132.662, 
            11132.68, 11132.698, 11132.716, 11132.735, 11132.754, 
            11132.773, 11132.792, 11132.811, 11132.831, 11132.851, 
            11132.871, 11132.891, 11132.912, 11132.933, 11132.954, 
            11132.975, 11132.996, 11133.018, 11133.04, 11133.062, 
            11133.084, 11133.106, 11133.129, 11133.152, 11133.175, 
            11133.198, 11133.222, 11133.246, 11133.27, 11133.294, 
            11133.318, 11133.343, 11133.368, 11133.393, 11133.418, 
            11133.443, 11133.469, 11133.495, 11133.521, 11133.547, 
            11133.573, 11133.6, 11133.627, 11133.654, 11133.681, 
            11133.709, 11133.736, 11133.764, 11133.793, 11133.821, 
            11133.849, 11133.878, 11133.907, 11133.936, 11133.965, 
            11133.995, 11134.025, 11134.055, 11134.085, 11134.115, 
            11134.146, 11134.176, 11134.207, 11134.239, 11134.27, 
            11134.301, 11134.333, 11134.365, 11134.397, 11134.43, 
            11134.462, 11134.495, 11134.528, 11134.561, 11134.594, 
            11134.628, 11134.662, 11134.695, 11134.73, 11134.764, 
            11134.798, 11134.833, 11134.868, 11134.903, 11134.938, 
            11134.974, 11135.009, 11135.045, 11135.081, 11135.117, 
            11135.154, 11135.19, 11135.227, 11135.264, 11135.301, 
            11135.339, 11135.376, 11135.414, 11135.452, 11135.49, 
            11135.528, 11135.566, 11135.605, 11135.644, 11135.683, 
            11135.722, 11135.761, 11135.801, 11135.841, 11135.881, 
            11135.921, 11135.961, 11136.001, 11136.042, 11136.083, 
            11136.124, 11136.165, 11136.206, 11136.248, 11136.289, 
            11136.331, 11136.373, 11136.415, 11136.458, 11136.5, 
            11136.543, 11136.586, 11136.629, 11136.672, 11136.716, 
            11136.759, 11136.803, 11136.847, 11136.891, 11136.935, 
            11136.98, 11137.024, 11137.069, 11137.114, 11137.159, 
            11137.204, 11137.25, 11137.295, 11137.341, 11137.387, 
            11137.433, 11137.479, 11137.525, 11137.572, 11137.619, 
            11137.666, 11137.713, 11137.76, 11137.807, 11137.855, 
            11137.902, 11137.95, 11137.998, 11138.046, 11138.094, 
            11138.143, 11138.191, 11138.24, 11138.289, 11138.338, 
            11138.387, 11138.436, 11138.486, 11138.535, 11138.585, 
            11138.635, 11138.685, 11138.735, 11138.786, 11138.836, 
            11138.887, 11138.938, 11138.988, 11139.04, 11139.091, 
            11139.142, 11139.194, 11139.245, 11139.297, 11139.349, 
            11139.401, 11139.453, 11139.505, 11139.558, 11139.61, 
            11139.663, 11139.716, 11139.769, 11139.822, 11139.875, 
            11139.929, 11139.982, 11140.036, 11140.09, 11140.144, 
            11140.198, 11140.252, 11140.306, 11140.36, 11140.415, 
            11140.47, 11140.524, 11140.579, 11140.634, 11140.69, 
            11140.745, 11140.8, 11140.856, 11140.911, 11140.967, 
            11141.023, 11141.079, 11141.135, 11141.191, 11141.248, 
            11141.304, 11141.361, 11141.417, 11141.474, 11141.531, 
            11141.588, 11141.645, 11141.703, 11141.76, 11141.817, 
            11141.875, 11141.933, 11141.99, 11142.048, 11142.106, 
            11142.164, 11142.223, 11142.281, 11142.339, 11142.398, 
            11142.457, 11142.515, 11142.574, 11142.633, 11142.692, 
            11142.751, 11142.81, 11142.87, 11142.929, 11142.989, 
            11143.048, 11143.108, 11143.168, 11143.227, 11143.287, 
            11143.347, 11143.408, 11143.468, 11143.528, 11143.588, 
            11143.649, 11143.71, 11143.77, 11143.831, 11143.892, 
            11143.953, 11144.014, 11144.075, 11144.136, 11144.197, 
            11144.258, 11144.32, 11144.381, 11144.443, 11144.504, 
            11144.566, 11144.628, 11144.69, 11144.752, 11144.814, 
            11144.876, 11144.938, 11145, 11145.062, 11145.125, 
            11145.187, 11145.25, 11145.312, 11145.375, 11145.437, 
            11145.5, 11145.563, 11145.626, 11145.689, 11145.752, 
            11145.815, 11145.878, 11145.941, 11146.004, 11146.068, 
            11146.131, 11146.194, 11146.258, 11146.321, 11146.385, 
            11146.448, 11146.512, 11146.576, 11146.64, 11146.703, 
            11146.767, 11146.831, 11146.895, 11146.959, 11147.023, 
            11147.087, 11147.152, 11147.216, 11147.28, 11147.344, 
            11147.408, 11147.473, 11147.537, 11147.602, 11147.666, 
            11147.731, 11147.795, 11147.86, 11147.924, 11147.989, 
            11148.054, 11148.118, 11148.183, 11148.248, 11148.313, 
            11148.378, 11148.442, 11148.507, 11148.572, 11148.637, 
            11148.702, 11148.767, 11148.832, 11148.897, 11148.962, 
            11149.027, 11149.092, 11149.158, 11149.223, 11149.288, 
            11149.353, 11149.418, 11149.483, 11149.549, 11149.614, 
            11149.679, 11149.744, 11149.81, 11149.875, 11149.94, 
            11150.006, 11150.071, 11150.136, 11150.202, 11150.267, 
            11150.332, 11150.398, 11150.463, 11150.528, 11150.594, 
            11150.659, 11150.724, 11150.79, 11150.855, 11150.92, 
            11150.986, 11151.051, 11151.117, 11151.182, 11151.247, 
            11151.313, 11151.378, 11151.443, 11151.508, 11151.574, 
            11151.639, 11151.704, 11151.77, 11151.835, 11151.9, 
            11151.965, 11152.031, 11152.096, 11152.161, 11152.226, 
            11152.291, 11152.356, 11152.421, 11152.487, 11152.552, 
            11152.617, 11152.682, 11152.747, 11152.812, 11152.877, 
            11152.941, 11153.006, 11153.071, 11153.136, 11153.201, 
            11153.266, 11153.33, 11153.395, 11153.46, 11153.524, 
            11153.589, 11153.654, 11153.718, 11153.783, 11153.847, 
            11153.911, 11153.976, 11154.04, 11154.104, 11154.169, 
            11154.233, 11154.297, 11154.361, 11154.425, 11154.489, 
            11154.553, 11154.617, 11154.681, 11154.745, 11154.809, 
            11154.873, 11154.936, 11155, 11155.064, 11155.127, 
            11155.191, 11155.254, 11155.318, 11155.381, 11155.444, 
            11155.507, 11155.57, 11155.634, 11155.697, 11155.76, 
            11155.823, 11155.885, 11155.948, 11156.011, 11156.074, 
            11156.136, 11156.199, 11156.261, 11156.324, 11156.386, 
            11156.448, 11156.51, 11156.572, 11156.634, 11156.696, 
            11156.758, 11156.82, 11156.882, 11156.944, 11157.005, 
            11157.067, 11157.128, 11157.19, 11157.251, 11157.312, 
            11157.373, 11157.434, 11157.495, 11157.556, 11157.617, 
            11157.678, 11157.738, 11157.799, 11157.859, 11157.92, 
            11157.98, 11158.04, 11158.1, 11158.16, 11158.22, 
            11158.28, 11158.34, 11158.399, 11158.459, 11158.518, 
            11158.578, 11158.637, 11158.696, 11158.755, 11158.814, 
            11158.873, 11158.932, 11158.99, 11159.049, 11159.108, 
            11159.166, 11159.224, 11159.282, 11159.34, 11159.398, 
            11159.456, 11159.514, 11159.572, 11159.629, 11159.687, 
            11159.744, 11159.801, 11159.858, 11159.915, 11159.972, 
            11160.029, 11160.085, 11160.142, 11160.198, 11160.255, 
            11160.311, 11160.367, 11160.423, 11160.478, 11160.534, 
            11160.59, 11160.645, 11160.701, 11160.756, 11160.811, 
            11160.866, 11160.921, 11160.975, 11161.03, 11161.084, 
            11161.139, 11161.193, 11161.247, 11161.301, 11161.355, 
            11161.409, 11161.462, 11161.516, 11161.569, 11161.622, 
            11161.675, 11161.728, 11161.781, 11161.833, 11161.886, 
            11161.938, 11161.99, 11162.042, 11162.094, 11162.146, 
            11162.198, 11162.249, 11162.301, 11162.352, 11162.403, 
            11162.454, 11162.505, 11162.556, 11162.606, 11162.656, 
            11162.707, 11162.757, 11162.807, 11162.857, 11162.906, 
            11162.956, 11163.005, 11163.054, 11163.103, 11163.152, 
            11163.201, 11163.249, 11163.298, 11163.346, 11163.394, 
            11163.442, 11163.49, 11163.538, 11163.585, 11163.633, 
            11163.68, 11163.727, 11163.774, 11163.82, 11163.867, 
            11163.913, 11163.959, 11164.006, 11164.051, 11164.097, 
            11164.143, 11164.188, 11164.233, 11164.278, 11164.323, 
            11164.368, 11164.413, 11164.457, 11164.501, 11164.545, 
            11164.589, 11164.633, 11164.677, 11164.72, 11164.763, 
            11164.806, 11164.849, 11164.892, 11164.934, 11164.977, 
            11165.019, 11165.061, 11165.103, 11165.144, 11165.186, 
            11165.227, 11165.268, 11165.309, 11165.35, 11165.39, 
            11165.431, 11165.471, 11165.511, 11165.551, 11165.591, 
            11165.63, 11165.669, 11165.709, 11165.748, 11165.786, 
            11165.825, 11165.863, 11165.901, 11165.939, 11165.977, 
            11166.015, 11166.052, 11166.09, 11166.127, 11166.164, 
            11166.2, 11166.237, 11166.273, 11166.309, 11166.345, 
            11166.381, 11166.417, 11166.452, 11166.487, 11166.522, 
            11166.557, 11166.591, 11166.626, 11166.66, 11166.694, 
            11166.728, 11166.761, 11166.795, 11166.828, 11166.861, 
            11166.894, 11166.927, 11166.959, 11166.991, 11167.023, 
            11167.055, 11167.087, 11167.118, 11167.149, 11167.18, 
            11167.211, 11167.242, 11167.272, 11167.302, 11167.332, 
            11167.362, 11167.392, 11167.421, 11167.45, 11167.479, 
            11167.508, 11167.537, 11167.565, 11167.593, 11167.621, 
            11167.649, 11167.677, 11167.704, 11167.731, 11167.758, 
            11167.785, 11167.811, 11167.837, 11167.864, 11167.889, 
            11167.915, 11167.94, 11167.966, 11167.991, 11168.016, 
            11168.04, 11168.065, 11168.089, 11168.113, 11168.136, 
            11168.16, 11168.183, 11168.206, 11168.229, 11168.252, 
            11168.274, 11168.297, 11168.319, 11168.34, 11168.362, 
            11168.383, 11168.405, 11168.426, 11168.446, 11168.467, 
            11168.487, 11168.507, 11168.527, 11168.547, 11168.566, 
            11168.585, 11168.604, 11168.623, 11168.642, 11168.66, 
            11168.678, 11168.696, 11168.714, 11168.731, 11168.748, 
            11168.765, 11168.782, 11168.799, 11168.815, 11168.831, 
            11168.847, 11168.863, 11168.878, 11168.893, 11168.908, 
            11168.923, 11168.938, 11168.952, 11168.966, 11168.98, 
            11168.994, 11169.007, 11169.02, 11169.033, 11169.046, 
            11169.058, 11169.071, 11169.083, 11169.095, 11169.106, 
            11169.118, 11169.129, 11169.14, 11169.151, 11169.161, 
            11169.171, 11169.181, 11169.191, 11169.201, 11169.21, 
            11169.219, 11169.228, 11169.237, 11169.245, 11169.254, 
            11169.262, 11169.269, 11169.277, 11169.284, 11169.291, 
            11169.298, 11169.305, 11169.311, 11169.317, 11169.323, 
            11169.329, 11169.335, 11169.34, 11169.345, 11169.35, 
            11169.354, 11169.359, 11169.363, 11169.367, 11169.37, 
            11169.374, 11169.377, 11169.38, 11169.383, 11169.385, 
            11169.388, 11169.39, 11169.392, 11169.393, 11169.394, 
            11169.396, 11169.397, 11169.397, 11169.398, 11169.398 };
    }
}
