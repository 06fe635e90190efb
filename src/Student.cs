/*
 * Destroys this object while a collider under a Car-tagged root stays in its trigger.
 */
using UnityEngine;

public class Student : MonoBehaviour {



		
	
	void OnTriggerStay (Collider other) {
	
		if(other.transform.root.tag == "Car")
		{
            Destroy (this.gameObject);  
            
		}
	}
}
