/*
 * Contract for a bolt's powerup, whose ability is toggled directly or through event-handler
 * methods.
 */
using UnityEngine;

interface IBoltPowerup
{
  void ActivateAbility();
  void DeActivateAbility();

  void SetAttatchedBolt(BoltBehaviour bolt);

  void SetDestroyHandler(BoltDestroyEventHandler e);

  void OnActivateAbility(object sender, System.EventArgs e);

  void OnDeActivateAbility(object sender, System.EventArgs e);

}
