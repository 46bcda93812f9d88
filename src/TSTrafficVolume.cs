/*
 * Trigger volume that takes a car on the "Traffic Cars" layer out of carsOnThisSection when the
 * car leaves its box collider.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider))]
public class TSTrafficVolume : MonoBehaviour {

	public int		maxAllowedCars				= 10;
	public List<TSTrafficAI> carsOnThisSection	= new List<TSTrafficAI>();

	void OnTriggerExit(Collider car) {
		if(car.gameObject.layer == LayerMask.NameToLayer ("Traffic Cars")){
			carsOnThisSection.Remove(car.GetComponent<TSTrafficAI>());
		}
	}
}
