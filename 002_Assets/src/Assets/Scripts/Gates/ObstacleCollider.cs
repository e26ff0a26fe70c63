/*
 * Back-reference set by Obstacle.Awake, so code that finds this component can reach its Obstacle.
 */
using UnityEngine;

public class ObstacleCollider : MonoBehaviour 
{
	public Obstacle Obstacle = null;
}
