using System;

namespace NavGuideDaten
{
    /// <summary>
    /// Plain property bag for field navigation settings; no member validates, converts or
    /// range-checks its value, and array members start as null until a caller assigns them.
    /// </summary>
    public class NavigationDataStruct
    {

        /// <summary>
        /// ob Referenzpunkte gesetzt sind
        /// </summary>
        bool reference_set_;
        /// <summary>
        /// Only records whether reference points were set; the four reference coordinates below are
        /// not cleared or checked when this is false.
        /// </summary>
        public bool RefPunkteGesetzt { get { return reference_set_; } set { reference_set_ = value; } }
        /// <summary>
        /// Referenzpunkt 1 X
        /// </summary>
        double reference_x_;
        public double RefPunkt1x { get { return reference_x_; } set { reference_x_ = value; } }
        /// <summary>
        /// Referenzpunkt 1 Y
        /// </summary>
        double reference_y_;
        public double RefPunkt1y { get { return reference_y_; } set { reference_y_ = value; } }
        /// <summary>
        /// Referenzpunkt 2 X
        /// </summary>
        double reference_x2_;
        public double RefPunkt2x { get { return reference_x2_; } set { reference_x2_ = value; } }
        /// <summary>
        /// Referenzpunkt 2 Y
        /// </summary>
        double reference_y2_;
        public double RefPunkt2y { get { return reference_y2_; } set { reference_y2_ = value; } }

        /// <summary>
        /// Strecke
        /// Genaugenommen ist .Hectare nur ein Name, der von der VBA–Variablen übernommen wurde.
        /// Der Wert ist nur sinnvoll mit der MapTypeEnum.
        /// </summary>
        float strecke_;
        /// <summary>
        /// Interpret together with the map type, as the existing note says; the same float can mean
        /// different quantities depending on that setting.
        /// </summary>
        public float Strecke { get { return strecke_; } set { strecke_ = value; } }
        /// <summary>
        /// Flaeche
        /// </summary>
        private float hectare_;
        public float Flaeche { get { return hectare_; } set { hectare_ = value; } }

        /// <summary>
        /// Anzahl
        /// </summary>
        private int beete_;
        public int AnzahlBeete { get { return beete_; } set { beete_ = value; } }

        /// <summary>
        /// Navigationmode
        /// </summary>
        private int navmode_;
        /// <summary>
        /// Stored as a raw int; nothing here restricts it to known navigation modes.
        /// </summary>
        public int NavMode { get { return navmode_; } set { navmode_ = value; } }

        /// <summary>
        /// AktiveSpur
        /// </summary>
        private int activTrackID_;
        public int AktiveSpur { get { return activTrackID_; } set { activTrackID_ = value; } }

        /// <summary>
        /// Arbeitsbreite Gesamt
        /// </summary>
        private int arbeitsbreiteGesamt_;
        /// <summary>
        /// Total, left and right working widths are independent setters; nothing keeps the total
        /// equal to left plus right.
        /// </summary>
        public int ArbeitsbreiteGesamt { get { return arbeitsbreiteGesamt_; } set { arbeitsbreiteGesamt_ = value; } }

        /// <summary>
        /// Arbeitsbreite links
        /// </summary>
        private int arbeitsbreiteLeft_;
        public int ArbeitsbreiteLinks { get { return arbeitsbreiteLeft_; } set { arbeitsbreiteLeft_ = value; } }

        /// <summary>
        /// Arbeitsbreite Rechts
        /// </summary>
        private int arbeitsbreiteRight_;
        public int ArbeitsbreiteRechts { get { return arbeitsbreiteRight_; } set { arbeitsbreiteRight_ = value; } }

        /// <summary>
        /// Überlappung
        /// </summary>
        private int leitspurenUeberlappung_;
        public int LeitspurenUeberlappung { get { return leitspurenUeberlappung_; } set { leitspurenUeberlappung_ = value; } }


        /// <summary>
        /// maximal erreichbare Datenqualität
        /// </summary>
        byte maxQuality;
        public byte MaxQuality { get { return maxQuality; } set { maxQuality = value; } }

        /// <summary>
        /// Unused "short field
        /// </summary>
        ushort[] szExtra_;
        /// <summary>
        /// Holds whatever array the caller assigns, including null; no length is enforced here.
        /// </summary>
        public ushort[] szExtra { get { return szExtra_; } set { szExtra_ = value; } }

        /// <summary>
        /// Anzahl erfasster GPS-Positionen pro Streifen (Überschreibung vorheriger Messungen)
        /// </summary>
        uint maxRecordsPerZone;
        /// <summary>
        /// Unsigned, so a negative count cannot be stored; zero is accepted without a check.
        /// </summary>
        public uint MaxRecordsPerZone { get { return maxRecordsPerZone; } set { maxRecordsPerZone = value; } }

