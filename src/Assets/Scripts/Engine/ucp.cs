/*
 * Declares serializable enums and plain value structs for physics data: body state, damped spring
 * settings, collision details and segment query hits. The structs only hold fields and have no
 * methods.
 */
using System;
using UnityEngine;

[Serializable]
public enum ucpColList
{
	UCP_COL_LIST_BEGIN,
	UCP_COL_LIST_PERSISTENT,
	UCP_COL_LIST_SEPARATE
}

[Serializable]
public enum ucpShapeType
{
	CP_CIRCLE_SHAPE,
	CP_SEGMENT_SHAPE,
	CP_POLY_SHAPE,
	/// <summary>
	/// Takes the value 3, the count of the members before it.
	/// </summary>
	CP_NUM_SHAPES
}

public struct ucpDampedSpring
{
	public float restLength;

	public float stiffness;

	public float damping;

	public float nMass;

	public Vector2 n;
}

public struct ucpBody
{
	public Vector2 p;

	public Vector2 v;

	public Vector2 f;

	public float a;

	public float w;

	public float t;

	public Vector2 rot;

	public float m;

	public float i;

	public int shapeType;

	public float radius;
}

public struct ucpCollisionInfo
{
	public int collidedWithBodyId;

	public Vector2 normal;

	public Vector2 velocity;
}

public struct ucpSegmentQueryResult
{
	public float t;

	public Vector2 n;

	public int bodyId;
}
