/*
 * Holds a mutable point with three integer coordinates, all zero unless the three-argument
 * constructor or the property setters assign them; it has no behavior beyond storing these values.
 */
namespace BellaZa.Graphic
{
    public class Point3D
    {
        private int _x = 0;
        public int X
        {
            get { return _x; }
            set { _x = value; }
        }
        private int _y = 0;
        public int Y
        {
            get { return _y; }
            set { _y = value; }
        }
        private int _z = 0;
        public int Z
        {
            get { return _z; }
            set { _z = value; }
        }

        public Point3D()
        {
        }

        public Point3D(int x, int y, int z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }
    }

}
