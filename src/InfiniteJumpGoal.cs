/*
 * Empty marker component that holds no fields or logic.
 */
using UnityEngine;

public class InfiniteJumpGoal : MonoBehaviour
{
}
