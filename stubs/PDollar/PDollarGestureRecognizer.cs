// Stands in for the PDollar point-cloud gesture recognizer: Brush.cs names its namespace and calls none of it.
namespace PDollarGestureRecognizer
{
    internal static class Recognizer { }
}