        /// <summary>
        /// GPS-Referenz (Standard)
        /// </summary>
        double refRawLat_;
        /// <summary>
        /// Standard GPS reference; kept separate from the calibrated pair below so both can be held
        /// at once.
        /// </summary>
        public double GpsCalibRef_Lat { get { return refRawLat_; } set { refRawLat_ = value; } }
        double refRawLon_;
        public double GpsCalibRef_Lon { get { return refRawLon_; } set { refRawLon_ = value; } }
        /// <summary>
        /// GPS-Referenz (by Kalibrierung)
        /// </summary>
        double calRawLat_;
        public double GpsCalibCal_Lat { get { return calRawLat_; } set { calRawLat_ = value; } }
        double calRawLon_;
        public double GpsCalibCal_Lon { get { return calRawLon_; } set { calRawLon_ = value; } }
        /// <summary>
        /// Zeitpunkt letzte GPS-Kalibrierung
        /// </summary>
        SystemTime lastCalibDone_;
        /// <summary>
        /// SystemTime is a separate type; no conversion to DateTime happens here.
        /// </summary>
        public SystemTime GpsCalibLastCalibTime { get { return lastCalibDone_; } set { lastCalibDone_ = value; } }
        /// <summary>
        /// bei Kali: null=noch nix, 0=Ref gesetzt, 1=Punkte gesetzt, 2=korrekt kalibriert
        /// </summary>
        byte[] calibDone_;
        /// <summary>
        /// Null means no calibration begun, per the summary; readers must test for null before
        /// indexing.
        /// </summary>
        public byte[] GpsCalibStateFlag { get { return calibDone_; } set { calibDone_ = value; } }
        /// <summary>
        /// Option
        /// </summary>
        byte[] flagsPublic_;
        public byte[] unusedpublic { get { return flagsPublic_; } set { flagsPublic_ = value; } }
        /// <summary>
        /// Zuvielfläche
        /// Der Wert ist nur sinnvoll mit der MapTypeEnum.
        /// </summary>
        float hectareOverlap_;
        /// <summary>
        /// Like Strecke, this value only makes sense together with the map type.
        /// </summary>
        public float FlaecheUeberlappungen { get { return hectareOverlap_; } set { hectareOverlap_ = value; } }
        char[] reserved_;
        public char[] reserved { get { return reserved_; } set { reserved_ = value; } }

        /// <summary>
        /// (NEU ab Version 1.8.0.0)
        /// headlandState bei bearbeiteten Vorgewendestreifen: 0=innen, 1=innen+außen, 2=innen ohne äußere ParallelLoops
        /// </summary>
        int headlandState_;
        /// <summary>
        /// Expected values 0, 1 or 2 as listed above; any other int is accepted without error.
        /// </summary>
        public int HeadlandState { get { return headlandState_; } set { headlandState_ = value; } }

        /// <summary>
        /// (NEU ab Version 1.8.0.0) Vorlauf-Gewichtung
        /// </summary>
        int headlandWeight_;
        public int HeadlandWeight { get { return headlandWeight_; } set { headlandWeight_ = value; } }
        /// <summary>
        /// (NEU ab Version 1.8.0.0) - AB-Linien-Winkel
        /// </summary>
        double APlusWinkel_;
        public double APlusWinkel { get { return APlusWinkel_; } set { APlusWinkel_ = value; } }

        /// <summary> 
        ///  ggw. wird bei AB-Befehlen eine ensprechende Spaltenbennung
        /// vorgeschlagen
        /// </summary> 
        char[] AppliedValueColumnName_;
        public char[] AppliedValueColumnName { get { return AppliedValueColumnName_; } set { AppliedValueColumnName_ = value; } }

        /// <summary> 
        /// Konvertierungsfaktor 
        /// </summary> 
        /// <remarks> 
        /// Konvertierungsfaktor, der zur Ausgabe der Feldnavigation in anderen  
        /// Einheiten als den vom Kommando-GPS-Punkt vorgegebenen (z.B. in l/ha), 
        /// benötigt wird 
        ///</remarks> 
        double AppliedValueUnitConvertFactor_;
        /// <summary>
        /// Multiplies output values into other units; a value of 0 would zero every converted
        /// value, since nothing guards it here.
        /// </summary>
        public double AppliedValueUnitConvertFactor { get { return AppliedValueUnitConvertFactor_; } set { AppliedValueUnitConvertFactor_ = value; } }

        char[] data_;
        /// <summary>
        /// Char array with no fixed length enforced; null until assigned.
        /// </summary>
        public char[] Data { get { return data_; } set { data_ = value; } }


    }
}
