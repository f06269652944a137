using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LansaDex.Utility;

/// <summary>
/// After each wait the bolt moves from its target to the nearest unvisited falling object. The seen
/// list is never cleared, so visited objects are never picked again.
/// </summary>
public class ChainLightningBehaviour : MonoBehaviour
{
    public float WaitTimeForJump = 5f;
    /// <summary>
    /// This is compared against squared distance, so 3000 is a radius of about 54.8 units.
    /// </summary>
    public float range = 3000;

	List<GameObject> seen = new List<GameObject>();

    public void StartLightning(Transform initial)
    {
        var controller = this.gameObject.GetComponent<LightningBolt>();

        if (controller != null)
        {
            controller.initial = initial;
            controller.target = FindNextObject(initial);
            controller.Emit();
        }

        // This is scheduled even without a LightningBolt, in which case the coroutine ends after
        // the wait.
        JumpLightning();
    }

    public void StopParticles()
    {
        var controller = this.gameObject.GetComponent<LightningBolt>();

        if (controller != null)
        {
            controller.Stop();
        }
    }

    public void JumpLightning()
    {
        StartCoroutine(JumpLightningCoRoutine());
    }

    private IEnumerator JumpLightningCoRoutine()
    {
        yield return new WaitForSeconds(WaitTimeForJump);

        var controller = this.gameObject.GetComponent<LightningBolt>();

        if (controller != null)
        {
            var nextObject = controller.target != null ? FindNextObject(controller.target) : null;

            if (nextObject != null)
            {
                var oldInitial = controller.initial;
                controller.initial = controller.target;
                controller.target = nextObject;

                if (oldInitial != null)
                {
                    // The old start is destroyed shortly after the jump, because the old target is
                    // now the start.
                    GameObject.Destroy(oldInitial.gameObject, 0.01f);
                }

                JumpLightning();
            }
            else
            {
                // With no target or no unvisited object in range, the ends are destroyed and no
                // further jump is scheduled.
                GameObject.Destroy(controller.initial.gameObject, 0.01f);
                if (controller.target != null)
                {
                    GameObject.Destroy(controller.target.gameObject, 0.01f);
                }
                StopParticles();
            }
        }
    }

	/// <summary>
    /// Find the Nearest Object to this Object
    /// </summary>
    Transform FindNextObject(Transform initial)
    {
        //Find The Object With the Tag
        var allEnemies = GameObject.FindGameObjectsWithTag("FallingObject");

		var enemies = new List<GameObject>(allEnemies);

		// The start is added before filtering, so it is never returned as its own next target.
		seen.Add(initial.gameObject);

		foreach (var go in seen)
		{
			enemies.Remove(go);
		}

        return FindNextObject(enemies);
    }

	/// <summary>
	/// Find the Nearest Object to this Object
	/// </summary>
	Transform FindNextObject(IEnumerable<GameObject> enemies)
	{
		//Loop Through All Objects, Track the Closest
		Transform closestObj = null;
		// This returns null when the list is empty or nothing lies within range.
		float smallestDistance = float.PositiveInfinity;
		
		// Distance is measured from this component's position, not from the passed start.
		Vector3 currentPosition = this.transform.position;
		
		foreach (GameObject go in enemies)
		{
			Transform thisObject = go.transform;
			
			//Distance between object and this, stored as sqrMagnitude for speed
			Vector3 distance = thisObject.position - currentPosition;
			float sqrDistance = distance.sqrMagnitude;
			
			//Keep an eye on Objects in Range
			if (sqrDistance < (range) && sqrDistance < smallestDistance)
			{
				smallestDistance = sqrDistance;
				closestObj = thisObject;
			}
		}
		
		//Return Result
		return closestObj;
	}
}
