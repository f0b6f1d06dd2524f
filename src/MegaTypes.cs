/*
 * Shared enums and one context struct for the Mega mesh-deformation types. They cover axis and
 * channel selectors, repeat and interpolation modes, integrators, falloff curves and material
 * presets.
 */
using UnityEngine;

public enum MegaAffect
{
	X,
	Y,
	Z,
	XY,
	XZ,
	YZ,
	XYZ,
	None
}

public enum MegaAlter
{
	Offset,
	Scale,
	Both
}

public enum MegaAttractType
{
	Attract,
	Repulse,
	Rotate
}

public enum MegaAxis
{
	X,
	Y,
	Z
}

public enum MegaBlendAnimMode
{
	Replace,
	Additive
}

[System.Serializable]
public enum MegaCacheData
{
	Mesh,
	File,
	Image
}

[System.Serializable]
public enum MegaCacheRepeatMode
{
	Loop,
	Clamp,
	PingPong
}

public enum MegaChannel
{
	Red,
	Green,
	Blue,
	Alpha
}

public enum MegaDeformType
{
	Old,
	RayCast,
	NearPoint
}

public enum MegaEffectAxis
{
	X,
	Y,
	XY
}

public enum MegaFallOff
{
	Gauss,
	Linear,
	Point
}

public enum MegaHandleType
{
	Position,
	Free
}

public enum MegaHoseSmooth
{
	SMOOTHALL,
	SMOOTHNONE,
	SMOOTHSIDES,
	SMOOTHSEGS
}

public enum MegaHoseType
{
	Round,
	Rectangle,
	DSection
}

public enum MegaIntegrator
{
	Euler,
	Verlet,
	VerletTimeCorrected,
	MidPoint
}

public enum MegaInterpMethod
{
	None,
	Linear,
	Bez
}

public enum MegaJobType
{
	Modifier,
	FaceNormalCalc,
	VertexNormalCalc,
	FaceTangentCalc,
	VertexTangentCalc
}

public enum MegaLinkSrc
{
	Position,
	LocalPosition,
	Rotation,
	LocalRotation,
	Scale,
	DotRotation,
	Angle,
	RotationXY,
	RotationXZ,
	RotationYZ
}

public enum MegaMeltMat
{
	Ice,
	Glass,
	Jelly,
	Plastic,
	Custom
}

/// <summary>
/// The values are powers of two, so they can be combined bitwise; for example, Verts | UV is 3. All
/// is 32767, which sets the low 15 bits and so includes every defined flag.
/// </summary>
public enum MegaModChannel
{
	None = 0,
	Verts = 1,
	UV = 2,
	UV1 = 4,
	UV2 = 8,
	Normals = 16,
	Tris = 32,
	Col = 64,
	Selection = 128,
	All = 32767
}

/// <summary>
/// Bundles a bounding box, an offset, the modifier set and its GameObject for one operation. As a
/// struct it is copied by value, but mod and go still point to the same objects.
/// </summary>
public struct MegaModContext
{
	public MegaBox3 bbox;
	public Vector3 Offset;
	public MegaModifiers mod;
	public GameObject go;
}

public enum MegaMorphAnimType
{
	Bezier,
	Hermite
}

public enum MegaNormType
{
	Normals,
	Vertices,
	Average
}

public enum MegaNormalMethod
{
	Unity,
	Mega
}

public enum MegaPaintMode
{
	Add,
	Subtract,
	Set,
	Multiply
}

public enum MegaRepeatMode
{
	Loop,
	Clamp,
	PingPong
}

public enum MegaRubberType
{
	Custom,
	SoftRubber,
	HardRubber,
	Jelly,
	SoftLatex
}

public enum MegaShapeEase
{
	Linear,
	Sine
}

public enum MegaVolumeType
{
	Box,
	Sphere
}

/// <summary>
/// Same channels as MegaChannel, with an added None option.
/// </summary>
public enum MegaWeightChannel
{
	Red,
	Green,
	Blue,
	Alpha,
	None
}

public enum MeshShapeType
{
	Fill,
	Tube,
	Box,
	Ribbon
}
