/*
 * Asset holding a level theme's lighting. Setup applies it to the global render settings and to
 * the given light. It enables fog using FogSize as the start and end distances and replaces the
 * skybox only when one is assigned.
 */
using Core;
using UnityEngine;
namespace StealthShooter{
[CreateAssetMenu(fileName="LevelThemeData",menuName="Theme Data")]public class LevelThemeData:ScriptableObject
{
public LevelThemeType Theme;
public Color AmbientColor;
public Color DirectionLightColor;
public Color FogColor;
public MinMax FogSize;
public void Setup(Light directionLight){
RenderSettings.ambientLight=AmbientColor;
directionLight.color=DirectionLightColor;
RenderSettings.fog=true;
RenderSettings.fogColor=FogColor;
RenderSettings.fogStartDistance=FogSize.Min;
RenderSettings.fogEndDistance=FogSize.Max;
if(Skybox)RenderSettings.skybox=Skybox;
}
public Material Skybox;
}
}
