/*
 * Carries one GPS sentence string and a counter as event data; both are set in the constructor and
 * are read-only afterwards.
 */
using System;

namespace OpenNETCF.IO.Serial.GPS
{
public class GpsSentenceEventArgs : EventArgs
	{
		private string sentence;

		private int counter;

		public string Sentence
		{
			get
			{
				return this.sentence;
			}
		}

		public int Counter
		{
			get
			{
				return this.counter;
			}
		}

		public GpsSentenceEventArgs(string sentence, int counter)
		{
			this.sentence = "";
			this.counter = counter;
			this.sentence = sentence;
		}
	}
}
