/*
 * Handler signature for gravity updates, carrying GravityUpdateEventArgs.
 */
using UnityEngine;

public delegate void GravityUpdateEventHandler(object sender, GravityUpdateEventArgs e);
