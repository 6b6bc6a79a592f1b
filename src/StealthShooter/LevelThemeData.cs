using Core;
using UnityEngine;
namespace StealthShooter{
/// <summary>
/// One asset per theme, created from the Theme Data menu entry.
/// </summary>
[CreateAssetMenu(fileName="LevelThemeData",menuName="Theme Data")]public class LevelThemeData:ScriptableObject
{
public LevelThemeType Theme;
public Color AmbientColor;
public Color DirectionLightColor;
public Color FogColor;
public MinMax FogSize;
/// <summary>
/// Takes the scene's directional light so the theme can drive its color.
/// </summary>
public void Setup(Light directionLight){}
public Material Skybox;
}
}
