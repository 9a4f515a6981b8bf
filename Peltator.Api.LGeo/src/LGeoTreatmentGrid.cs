using System;
using System.Collections.Generic;

namespace Peltator.Api.LGeo
{
    /// <summary>
    /// Stores a treatmentgrid.
    /// </summary>
    public class LGeoTreatmentGrid : ILGeoObject
    {
        #region Constructor

        /// <summary>
        /// Creates an empty treatementgrid.
        /// </summary>
        public LGeoTreatmentGrid()
        {
            m_IsInit = false;
            m_Cells = null;
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="grid"></param>
        public LGeoTreatmentGrid(LGeoTreatmentGrid grid)
        {
            m_IsInit = grid.m_IsInit;
            // The boundbox, cells, lists and attributes are shared by reference, so SetZoneIndex
            // on the copy also changes the source grid.
            m_Boundbox = grid.m_Boundbox;
            m_NumRows = grid.m_NumRows;
            m_NumColumns = grid.m_NumColumns;
            m_CellNorthSize = grid.m_CellNorthSize;
            m_CellEastSize = grid.m_CellEastSize;
            m_Cells = grid.m_Cells;
            DeviceElementIdRefs = grid.DeviceElementIdRefs;
            Attributes = grid.Attributes;
            TreatmentZones = grid.TreatmentZones;
        }
        #endregion

        /// <summary>
        /// Tells, if the treatmentgrid is already initialized.
        /// </summary>
        public bool IsInit { get { return m_IsInit; } }

        /// <summary>
        /// Returns the number of rows.
        /// </summary>
        public int NumRows { get { return m_NumRows; } }

        /// <summary>
        /// Returns the number of colums.
        /// </summary>
        public int NumColumns { get { return m_NumColumns; } }

        /// <summary>
        /// Returns the cell size in northern direction.
        /// </summary>
        public double CellHeight { get { return m_CellNorthSize; } }

        /// <summary>
        /// Returns the cell size in eastern direction.
        /// </summary>
        public double CellWidth { get { return m_CellEastSize; } }

        /// <summary>
        /// Returns the treatement grid's boundbox.
        /// </summary>
        public LGeoBoundbox BoundBox { get { return m_Boundbox; } set { m_Boundbox = value; } }   

        /// <summary>
        /// Tells the zone index of each cell.
        /// </summary>
        public byte[] Cells { get { return m_Cells; } }

        /// <summary>
        /// Calculates the index of a given cell.
        /// </summary>
        /// <param name="column"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private int GetCellIndex(int column, int row)
        {
            // Row-major layout. For example, with 10 columns, column 3 of row 2 is at index 2*10+3
            // = 23. Column is not checked against NumColumns, so a column past the end lands in
            // the next row.
            return ((row * m_NumColumns) + column);
        }

        /// <summary>
        /// Initializes a treatementgrid with given values.
        /// </summary>
        /// <param name="minNorthPosition"></param>
        /// <param name="minEastPosition"></param>
        /// <param name="cellNorthSize"></param>
        /// <param name="cellEastSize"></param>
        /// <param name="numColumns"></param>
        /// <param name="numRows"></param>
        /// <returns></returns>
        public bool InitGrid(double minNorthPosition, double minEastPosition, double cellNorthSize, double cellEastSize, int numColumns, int numRows)
        {
            m_NumRows = numRows;
            m_NumColumns = numColumns;
            m_CellNorthSize = cellNorthSize;
            m_CellEastSize = cellEastSize;
            // The box arguments are east min, east max, north min, north max. For example, east
            // 100 with 4 columns of 2.5 gives an east range of 100 to 110.
            m_Boundbox.Set(minEastPosition, minEastPosition + (numColumns * cellEastSize), minNorthPosition, minNorthPosition + (numRows * cellNorthSize));

            // New cells are all zero, which means every cell points to the first zone. A negative
            // product throws.
            m_Cells = new byte[numColumns * numRows];

            // With new, the array is never null here, so a successful init always returns true.
            if (m_Cells != null)
            {
                m_IsInit = true;
            }

            return m_IsInit;
        }

        /// <summary>
        /// Removes the content of the treatmentgrid.
        /// </summary>
        public void UnInit()
        {
            if (m_Cells != null)
            {
                // After this, any cell access throws until InitGrid is called again; the sizes and
                // boundbox keep their old values.
                m_Cells = null;
            }

            m_IsInit = false;
        }

        /// <summary>
        /// Returns the zone index at given position.
        /// </summary>
        /// <param name="column"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public byte GetZoneIndex(int column, int row)
        {
            // Throws if the grid is not initialised or the index falls outside the cells.
            return m_Cells[GetCellIndex(column, row)];
        }

        /// <summary>
        /// Returns the zone at the given position.
        /// </summary>
        /// <param name="column"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public LGeoTreatmentZone GetZone(int column, int row)
        {
            // The byte is used directly as an index into TreatmentZones, so every stored value
            // must be less than the zone count. At most 256 zones can be addressed.
            return TreatmentZones[System.Convert.ToInt32(GetZoneIndex(column, row))];
        }

        /// <summary>
        /// Stores the given zone index at the given collumn and row.
        /// </summary>
        /// <param name="column"></param>
        /// <param name="row"></param>
        /// <param name="index"></param>
        public void SetZoneIndex(int column, int row, byte index)
        {
            m_Cells[GetCellIndex(column, row)] = index;
        }

        /// <summary>
        /// Overwrites the given row with the informations of given array.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="pData"></param>
        public void SetZoneRow(int row, byte[] pData)
        {
            for (int x = 0; x < m_NumColumns; x++)
            {
                // pData must hold at least NumColumns bytes; extra bytes are ignored.
                m_Cells[(row * m_NumColumns) + x] = pData[x];
            }
        }

        /// <summary>
        /// Overwrites the whole grid with the informations of given array.
        /// </summary>
        /// <param name="pData"></param>
        public void SetZones(byte[] pData)
        {
            // Copies only as much as both lengths allow: a short array leaves the remaining cells
            // unchanged, and a long one is cut off.
            for (int x = 0; x < (m_NumColumns * m_NumRows) && x < pData.Length; x++)
            {
                m_Cells[x] = pData[x];
            }
        }

        /// <summary>
        /// Returns the enum value for a treatementgrid.
        /// </summary>
        /// <returns></returns>
        /// 
        public LGeoObjectType GetTyp()
        {
            return LGeoObjectType.lgeoTreatmentGrid;
        }

        #region Fields

        private bool m_IsInit;
        private int m_NumRows;
        private int m_NumColumns;
        private double m_CellNorthSize;
        private double m_CellEastSize;
        private LGeoBoundbox m_Boundbox = new LGeoBoundbox();
        public List<String> DeviceElementIdRefs = new List<String>();
        public LGeoAttributeMap Attributes = new LGeoAttributeMap();
        public List<LGeoTreatmentZone> TreatmentZones = new List<LGeoTreatmentZone>();
        private byte[] m_Cells;
        #endregion
    }
}
