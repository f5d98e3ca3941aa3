/*
 * Serializable record of one laser segment, holding its 2D start and end points and the direction
 * the beam takes afterwards.
 */
using System;
using UnityEngine;

[Serializable]
public class LaserPointData
{

	
	[SerializeField] private Vector2 startPos;
	[SerializeField] private Vector2 endPos;
	private Vector2 newDirection;
	
	public LaserPointData(Vector2 startPos, Vector2 endPos, Vector2? newDirection)
	{
		this.startPos = startPos;
		this.endPos = endPos;
		// A null direction leaves the field at its default zero vector.
		if (newDirection != null) this.newDirection = (Vector2) newDirection;
	}

	public Vector2 NewDirection
	{
		get => newDirection;
		set => newDirection = value;
	}

	public Vector2 EndPos
	{
		get => endPos;
		set => endPos = value;
	}

	public Vector2 StartPos
	{
		get => startPos;
		set => startPos = value;
	}
}
