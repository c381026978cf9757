/*
 * Part kinds with NONE at zero, then HEAD, BODY, BLACK.
 */
using UnityEngine;

public enum SnakePartType
{
	NONE,
	HEAD,
	BODY,
	BLACK
}
