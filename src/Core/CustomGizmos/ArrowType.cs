/*
 * Names seven arrow styles, such as Thin, Double, Solid and ThreeD.
 */
namespace Core.CustomGizmos
{
    public enum ArrowType
    {
        Default,
        Thin,
        Double,
        Triple,
        Solid,
        Fat,
        ThreeD
    }
}
