/*
 * Declares shared enums and two plain data structs, with no logic of their own.
 */
using UnityEngine;

public enum IMGFormat { Tga, Jpg };
public enum MegaHandleType { Position, Free }

public enum MegaBlendAnimMode 
{ 
	Replace, 
	Additive, 
}

/// <summary>
/// The values are pinned, so stored integers keep their meaning even if the members are reordered.
/// </summary>
public enum MegaRepeatMode
{
	Loop = 0,
	Clamp = 1,
	PingPong = 2,
}

public enum MegaInterpMethod { None, Linear, Bez };
public enum MegaNormType { Normals, Vertices, Average };
public enum MegaNormalMethod { Unity, Mega };

public enum MegaMeltMat
{
	Ice,
	Glass,
	Jelly,
	Plastic,
	Custom,
}
	
public enum MegaRubberType
{
	Custom,
	SoftRubber,
	HardRubber,
	Jelly,
	SoftLatex,
}

/// <summary>
/// Flags, so channels combine with bitwise OR, e.g. Verts|Normals is 17; All is 32767, the low
/// fifteen bits, which covers every named channel.
/// </summary>
[System.Flags]
public enum MegaModChannel
{
	None	 	= 0,
	Verts 		= 1 << 0,
	UV			= 1 << 1,
	UV1 		= 1 << 2,
	UV2			= 1 << 3,
	Normals 	= 1 << 4,
	Tris 		= 1 << 5,
	Col 		= 1 << 6,
	Selection 	= 1 << 7,
	All			= 32767
}

public enum MegaJobType
{
	Modifier,
	FaceNormalCalc,
	VertexNormalCalc,
	FaceTangentCalc,
	VertexTangentCalc
}

public enum MegaWeightChannel
{
	Red,
	Green,
	Blue,
	Alpha,
	None
}
	
public enum MegaFallOff
{
	Gauss,
	Linear,
	Point
}

public struct MegaModContext
{
	public MegaBox3	bbox;
	public Vector3	Offset;
	public MegaModifiers mod;
	public GameObject go;
}

public enum MegaIntegrator
{	
	Euler,
	Verlet,
	VerletTimeCorrected,
	MidPoint,
}

/// <summary>
/// The values are fixed explicitly, so casting to int gives 0 to 3 in this order.
/// </summary>
public enum MegaChannel
{
	Red		= 0,
	Green	= 1,
	Blue	= 2,
	Alpha	= 3,
}

public enum MegaAxis
{
	X		= 0,
	Y		= 1,
	Z		= 2,
}

public enum MegaAffect
{
	X,
	Y,
	Z,
	XY,
	XZ,
	YZ,
	XYZ,
	None,
}

public enum MegaAlter
{
	Offset,
	Scale,
	Both,
}

public enum MegaPaintMode
{
	Add,
	Subtract,
	Set,
	Multiply
}

public enum MeshShapeType
{ 
	Fill, 
	Tube, 
	Box, 
	Ribbon, 
};

public enum MegaEffectAxis
{
	X,
	Y,
	XY,
}

public enum MegaDeformType
{
	Old,
	RayCast,
	NearPoint,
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
	RotationYZ,
}

/// <summary>
/// A value type whose fields are all values, so a copy never shares state with the original.
/// </summary>
public struct SpiralSettings
{
	public int		numArms;
	public int		numPPA;
	public float	partSep;
	public float	turnDist;
	public float	vertDist;
	public float	originOffset;
	public float	turnSpeed;
	public float	fade;
	public float	size;
}
