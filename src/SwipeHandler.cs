/*
 * Callback signature receiving a touch's start info and its current info.
 */
using UnityEngine;

public delegate void SwipeHandler(SwipeBehaviour.TouchStartInfo startInfo, SwipeBehaviour.TouchInfo touchInfo);
