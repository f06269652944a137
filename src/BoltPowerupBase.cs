/*
 * A base powerup bound to one bolt. SetAttatchedBolt must run before SetDestroyHandler, which
 * subscribes the handler to that bolt's destroy event. Subclasses override both ability methods,
 * because the base versions throw.
 */
using UnityEngine;
using System;
using LansaDex.Utility;

public class BoltPowerupBase : IBoltPowerup
{
	// Our varous bits we care about
	public BoltBehaviour BoltAttatchedTo
	{
		get; protected set;
	}
	
	public BoltDestroyEventHandler DestroyHandler
	{
		get; protected set;
	}
	
	public virtual void ActivateAbility()
	{
		throw new NotImplementedException("Not yet implemented by child");
	}
	
	public virtual void DeActivateAbility()
	{
		throw new NotImplementedException("Not yet implemented by child");
	}
	
	// Event Handlers
	public void OnActivateAbility(object sender, EventArgs e)
	{
		ActivateAbility();
	}
	
	public void OnDeActivateAbility(object sender, EventArgs e)
	{
		// Unsubscribes first so later kills of the pooled bolt don't trigger this powerup again.
		BoltAttatchedTo.BoltDestroyHandler -= DestroyHandler;
		DeActivateAbility();
	}
	
	// Binding to a BoltBehaviour class
	public void SetAttatchedBolt(BoltBehaviour bolt)
	{
		BoltAttatchedTo = bolt;
	}
	
	public void SetDestroyHandler(BoltDestroyEventHandler e)
	{
		DestroyHandler = e;
		BoltAttatchedTo.BoltDestroyHandler += DestroyHandler;
	}	
}
