/*
 * Builds summary statistics over a list of GPS samples in one pass: total and per-message-type
 * point counts, counts per fix mode, the number of time gaps, and a center point averaged from
 * positions that moved far enough from the last counted one. Create fills every public property,
 * and each call replaces the results of the previous one. Per-type entries are created on demand
 * by GetMessageStatisic, and IsOtherPosition decides which samples count as independent. Duration
 * and frequency come from the SatDate of the first and last sample.
 */
using Peltator.Api.Math;
using OpenNETCF.IO.Serial.GPS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Peltator.Geo.GPS
{
    public class GpsStatistic
    {
        /// <summary>
        /// Distance that IsOtherPosition must exceed before a sample counts as a new, independent
        /// point.
        /// </summary>
        double DISTMIN;
        /// <summary>
        /// Gap in seconds between consecutive samples above which a sample is counted as lost.
        /// </summary>
        double DSTIME;

        public GpsMessageStatisic OverAllStatistic { get; private set; }
        public Dictionary<MessageType, GpsMessageStatisic> MessageTypeStatistic { get; private set; }

        public GeoPoint CenterPoint { get; private set; }

        /// <summary>
        /// Number of consecutive sample pairs whose SatDate gap exceeds DSTIME; e.g. times 10.0,
        /// 10.5 and 12.0 s give one gap (1.5 s).
        /// </summary>
        public int NumGpsLost { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GpsStatistic()
        {
            DISTMIN = 0.02;
            DSTIME = 1.0; // Sekunde
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Create(List<GpsData> gpsDataList)
        {
            // Returns before touching any property, so earlier results stay in place.
            if (gpsDataList.IsNullOrEmpty()) return;

            int numLostGps = 0;
            int numOfNewPoints = 0;
            decimal sumLon = 0;
            decimal sumLat = 0;

            OverAllStatistic = new GpsMessageStatisic();
            // FixStatistic is indexed by the numeric value of FixTypeMode, so the order of these
            // six entries must match those values.
            OverAllStatistic.FixStatistic = new List<FixCount>();
            OverAllStatistic.FixStatistic.Add(new FixCount(Fix_TypeMode.NotSet, 0));
            OverAllStatistic.FixStatistic.Add(new FixCount(Fix_TypeMode.GPS, 0));
            OverAllStatistic.FixStatistic.Add(new FixCount(Fix_TypeMode.DGPS, 0));
            OverAllStatistic.FixStatistic.Add(new FixCount(Fix_TypeMode.PPS, 0));
            OverAllStatistic.FixStatistic.Add(new FixCount(Fix_TypeMode.RTK, 0));
            OverAllStatistic.FixStatistic.Add(new FixCount(Fix_TypeMode.RTK_Float, 0));

            MessageTypeStatistic = new Dictionary<MessageType, GpsMessageStatisic>();
            GeoPoint previousPoint = new GeoPoint();
            bool first = true;

            // Starting from the first sample's own time makes its gap zero, so the first sample is
            // never counted as lost.
            DateTime messageTime = gpsDataList.First().Position.SatDate;
            foreach (GpsData gpsData in gpsDataList)
            {
                if ((gpsData.Position.SatDate - messageTime).TotalSeconds > DSTIME) numLostGps++;

                GpsMessageStatisic msgStatistic = GetMessageStatisic(MessageTypeStatistic, gpsData.LastProcessedMessage);
                msgStatistic.NumOfPoints++;
                msgStatistic.SetMsgTime(gpsData.Position.SatDate);
                // Fix modes whose numeric value is past the list's end are not counted.
                if ((int)gpsData.FixTypeMode < OverAllStatistic.FixStatistic.Count)
                {
                    OverAllStatistic.FixStatistic[(int)gpsData.FixTypeMode].Count++;
                    msgStatistic.FixStatistic[(int)gpsData.FixTypeMode].Count++;
                }

                // previousPoint only moves when a sample is counted, so slow drift adds up until
                // it passes DISTMIN.
                if (first || (IsOtherPosition(previousPoint, gpsData.Position)))
                {
                    numOfNewPoints++;
                    msgStatistic.NumOfIndepentendPoints++;
                    sumLon = sumLon + gpsData.Position.Longitude_Decimal;
                    sumLat = sumLat + gpsData.Position.Latitude_Decimal;
                    previousPoint = new GeoPoint((double)gpsData.Position.Longitude_Decimal, (double)gpsData.Position.Latitude_Decimal);
                }

                first = false;
                messageTime = gpsData.Position.SatDate;
            }

            // StopStatistic runs only after the loop, once every SetMsgTime call has been made.
            DateTime firstTime = GetFirstPointsTime(gpsDataList);

            foreach (KeyValuePair<MessageType, GpsMessageStatisic> s in MessageTypeStatistic)
            {
                s.Value.StopStatistic(firstTime);
            }

            OverAllStatistic.NumOfPoints = gpsDataList.Count;
            OverAllStatistic.NumOfIndepentendPoints = numOfNewPoints;
            NumGpsLost = numLostGps;
            // The first sample is always counted, so the divisor is at least 1; e.g. counted
            // longitudes 8.0 and 8.2 give 8.1.
            CenterPoint = new GeoPoint((double)sumLon / OverAllStatistic.NumOfIndepentendPoints, (double)sumLat / OverAllStatistic.NumOfIndepentendPoints);
            OverAllStatistic.Duration = messageTime - firstTime;
            // Truncated to whole samples per second, e.g. 50 points over 10 s give 5; with zero
            // duration Frequency keeps its default.
            if (OverAllStatistic.Duration.TotalSeconds > 0) OverAllStatistic.Frequency = (int)(OverAllStatistic.NumOfPoints / OverAllStatistic.Duration.TotalSeconds);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private DateTime GetFirstPointsTime(List<GpsData> gpsDataList)
        {
            // The predicate accepts every element, so this is the first sample's SatDate.
            return gpsDataList.First(a => { return true; }).Position.SatDate;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private GpsMessageStatisic GetMessageStatisic(Dictionary<MessageType, GpsMessageStatisic> dictionary, MessageType type)
        {
            // Get-or-create: each message type gets its own statistic the first time it appears.
            if (!dictionary.ContainsKey(type))
            {
                dictionary.Add(type, new GpsMessageStatisic());
            }

            return dictionary[type];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsOtherPosition(GeoPoint previousPoint, Position position)
        {
            double d = GeoBerechnungen.WgsDistanzPunkte(previousPoint.Latitude, previousPoint.Longitude,
                (double)position.Latitude_Decimal, (double)position.Longitude_Decimal);

            return d > DISTMIN;
        }
    }
}
