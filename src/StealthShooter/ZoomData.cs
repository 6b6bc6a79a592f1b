/*
 * Names three zoom levels as an enum nested in a class.
 */
namespace Core.Systems
{
    public class ZoomData
    {
        public enum Level { First, Second, Third }
    }
}
