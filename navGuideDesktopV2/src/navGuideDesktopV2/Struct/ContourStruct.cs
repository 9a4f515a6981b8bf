/*
 * Holds one contour sample as a mutable record of a dimension, an error code, three coordinates
 * and a course, each passed straight through its property without checks.
 */
namespace navGuideDesktopV2.Struct
{
  public class ContourStruct
  {
    private int dimension;
    private int errorCode;
    private double coordinateX;
    private double coordinateY;
    /// <summary>
    /// CoordinateZ is kept whatever Dimension holds; this class does not relate the two.
    /// </summary>
    private double coordinateZ;
    private double course;

    public int Dimension
    {
      get { return dimension; }
      set { dimension = value; }
    }

    public int ErrorCode
    {
      get { return errorCode; }
      set { errorCode = value; }
    }

    public double CoordinateX
    {
      get { return coordinateX; }
      set { coordinateX = value; }
    }

    public double CoordinateY
    {
      get { return coordinateY; }
      set { coordinateY = value; }
    }

    public double CoordinateZ
    {
      get { return coordinateZ; }
      set { coordinateZ = value; }
    }

    public double Course
    {
      get { return course; }
      set { course = value; }
    }

  }

}
