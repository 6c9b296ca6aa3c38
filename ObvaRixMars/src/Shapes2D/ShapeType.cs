/*
 * Five shape kinds: Ellipse 0, Polygon 1, Rectangle 2, Triangle 3 and Path 4.
 */
namespace Shapes2D {
	 #region enum ShapeType
	 public enum ShapeType { Ellipse, Polygon, Rectangle, Triangle, Path };
	 #endregion
}
