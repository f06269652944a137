/*
 * Declares handler signatures for a bolt's destruction and for a falling object's spawn, bolt hit,
 * bottom hit and destruction; only the bolt hit carries FallingObjectHitEventArgs.
 */
using System;
using UnityEngine;

public delegate void BoltDestroyEventHandler(object sender, EventArgs e);

public delegate void FallingObjectSpawnEventHandler(object sender, FallingObjectEventArgs e);

public delegate void FallingObjectHitEventHandler(object sender, FallingObjectHitEventArgs e);
public delegate void FallingObjectHitBottomEventHandler(object sender, FallingObjectEventArgs e);

public delegate void FallingObjectDestroyEventHandler(object sender, FallingObjectEventArgs e);
