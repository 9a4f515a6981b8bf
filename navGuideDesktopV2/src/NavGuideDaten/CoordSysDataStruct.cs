/*
 * Holds six coordinate-system values as plain fields, each read and written through a matching
 * property with no checks, conversions or events, so every value stays zero until it is set.
 */
namespace NavGuideDaten
{
    public class CoordSysDataStruct
    {
        int coordsys_;
        public int Coordsys { get { return coordsys_; } set { coordsys_ = value; } }

        int coordsysvalid_;
        public int Coordsysvalid { get { return coordsysvalid_; } set { coordsysvalid_ = value; } }

        double utm_coord_source_x_;
        public double dbl_utm_coord_source_x { get { return utm_coord_source_x_; } set { utm_coord_source_x_ = value; } }

        double utm_coord_source_y_;
        public double dbl_utm_coord_source_y { get { return utm_coord_source_y_; } set { utm_coord_source_y_ = value; } }

        int hemisphere_;
        /// <summary>
        /// Any int is accepted here; no range is enforced for this value or for Zone.
        /// </summary>
        public int Hemisphere { get { return hemisphere_; } set { hemisphere_ = value; } }

        int zone_;
        public int Zone { get { return zone_; } set { zone_ = value; } }
    }
}
