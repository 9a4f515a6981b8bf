/*
 * Gathers statistics on a stream of GPS messages. SetMsgTime turns each gap since the previous
 * message into a whole-number rate in Hz and counts each rate. StopStatistic then sets Duration,
 * from a given first-message time to the last accepted message, and sets Frequency to the most
 * counted rate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using OpenNETCF.IO.Serial;
using SerialGps = OpenNETCF.IO.Serial.GPS;

namespace Peltator.Geo.GPS
{
    public class GpsMessageStatisic
    {
        /// <summary>
        /// Starts at the default DateTime, so the first SetMsgTime sees a gap of many years and
        /// gets 0 Hz, which is not counted; that call only sets this time.
        /// </summary>
        private DateTime lastMsgTime;
        /// <summary>
        /// Number of messages per frequency
        /// </summary>
        /// [{freq in Hz}] = {number of messages}
        private Dictionary<int, int> message_frequencies;

        private int numOfPoints;
        private int numOfIndepentendPoints;
        private List<FixCount> fixStatistic;
        private int frequency;
        private TimeSpan durationOfMeasurement;

        #region Getter/Setter



        public int NumOfPoints
        {
            get { return numOfPoints; }
            set { numOfPoints = value; }
        }

        public int NumOfIndepentendPoints
        {
            get { return numOfIndepentendPoints; }
            set { numOfIndepentendPoints = value; }
        }

        public List<FixCount> FixStatistic
        {
            get { return fixStatistic; }
            set { fixStatistic = value; }
        }

        public int Frequency
        {
            get { return frequency; }
            set { frequency = value; }
        }

        public TimeSpan Duration
        {
            get { return durationOfMeasurement; }
            set { durationOfMeasurement = value; }
        }
        #endregion

        public GpsMessageStatisic()
        {
            message_frequencies = new Dictionary<int, int>();
            fixStatistic = new List<FixCount>();

            fixStatistic.Add(new FixCount(SerialGps.Fix_TypeMode.NotSet, 0));
            fixStatistic.Add(new FixCount(SerialGps.Fix_TypeMode.GPS, 0));
            fixStatistic.Add(new FixCount(SerialGps.Fix_TypeMode.DGPS, 0));
            fixStatistic.Add(new FixCount(SerialGps.Fix_TypeMode.PPS, 0));
            fixStatistic.Add(new FixCount(SerialGps.Fix_TypeMode.RTK, 0));
            fixStatistic.Add(new FixCount(SerialGps.Fix_TypeMode.RTK_Float, 0));
        }

        public void SetMsgTime(DateTime msgDateTime)
        {
            // Ticks are 100 ns each, so this gives seconds; a time equal to or before the last one
            // gives zero or less and is skipped without moving lastMsgTime.
            double interval = (msgDateTime.Ticks - this.lastMsgTime.Ticks) / 10000000.0;
            if (interval > 0)
            {
                // The cast truncates: a 0.2 s gap gives 5 Hz, a 0.3 s gap gives 3 Hz, and any gap
                // over one second gives 0, which addToFrequency drops.
                int frequencyHz = (int)(1 / interval);

                addToFrequency(message_frequencies, frequencyHz);
                lastMsgTime = msgDateTime;
            }
        }

        public void StopStatistic(DateTime firstMessageTime)
        {
            calculateDuration(firstMessageTime);
            calculateMaxFreq();
        }

        private void calculateMaxFreq()
        {
            if (message_frequencies != null && message_frequencies.Count > 0)
            {
                // Returns the key of the first entry holding the largest count; on a tie,
                // whichever tied rate the dictionary enumerates first wins. With no counted rates,
                // Frequency keeps its previous value.
                Frequency = (from x in message_frequencies
                             select new
                             {
                                 freq = x.Key,
                                 count = x.Value
                             } into x
                             where x.count == message_frequencies.Max(k => k.Value)
                             select x).First().freq;
            }
        }

        private void calculateDuration(DateTime firstMessageTime)
        {
            setDurationOfMeasurement(firstMessageTime, this.lastMsgTime);
        }

        private void setDurationOfMeasurement(DateTime firstMessageTime, DateTime lastMessageTime)
        {
            // Uses the field, that is the last message SetMsgTime accepted; a first time of
            // 10:00:00 and a last of 10:05:30 give 5 min 30 s.
            durationOfMeasurement = this.lastMsgTime - firstMessageTime;
        }

        /// <summary>
        /// [{freq in Hz}] = {number of messages}
        /// </summary>
        private void addToFrequency(Dictionary<int, int> frequencyCounter, int msgFreq)
        {
            if (msgFreq > 0)
            {
                // A new rate starts at 0, so the increment below makes its first count 1.
                if (!frequencyCounter.ContainsKey(msgFreq))
                    frequencyCounter.Add(msgFreq, new int());

                frequencyCounter[msgFreq]++;
            }
        }
    }
}
