/*
 * Plain data holder for one object: its type flag, whether it can be drawn, its list of
 * geometries, and a gross and a net area value. It has no logic; every property simply reads and
 * writes its field, and the geometry list stays null until it is assigned.
 */
using System.Collections.Generic;

namespace navGuideDesktopV2.Struct
{
    public class NavGuideObject
    {
        private navGuideDesktopV2.Enums.NavGuideObjectTypes _NavGuideType;
        public navGuideDesktopV2.Enums.NavGuideObjectTypes NavGuideType
        {
            get { return _NavGuideType; }
            set { _NavGuideType = value; }
        }

        private bool _CanDraw;
        public bool CanDraw
        {
            get { return _CanDraw; }
            set { _CanDraw = value; }
        }

        private List<NavGuideGeometryObject> _NavGuideGeometries;
        public List<NavGuideGeometryObject> NavGuideGeometries
        {
            get { return _NavGuideGeometries; }
            set { _NavGuideGeometries = value; }
        }

        private double _AreaSizeGross;
        public double AreaSizeGross
        {
            get { return _AreaSizeGross; }
            set { _AreaSizeGross = value; }
        }

        private double _AreaSizeNet;
        public double AreaSizeNet
        {
            get { return _AreaSizeNet; }
            set { _AreaSizeNet = value; }
        }
    }
}
