namespace NavGuideDaten
{
    /// <summary>
    /// Ein Punkt einer .pnr-Datei: GpsX und GpsY sind Grad mal 1e7 als Int32, dann eine 2-Byte-ID,
    /// bei Punkten mit Text 16 Zeichen Label, dann 2 Byte Füllung.
    /// </summary>
    public class PnrFileStruct
    {
        private int gpsX;
        private int gpsY;
        private ushort id;
        private char[] label;

        public int GpsX
        {
            get { return gpsX; }
            set { gpsX = value; }
        }

        public int GpsY
        {
            get { return gpsY; }
            set { gpsY = value; }
        }

        public ushort ID
        {
            get { return id; }
            set { id = value; }
        }

        public char[] Label
        {
            get { return label; }
            set { label = value; }
        }
    }
}
